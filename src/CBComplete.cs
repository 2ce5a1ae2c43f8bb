/// <summary>
/// Called when a skill-tree popup has finished its work (points bought, tree reset).
/// </summary>
public delegate void CBComplete();

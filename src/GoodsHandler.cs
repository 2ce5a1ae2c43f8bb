/// <summary>
/// What the goods bar's back button runs (Goods_EventHandler.SetData); the button is hidden when
/// none is given.
/// </summary>
public delegate void GoodsHandler();

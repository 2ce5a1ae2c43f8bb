/// <summary>Called when a swap character's bubble count changes, with the count before and after.</summary>
public delegate void OnBubbleMessage(int nPrev, int nCurrent);

/// <summary>Called when a refinery complex cell is clicked, with its shop data and its index.</summary>
public delegate void ClickReturnFunc(stRefineryShopComplexData complexData, int nIndex);

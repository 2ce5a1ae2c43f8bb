/// <summary>
/// Refinery menu buttons: the soul stone button shows a common not-updated notice, and the complex
/// refinery button opens the complex refinery UI on the stack.
/// </summary>
public class UI_RefineryEventhandler : CacheObject
{
	public void OnClickSoulStone()
	{
		BaseManager<UIManager>.Instance.ShowVolatilePopup(HavanaString.GetCommonString(eHavanaStringKey.STRING_NOT_UPDATE), null);
	}

	public void OnClickComplexRefinery()
	{
		BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_UI_RefineryComplex, eUIPriority.Pf_Ui_Priority_1, null, new object[0]);
	}
}

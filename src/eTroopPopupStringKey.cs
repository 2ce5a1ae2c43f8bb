/// <summary>
/// Internal keys for partial-enhance popup strings: soulstone shortage, previous step complete,
/// gold shortage.
/// </summary>
internal enum eTroopPopupStringKey
{
	STRING_UI_CHA_PARTIAL_ENHANCE_SOULSTONE_SHORTAGE,
	STRING_UI_CHA_PARTIAL_ENHANCE_PREVIOUS_STEP_COMPLETE,
	STRING_UI_CHA_PARTIAL_ENHANCE_GOLD_SHORTAGE
}

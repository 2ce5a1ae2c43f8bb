public enum eCustomLabelType
{
    NONE = 0,
	/// <summary>
	/// Each REST kind, 2 and 4, is the count-down form of the kind before it.
	/// </summary>
	CustomLabel_HH_MM_SS = 1,		// 00시:00분:00초에 맞추어 CustomLabel
	CustomLabel_HH_MM_SS_REST = 2,	// 00시:00분:00초까지 남은 시간에 맞추어, CustomLabel	
	CustomLabel_HH_MM = 3,			// 00시:00분에 맞추어 CustomLabel
	CustomLabel_HH_MM_REST = 4,		// 00시:00분까지 남은 시간에 맞추어, CustomLabel
}

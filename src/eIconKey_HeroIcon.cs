/// <summary>
/// Three icon keys valued 1, 101 and 201, spaced one hundred apart.
/// </summary>
public enum eIconKey_HeroIcon
{
	Ui_Icon_Character_Crt_Leader_01_a = 1,
	Ui_Icon_Character_Crt_Leader_02_a = 101,
	Ui_Icon_Character_Crt_Leader_03_a = 201,
}

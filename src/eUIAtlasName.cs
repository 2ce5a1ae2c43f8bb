/// <summary>
/// UI atlas names, twelve in all; Max equals twelve, the number of names before it, so it can serve
/// as their count.
/// </summary>
public enum eUIAtlasName
{
	Pf_Atlas_Ui_Icon,
	Pf_Atlas_Ui_All,
	Pf_Atlas_Ui_MiniLoading,
	Pf_Atlas_Ui_Icon_GrayScale,
	Pf_Atlas_Ui_AniSprite,
	Pf_Atlas_Ui_Ingame,
	Pf_Atlas_Ui_AniSprite_GrayScale,
	Pf_Atals_Ui_Icon_Equipment,
	Pf_Atlas_Ui_Icon_02,
	Pf_Atlas_Ui_Icon_02_GrayScale,
	Pf_Atlas_Ui_Icon_Skill,
	Pf_Atlas_Ui_Icon_Skill_GrayScale,
	Max
}

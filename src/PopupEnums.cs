/// <summary>
/// Popup-related enums with implicit zero-based values, so inserting or reordering a member changes
/// the value of every member after it.
/// </summary>
public enum ePopUpInfoSkillTag
{
	NONE,
	SKILL_1,
	PASSIVE_1,
	PASSIVE_2,
	PASSIVE_3,
	CAMP_PASSIVE,
	SOCIAL_SKILL_1,
}

public enum ePopupDeleteType
{
	/// <summary>
	/// ePopupDeleteType_None is 0, which is also the default value of any unset field of this type.
	/// </summary>
	ePopupDeleteType_None,
	ePopupDeleteType_Destroy,
	ePopupDeleteType_Disable,
}

public enum ePopupListType
{
	DEFAULT,
	LOCK,
	GRADE,
	LEVEL,
	ENHANCE,
	NAME,
	TYPE,
	WEAPON_DAMAGE,
	ARMOR_DEFENSE,
	/// <summary>
	/// COUNT is 9 here, and five more members follow it, so its value is not the number of members
	/// in this enum.
	/// </summary>
	COUNT,
	ENHANCESTONE,
	LEVELUPSTONE,
	SMITHMATERIAL,
	WEAPON,
	DEFENSE,
}

public enum ePopupMessageValue
{
	UI_ITEM_NOCHANGE_EQUIPMENT,
	UI_ITEM_NOHAVE_EQUIPMENT,
	STRING_EQUIP_NEW_ITEM_ASK,
	STRING_EQUIP_NEW_ITEM_ANSWER,
	STRING_EQUIP_NEW_ITEM_TITLE,
	STRING_NOTICE_IMMEDIATE_SKILL,
}

public enum ePopupStatType
{
	NONE,
	STRING_UI_CHA_PARTIAL_ENHANCE_ATTACK,
	STRING_UI_CHA_PARTIAL_ENHANCE_DEFENCE,
	STRING_UI_CHA_PARTIAL_ENHANCE_HP,
	STRING_UI_CHA_PARTIAL_ENHANCE_STATUS,
	STRING_UI_CHA_PARTIAL_ENHANCE_FINAL,
}

public enum ePopupTriggerType
{
	NONE,
	POPUP_INFO,
	BY_CLICK,
}

public enum ePopupType
{
	NONE,
	POPUP_CHARACTERINFO,
	POPUP_LOGIN_REWARD,
	ITEM_REWARD_INFO,
	POST_BOX_NOTICE,
	POPUP_MESSAGE,
	POPUP_BOSS_MONSTERINFO,
	POPUP_MONSTERINFO,
	POPUP_EQUIP_ITEMINFO,
	POPUP_NORMAL_ITEMINFO,
	POPUP_MASTERINFO,
	POPUP_REWARD_ITEM_WEAPON,
	POPUP_REWARD_ITEM_ARMOR,
	POPUP_REWARD_ITEM_HAVANASTONE,
	POPUP_REWARD_ITEM_MATERIAL,
	PUPUP_REWARD_NOT_ENOUGH_WEALTH,
	/// <summary>
	/// COUNT is the last member, so its value of 16 equals the number of members declared before
	/// it.
	/// </summary>
	COUNT,
}

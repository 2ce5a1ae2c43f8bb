/*
 * Shows a user's profile: the guild emblem and guild name, the nickname, the account level, and a
 * level for each hero row set up in the inspector. Awake fills the fixed title labels once.
 * SetData stores the instance and calls Refresh, which fills in the values. Own-account data
 * (BASE_USER) comes from the guild and user managers. Any other user's data comes from the
 * instance as a RepresentInstance. On confirm, the exit callback runs, the UI stack advances, and
 * DelegateAction is handed to the top menu's back delegate. Changing the representative opens a
 * stacked UI that calls Refresh again once it is confirmed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class UI_UserInfo_EventHandler : MonoBehaviour {
    const string strKeyNonHaveHero = "STRING_KEY_NON_HAVING_HERO";

    [SerializeField]
    Ui_Represent_GridItem m_EmblemGrid = null;
    [SerializeField]
    UILabel m_GuildTitle				= null;
	[SerializeField]
    UILabel m_GuildText					= null;
    [SerializeField]
    UILabel m_NicknameTitle				= null;
	[SerializeField]
    UILabel m_NicknameText				= null;
    [SerializeField]
    UILabel m_UserInfoLevelTitle		= null;
	[SerializeField]
    UILabel m_UserInfoLevelText			= null;
    [SerializeField]
    UILabel m_HeroInfoTitle				= null;
    [SerializeField]
    UILabel m_HeroTipLabel              = null;

    /// <summary>
    /// Set only through SetData. While it is null, Refresh and the helpers return early or return
    /// empty text.
    /// </summary>
    private UserInfoInstance m_SelfInstance;

    /// <summary>
    /// Run by OnClickConfirm before the UI advances. Each call to SetOnExitMethod replaces the
    /// previous callback.
    /// </summary>
    private Action m_onExitMethod;

    /// <summary>
    /// Passed to the top menu's BACK_DELEGATE on confirm and then cleared.
    /// </summary>
    public CB_Back DelegateAction;

    /// <summary>
    /// Each entry pairs a character tree index with the label that shows that hero's name and
    /// level.
    /// </summary>
    [SerializeField]
    private List<stShowHeroLevel> m_HeroLevelList = new List<stShowHeroLevel>();

    /// <summary>
    /// Used when the hero is owned or has a level above 0. Otherwise m_InactiveHeroTint is used.
    /// </summary>
    [SerializeField]
    private Color m_ActiveHeroTint = new Color();
    [SerializeField]
    private Color m_InactiveHeroTint = new Color();

    [System.Serializable]
    private struct stShowHeroLevel {
        public int TreeIndex;
        public UILabel HeroLevel;
    }

    /// <summary>
    /// Title labels get fixed localized text once. For example, the guild title becomes the
    /// localized guild word followed by " : ".
    /// </summary>
    public void Awake() {
    	if(m_GuildTitle != null ) {
    		m_GuildTitle.text = StringUtils.Append(HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_GUILD), " : ");
    	}

    	if(m_NicknameTitle != null ) {
    		m_NicknameTitle.text = StringUtils.Append(HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_NICKNAME), " : ");
    	}

    	if(m_UserInfoLevelTitle != null ) {
    		m_UserInfoLevelTitle.text = StringUtils.Append(HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_USERINFO_LEVEL), " : ");
    	}

    	if(m_HeroInfoTitle != null ) {
    		m_HeroInfoTitle.text = StringUtils.Append("* ", HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_HERO_HAVING_INFO_TITLE));
    	}

        if (m_HeroTipLabel != null) {
            m_HeroTipLabel.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_ADVENTURE_TEAM_LEVEL_TIP);
        }
    }

    public void SetData(UserInfoInstance instance) {
        m_SelfInstance = instance;
        Refresh();
    }

    void OnEnable() {
    }

    public void Refresh() {
        if (m_SelfInstance == null) {
            return;
        }

        UserInfoInstance instance = m_SelfInstance;

        int guildEmblemIndex = instance.EmblemIconIndex;
        int guildEmblemOutlineIndex = instance.EmblemOutlineIndex;
        if (m_EmblemGrid != null) {
            // An index of 0 means no emblem, so the grid gets null instead of 0. The outline is
            // handled the same way below.
            if (guildEmblemIndex == 0) {
                m_EmblemGrid.Icon = null;
            }
            else {
                m_EmblemGrid.Icon = guildEmblemIndex;
            }
            if (guildEmblemOutlineIndex == 0) {
                m_EmblemGrid.Outline = null;
            }
            else {
                m_EmblemGrid.Outline = guildEmblemOutlineIndex;
            }
        }

        if (m_GuildText != null) {
            m_GuildText.text = _GetGuildName();
        }

        if (m_NicknameText != null) {
            m_NicknameText.text = instance.VIEW_NICKNAME;
        }

        if (m_UserInfoLevelText != null) {
            // For example, account level 12 shows as "Lv. 12".
            var str = StringUtils.Append("Lv. ", instance.GetAccountLevel().ToString());
            m_UserInfoLevelText.text = str;
        }

        _LevelListRefresh();

    }

    /// <summary>
    /// For your own account, the name comes from the guild manager rather than the instance. For
    /// other users it is read from RepresentInstance, and a failed cast gives an empty string.
    /// </summary>
    string _GetGuildName() {
        if (m_SelfInstance == null) {
            return string.Empty;
        }

        if(m_SelfInstance.GetUserInfoType() == eUserInstanceType.BASE_USER){
            return BaseManager<ClientGuildManager>.Instance.MyGuildData.Name;
        }
        else {
            RepresentInstance tempInstance = m_SelfInstance as RepresentInstance;
            if (tempInstance == null) {
                return string.Empty;
            }

            return tempInstance.GuildName;
        }
    }

    void _LevelListRefresh() {
        if (m_SelfInstance == null) {
            return;
        }

        for (int i = 0; i < m_HeroLevelList.Count; ++i) {
            //Hero level
            string CharacterName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_HeroLevelList[i].TreeIndex, eCharacterInfoDataType.NAME);
            // Rows without a label are skipped, though the name lookup above has already run for
            // them.
            if (m_HeroLevelList[i].HeroLevel != null) {
                if (m_SelfInstance.GetUserInfoType() == eUserInstanceType.BASE_USER) {
                    // For your own account, the hero data comes from the current user's character
                    // data, looked up by tree index, and not from m_SelfInstance.
                    CharacterInstanceData heroInstance = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(m_HeroLevelList[i].TreeIndex);

                    string strName = StringUtils.Append(BaseManager<StringTable>.Instance.GetString(CharacterName), " : ");
                    string strLevel = string.Empty;
                    // Every row starts with the inactive tint and switches to active only once a
                    // level is found.
                    m_HeroLevelList[i].HeroLevel.color = m_InactiveHeroTint;
                    if (heroInstance != null) {
                        strLevel = StringUtils.Append("Lv. ", heroInstance.LEVEL.ToString());
                        m_HeroLevelList[i].HeroLevel.color = m_ActiveHeroTint;
                    }
                    else {
                        // Heroes you don't have show only their name and drop the " : " separator.
                        // The two forms are "Name" and "Name : Lv. 5".
                        strName = BaseManager<StringTable>.Instance.GetString(CharacterName);
                    }

                    m_HeroLevelList[i].HeroLevel.text = StringUtils.Append(strName, strLevel);
                }
                else {
                    // For other users, a level of 0 or less counts as not owned. If the cast
                    // fails, the name keeps " : " with no level and the inactive tint.
                    RepresentInstance instance = m_SelfInstance as RepresentInstance;

                    string strName = StringUtils.Append(BaseManager<StringTable>.Instance.GetString(CharacterName), " : ");
                    string strLevel = string.Empty;
                    m_HeroLevelList[i].HeroLevel.color = m_InactiveHeroTint;
                    if (instance != null) {
                        int level = instance.GetMainCharLevel(m_HeroLevelList[i].TreeIndex);
                        if (level > 0) {
                            strLevel = StringUtils.Append("Lv. ", level.ToString());
                            m_HeroLevelList[i].HeroLevel.color = m_ActiveHeroTint;
                        }
                        else {
                            strName = BaseManager<StringTable>.Instance.GetString(CharacterName);
                        }
                    }

                    m_HeroLevelList[i].HeroLevel.text = StringUtils.Append(strName, strLevel);
                }
            }
        }
    }

    public void SetOnExitMethod(Action onExitMethod) {
        m_onExitMethod = onExitMethod;
    }

    /// <summary>
    /// Order: the exit callback runs, then UIManager.Next, then the back delegate is handed over.
    /// Clearing DelegateAction means a later confirm passes null.
    /// </summary>
    public void OnClickConfirm() {
        if(m_onExitMethod != null) {
            m_onExitMethod();
        }

		BaseManager<UIManager>.Instance.Next();

        // If no top menu exists, the delegate is dropped.
        if (UI_TopMenu_EventHandler.TOP_MENU_EVENT != null) {   
            UI_TopMenu_EventHandler.TOP_MENU_EVENT.BACK_DELEGATE = DelegateAction;
        }

        DelegateAction = null;
    }

    public void OnClickChangeRepresent() {
        // Only your own account can change its representative. For other users the click does
        // nothing.
        if (m_SelfInstance != null && m_SelfInstance.GetUserInfoType() == eUserInstanceType.BASE_USER) {
            BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Represent_Change, eUIPriority.Pf_Ui_Priority_2, new CB_UILoadComplete(_OnRepresentUI), new object[] {});
        }
    }

    /// <summary>
    /// If the loaded UI lacks the represent handler, this profile's GameObject is destroyed.
    /// Otherwise Refresh becomes the confirm callback, so the profile redraws after a change.
    /// </summary>
    private void _OnRepresentUI(GameObject uiObject, object[] paramData) {
        Ui_Represent_EventHandler uiRepresentEH = uiObject.GetComponent<Ui_Represent_EventHandler>();
        if (uiRepresentEH == null) {
            GameObject.Destroy(this.gameObject);
            return;
        }

        uiRepresentEH.SetOnConfirmMethod(Refresh);
    }
}

/*
 * Fills one side of a recorded battle with the user's profile and team. Init stores the team data
 * and runs Refresh, which sorts the members by character category into one main character, a list
 * of sub characters and one tower. Refresh then draws the profile through _RefreshUserInfo and the
 * team through _RefreshTeamInfo, in that order. SetBattleResult is separate and only toggles the
 * win and lose markers. The sorting results live in fields that Refresh resets each time.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_PVP_RecordBattle_UserInfo_EventHandler : CacheObject
{

    #region public Variable

    #endregion

    #region private Variable   
    [SerializeField]
    GameObject m_WinObject;
    [SerializeField]
    GameObject m_LoseObject;
    [SerializeField]
    UILabel m_GuildName;
    [SerializeField]
    UILabel m_UserNickName;
    [SerializeField]
    UILabel m_CharacterLevel;
    [SerializeField]
    UILabel m_ArenaScoreLabel;
    

    [SerializeField]
    Ui_Represent_GridItem m_EmblemGrid;

    [SerializeField]
    ScrollGridView m_MasterGrid;

    [SerializeField]
    UISprite m_GridmaincharacterIcon;

    [SerializeField]
    GameObject m_MasterGridItem;

    [SerializeField]
    DeckSetting_MasterGridItem_EventHandler m_DefenceTower_eventHandler;
    
    ArenaTeamInstance m_ArenaTeamInstance;

    ArenaCharacterSimpleInfo m_mainSimpleInfo;
    List<ArenaCharacterSimpleInfo> m_listsubSimpleInfo = new List<ArenaCharacterSimpleInfo>();

    ArenaCharacterSimpleInfo m_towerSimpleInfo = null;

    string m_strMainCharacterIconName = string.Empty;

    #endregion

    /// <summary>
    /// A null argument keeps the previously stored team, which is then drawn again.
    /// </summary>
    public void Init(ArenaTeamInstance _arenaTeamInstance)
    {
        if (_arenaTeamInstance != null)
        {
            m_ArenaTeamInstance = _arenaTeamInstance;
        }

        Refresh();
    }

    // 방어 승패 결과창 표시
    void ActiveResultObject(bool bOn)
    {
        if (m_WinObject != null)
        {
            m_WinObject.SetActive(bOn);
        }

        if (m_LoseObject != null)
        {
            m_LoseObject.SetActive(!bOn);
        }
    }

    public void SetBattleResult(eArenaBattleResult battleresult)
    {
        // Both markers are hidden first, so a result other than SUCCESS or FAILED shows neither.
        if (m_WinObject != null)
        {
            m_WinObject.SetActive(false);
        }
        if (m_LoseObject != null)
        {
            m_LoseObject.SetActive(false);
        }

        switch (battleresult)
        {
            case eArenaBattleResult.SUCCESS:
                ActiveResultObject(true);
                break;
            case eArenaBattleResult.FAILED:
                ActiveResultObject(false);
                break;
        }
    }

    void Refresh()
    {
        // Without arena info or a member list, nothing is reset or redrawn.
        if (m_ArenaTeamInstance == null || m_ArenaTeamInstance.ArenaInfo == null || m_ArenaTeamInstance.ListTeamSimpleInfo == null)
        {
            return;
        }

        // 초기화
        m_mainSimpleInfo = null;
        m_listsubSimpleInfo.Clear();

        m_towerSimpleInfo = null;
     
        // 구분 시작
        for (int i = 0; i < m_ArenaTeamInstance.ListTeamSimpleInfo.Count; ++i)
        {
            if (m_ArenaTeamInstance.ListTeamSimpleInfo[i] == null)
            {
                continue;
            }

            // A member whose character tree node is missing stops the whole Refresh here, so
            // neither the profile nor the team is redrawn. A missing character template only skips
            // that member.
            CharTreeNode charTreeNode = BaseManager<CharTreeManager>.Instance.GetCharTreeNode((int)m_ArenaTeamInstance.ListTeamSimpleInfo[i].TreeIndex);
            if (charTreeNode == null)
            {
                return;
            }

            // The member's Rank indexes the node's prefab list to choose which character template
            // to read.
            CharacterTemplateData characterTemplateData = BaseManager<CharacterManager>.Instance.GetTemplate(charTreeNode.m_listPrefabName[m_ArenaTeamInstance.ListTeamSimpleInfo[i].Rank]);
            if (characterTemplateData == null)
            {
                continue;
            }

            // If the team has several main or tower members, the last one in the list is kept. Sub
            // members are collected in order.
            switch ((eCharacterCategory)characterTemplateData.GetInteger(eCharacterTemplateDataType.TYPE_CATEGORY))
            {
                case eCharacterCategory.E_CHARACTER_CATEGORY_NONE:
                    break;
                case eCharacterCategory.E_CHARACTER_CATEGORY_MAIN:
                    m_mainSimpleInfo = m_ArenaTeamInstance.ListTeamSimpleInfo[i];
                    break;
                case eCharacterCategory.E_CHARACTER_CATEGORY_SUB:
                    // The Contains check keeps the same entry from being added twice.
                    if (!m_listsubSimpleInfo.Contains(m_ArenaTeamInstance.ListTeamSimpleInfo[i]))
                    {
                        m_listsubSimpleInfo.Add(m_ArenaTeamInstance.ListTeamSimpleInfo[i]);
                    }
                    break;
                case eCharacterCategory.E_CHARACTER_CATEGORY_TOWER:
                    m_towerSimpleInfo = m_ArenaTeamInstance.ListTeamSimpleInfo[i];
                    break;
            }
        }

        // The profile must be drawn before the team. Both write the level label, and the main
        // character's level is meant to end up there.
        _RefreshUserInfo();
        _RefreshTeamInfo();
    }

    void _RefreshUserInfo()
    {
        if (m_ArenaTeamInstance.ArenaInfo.RepresentInfo == null)
        {
            return;
        }

        // 이름
        if (m_GuildName != null)
        {
            string strGuildName = m_ArenaTeamInstance.ArenaInfo.RepresentInfo.GuildName;
            if (string.IsNullOrEmpty(strGuildName))
            {
                // An empty guild name is replaced by the no-guild tooltip string.
                strGuildName = BaseManager<StringTable>.Instance.GetString(BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.NO_GUILD_TOOLTIP);
            }

            m_GuildName.text = strGuildName;
        }

        // 유저 닉네임
        if (m_UserNickName != null)
        {
            // An empty nickname falls back to the local user's own nickname.
            if (string.IsNullOrEmpty(m_ArenaTeamInstance.ArenaInfo.RepresentInfo.VIEW_NICKNAME))
            {
                m_UserNickName.text = BaseManager<UserManager>.Instance.GetSelf().User_Instance.VIEW_NICKNAME;
            }
            else
            {
                m_UserNickName.text = m_ArenaTeamInstance.ArenaInfo.RepresentInfo.VIEW_NICKNAME;
            }
        }

        // 유저 스코어
        if (m_ArenaScoreLabel != null)
        {
            // Same rounding as the player's own score panel; for example, 980.6 becomes 980.11 and
            // shows "980".
            m_ArenaScoreLabel.text = Mathf.RoundToInt(m_ArenaTeamInstance.ArenaInfo.ArenaScore - 0.49f).ToString("#,##0");
        }

        // 유저 레벨
        if (m_CharacterLevel != null)
        {
            // The account level written here is replaced by the main character's level in
            // _RefreshTeamInfo whenever the team has a main character.
            m_CharacterLevel.text = m_ArenaTeamInstance.ArenaInfo.RepresentInfo.GetAccountLevel().ToString();
        }


        if (m_EmblemGrid != null)
        {
            // The emblem grid is reset before the icon and outline indexes are applied.
            m_EmblemGrid.UIInit();
            m_EmblemGrid.Icon = m_ArenaTeamInstance.ArenaInfo.RepresentInfo.EmblemIconIndex;
            m_EmblemGrid.Outline = m_ArenaTeamInstance.ArenaInfo.RepresentInfo.EmblemOutlineIndex;
        }
    }

    void _RefreshTeamInfo()
    {
        #region 메인 캐릭터 정보
        // 대표 캐릭터 레벨
        if (m_mainSimpleInfo != null)
        {
            // 옵션 레벨
            if (m_CharacterLevel != null)
            {
                m_CharacterLevel.text = m_mainSimpleInfo.Level.ToString();
            }

            // If the main character's tree node or template is missing, the method returns here
            // and skips the sub characters and tower as well.
            CharTreeNode charTreeNode = BaseManager<CharTreeManager>.Instance.GetCharTreeNode((int)m_mainSimpleInfo.TreeIndex);
            if (charTreeNode == null)
            {
                return;
            }

            // The main character's Rank picks its prefab, and the icon name is looked up through
            // that template's character info id.
            CharacterTemplateData characterTemplateData = BaseManager<CharacterManager>.Instance.GetTemplate(charTreeNode.m_listPrefabName[m_mainSimpleInfo.Rank]);
            if (characterTemplateData == null)
            {
                return;
            }

            // 대표 캐릭터 아이콘
            m_strMainCharacterIconName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(characterTemplateData.GetString(eCharacterTemplateDataType.CHARACTER_INFO_ID), eCharacterInfoDataType.ICON);
            if (m_GridmaincharacterIcon != null)
            {
                m_GridmaincharacterIcon.spriteName = m_strMainCharacterIconName;
            }


        }
        #endregion

        #region 서브 캐릭터 정보

        if (m_listsubSimpleInfo != null)
        {
            // Without the grid or its item prefab, the sub characters and the tower section are
            // both skipped.
            if (m_MasterGridItem == null || m_MasterGrid == null)
            {
                return;
            }

            // The grid is emptied of both child objects and stored data before rebuilding, so sub
            // characters are not duplicated.
            NGUITools.DestroyChildren(m_MasterGrid.gameObject.transform);
            m_MasterGrid.ClearData(true, false);


            for (int i = 0; i < m_listsubSimpleInfo.Count; ++i)
            {
                // A null sub entry ends the method at that point, so the grid is not repositioned
                // and the tower is not updated.
                if (m_listsubSimpleInfo[i] == null)
                {
                    return;
                }

                GameObject obj = NGUITools.AddChild(m_MasterGrid.gameObject, m_MasterGridItem);
                if (obj == null)
                {
                    continue;
                }

                DeckSetting_MasterGridItem_EventHandler deckSetting_MasterGridItem_eventHandler = obj.GetComponent<DeckSetting_MasterGridItem_EventHandler>();
                if (deckSetting_MasterGridItem_eventHandler == null)
                {
                    continue;
                }

                // Items in this record view have long-press turned off and start unselected.
                deckSetting_MasterGridItem_eventHandler.USE_LONGPRESS = false;
                deckSetting_MasterGridItem_eventHandler.RefreshBySimpleInfo(m_listsubSimpleInfo[i]);

                deckSetting_MasterGridItem_eventHandler.SetSelect(false);

                m_MasterGrid.PushBack(obj);
            }
            // Lays out the grid once all sub items have been added.
            m_MasterGrid.Reposition();
        }
        #endregion            


        if (m_DefenceTower_eventHandler != null)
        {
            // The tower slot is hidden first, so it appears only when the team has a tower member.
            m_DefenceTower_eventHandler.SelfObject.SetActive(false);
        }
        if (m_towerSimpleInfo != null)
        {
            // 타워 캐릭터 정보 갱신
            _RefreshTowerInfo();
        }
    }

    void _RefreshTowerInfo()
    {
        if (m_DefenceTower_eventHandler == null)
        {
            return;
        }

        // Shows the tower slot, turns off long-press, turns on the enemy info popup and then fills
        // the slot from the tower member's data.
        m_DefenceTower_eventHandler.SelfObject.SetActive(true);
        m_DefenceTower_eventHandler.USE_LONGPRESS = false;
        m_DefenceTower_eventHandler.SetEnemyInfoPopup(true);
        m_DefenceTower_eventHandler.RefreshBySimpleInfo(m_towerSimpleInfo);
        m_DefenceTower_eventHandler.SetSelect(false);
    }
}

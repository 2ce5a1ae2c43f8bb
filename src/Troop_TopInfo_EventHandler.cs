/*
 * Fills the top info area of a troop detail screen for the character currently held by
 * TroopManager. Init blanks every label, gauge and heart and then calls Refresh. Refresh shows
 * level and experience for a character that is a real master, or soul-stone progress toward
 * summoning one that is not, plus the property icon and label in both cases. The summon button
 * checks soul stones locally, then either requests creation from the server or, for one tree
 * index, may play a local summon. Both paths spawn a summon effect popup whose OK callback
 * refreshes this panel and destroys the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Troop_TopInfo_EventHandler : MonoBehaviour
{
    [SerializeField]
    TroopDetail_BasePanel_EventHandler m_ParentHandler;
    
	[SerializeField]
	UILabel m_NameLabel;

    [SerializeField]
	UILabel m_LevelLabel;

    [SerializeField]
	UILabel m_MaxLevelLabel;

    [SerializeField]
	UILabel m_IntimacyLabel;

    [SerializeField]
	UILabel m_ExpAmountLabel;

    [SerializeField]
	UILabel m_ExpPercentageLabel;

    [SerializeField]
	UISprite m_ExpBarSprite;

    [SerializeField]
	UISprite m_PropertyIcon;

    [SerializeField]
	UILabel m_PropertyLabel;

	[SerializeField]
    DeckSetting_MasterGridItem_EventHandler m_MasterEventHandler;

    [SerializeField]
	GameObject[] m_arrHeartSprite;

	[SerializeField]
	GameObject[] m_arrHeartMaxEffectSprite;

	private float m_fFriendshipValue = 0f;

    [SerializeField]
    private GameObject m_LevelPanel;


    [SerializeField]
	private GameObject PopupObj;

	//~성장/성수
	[SerializeField]
    private GameObject m_RealObject;
	[SerializeField]
    private GameObject m_UnsummonObject;

	[SerializeField]
    private UILabel m_SoulCount;
	[SerializeField]
    private CommonItemGrid m_ItemGrid;
	[SerializeField]
    private UISprite m_SoulFill;
	[SerializeField]
    private GameObject m_SoulSummon;
	[SerializeField]
    private GameObject m_SoulRoute;

	[SerializeField]
    private GameObject m_SummonEffectPrefab;




	/// <summary>
	/// Clears the display first so that, when no character data is available, Refresh returns early
	/// and leaves these blanks rather than values from a previous character.
	/// </summary>
	public void Init()
	{
        if (m_NameLabel != null)
			m_NameLabel.text = string.Empty;

		if (m_LevelLabel != null)
			m_LevelLabel.text = string.Empty;

		if (m_MaxLevelLabel != null)
			m_MaxLevelLabel.text = string.Empty;

		if (m_IntimacyLabel != null)
			m_IntimacyLabel.text = string.Empty;

		if (m_ExpAmountLabel != null)
			m_ExpAmountLabel.text = string.Empty;

		if (m_ExpPercentageLabel != null)
			m_ExpPercentageLabel.text = string.Empty;

		if (m_ExpBarSprite != null)
            m_ExpBarSprite.fillAmount = 0f;

		if (m_PropertyIcon != null)
            m_PropertyIcon.spriteName = String.Empty;

		if (m_PropertyLabel != null)
			m_PropertyLabel.text = string.Empty;

		m_fFriendshipValue = 0f;

		if (m_arrHeartSprite != null)
		{
			for (int i = 0 ; i < m_arrHeartSprite.Length ; i++)
            {
                if (m_arrHeartSprite[i] == null)
                    continue;
                m_arrHeartSprite[i].gameObject.SetActive(false);
            }
		}
		
		if (m_arrHeartMaxEffectSprite != null)
		{
			for (int i = 0 ; i < m_arrHeartMaxEffectSprite.Length ; i++)
            {
                if (m_arrHeartMaxEffectSprite[i] == null)
                    continue;
                m_arrHeartMaxEffectSprite[i].gameObject.SetActive(false);
            }
		}

        Refresh();
	}

	private void Refresh()
	{
		CharacterInstanceData data = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA;
		if (data == null)
			return;

		//마스터 아이콘 셋팅
		if (m_MasterEventHandler != null)
		{
			// Reassigns the master icon's data only when it differs, then always refreshes the
			// icon.
			if (m_MasterEventHandler.CHARACTER_INSTANCE_DATA != data)
                m_MasterEventHandler.CHARACTER_INSTANCE_DATA = data;
			m_MasterEventHandler.Refresh();
		}



		if (m_NameLabel != null)
			m_NameLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<CharacterManager>.Instance.GetCharacterInfo(data.CharacterTemplate, eCharacterInfoDataType.NAME));


		if (BaseManager<TroopManager>.Instance.IS_REAL_MASTER)
		{
			//성장완료
			if (m_RealObject != null)
                m_RealObject.SetActive(true);
			if (m_UnsummonObject != null)
                m_UnsummonObject.SetActive(false);


			if (m_LevelLabel != null)
				m_LevelLabel.text = string.Format("LV. {0} / {1}", data.LEVEL, data.LEVEL_DATA.GetMaxLavel());

			// restExp is the experience already earned within the current level: the amount needed
			// for the next level minus what is still missing. Example: needing 1000 with 300 left
			// shows 700/1,000, since n0 adds group separators and no decimals.
			long nextLevelExp = data.LEVEL_DATA.GetNextLevelRestExpByLevel(data.LEVEL);
			long restExp = nextLevelExp - data.LEVEL_DATA.GetNextLevelRestExp(data.EXP);
			if (m_ExpAmountLabel != null)
			{
				if (data.IsMaxLvl())
				{
					m_ExpAmountLabel.text = StringUtils.Append( "MAX" );
				}
				else
				{
					m_ExpAmountLabel.text = StringUtils.Append( restExp.ToString("n0"), "/", nextLevelExp.ToString("n0") );
				}
			}
			
			// The percentage is forced to 1 at max level, and the label truncates, so 0.756 shows
			// (75%).
			float pencentage = data.LEVEL_DATA.GetPercentage( (int) data.EXP );

			if ( data.IsMaxLvl() )
			{
				pencentage = 1f;
			}

			if (m_ExpPercentageLabel != null)
                m_ExpPercentageLabel.text = StringUtils.Append("(" ,((int)(pencentage * 100f)).ToString(), "%)");

			if (m_ExpBarSprite != null)
                m_ExpBarSprite.fillAmount = pencentage;


		}
		else
		{
			//성수안해서 미소환상태
			if (m_RealObject != null)
                m_RealObject.SetActive(false);
			if (m_UnsummonObject != null)
                m_UnsummonObject.SetActive(true);



			int curSoul = BaseManager<CharTreeManager>.Instance.GetCurSoulCount(data);
			int reqSoul = BaseManager<CharTreeManager>.Instance.GetReqSoulCount(data);
			int propertyID = data.CharacterTemplate.GetInteger(eCharacterTemplateDataType.PROPERTY);

			// Shows the item for the enhance template's default stone; skipped when the template
			// or its item is missing.
			if (m_ItemGrid != null && data.ENHANCE_TEMPLATE != null)
			{
				BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate( data.ENHANCE_TEMPLATE.GetDefaultStoneID() );
				if (itemTemplate != null)
				{
					m_ItemGrid.SetData(itemTemplate, false);
				}

			}

			if (m_SoulCount != null)
                m_SoulCount.text = StringUtils.Append(curSoul.ToString(), "/", reqSoul.ToString());

			// The gauge is the ratio of current to required soul stones. Example: 30 of 50 gives
			// 0.6, with the summon button hidden and the route button shown; 50 or more caps the
			// fill at 1 and swaps the two buttons.
			float gauge = (float)curSoul / (float)reqSoul;
			bool goSummon = false; 

			if (gauge >= 1f)
			{
				goSummon = true;
			}

			if (m_SoulFill != null)
			{
                // The fill sprite name is the eMasterGaugeString enum name for the character's
                // property ID.
                m_SoulFill.spriteName = ((eMasterGaugeString) propertyID).ToString();
			    if (goSummon)
			        m_SoulFill.fillAmount = 1f;
			    else
			        m_SoulFill.fillAmount = gauge;
			}

			if (m_SoulSummon != null)
			{
                if (goSummon)
                {
                    m_SoulSummon.SetActive(true);
                }
                else
                {
                    m_SoulSummon.SetActive(false);
                }
			}

			if (m_SoulRoute != null)
			{
                if (goSummon)
                {
                    m_SoulRoute.SetActive(false);
                }
                else
                {
                    m_SoulRoute.SetActive(true);
                }
			}
		}
	



		// Runs for both real and unsummoned characters, and only when both the icon and the label
		// are assigned.
		if (m_PropertyIcon != null  &&  m_PropertyLabel != null)
		{
			eCharacterProperty master = (eCharacterProperty) data.CharacterTemplate.GetInteger(eCharacterTemplateDataType.PROPERTY);
			eCharacterSoldier soldier = (eCharacterSoldier) data.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_SOLDIER);

			CharacterPropertyInfo masterInfo = BaseManager<CharacterManager>.Instance.GetPropertyInfo(master.ToString());
			CharacterSoldierInfo soldierInfo = BaseManager<CharacterManager>.Instance.GetSoldierInfo(soldier.ToString());

			string atlasIconMaster = masterInfo.GetString(eCharacterPropertyInfo.ICON_2);
			string atlasIconSoldier = soldierInfo.GetString(eCharacterSoldierInfo.ICON_1);

			// The sprite name joins the soldier icon prefix with the master property icon.
			string propertyIcon = StringUtils.Append(atlasIconSoldier, atlasIconMaster);

			m_PropertyIcon.spriteName = propertyIcon;

			string solderTypeName = soldierInfo.GetString(eCharacterSoldierInfo.SOLDIER_TYPENAME);
			// With no property, the label is an empty name followed by the space and the soldier
			// type name.
			string masterTypeName = master != eCharacterProperty.E_CHARACTER_PROPERTY_NONE ? BaseManager<StringTable>.Instance.GetString(((eMasterPropertyStrKey) master).ToString()) : string.Empty;
			m_PropertyLabel.text = StringUtils.Append(masterTypeName, " ", BaseManager<StringTable>.Instance.GetString(solderTypeName));
		}
	}

    public void OnClickLevelPanel()
    {
        if (m_LevelPanel != null)
        {
            m_LevelPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Closing the level panel on disable means it starts hidden the next time this object is
    /// shown.
    /// </summary>
    public void OnDisable()
    {
        if (m_LevelPanel != null)
        {
            m_LevelPanel.SetActive(false);
        }
    }


    /// <summary>
    /// Checks soul stones on the client first, showing the shortage popup without sending anything
    /// when the count is short.
    /// </summary>
    public void OnClickSummon()
    {
        CharacterInstanceData data = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA;
        if (data == null)
            return;

        int curSoul = BaseManager<CharTreeManager>.Instance.GetCurSoulCount(data);
        int reqSoul = BaseManager<CharTreeManager>.Instance.GetReqSoulCount(data);

        if (curSoul < reqSoul)
        {
            _ShowNotEnoughSoulstone();
            return;
        }

		//튜토리얼이면
		if (data.TreeIndex == 20120)
		{
			// For tree index 20120 the server is asked to create the character only when
			// GetCharacterData finds no instance for that index; otherwise the summon is only
			// replayed locally. VirtualTroopSummonEffect is set on the tutorial manager in both
			// cases.
			CharacterInstanceData charInst = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(20120);

			BaseManager<UITutorialManager>.Instance.VirtualTroopSummonEffect = true;
			if (charInst == null)
			{
				BaseManager<NetworkManager>.Instance.SendCharacterCreate(data.TreeIndex , null , this._OnReceivedSummon);
			}
			else
			{
				Tutorial_VirtualSummon();
			}
		}
		else
		{
    	    //서버요청
			BaseManager<NetworkManager>.Instance.SendCharacterCreate(data.TreeIndex , null , this._OnReceivedSummon);
		}
    }


	/// <summary>
	/// Plays the summon popup and rebuilds the master list with no server call, setting
	/// TROOP_VIEW_FIRST before ReloadMasterList.
	/// </summary>
	private void Tutorial_VirtualSummon()
	{
		_MakeSummonEffectPrefab();

        //우선 리스트부터 재생성
        BaseManager<TroopManager>.Instance.TROOP_VIEW_FIRST = true;
        BaseManager<TroopManager>.Instance.TROOP_VIEW.ReloadMasterList();
	}


    public void OnClickRoute()
    {
        if (m_ParentHandler != null)
        {
            m_ParentHandler.ShowSoulShortcutRoute();
        }
    }





    /// <summary>
    /// The outcome is read from the user's LastPacketResult rather than from body. A soul-stone
    /// shortage reported by the server shows the same popup as the local check; any other
    /// non-success result returns without further action.
    /// </summary>
    private void _OnReceivedSummon(System.Object body)
    {
        //결과 처리
        ePacketResult result = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;

        if (result == ePacketResult.PACKET_RESULT_NOT_ENOUGH_SOULSTONE)
        {
            _ShowNotEnoughSoulstone();
            return;
        }

        if (result != ePacketResult.PACKET_RESULT_SUCCESSED)
            return;

        //내 트리인덱스에 있는 녀석을 찾아서 갱신한다.
        List<CharacterInstanceData> characters = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetSubCharacterList(false);

        // Replaces the stored character with the fresh instance for the same tree index; the loop
        // has no break, so the last match in the list wins.
        for (int i = 0 ; i < characters.Count ; i++)
        {
            if (characters[i].TreeIndex == BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.TreeIndex)
            {
                BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA = characters[i];
            }
        }

        // The full troop list is rebuilt from a new GetSubCharacterList call rather than reusing
        // characters.
        BaseManager<TroopManager>.Instance.LIST_ALL_TROOPS = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetSubCharacterList(false);

		_MakeSummonEffectPrefab();

        //우선 리스트부터 재생성
        BaseManager<TroopManager>.Instance.TROOP_VIEW_FIRST = true;
        BaseManager<TroopManager>.Instance.TROOP_VIEW.ReloadMasterList();
    }

    private void _ShowNotEnoughSoulstone()
    {
        BaseManager<TroopManager>.Instance.ShowLimitedPopup(ePacketResult.PACKET_RESULT_NOT_ENOUGH_SOULSTONE);
    }


	private void _MakeSummonEffectPrefab()
    {
        //팝업 생성
        if (m_SummonEffectPrefab != null)
        {
            // The popup is created with no parent, and the method returns quietly if the object or
            // its handler is missing. This panel is not refreshed here; _AnyTouch refreshes it
            // when the popup's OK callback fires.
            GameObject EffectObj = NGUITools.AddChild(null, m_SummonEffectPrefab);
            if (EffectObj == null)
                return;

            UI_Troop_Summon_EventHandler eventHandler = EffectObj.GetComponent<UI_Troop_Summon_EventHandler>();
            if (eventHandler == null)
                return;

            eventHandler.Init(eSummonPopupType.TROOP_SUMMON);

            eventHandler.SetOkCallBack(_AnyTouch, new object[0]);
        }
    }

    /// <summary>
    /// Redraws this panel with the updated character, then destroys the popup object that invoked
    /// the callback.
    /// </summary>
    private void _AnyTouch(GameObject UIObject, object[] arrParams = null)
    {
        Refresh();

        if (UIObject != null)
        {
            GameObject.Destroy(UIObject);
        }
    }
}

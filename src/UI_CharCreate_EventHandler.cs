/*
 * Drives the character-creation screen: when enabled it shows each character's "owned" markers,
 * redraws the selected character's info and registers _RefreshInfo as the event handler's refresh
 * callback. Character and outfit clicks go to the scene's CharacterCreateEventHandler, which holds
 * the current create and buy data. This class reads that data back and shows either a description
 * panel with a create or buy button, or a stat panel with a start button. Outfit changes disable
 * clicks until parts finish loading. Create and start requests share the reply handler
 * _OnReceivedCreate, which moves on to the lobby or the battle tutorial.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds only view references and a little flow state; the character data shown comes from
/// BaseManager singletons and CharacterCreateEventHandler.
/// </summary>
public class UI_CharCreate_EventHandler : CacheObject
{
	#region Define
	/// <summary>
	/// Selects which of the three action buttons SetButton shows; the declared order gives them the
	/// values 0, 1 and 2.
	/// </summary>
	public enum eCharacterCreateBtnType : int
	{
		E_BTN_TYPE_FIRST_CREATE = 0,
		E_BTN_TYPE_BUY_CHARACTER,
		E_BTN_TYPE_GAME_START,
	}
	#endregion Define

	#region Variable
	/// <summary>
	/// Handler of the nickname popup created by OnClickMake; it is set only when the popup prefab
	/// carries a UI_NickName_EventHandler.
	/// </summary>
	private UI_NickName_EventHandler	m_nicknameCreate_Handler = null;
    [SerializeField]
    private UILabel						m_CharacterNameLabel = null;
	[SerializeField]
	private UILabel						m_ClassDescriptionLabel = null;
	[SerializeField]
	private UILabel						m_DialogueDescriptionLabel = null;
	[SerializeField]
	private UILabel						m_DescriptionLabel = null;
	[SerializeField]
	private UISprite					m_CharacterStatInfoSprite = null;
    [SerializeField]
    private BoxCollider2D[]				m_arrCharacterIconCollider = null;
	[SerializeField]
	private UIToggle[]					m_arrItemToggle = null;
    [SerializeField]
    private UISprite[]					m_arrItemIcon = null;
	[SerializeField]
	private GameObject[]				m_arrToggleDisableIcon = null;
	[SerializeField]
	private GameObject					m_BackButtonObject = null;
	[SerializeField]
	private GameObject					m_InfoStatObject = null;
	[SerializeField]
	private GameObject					m_InfoDescObject = null;
	[SerializeField]
	private UISprite					m_ExpBarSprite = null;
    [SerializeField]
    private UILabel                     m_ExpBarLabel = null;
    [SerializeField]
    private UILabel                     m_LevelLabel = null;
    [SerializeField]
    private UILabel                     m_LevelLVLabel = null;
    [SerializeField]
	private UILabel						m_LifeLabel = null;
	[SerializeField]
	private UILabel						m_AttackLabel = null;
	[SerializeField]
	private UILabel						m_DefenceLabel = null;
	[SerializeField]
	private UIButton					m_FirstCharacterMakeButton = null;
	[SerializeField]
	private UIButton					m_CharacterMakeButton = null;
	[SerializeField]
	private UIButton					m_GameStartBtn = null;
	[SerializeField]
	private GameObject					m_GoldGameObject = null;
	[SerializeField]
	private UILabel						m_GoldLabel = null;
	[SerializeField]
	private GameObject					m_RequireObject = null;
	[SerializeField]
	private UILabel						m_RequireGoldLabel = null;
	[SerializeField]
	private GameObject					m_NicknameCreatePrefab = null;
	/// <summary>
	/// Shown only when the matching character exists in the user's character data; hidden again at
	/// the start of every enable.
	/// </summary>
	[SerializeField]
	private List<GameObject>			m_listHasKeiObject = null;
	[SerializeField]
	private List<GameObject>			m_listHasIreneObject = null;
	[SerializeField]
	private List<GameObject>			m_listHasLeahObject = null;
	private eCharacterCreateBtnType		m_btnType = eCharacterCreateBtnType.E_BTN_TYPE_FIRST_CREATE;
    /// <summary>
    /// The action button that SetButton last made visible.
    /// </summary>
    private UIButton					m_currentButton = null;
    /// <summary>
    /// Set when the nickname popup was opened; _OnReceivedCreate then logs a registration event and
    /// may start the battle tutorial instead of going to the lobby.
    /// </summary>
    private bool						m_bFirstCreate = false;

    #endregion Variable

    #region Property
    private CharacterCreateEventHandler m_eventHandler = null;
	/// <summary>
	/// Finds the scene's CharacterCreateEventHandler on first use and caches it; while none exists,
	/// each access searches again and returns null.
	/// </summary>
	public CharacterCreateEventHandler	EVENT_HANDLER
	{
		get
		{
			if( m_eventHandler == null )
			{
				m_eventHandler = FindObjectOfType<CharacterCreateEventHandler>();
            }
			return m_eventHandler;
		}
	}

	#endregion Property

	#region Main
	/// <summary>
	/// Order matters: all markers are hidden before _CheckHasCharacter re-shows the owned ones, so
	/// no marker stays on from an earlier enable. Registering the callback lets the event handler
	/// redraw this panel on its own.
	/// </summary>
	void OnEnable()
	{
		HasObjectActive( m_listHasKeiObject, false );
		HasObjectActive( m_listHasIreneObject, false );
		HasObjectActive( m_listHasLeahObject, false );
		
		_CheckHasCharacter();
		_RefreshInfo();
		if( EVENT_HANDLER != null )
			EVENT_HANDLER.REFRESH_CB = new RefreshCharacterInfo( _RefreshInfo );
		_RefreshToggleDiableIcon();
	}
	#endregion Main

	#region Function
	/// <summary>
	/// Looks up three fixed indices in the user's character data, the same lookup later done with
	/// createData.TREE_INDEX, and shows the marker list for each one found.
	/// </summary>
	private void _CheckHasCharacter()
	{
		CharacterInstanceData charData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData( 1 );
		if( charData != null )
			HasObjectActive( m_listHasKeiObject, true );
		charData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData( 101 );
		if( charData != null )
			HasObjectActive( m_listHasIreneObject, true );
		charData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData( 201 );
		if( charData != null )
			HasObjectActive( m_listHasLeahObject, true );
	}

	/// <summary>
	/// Returns every outfit toggle to its startsActive state; it is called after a successful
	/// character switch.
	/// </summary>
	private void _InitToggle()
	{
        if (m_arrItemToggle == null)
        {
            return;
        }
		for (int i = 0; i < m_arrItemToggle.Length; ++i)
		{
			if (m_arrItemToggle[i].startsActive)
			{
				m_arrItemToggle[i].Set(true,true);
			}
			else
			{
				m_arrItemToggle[i].Set(false, true);
            }
		}
	}

	/// <summary>
	/// Redraws the panel from the event handler's current create data. It returns at once without a
	/// handler, and stops after the gold section if no tree node matches TREE_INDEX.
	/// </summary>
	private void _RefreshInfo()
	{
		if (EVENT_HANDLER == null)
		{
			return;
		}
        // GOLD
        if (m_GoldGameObject != null)
        {
            // Gold shows only for a main-character count from 1 to MAIN_CHARACTER_MAX_COUNT - 1:
            // with a maximum of 3, counts 1 and 2 show it and counts 0 and 3 hide it.
            int nCharacterCnt = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetMainCharacterList(true).Count;
            if (nCharacterCnt == 0)
            {
                m_GoldGameObject.SetActive(false);
            }
            else if (nCharacterCnt >= HavanaGlobal.MAIN_CHARACTER_MAX_COUNT)
            {
                m_GoldGameObject.SetActive(false);
            }
            else
            {
                m_GoldGameObject.SetActive(true);
            }
        }
        if (m_GoldLabel != null)
        {
            int gold = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetWealthItemCount( eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY );
			// The "n0" format adds group separators and no decimals, so 12345 shows as 12,345
			// under an en-US culture.
			m_GoldLabel.text = gold.ToString( "n0" );
        }

		stCharacterCreateData createData = new stCharacterCreateData();
		EVENT_HANDLER.GetCurrentCreateData(out createData);
		// The tree node supplies the character template whose id, turned into a string, is the key
		// for the name lookup.
		CharTreeNode charTreeNode = BaseManager<CharTreeManager>.Instance.GetCharTreeNode(createData.TREE_INDEX);
		if (charTreeNode == null)
		{
			return;
		}

		string strName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(charTreeNode.m_nCharacterTemplate.ToString(), eCharacterInfoDataType.NAME);
        if (m_CharacterNameLabel != null)
        {
            // The name returned by CharacterManager is itself a string-table key, so it is
            // resolved again here.
            m_CharacterNameLabel.text = BaseManager<StringTable>.Instance.GetString(strName);
        }

		if (m_ClassDescriptionLabel != null)
		{
			m_ClassDescriptionLabel.text = BaseManager<StringTable>.Instance.GetString(createData.CLASS_DESCRIPTION);
		}

		if (m_CharacterStatInfoSprite != null)
		{
			m_CharacterStatInfoSprite.spriteName = createData.STAT_IMAGE;
        }

		if (m_arrItemIcon != null)
		{
			for (int i = 0; i < m_arrItemIcon.Length; ++i)
			{
				string strIcon = string.Empty;
				// Guards against both a null list and a short one: with two icons and four slots,
				// slots 2 and 3 are set blank.
				if (createData.LIST_ITEM_ICON != null && createData.LIST_ITEM_ICON.Count > i)
					strIcon = createData.LIST_ITEM_ICON[i];

				m_arrItemIcon[i].spriteName = strIcon;
			}
        }
		if (m_BackButtonObject != null)
		{
			bool bPrevState = false;
			// The back button appears only when the current state is a CharacterCreateState with a
			// recorded previous state; OnClickExit returns to that state.
			CharacterCreateState state = BaseManager<StateManager>.Instance.GetCurrentState() as CharacterCreateState;
			if (state != null)
			{
				if (state.PREV_STATE_TYPE != eStateType.E_STATE_TYPE_NONE)
					bPrevState = true;
			}

			m_BackButtonObject.SetActive( bPrevState );
		}

        // Whether the user already has the selected character picks the view: null gives the
        // description panel with a create or buy button, otherwise the stat panel with the start
        // button.
        CharacterInstanceData charInstanceData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(createData.TREE_INDEX);

		stCharacterCreateBuy createBuy = new stCharacterCreateBuy();
		EVENT_HANDLER.GetCurrentCreateBuy(out createBuy);

		if (charInstanceData == null)
		{
			_RefreshInfoDesc( createData, createBuy );
		}
		else
        {
			_RefreshInfoStat( charInstanceData, createData );
        }
	}

	/// <summary>
	/// Description view for a character the user does not have; it hides the stat panel and both
	/// level labels.
	/// </summary>
	private void _RefreshInfoDesc( stCharacterCreateData createData, stCharacterCreateBuy createBuy )
	{
		if (m_InfoDescObject != null)
		{
			m_InfoDescObject.SetActive( true );
		}
		if (m_InfoStatObject != null)
		{
			m_InfoStatObject.SetActive( false );
		}
		if (m_LevelLabel != null)
		{
			m_LevelLabel.gameObject.SetActive( false );
        }
        if (m_LevelLVLabel != null)
        {
            m_LevelLVLabel.gameObject.SetActive(false);
        }

		// A nonzero item id and count mark a paid creation, which shows the buy button and the
		// required amount; otherwise the free first-create button shows. OnClickMake applies the
		// same test before sending.
		if (createBuy.ITEM_ID != 0 && createBuy.ITEM_COUNT != 0)
		{
			SetButton(eCharacterCreateBtnType.E_BTN_TYPE_BUY_CHARACTER);
			if (m_RequireObject != null)
			{
				m_RequireObject.SetActive( true );
			}
			if (m_RequireGoldLabel != null)
			{
				m_RequireGoldLabel.text = createBuy.ITEM_COUNT.ToString( "n0" );
			}
		}
		else
		{
			SetButton(eCharacterCreateBtnType.E_BTN_TYPE_FIRST_CREATE);
		}

        if (m_DialogueDescriptionLabel != null)
        {
            m_DialogueDescriptionLabel.text = BaseManager<StringTable>.Instance.GetString( createData.DIALOGUE_DESCRIPTION );
        }

		if (m_DescriptionLabel != null)
		{
			m_DescriptionLabel.text = BaseManager<StringTable>.Instance.GetString( createData.DESCRIPTION );
		}
	}
	/// <summary>
	/// Stat view for a character the user has: shows its level, experience and three computed
	/// stats, plus the game-start button.
	/// </summary>
	private void _RefreshInfoStat( CharacterInstanceData charInstanceData, stCharacterCreateData createData )
	{
		if( m_InfoDescObject != null )
		{
			m_InfoDescObject.SetActive( false );
        }
		if( m_InfoStatObject != null )
        {
			m_InfoStatObject.SetActive( true );
        }
        if (m_DialogueDescriptionLabel != null)
        {
            m_DialogueDescriptionLabel.text = BaseManager<StringTable>.Instance.GetString( createData.DIALOGUE_DESCRIPTION );
        }

		SetButton(eCharacterCreateBtnType.E_BTN_TYPE_GAME_START);

		if (m_LevelLabel != null)
        {
			m_LevelLabel.gameObject.SetActive( true );
            m_LevelLabel.text = charInstanceData.LEVEL.ToString();
        }
        if (m_LevelLVLabel != null)
        {
            m_LevelLVLabel.gameObject.SetActive(true);
        }
        if (m_ExpBarSprite != null)
        {
			// The fill is (B - A) / B, where A is GetNextLevelRestExp for the current exp and B is
			// GetNextLevelRestExpByLevel for the level; A = 250 and B = 1000 give 0.75. Dividing
			// as double keeps precision before the cast to float.
			long nNextExp = charInstanceData.LEVEL_DATA.GetNextLevelRestExp( charInstanceData.EXP );
            long nRequireExp = charInstanceData.LEVEL_DATA.GetNextLevelRestExpByLevel(charInstanceData.LEVEL);
            double fPercentGage = (double) (nRequireExp - nNextExp) / nRequireExp;
            m_ExpBarSprite.fillAmount = (float) fPercentGage;
        }
        if (m_ExpBarLabel != null)
		{
			// The label uses a separate ratio from GetPercentage, with EXP cast to int first; the
			// result is truncated, so 0.756 shows as 75%.
			float levelPercentage = charInstanceData.LEVEL_DATA.GetPercentage((int)charInstanceData.EXP);
			m_ExpBarLabel.text = string.Format("{0}%", (int)(levelPercentage*100));
        }

		if (m_LifeLabel != null)
		{
            // Each stat is computed from the character's factor table by formula type and
            // truncated to int before formatting.
            float fLife = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MAX_HP, charInstanceData.FACTOR_TABLE);
			m_LifeLabel.text = StringUtils.AsCurrency((int)fLife);
		}
        if (m_AttackLabel != null)
        {
			float fAttack = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_DAMAGE, charInstanceData.FACTOR_TABLE);
			m_AttackLabel.text = StringUtils.AsCurrency((int)fAttack);
        }
        if (m_DefenceLabel != null)
        {
			float fDefence = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DEFENCE, charInstanceData.FACTOR_TABLE);
            m_DefenceLabel.text = StringUtils.AsCurrency((int)fDefence);
        }
    }

    /// <summary>
    /// Shows exactly one of the three action buttons and records it in m_currentButton; all three
    /// button references are used without null checks, so all must be assigned.
    /// </summary>
    private void SetButton(eCharacterCreateBtnType eType)
    {
        switch (eType)
        {
            case eCharacterCreateBtnType.E_BTN_TYPE_FIRST_CREATE:
                m_FirstCharacterMakeButton.gameObject.SetActive(true);
                m_CharacterMakeButton.gameObject.SetActive(false);
                m_GameStartBtn.gameObject.SetActive(false);
                m_currentButton = m_FirstCharacterMakeButton;
                break;
            case eCharacterCreateBtnType.E_BTN_TYPE_BUY_CHARACTER:
                m_FirstCharacterMakeButton.gameObject.SetActive(false);
                m_CharacterMakeButton.gameObject.SetActive(true);
                m_GameStartBtn.gameObject.SetActive(false);
                m_currentButton = m_CharacterMakeButton;
                break;
            case eCharacterCreateBtnType.E_BTN_TYPE_GAME_START:
                m_FirstCharacterMakeButton.gameObject.SetActive(false);
                m_CharacterMakeButton.gameObject.SetActive(false);
                m_GameStartBtn.gameObject.SetActive(true);
                m_currentButton = m_GameStartBtn;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Hides the overlay of the selected character and shows every other one. The select type
    /// counts from 1, and NONE leaves the overlays untouched, so a type with value 2 clears overlay
    /// 1.
    /// </summary>
    private void _RefreshToggleDiableIcon()
    {
		eCharacterCreateSelectType selectType = EVENT_HANDLER.SELECT_TYPE;
		if (selectType == eCharacterCreateSelectType.NONE)
			return;

		int nIdx = ((int)selectType) - 1;
		if (m_arrToggleDisableIcon.Length < nIdx)
			return;

		for (int i = 0; i < m_arrToggleDisableIcon.Length; ++i)
		{
			if (i == nIdx)
				m_arrToggleDisableIcon[i].SetActive(false);
			else
				m_arrToggleDisableIcon[i].SetActive(true);
		}
	}

	/// <summary>
	/// Entry points for the three character portraits.
	/// </summary>
	public void OnClickKei() { OnClickChracter(eCharacterCreateSelectType.KEI); }
	public void OnClickIrene() { OnClickChracter(eCharacterCreateSelectType.IRENE); }
	public void OnClickLeah() { OnClickChracter( eCharacterCreateSelectType.LEAH ); }

	/// <summary>
	/// Ignored while parts are still loading. After a successful selection the panel, the outfit
	/// toggles and the overlays are redrawn in that order.
	/// </summary>
	private void OnClickChracter(eCharacterCreateSelectType SelectType)
	{
		if( EVENT_HANDLER == null )
		{
			return;
		}
		// Parts 로드 진행중
		if( !EVENT_HANDLER.IsCompleteLoadParts() )
		{
			return;
		}

		if (EVENT_HANDLER.SelectCharacter(SelectType, eCharacterCreatePartsType.DEFAULT))
		{
			_RefreshInfo();
			_InitToggle();
			_RefreshToggleDiableIcon();
		}
	}

	/// <summary>
	/// Each outfit handler disables toggle and portrait colliders, checks its toggle and requests
	/// the parts change. It then starts a coroutine that re-enables the colliders when loading
	/// completes.
	/// </summary>
	public void OnClickDefaultItem()
	{
		if (EVENT_HANDLER == null)
		{
			return;
		}
		DisableCollider();
		m_arrItemToggle[0].value = true;
		EVENT_HANDLER.ChangeParts(eCharacterCreatePartsType.DEFAULT);
		StartCoroutine( EnableColliderWait() );
	}
	public void OnClickSetItem_1()
	{
		if (EVENT_HANDLER == null)
		{
			return;
		}
		DisableCollider();
		m_arrItemToggle[1].value = true;
		EVENT_HANDLER.ChangeParts(eCharacterCreatePartsType.SET_1);
		StartCoroutine( EnableColliderWait() );
	}
	public void OnClickSetItem_2()
	{
		if (EVENT_HANDLER == null)
		{
			return;
		}
		DisableCollider();
		m_arrItemToggle[2].value = true;
		EVENT_HANDLER.ChangeParts(eCharacterCreatePartsType.SET_2);
		StartCoroutine( EnableColliderWait() );
	}
	public void OnClickSetItem_3()
	{
		if (EVENT_HANDLER == null)
		{
			return;
		}
		DisableCollider();
		m_arrItemToggle[3].value = true;
		EVENT_HANDLER.ChangeParts(eCharacterCreatePartsType.SET_3);
		StartCoroutine( EnableColliderWait() );
	}

	/// <summary>
	/// Switches the BoxCollider2D on each outfit toggle's object; toggles without one are skipped.
	/// </summary>
	private void _SetToggleCollider(bool isColl) {
		if (m_arrItemToggle == null)
		{
			return;
		}
		int nLength = m_arrItemToggle.Length;
        for (int i = 0; i < nLength; ++i)
		{
            BoxCollider2D col = m_arrItemToggle[i].GetComponent<BoxCollider2D>();
            if (col != null)
			{
                col.enabled = isColl;
            }
        }
	}
	private void _SetCharacterIconCollider(bool isColl) {
		if (m_arrCharacterIconCollider == null)
		{
			return;
		}
		int nLength = m_arrCharacterIconCollider.Length;
		for (int i = 0; i < nLength; ++i)
		{
			if (m_arrCharacterIconCollider[i] == null)
			{
				continue;
			}
			m_arrCharacterIconCollider[i].enabled = isColl;
		}
	}

    private void DisableCollider()
    {
        _SetToggleCollider(false);
        _SetCharacterIconCollider(false);
    }

	/// <summary>
	/// Polls once per frame until the event handler reports the parts loaded, then restores both
	/// sets of colliders.
	/// </summary>
	IEnumerator EnableColliderWait()
	{
		while ( !EVENT_HANDLER.IsCompleteLoadParts() )
		{
			yield return null;
		}
		_SetToggleCollider(true);
		_SetCharacterIconCollider(true);
	}

	/// <summary>
	/// Works in two phases. With no nickname, it opens the nickname popup, whose finish callback
	/// calls this method again, and sets m_bFirstCreate. Once a nickname exists, it sends the
	/// create request.
	/// </summary>
	public void OnClickMake()
	{
        if (string.IsNullOrEmpty(BaseManager<UserManager>.Instance.GetSelf().User_Instance.VIEW_NICKNAME))
        {
            // 캐릭터 생성시 닉네임 팝업 띄우기 
            string strKey = StringUtils.Append(BaseManager<UserManager>.Instance.GetSelf().User_Instance.PLAYER_ID, "NICKNAME");
            // The PlayerPrefs key is the player id joined with NICKNAME; its stored value is reset
            // to empty before the popup opens.
            PlayerPrefs.SetString( strKey, string.Empty );

            GameObject nicknameObj = null;
            if (m_NicknameCreatePrefab != null)
            {
                // NGUITools.AddChild with a null parent creates the popup as a root object.
                nicknameObj = NGUITools.AddChild(null, m_NicknameCreatePrefab);
            }
            if (nicknameObj != null)
            {
                m_nicknameCreate_Handler = nicknameObj.GetComponent<UI_NickName_EventHandler>();
                if (m_nicknameCreate_Handler != null)
                {
                    m_nicknameCreate_Handler.EndCB = new UI_NickName_EventHandler.FinishCB(OnClickMake);
                }
            }
            m_bFirstCreate = true;
            return;
        }

        stCharacterCreateData createData = new stCharacterCreateData();
        EVENT_HANDLER.GetCurrentCreateData(out createData);
        // A tree index of 0 is treated as no selection, so nothing is sent.
        if (createData.TREE_INDEX == 0)
        {
            return;
        }

        stCharacterCreateBuy buyData = new stCharacterCreateBuy();
		EVENT_HANDLER.GetCurrentCreateBuy(out buyData);
        // A paid creation compares the user's count of the required item with ITEM_COUNT: holding
        // 900 of a required 1000 shows the not-enough-money popup and sends nothing.
        if (buyData.ITEM_ID != 0 && buyData.ITEM_COUNT != 0)
        {
            int nItemCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(buyData.ITEM_ID);
            if (nItemCount < buyData.ITEM_COUNT)
            {
                ShowPopUp_NotEnoughMoney();
            }
            else
            {
                BaseManager<NetworkManager>.Instance.SendCharacterCreate(createData.TREE_INDEX, BaseManager<UserManager>.Instance.GetSelf().User_Instance.VIEW_NICKNAME, new OnCBMethod(_OnReceivedCreate));
            }
        }
        else
        {
            BaseManager<NetworkManager>.Instance.SendCharacterCreate(createData.TREE_INDEX, BaseManager<UserManager>.Instance.GetSelf().User_Instance.VIEW_NICKNAME, new OnCBMethod(_OnReceivedCreate));
        }
    }

    private void Update()
    {

    }

    private void ShowPopUp_NotEnoughMoney()
    {
        // Title and body are string-table keys built from the result enum's name; the title key
        // has _TITLE appended.
        string strTitle = BaseManager<StringTable>.Instance.GetString(StringUtils.Append( ePacketResult.PACKET_RESULT_NOT_ENOUGH_MONEY.ToString(), "_TITLE" ));
        string strMessage = BaseManager<StringTable>.Instance.GetString(StringUtils.Append( ePacketResult.PACKET_RESULT_NOT_ENOUGH_MONEY.ToString() ));
        BaseManager<UIManager>.Instance.ShowMessageBox_OK(strTitle, strMessage, null);
    }

	/// <summary>
	/// For a character the user already has: asks the server to make it the main character. The
	/// reply handler is passed as this object plus the method name, not as the delegate that
	/// SendCharacterCreate receives.
	/// </summary>
	public void OnClickStart()
	{
		stCharacterCreateData createData = new stCharacterCreateData();
		EVENT_HANDLER.GetCurrentCreateData(out createData);
		if (createData.TREE_INDEX == 0)
		{
			return;
		}

		BaseManager<NetworkManager>.Instance.SendMainCharacterChange(createData.TREE_INDEX, this, "_OnReceivedCreate");		
	}

	/// <summary>
	/// Shared reply for create and main-character change. It sets the lobby background first. After
	/// a first creation it logs registration by login type, then goes to the battle tutorial if
	/// init data exists, otherwise to the lobby.
	/// </summary>
	private void _OnReceivedCreate(object objectData)
	{
		BaseState curState = BaseManager<StateManager>.Instance.GetCurrentState();
        BaseManager<StateManager>.Instance.SetLobbySceneBackGround();
        if (curState != null)
		{
			if (m_bFirstCreate)
            {
				// F_CompletedRegistrationEvent
				if( BaseManager<PublisherManager>.Instance != null )
				{
					// Login types other than the three listed log nothing.
					switch( BaseManager<PublisherManager>.Instance.LOGIN_TYPE )
					{
					case eLoginType.FACEBOOK:
						FendeVio.User.BranovikUser.LogCompletedRegistrationEvent( "Facebook" );
						break;
					case eLoginType.GOOGLE:
						FendeVio.User.BranovikUser.LogCompletedRegistrationEvent( "Google" );
						break;
					case eLoginType.GUEST:
						FendeVio.User.BranovikUser.LogCompletedRegistrationEvent( "Guest" );
						break;
					}
				}

                BattleTutorialInitData InitData = BaseManager<UITutorialManager>.Instance.GetBattileTutorialInitData();
                if (InitData == null)
                    BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_LOBBY);
                else
                    TutorialShow();   
            }
            else
            {
                BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_LOBBY);
            }
		}
    }

	/// <summary>
	/// Returns to the state recorded before character creation; nothing happens when no previous
	/// state was recorded.
	/// </summary>
	public void OnClickExit()
	{
		CharacterCreateState state = BaseManager<StateManager>.Instance.GetCurrentState() as CharacterCreateState;
		if (state != null)
		{
			if (state.PREV_STATE_TYPE != eStateType.E_STATE_TYPE_NONE)
			{
				BaseManager<StateManager>.Instance.ChangeState(state.PREV_STATE_TYPE);
			}
		}
	}

	/// <summary>
	/// Checks the tutorial data again and looks up its stage by grade, episode and stage; if either
	/// is missing it falls back to the lobby. The scene name is set before the state change.
	/// </summary>
	private void TutorialShow()
	{
		BattleTutorialInitData stData = BaseManager<UITutorialManager>.Instance.GetBattileTutorialInitData();
		if (stData == null)
		{
			BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_LOBBY);
			return;
		}

        StageBaseTemplateData Data = BaseManager<StageTemplateManager>.Instance.GetStage(stData.GRADE, stData.EPSOIDE, stData.STAGE);
        if (Data == null)
        {
            BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_LOBBY);
            return ;
        }
		BaseManager<StateManager>.Instance.SceneNameChange( eStateType.E_STATE_TYPE_BALLTE_TUTOIRAL, Data );
        BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_BALLTE_TUTOIRAL, Data);
    }

    private void TutorialSkip()
    {
        BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_LOBBY);
    }

	/// <summary>
	/// Sets the active flag on every non-null object in the list; a null list is ignored.
	/// </summary>
	private void HasObjectActive(List<GameObject> listObject, bool bActive)
	{
		if (listObject == null)
			return;

		for ( int i = 0; i < listObject.Count; ++i )
		{
			if (listObject[i] == null)
				continue;
			listObject[i].SetActive( bActive );
		}
	}
	/// <summary>
	/// Skill preview buttons forward to the matching ShowSkill call on the event handler.
	/// </summary>
	public void OnClickSkill_1()
	{
		EVENT_HANDLER.ShowSkill_1();
	}
	public void OnClickSkill_2()
	{
		EVENT_HANDLER.ShowSkill_2();
	}
	public void OnClickSkill_3()
	{
		EVENT_HANDLER.ShowSkill_3();
	}
	#endregion Function
}

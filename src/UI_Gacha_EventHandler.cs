/*
 * Runs the card-reveal screen that follows a gacha purchase. It resets and orders the reward
 * cards, plays the reveal animation for a single card or a ten-card pack, and opens the cards one
 * at a time or all at once. Once every card is open it offers rebuy, auto-buy of missing currency
 * and a share button. ResetSetting (from Awake and after a successful rebuy) places ordinary cards
 * ahead of summon and equipment cards in m_listpriority, and that list later fixes the open order,
 * while Update polls the animator and the cards' open flags to switch buttons and labels.
 * OnClickClose tears the screen down and unloads the Gacha scene two frames later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_Gacha_EventHandler : CacheObject
{

    /// <summary>
    /// Reward card slots in display order; the count of opened entries here decides when the whole
    /// reveal counts as finished (1 for solo, 10 for a pack).
    /// </summary>
    [SerializeField]
    private Gacha_Card_EventHandler[] m_arrCardEventHandler;

    /// <summary>
    /// Drives the reveal through an integer "State" parameter: 1 or 2 for a normal run of 1 or 10
    /// cards, 3 or 4 when skipped. It is kept disabled after ResetSetting until RunAnimation or
    /// OnClickSkip enables it.
    /// </summary>
    [SerializeField]
    private Animator m_CardAnimator;
    [SerializeField]
    private GameObject m_CardsObject;
    [SerializeField]
    private GameObject m_ExitObject;
    [SerializeField]
    private GameObject m_OpenObject;

    [SerializeField]
    private UILabel m_ButtonLabel;
    [SerializeField]
    private UIButton m_OKButton;

    /// <summary>
    /// Instantiated by MakeSummonPrefab for a summon card; its OK callback is _CloseEffectPrefab.
    /// </summary>
    [SerializeField]
    private GameObject m_SummonEffectPrefab;
    /// <summary>
    /// Disabled while a summon effect is on screen and enabled again when the effect closes.
    /// </summary>
    [SerializeField]
    private Camera m_GachaCamera;

    [Header("[SpecialColor]")]
    [SerializeField]
    private Color m_SpecialColor_Hero = Color.white;

    [SerializeField]
    private Color m_SpecialColor_legend = Color.white;

    [SerializeField]
    private Color m_SpecialColor_Myth = Color.white;

    //카드 재질.
    [Header("[BackMaterial]")]
    [SerializeField]
    private Material m_Normal_Master_Material;
    [SerializeField]
    private Material m_Premium_Master_Material;
    [SerializeField]
    private Material m_SP_Master_Material;
    [SerializeField]
    private Material m_Premium_Acc_Material;
    [SerializeField]
    private Material m_SP_Acc_Material;
    [SerializeField]
    private Material m_Premium_Armor_Material;
    [SerializeField]
    private Material m_SP_Armor_Material;
    [SerializeField]
    private Material m_Premium_Weapon_Material;
    [SerializeField]
    private Material m_SP_Weapon_Material;

    //버튼
    [Header("[Button]")]
    [SerializeField]
    private GameObject m_SkipButton;

    /// <summary>
    /// Rebuy controls; hidden by ResetSetting and shown by Update only once all cards are open
    /// inside the gacha shop.
    /// </summary>
    [SerializeField]
    private GameObject[] m_arrReBuyGroup;

    [SerializeField]
    private GameObject m_AutoBuyCheck;

    [SerializeField]
    private GameObject m_ShareButton;


    /// <summary>
    /// Only element 0 is read, and only when the shop template has exactly one cost entry.
    /// </summary>
    [Header("[WealthInfo]")]
    [SerializeField]
    private stCurrentWealthInfo[] m_arrCurrentWealthInfo;
    [SerializeField]
    private UILabel m_RebuyCostLabel;
    [SerializeField]
    private UISprite m_RebuyCostIcon;
    [SerializeField]
    private UI_WealthColorEnable m_WealthColorEnable;
    [SerializeField]
    private GameObject m_RequiredCrystalObject;
    [SerializeField]
    private UISprite m_CrystalIcon;
    [SerializeField]
    private UILabel m_CrystalCostCount;
    [SerializeField]
    private UI_WealthColorEnable m_CrystalWealthColorEnable;

    [SerializeField]
    private UILabel m_BallonToolTip;
    [SerializeField]
    private GameObject m_BallonObject;

    /// <summary>
    /// Solo or Package, chosen from the reward count in RunAnimation or OnClickSkip; a count other
    /// than 1 or 10 leaves the previous value in place.
    /// </summary>
    private eGachaOpenType m_GachaOpenType;

    private bool m_IsClickedOpenAllCard;

    private Gacha_EventHandler m_GachaSceneEventHandler;

    private GachaShopData m_GachaShopData;

    /// <summary>
    /// Set when the reveal animation starts; Update clears it once the animator reaches the end of
    /// its current state.
    /// </summary>
    private bool bbuttonAlphaChange;
    /// <summary>
    /// Latches true the first frame Update sees every expected card open, so the all-open button
    /// switch runs once per reveal.
    /// </summary>
    private bool bCheckAllOpen;

    /// <summary>
    /// Latches the tutorial hiding of skip/share so it happens once; ResetSetting does not clear
    /// it.
    /// </summary>
    private bool btutoSkip;

    /// <summary>
    /// True once the reveal is finished or the open-all coroutine has been started; it blocks a
    /// second skip or open-all.
    /// </summary>
    private bool bAllOpen;
    /// <summary>
    /// Read by _SortPriorityCard to decide whether card type takes part in ordering, so it must be
    /// set before each Sort call.
    /// </summary>
    private bool bSortCardRank;

    /// <summary>
    /// True when the shop template key is below 100; chooses the hero or equipment share type.
    /// </summary>
    private bool bSoulStonGacha;

    /// <summary>
    /// Crystals needed to cover every missing cost item when auto-buy is on; rebuilt by
    /// SetRequireCrystal.
    /// </summary>
    private int m_nTotalReqCrystal;

    /// <summary>
    /// Set by CheckValidBuy when the daily bonus item is held, in which case the cost check is
    /// skipped.
    /// </summary>
    private bool m_bFreeBuy;

    private int m_nRestFreeCount;

    private List<Gacha_Card_EventHandler> m_listSummonEffectControlEventhandler = new List<Gacha_Card_EventHandler>();
    /// <summary>
    /// Cards in the order the open-all coroutine reveals them: sorted ordinary cards first, then
    /// the sorted summon and equipment cards appended.
    /// </summary>
    private List<Gacha_Card_EventHandler> m_listpriority = new List<Gacha_Card_EventHandler>();
    /// <summary>
    /// Summon-event and equipment cards, kept apart so they are sorted by type and revealed after
    /// ordinary cards.
    /// </summary>
    private List<Gacha_Card_EventHandler> m_listSummonCard = new List<Gacha_Card_EventHandler>();

    /// <summary>
    /// Per item template ID, a running count of how many of that item the player held before each
    /// matching card; built by MakeOverLapCount.
    /// </summary>
    private Dictionary<int, int> m_DicOverLapItemCount = new Dictionary<int, int>();
    /// <summary>
    /// Item IDs that appeared on more than one card in this draw.
    /// </summary>
    private List<int> m_ListOverLapItem = new List<int>();
        
    /// <summary>
    /// Sign multiplier for _SortPriorityCard; with 1, higher card types sort later and higher card
    /// indices sort earlier.
    /// </summary>
    private int OrderValue = 1;

    /// <summary>
    /// Cost items the player is short of, with the missing amounts; filled by SetRequireCrystal and
    /// read by MakePopup.
    /// </summary>
    private List<stEnoughWealthInfo> m_listNotEnoughItemInfo = new List<stEnoughWealthInfo>();

    #region CAHCHED

    public Material Normal_Master_Material
    {
        get
        {
            return m_Normal_Master_Material;
        }
    }
    public Material Premium_Master_Material
    {
        get
        {
            return m_Premium_Master_Material;
        }
    }
    public Material SP_Master_Material
    {
        get
        {
            return m_SP_Master_Material;
        }
    }
    public Material Premium_Acc_Material
    {
        get
        {
            return m_Premium_Acc_Material;
        }
    }
    public Material SP_Acc_Material
    {
        get
        {
            return m_SP_Acc_Material;
        }
    }
    public Material Premium_Armor_Material
    {
        get
        {
            return m_Premium_Armor_Material;
        }
    }
    public Material SP_Armor_Material
    {
        get
        {
            return m_SP_Armor_Material;
        }
    }
    public Material Premium_Weapon_Material
    {
        get
        {
            return m_Premium_Weapon_Material;
        }
    }
    public Material SP_Weapon_Material
    {
        get
        {
            return m_SP_Weapon_Material;
        }
    }
    public Color SpecialColor_Hero
    {
        get
        {
            return m_SpecialColor_Hero;
        }
    }
    public Color SpecialColor_Legend
    {
        get
        {
            return m_SpecialColor_legend;
        }
    }
    public Color SpecialColor_Myth
    {
        get
        {
            return m_SpecialColor_Myth;
        }
    }
    /// <summary>
    /// Exposes the list itself rather than a copy, so callers can change its contents.
    /// </summary>
    public List<Gacha_Card_EventHandler> ListEffectControlEventhandler
    {
        get
        {
            return m_listSummonEffectControlEventhandler;
        }
    }
    #endregion



    /// <summary>
    /// Set when the player presses open-all and cleared by ResetSetting and OnClickClose.
    /// </summary>
    public bool ClickOpenAllCard
    {
        get { return m_IsClickedOpenAllCard; }
        set { m_IsClickedOpenAllCard = value;  }
    }

    public Gacha_EventHandler GachaSceneEventHandler
    {
        get
        {
            return m_GachaSceneEventHandler;
        }
        set
        {
            m_GachaSceneEventHandler = value;
        }
    }

    

    /// <summary>
    /// Prepares cards, buttons and cost displays before the first frame; ResetSetting is also the
    /// rebuy entry point.
    /// </summary>
    private void Awake()
    {
        ResetSetting();
    }

    /// <summary>
    /// Records the owned count as it stood before this card's reward. The first call for an ID
    /// stores the owned count minus nItemCount. Each later call marks the ID as a duplicate and
    /// subtracts again. Example: holding 15 with two cards of 5 each, the first call stores 10 and
    /// the second stores 5.
    /// </summary>
    public void MakeOverLapCount(int nItemTemplateID, int nItemCount)
    {
        if(!m_DicOverLapItemCount.ContainsKey(nItemTemplateID))
        {
            // The owned count read here is the current inventory total, taken once per ID on the
            // first call.
            int nCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(nItemTemplateID);
            m_DicOverLapItemCount.Add(nItemTemplateID, nCount - nItemCount);
        }
        else
        {
            // A second sighting of the same ID is what makes HasSameItem true for it.
            if(!m_ListOverLapItem.Contains(nItemTemplateID))
            {
                m_ListOverLapItem.Add(nItemTemplateID);
            }
            m_DicOverLapItemCount[nItemTemplateID] = m_DicOverLapItemCount[nItemTemplateID] - nItemCount;
        }
    }

    /// <summary>
    /// Steps the running count forward as a card reveals its amount, clamped to the current
    /// inventory. Continuing the example: 5+5 gives 10, then 10+5 gives 15, and any further
    /// addition stays at 15. It returns 0 for an ID never passed to MakeOverLapCount.
    /// </summary>
    public int AddOverLapCount(int nItemTemplateID, int addItemCount)
    {
        if (!m_DicOverLapItemCount.ContainsKey(nItemTemplateID))
        {
            return 0;
        }

        m_DicOverLapItemCount[nItemTemplateID] = m_DicOverLapItemCount[nItemTemplateID] + addItemCount;

        // The clamp keeps the shown running total from going above what the player actually owns.
        if (m_DicOverLapItemCount[nItemTemplateID] > BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(nItemTemplateID))
        {
            m_DicOverLapItemCount[nItemTemplateID] = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(nItemTemplateID);
        }

        return m_DicOverLapItemCount[nItemTemplateID];
    }

    /// <summary>
    /// Returns the running count without changing it; 0 for an unknown ID.
    /// </summary>
    public int GetOverLapCount(int nItemTemplateID)
    {
        if (!m_DicOverLapItemCount.ContainsKey(nItemTemplateID))
        {
            return 0;
        }

        return m_DicOverLapItemCount[nItemTemplateID];
    }

    public bool HasSameItem(int nItemTemplateID)
    {
        return m_ListOverLapItem.Contains(nItemTemplateID);
    }

    /// <summary>
    /// True only when the item appears on more than one card and some still-closed card has the
    /// same tree index and a fixed summon. Open cards and null slots are skipped.
    /// </summary>
    public bool CheckHasFirstSummonItem(int nItemTemplateID, int nCharacterTreeIndex)
    {
        for (int i = 0, max = m_arrCardEventHandler.Length; i < max; i++)
        {
            Gacha_Card_EventHandler cardEventHandler = m_arrCardEventHandler[i];

            if (null == cardEventHandler)
            {
                continue;
            }

            if (cardEventHandler.IS_OPEN_CARD)
            {
                continue;
            }

            // All three conditions must hold on the same closed card; HasSameItem is per item ID,
            // not per card.
            if(HasSameItem(nItemTemplateID) && cardEventHandler.IsSameItem(nCharacterTreeIndex) && cardEventHandler.SummonFixed)
            { 
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Refreshes the count shown on already-opened cards of the same tree index, so earlier
    /// duplicates show the latest running total from GetOverLapCount.
    /// </summary>
    public void PlaySameStone(int nItemTemplateID, int nCharacterTreeIndex)
    {
        for (int i = 0, max = m_arrCardEventHandler.Length; i < max; i++)
        {
            Gacha_Card_EventHandler cardEventHandler = m_arrCardEventHandler[i];

            if (null == cardEventHandler)
            {
                continue;
            }

            // Only opened cards are updated; closed ones show their count when they open.
            if (!cardEventHandler.IS_OPEN_CARD)
            {
                continue;
            }

            if (HasSameItem(nItemTemplateID) && cardEventHandler.IsSameItem(nCharacterTreeIndex))
            {
                // The same running count is pushed to every matching opened card.
                int nCount = GetOverLapCount(nItemTemplateID);
                cardEventHandler.ReplayGetCount(nCount);
            }
        }
    }


    /// <summary>
    /// Starts the normal reveal. Exactly 1 or 10 items selects the open type and its button label;
    /// any other count keeps the previous type and label. Afterward Update watches the animator to
    /// finish the button change.
    /// </summary>
    public void RunAnimation(int nItemCount)
    {
        if (null != m_CardsObject)
        {
            m_CardsObject.SetActive(true);
        }

        if (1 == nItemCount)
        {
            m_GachaOpenType = eGachaOpenType.Solo;
            if (null != m_ButtonLabel)
            {
                m_ButtonLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<GachaShopManager>.Instance.GachaShopSetting.m_strSoloOpen);
            }
        }
        else if (10 == nItemCount)
        {
            m_GachaOpenType = eGachaOpenType.Package;
            if (null != m_ButtonLabel)
            {
                m_ButtonLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<GachaShopManager>.Instance.GachaShopSetting.m_strAllOpen);
            }
        }

        //카드 OK Button alpha 값 변경 애니메이션 출력.
        if (null != m_CardAnimator)
        {
            // State 1 for a single card, state 2 for ten cards; any other count also uses 1.
            int nState = 1;
            if (10 == nItemCount)
            {
                nState = 2;
            }

            // The animator was left disabled by ResetSetting, so it must be enabled before the
            // state change has any effect.
            m_CardAnimator.enabled = true;
            m_CardAnimator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("State"), nState);
            bbuttonAlphaChange = true;
        }

        UIGateKeeper.SuperOpen();
    }

    /// <summary>
    /// Polls three things each frame: the end of the reveal animation, tutorial mode, and whether
    /// all expected cards are open.
    /// </summary>
    void Update()
    {
        if(bbuttonAlphaChange)
        {
            if(null != m_CardAnimator)
            {
                // normalizedTime reaching 1.0 on layer 0 means the current state has played once
                // through; skip is then hidden and share shown.
                if(m_CardAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
                {
                    if(null != m_OKButton)
                    {
                        m_OKButton.defaultColor = Color.white;
                    }
                    bbuttonAlphaChange = false;

                    if(null!= m_SkipButton)
                    {
                        m_SkipButton.SetActive(false);
                    }

                    if(null != m_ShareButton)
                    {
                        m_ShareButton.SetActive(true);
                    }
                }
            }
        }

        // During a tutorial, skip and share are forced off once; btutoSkip keeps this from
        // re-running every frame.
        if(false == btutoSkip)
        {
            if(UITutorialManager.IS_PLAYTING_TUTORIAL)
            {
                if(null != m_SkipButton)
                {
                    m_SkipButton.SetActive(false);
                }

                if(null != m_ShareButton)
                {
                    m_ShareButton.SetActive(false);
                }

                btutoSkip = true;
            }
        }

        //모든 Character Open 확인.
        if (false == bCheckAllOpen)
        {
            // Counts open cards; null slots are ignored. For example, a pack reveal with 9 of 10
            // open keeps waiting, and the 10th opening latches bCheckAllOpen.
            int nOpen = 0;
            for (int i = 0, max = m_arrCardEventHandler.Length; i < max; i++)
			{
                Gacha_Card_EventHandler card = m_arrCardEventHandler[i];
                if(null == card)
                {
                    continue;
                }

                if (true == card.IS_OPEN_CARD)
                {
                    nOpen ++;
                }
			}

            // The count must match the open type exactly, so a solo reveal with 10 open cards or
            // an unset type never latches.
            if (10 == nOpen && eGachaOpenType.Package == m_GachaOpenType)
            {
                bCheckAllOpen = true;
            }
            else if (1 == nOpen && eGachaOpenType.Solo == m_GachaOpenType)
            {
                bCheckAllOpen = true;
            }

            if (true == bCheckAllOpen)
            {
                if (null != m_ButtonLabel)
                {
                    m_ButtonLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<GachaShopManager>.Instance.GachaShopSetting.m_strOK);
                }

                //버튼이 다 오픈했으면 skip 버튼은 끄자!!!
                if(null != m_SkipButton)
                {
                    m_SkipButton.SetActive(false);
                }

                if (null != m_ShareButton)
                {
                    m_ShareButton.SetActive(true);
                }


                // Marks the reveal done so later OK presses close the screen instead of opening
                // cards.
                bAllOpen = true;
                // Rebuy buttons appear only when the scene handler reports it was opened from the
                // gacha shop.
                if (null != GachaSceneEventHandler && GachaSceneEventHandler.IsGachaShop && null != m_arrReBuyGroup)
                {
                    for (int i = 0, max = m_arrReBuyGroup.Length; i < max; i++)
                    {
                        if (null == m_arrReBuyGroup[i])
                        {
                            continue;
                        }

                        m_arrReBuyGroup[i].SetActive(true);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Jumps the reveal to its end state. It does nothing if the card array is missing or the
    /// reveal is already finished.
    /// </summary>
    public void OnClickSkip()
    {
        if (null == m_arrCardEventHandler)
        {
            return;
        }

        // After all cards are open, skip has no effect; OK and close take over.
        if (bAllOpen)
        {
            return;
        }

        if (null != m_GachaSceneEventHandler)
        {
            m_GachaSceneEventHandler.OffSkipButtonEffect();
        }

        if (null != m_CardsObject)
        {
            m_CardsObject.SetActive(true);
        }
            
        // The card count comes from the lottery reward list, not from RunAnimation's argument; 10
        // rewards select state 4 and any other count selects state 3.
        if (null != m_CardAnimator)
        {
            int nState = 3;
            // The 1-or-10 check below mirrors RunAnimation, so the button label matches even if
            // the skip comes before the normal start.
            int nReceivedItems = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward.Count;
            if (nReceivedItems == 10)
            {
                nState = 4;
            }

            // 카드 오픈 버튼 정보 갱신.
            if (1 == nReceivedItems)
            {
                m_GachaOpenType = eGachaOpenType.Solo;
                if (null != m_ButtonLabel)
                {
                    m_ButtonLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<GachaShopManager>.Instance.GachaShopSetting.m_strSoloOpen);
                }
            }
            else if (10 == nReceivedItems)
            {
                m_GachaOpenType = eGachaOpenType.Package;
                if (null != m_ButtonLabel)
                {
                    m_ButtonLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<GachaShopManager>.Instance.GachaShopSetting.m_strAllOpen);
                }
            }

            if(null != m_OpenObject)
            {
                m_OpenObject.SetActive(true);
            }

            m_CardAnimator.enabled = true;

            #region HIT 2.8
            m_CardAnimator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("State"), nState);

            // Play with normalized time 1.0 starts layer 0 at the end of that state, so the
            // animation appears already completed.
            m_CardAnimator.Play(HavanaGlobal.GetAnimatorStringToHash("State"), 0, 1.0f);
            #endregion

            UI_Gacha_Animation_EventHandler card = m_CardAnimator.gameObject.GetComponent<UI_Gacha_Animation_EventHandler>();
            if(null != card)
            {
                card.SetIsFindEvent();
            }
        }

        // Tells the shop scene that skip was pressed and turns its background back on; outside the
        // shop only the local buttons change.
        if (null != GachaSceneEventHandler && GachaSceneEventHandler.IsGachaShop)
        {
            GachaSceneEventHandler.SkipPress = true;
            if(null != GachaSceneEventHandler.ParticleStateChecker)
            {
                GachaSceneEventHandler.ParticleStateChecker.TimeCheck = true;
            }

            if(null != GachaSceneEventHandler.GachaBackGroundObject)
            {
                GachaSceneEventHandler.GachaBackGroundObject.SetActive(true);
            }
        }

        if (null != m_SkipButton)
        {
            m_SkipButton.SetActive(false);
        }

        if (null != m_ShareButton)
        {
            m_ShareButton.SetActive(true);
        }
    }

    /// <summary>
    /// Either closes the screen or starts opening all cards. When everything is open and every
    /// active card has finished rotating, it closes. When everything is open but a rotation is
    /// still playing, it ignores the press. Otherwise it starts the open-all coroutine.
    /// </summary>
    public void OnClickOK()
    {
        //카드 전체 오픈
        if (null == m_arrCardEventHandler)
        {
            return;
        }

		//All Open 이면 OK버튼 누르면 바로 UI꺼지도록 수정
		if(true == bAllOpen && true == IsPlayTween_CardRotation()) 
        {
            // IsPlayTween_CardRotation returns true only when no active card is still rotating.
            OnClickClose();
            return;
        }

		// Reached when all cards are open but a rotation is still running; the press is dropped so
		// the player can press again.
		if (bAllOpen) 
		{
			return;
		} 

        // Cards can read this flag to know the reveal is driven by open-all rather than by single
        // clicks.
        ClickOpenAllCard = true;

        // The animator is stopped so it does not fight the per-card open animations that follow.
        m_CardAnimator.enabled = false;
        if(null != m_OKButton)
        {
            m_OKButton.defaultColor = Color.white;
        }
        // The coroutine reveals cards over several frames, while the lines after it run
        // immediately.
        StartCoroutine(OpenCardEvent(eCardClickType.eCardClickType_Open));

        // Set before the coroutine ends so a second OK press cannot start another open-all run.
        bAllOpen = true;
        if (null != m_ButtonLabel)
        {
            m_ButtonLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<GachaShopManager>.Instance.GachaShopSetting.m_strOK);
        }
    }

    /// <summary>
    /// Reveals the remaining cards. It acts only on the Open click type; Skip has no branch here
    /// and just finishes.
    /// </summary>
    private IEnumerator OpenCardEvent(eCardClickType _ClickType)
    {
        if (null == m_arrCardEventHandler || m_arrCardEventHandler.Length <= 0)
        {
            yield break;
        }

        if (eCardClickType.eCardClickType_Open == _ClickType)
        {
            // Proceeds only when every array slot produced a list entry, because ResetSetting
            // skips null slots; otherwise nothing is opened.
            if (m_listpriority.Count != (int)m_arrCardEventHandler.Length)
            {
                yield break;
            }

            // Pack reveal: cards open in m_listpriority order with 0.2 s between each, so ordinary
            // cards come first and summon or equipment cards last.
            if (m_GachaOpenType == eGachaOpenType.Package)
            {
                //카드 오픈
                for (int i = 0; i < (int)m_arrCardEventHandler.Length; i++)
                {
                    // The index runs over the array length but reads m_listpriority, which the
                    // count check above keeps the same size.
                    Gacha_Card_EventHandler cardEventHandler = m_listpriority[i];
                    if (null == cardEventHandler)
                    {
                        continue;
                    }

                    if (true == cardEventHandler.IS_OPEN_CARD)
                    {
                        continue;
                    }

                    // The delay comes before each unopened card; cards that are already open are
                    // skipped without waiting.
                    yield return new WaitForSeconds(0.2f);

                    if (null != cardEventHandler)
                    {
                        cardEventHandler.OnClickOpenCardAll();

                        // A summon-event card blocks the sequence frame by frame until it reports
                        // its event ended, so two summon effects never overlap.
                        if (cardEventHandler.IsSummonEventCard())
                        {
                            while (!cardEventHandler.IsEndSummonEventCard())
                            {
                                yield return new WaitForEndOfFrame();
                            }
                        }
                    }
                }
            }
            else if (m_GachaOpenType == eGachaOpenType.Solo)
            {
                // Solo reveal uses the first array slot directly; if that card is already open, OK
                // closes the screen instead.
                Gacha_Card_EventHandler cardEventHandler = m_arrCardEventHandler[0];
                if (null == cardEventHandler)
                {
                    yield break;
                }
                else
                {
                    if (cardEventHandler.IS_OPEN_CARD)
                    {
                        OnClickClose();
                        yield break;
                    }
                }

                cardEventHandler.OnClickOpenCardAll();

                if (cardEventHandler.IsSummonEventCard())
                {
                    while (!cardEventHandler.IsEndSummonEventCard())
                    {
                        yield return new WaitForEndOfFrame();
                    }
                }
            }
        }

        yield return null;
    }

    /// <summary>
    /// Returns true only when every active card has finished its rotation animation; inactive cards
    /// are ignored. With no active cards it returns true.
    /// </summary>
    private bool IsPlayTween_CardRotation()
    {
        for (int i = 0; i < m_arrCardEventHandler.Length; i++)
        {
            Gacha_Card_EventHandler eventHandler = m_arrCardEventHandler[i];
            if (eventHandler.gameObject.activeSelf)
            {
                if (false == eventHandler.IS_END_ROATION_ANIMATION)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Intended as an animation event: turns on every card's box collider so cards become clickable
    /// once the animation reaches that point.
    /// </summary>
    public void EnabledAllCardCollider_AnimationEvent()
    {
        //카드 히트박스.
        for (int i = 0; i < m_arrCardEventHandler.Length; i++)
        {
            Gacha_Card_EventHandler eventHandler = m_arrCardEventHandler[i];
            eventHandler.EnableBoxCollider();
        }
    }

    /// <summary>
    /// Tears down the reveal. It despawns and clears pooled troops, re-enables touch on the gacha
    /// shop and post box screens if they are loaded, refreshes the shop and mileage, and may show
    /// the review popup. It then restores the skybox, re-allows Esc and unloads the scene.
    /// </summary>
    public void OnClickClose()
    {
        // Clears models spawned for the reveal before the underlying UI returns.
        BaseManager<TroopManager>.Instance.DespawnAll();
        BaseManager<TroopManager>.Instance.ClearPool();

        GameObject go = BaseManager<UIManager>.Instance.GetOtherUI(eUIName.Pf_Ui_GachaShop);
        if (null != go)
        {
            UI_GachaShop_EventHandler eventHandler = go.GetComponent<UI_GachaShop_EventHandler>();
            if (null != eventHandler)
            {
                if (null != eventHandler.TouchDisableArea)
                {
                    eventHandler.TouchDisableArea.SetActive(false);
                }

                eventHandler.Refresh();
                eventHandler.RefreshMileage();
            }
        }

        GameObject goPostBox = BaseManager<UIManager>.Instance.GetOtherUI(eUIName.Pf_Ui_PostBox);
        if(null != goPostBox)
        {
            UI_PostBox_EventHandler eventHandler = goPostBox.GetComponent<UI_PostBox_EventHandler>();
            if(null != eventHandler)
            {
                if(null != eventHandler.TouchDisableArea)
                {
                    eventHandler.TouchDisableArea.SetActive(false);
                }
            }
        }

        // The review popup is shown only when the review manager reports its saved key as set.
        if(BaseManager<MarketReviewManager>.Instance.SAVEDKEY)
        {
            BaseManager<MarketReviewManager>.Instance.ShowReviewPopup();
        }

        // Puts back the skybox that the UI manager recorded before the gacha scene changed it.
        RenderSettings.skybox = BaseManager<UIManager>.Instance.GachaPrevSkyBoxMaterial ;

        ClickOpenAllCard = false;

        // Undoes the Esc block that ResetSetting set while the reveal was active.
        BaseManager<PopupManager>.Instance.IgnoreEsc = false;

        // The unload runs in a coroutine so this handler finishes before the scene goes away.
        StartCoroutine(unloadScecn());
    }

    /// <summary>
    /// Waits two end-of-frame points, then unloads the scene named "Gacha", which holds this
    /// component.
    /// </summary>
    IEnumerator unloadScecn()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        UnityEngine.SceneManagement.SceneManager.UnloadScene("Gacha");
    }

    /// <summary>
    /// Shows the summon effect popup for a card. It returns early when there is no prefab, the tree
    /// index is 0, or the instance lacks the summon handler. While the popup is up, the gacha
    /// camera and background are turned off; _CloseEffectPrefab turns them back on.
    /// </summary>
    public void MakeSummonPrefab(int nsummonTreeIndex, int nstoneCount, bool bSummonFixed, Material material, Gacha_Card_EventHandler eventCard)
    {
        if(null == m_SummonEffectPrefab)
        {
            return;
        }

        // A tree index of 0 means no summon to show, so no effect and no camera change happen.
        if(0 == nsummonTreeIndex)
        {
            return;
        }

        // Passing null as the parent adds the instance without a parent.
        GameObject go = NGUITools.AddChild(null, m_SummonEffectPrefab);

        if(null == go)
        {
            return;
        }

        UI_Gacha_Summon_EventHandler eventHandler = go.GetComponent<UI_Gacha_Summon_EventHandler>();

        if(null == eventHandler)
        {
            return;
        }

        //카메라 끄기.
        if(null != m_GachaCamera)
        {
            // The camera is turned off only after the prefab has been created and checked, so a
            // failed creation leaves the view untouched.
            m_GachaCamera.enabled = false;
        }

        //BackGround Device 끄기.
        if(null != GachaSceneEventHandler && null != GachaSceneEventHandler.GachaBackGroundObject)
        {
            GachaSceneEventHandler.GachaBackGroundObject.SetActive(false);
        }

        // The callback arguments are positional: [0] the card, [1] the tree index boxed as int;
        // _CloseEffectPrefab reads them in that order.
        eventHandler.SetOkCallBack(_CloseEffectPrefab, new object[] { eventCard, nsummonTreeIndex });
        eventHandler.StoneCount = nstoneCount;
        eventHandler.SummonTreeIndex = nsummonTreeIndex;
        eventHandler.SummonFixed = bSummonFixed;
        eventHandler.Init(eSummonPopupType.NONE);
    }

    /// <summary>
    /// Closes a summon effect. It despawns and later deletes the popup and marks the card's summon
    /// event ended, which lets a waiting OpenCardEvent continue. It may place a copy of the
    /// summoned character, then turns the background and camera back on.
    /// </summary>
    private void _CloseEffectPrefab(GameObject UIObject, object[] arrParams = null)
    {
        //Prefab 삭제.
        UI_Gacha_Summon_EventHandler eventHandler = null;
        if (null != UIObject)
        {
            eventHandler = UIObject.GetComponent<UI_Gacha_Summon_EventHandler>();
            if (null != eventHandler)
            {
                eventHandler.DespawnObject();
            }
        }

        // Index 1 is read as a nullable int, so a missing or non-int value gives no tree index and
        // skips the model step.
        if(arrParams.Length > 0)
        {
            Gacha_Card_EventHandler eventCard = arrParams[0] as Gacha_Card_EventHandler;
            int? nSummonTreeIndex = arrParams[1] as int?;
            if(null != eventCard)
            {
                //카드 복구.
                eventCard.SetSummonEventEnd();

                //스페셜 수비모나 생성시 모델링 보여주기.
                if(nSummonTreeIndex.HasValue &&
                    null != m_GachaSceneEventHandler &&
                    null != m_GachaSceneEventHandler.ListPrefabPos)
                {
                    //캐릭터 변신 체크.
                    bool bChange = false;

                    // The card index must be inside the scene's position list before a character
                    // copy is made.
                    if(m_GachaSceneEventHandler.ListPrefabPos.Count > eventCard.CardIndex)
                    {
                        GameObject go = BaseManager<TroopManager>.Instance._MakeCopySummonCharacter(nSummonTreeIndex.Value);
                        if(null != go)
                        {
                            // Pack reveals put the model under the card's own slot; solo reveals
                            // use the single solo position and mark bChange for SetSummonEffect.
                            if(m_GachaOpenType == eGachaOpenType.Package)
                            {
                                go.transform.SetParent(m_GachaSceneEventHandler.ListPrefabPos[eventCard.CardIndex], false);
                                go.transform.localPosition = Vector3.zero;
                            }
                            else if(m_GachaOpenType == eGachaOpenType.Solo)
                            {
                                go.transform.SetParent(m_GachaSceneEventHandler.SoloPrefabPos, false);
                                go.transform.localPosition = Vector3.zero;

                                bChange = true;
                            }
                        }
                    }

                    // Runs whenever the tree index and position list exist, even when no model was
                    // created.
                    m_GachaSceneEventHandler.SetSummonEffect(eventCard.CardIndex, (int)eventCard.CardType, bChange);
                }
            }
        }

        //BackGround Device 켜기.
        if(null != m_GachaSceneEventHandler && null != GachaSceneEventHandler.GachaBackGroundObject)
        {
            // Restored after the card is handled, in the reverse order of MakeSummonPrefab.
            m_GachaSceneEventHandler.GachaBackGroundObject.SetActive(true);
        }

        //카메라 켜기.
        if (null != m_GachaCamera)
        {
            m_GachaCamera.enabled = true;
        }

        if(null != eventHandler)
        {
            eventHandler.DeleteSelfObject();
        }
    }

    /// <summary>
    /// Drops the scene handler reference and empties the card lists when the component is
    /// destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if(null != m_GachaSceneEventHandler)
        {
            m_GachaSceneEventHandler = null;
        }

        if (null != m_listSummonCard)
        {
            m_listSummonCard.Clear();
        }

        if (null != m_listpriority)
        {
            m_listpriority.Clear();
        }
    }

    // 오픈하는 순서 데이터.
    int _SortPriorityCard(Gacha_Card_EventHandler data1, Gacha_Card_EventHandler data2)
    {
        // Comparison for List.Sort. With bSortCardRank on, a lower card type comes first. Ties, or
        // any pair with rank off, put the higher CardIndex first. Example with rank off: indices
        // 0, 1, 2 sort to 2, 1, 0. With rank on, types 3 and 1 put the type-1 card first
        // regardless of index.
        int nSortEndState1 = (int)data1.CardType;
        int nSortEndState2 = (int)data2.CardType;
        if (data1 == data2)
        {
            return 0;
        }
        // bSortCardRank is a field, not an argument, so the caller sets it before each Sort.
        if (true == bSortCardRank)
        {
            if (nSortEndState1 > nSortEndState2)
            {
                return OrderValue;
            }
            else if (nSortEndState1 < nSortEndState2)
            {
                return -OrderValue;
            }
        }

        //랭크가 같으면 카드 인덱스로 정렬.
        if (data1.CardIndex > data2.CardIndex)
        {
            // A positive result places data1 after data2, so a larger index returning a negative
            // value puts it earlier.
            return -OrderValue;
        }
        else if (data1.CardIndex < data2.CardIndex)
        {
            return OrderValue;
        }

        return 0;
    }

    /// <summary>
    /// Returns the screen to its pre-reveal state and rebuilds the card order. It resets latches,
    /// duplicate counts, buttons, lists and card flags, then sorts, restarts the animator and
    /// refreshes both cost displays. It is called from Awake and after a successful rebuy.
    /// </summary>
    private void ResetSetting()
    {
        // Clears models from a previous reveal before new cards are set up.
        BaseManager<TroopManager>.Instance.DespawnAll();

        #region HIT 2.8
        // Clearing the latch lets Update detect the next all-open state.
        bCheckAllOpen = false;
        #endregion

        m_DicOverLapItemCount.Clear();
        m_ListOverLapItem.Clear();

        // Keeps the previous shop data when the manager has none, so rebuy and cost displays still
        // have a target.
        if(null != BaseManager<GachaShopManager>.Instance.LastBuyGachaShopID)
        {
            m_GachaShopData = BaseManager<GachaShopManager>.Instance.LastBuyGachaShopID;
        }


        //버튼 초기화.
        if(null != m_arrReBuyGroup)
        {
            for (int i = 0, max = m_arrReBuyGroup.Length; i < max; i++)
            {
                if (null == m_arrReBuyGroup[i])
                {
                    continue;
                }

                m_arrReBuyGroup[i].SetActive(false);
            }
        }


        // On Awake this handler is normally not assigned yet, so this step mainly affects the
        // rebuy path.
        if(null != GachaSceneEventHandler)
        {
            GachaSceneEventHandler.SkipPress = false;
            GachaSceneEventHandler.SetAllOffSummonEffect();
        }

        //버튼 스킵 기준 변경.
        if (null != m_SkipButton)
        {
            m_SkipButton.SetActive(true);
        }

        if (null != m_ShareButton)
        {
            m_ShareButton.SetActive(false);
        }

        if (null != m_listSummonCard)
        {
            m_listSummonCard.Clear();
        }

        if (null != m_listpriority)
        {
            m_listpriority.Clear();
        }

        if (null != m_CardsObject)
        {
            m_CardsObject.SetActive(false);
        }

        if (null != m_ExitObject)
        {
            m_ExitObject.SetActive(false);
        }

        if(null != m_OpenObject)
        {
            m_OpenObject.SetActive(false);
        }

        if(null != m_AutoBuyCheck)
        {
            m_AutoBuyCheck.SetActive(BaseManager<OptionManager>.Instance.GACHA_SHOP_WEALTH_AUTO_BUY);
        }

        // Each non-null card is closed, linked back to this screen and sorted into one of two
        // lists; null slots are left out of both lists, which makes OpenCardEvent refuse to run.
        for (int i = 0; i < m_arrCardEventHandler.Length; i++)
        {
            Gacha_Card_EventHandler eventHandler = m_arrCardEventHandler[i];
            if (null == eventHandler)
            {
                continue;
            }
            eventHandler.IS_OPEN_CARD = false;
            eventHandler.ControlHandler = this;
            eventHandler.OnCardEffect();

            // Summon-event and equipment cards both go to the later group, so they are revealed
            // after ordinary cards.
            if (eventHandler.IsSummonEventCard())
            {
                m_listSummonCard.Add(eventHandler);
            }
            else if(eventHandler.IsEquipCard())
            {
                m_listSummonCard.Add(eventHandler);
            }
            else
            {
                m_listpriority.Add(eventHandler);
            }
        }

        // Ordinary cards sort by index alone, highest first.
        bSortCardRank = false;
        m_listpriority.Sort(_SortPriorityCard);

        // Summon and equipment cards sort by type first, then by index.
        bSortCardRank = true;
        m_listSummonCard.Sort(_SortPriorityCard);
        
        // The combined list keeps all ordinary cards ahead of all summon and equipment cards.
        m_listpriority.AddRange(m_listSummonCard);

        if (null != m_CardAnimator)
        {
            // Deactivating and reactivating the object resets the Animator to its default state;
            // it is then disabled until a reveal starts.
            m_CardAnimator.speed = 1.0f;

            m_CardAnimator.gameObject.SetActive(false);
            m_CardAnimator.gameObject.SetActive(true);

            m_CardAnimator.enabled = false;
        }

        bAllOpen = false;


        ClickOpenAllCard = false;

        // Esc is ignored while the reveal is up; OnClickClose turns it back on.
        BaseManager<PopupManager>.Instance.IgnoreEsc = true;

        // The cost display runs before the crystal calculation; both read m_GachaShopData set
        // earlier in this method.
        RefreshCurrentWealth();
        SetRequireCrystal();
    }

    /// <summary>
    /// Fills the rebuy cost icon and label, the share type flag and the mission tooltip balloon
    /// from the last purchased shop template. It does nothing without shop data.
    /// </summary>
    private void RefreshCurrentWealth()
    {
        if(null == m_GachaShopData)
        {
            return;
        }

        //일단 뽑기중만 보여지니까, 그냥 해놓자.
        GachaShopTemplate template = BaseManager<GachaShopTemplateManager>.Instance.GetGachaShopTemplate(m_GachaShopData.GACHA_TEMPLATE_ID);
        if (null != template)
        {
            // Example: a template key of 42 marks a hero (soul stone) draw, and 150 marks
            // equipment; only the share type depends on this.
            int nTemplateKey = HavanaGlobal.GetInteger(template.KEY);
            //100 이하는 무조건 영웅을 뽑는다.
            if(100 > nTemplateKey)
            {
                bSoulStonGacha = true;
            }
            else
            {
                bSoulStonGacha = false;
            }

        }

        if (null != m_BallonObject)
        {
            m_BallonObject.SetActive(false);
        }

        // The balloon text stays empty and hidden unless the template names a mission.
        string strBallonMessage = string.Empty;
        // 레벨업 미션 목표 체크.
        if(null != template && false == string.IsNullOrEmpty(template.MISSION_ID))
        {
            // The balloon is shown whenever the template has a mission ID, even if that mission is
            // not found and the text stays empty.
            MissionInstanceData missionInstance = BaseManager<UserManager>.Instance.GetSelf().Mission_Instance.GetMissionByDataId(template.MISSION_ID);

            if(null != missionInstance && null != missionInstance.MISSION_DATA)
            {
                if(missionInstance.IsCurrentComplete())
                {
                    strBallonMessage = BaseManager<StringTable>.Instance.GetString(m_GachaShopData.TOOLTIP_2);
                }
                else
                {
                    // Example: a mission needing 5 with a count of 3 formats TOOLTIP_1 with 2.
                    int nLeftCount = missionInstance.GetRequireCount() - missionInstance.COUNT;
                    strBallonMessage = string.Format(BaseManager<StringTable>.Instance.GetString(m_GachaShopData.TOOLTIP_1), nLeftCount);
                }
            }
            
            // 말풍선도 같이 체크.
            if (null != m_BallonObject)
            {
                m_BallonObject.SetActive(true);
            }
        }

        if(null != m_BallonToolTip)
        {
            m_BallonToolTip.text = strBallonMessage;
        }

        // The rebuy cost display always uses the first cost entry; the template is expected to
        // have at least one.
        if (null != template)
        {
            if(null != m_RebuyCostIcon)
            {
                m_RebuyCostIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(template.LIST_COST_ID[0], eItemInfoDataType.ICON);
            }

            if(null != m_RebuyCostLabel)
            {
                m_RebuyCostLabel.text = string.Format("x{0}", template.LIST_COST_COUNT[0].ToString("#,##0"));
            }

            if (null != m_WealthColorEnable)
            {
                m_WealthColorEnable.SetWealthItem(template.LIST_COST_ID[0], template.LIST_COST_COUNT[0], true);
                m_WealthColorEnable.Refresh();
            }

            // With two or more cost entries, the owned-amount panel is left as it was.
            if (template.LIST_COST_ID.Count != 1)
            {
                return;
            }

            if (null != m_arrCurrentWealthInfo[0].m_ReqItemIcon)
            {
                string strIconBackgroundName = BaseManager<ItemManager>.Instance.GetItemInfo(template.LIST_COST_ID[0], eItemInfoDataType.ICON);
                m_arrCurrentWealthInfo[0].m_ReqItemIcon.spriteName = strIconBackgroundName;
            }

            if (null != m_arrCurrentWealthInfo[0].m_nCurrentCount)
            {
                m_arrCurrentWealthInfo[0].m_nCurrentCount.text = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(template.LIST_COST_ID[0]).ToString("#,##0");
            }
        }
    }

    /// <summary>
    /// Sends a rebuy of the last purchased shop item with the current auto-buy option. The reply
    /// goes to OnReciveBuy, which is named as a string, so renaming that method breaks the reply.
    /// </summary>
    public void OnClickReBuy()
    {
        if(false == CheckValidBuy())
        {
            return;
        }

        // Uses the manager's LastBuyGachaShopID key directly, not m_GachaShopData.
        BaseManager<NetworkManager>.Instance.SendBuyShopUsebleItem(BaseManager<GachaShopManager>.Instance.LastBuyGachaShopID.m_strKey, BaseManager<OptionManager>.Instance.GACHA_SHOP_WEALTH_AUTO_BUY, this, "OnReciveBuy");
    }

    /// <summary>
    /// Checks shop data and template, then sets the free-buy flag from the daily bonus item. It
    /// then always checks inventory slots and, unless the buy is free, checks each cost. The first
    /// failure shows a popup and returns false.
    /// </summary>
    private bool CheckValidBuy()
    {
        if (null == m_GachaShopData)
        {
            return false;
        }

        GachaShopTemplate template = BaseManager<GachaShopTemplateManager>.Instance.GetGachaShopTemplate(m_GachaShopData.GACHA_TEMPLATE_ID);
        if (null == template)
        {
            return false;
        }

        // Cleared first so a previous call's free status cannot carry over.
        m_bFreeBuy = false;

        //소지아이템 보다 많이 사는지.
        if(m_GachaShopData.HasBonusDailyTemplate())
        {
            GachaShopBonusTemplate BonusTemplate = m_GachaShopData.GetGachaShopBounsTemplate();

            int nItemCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(BonusTemplate.ITEM_ID);
            // Holding at least one bonus item makes this buy free; 0 means the normal costs apply.
            if (0 < nItemCount)
            {
                m_bFreeBuy = true;
            }
            else
            {
                m_bFreeBuy = false;
            }
        }

        //슬롯 체크.
        if(false == m_GachaShopData.CheckEnoughSlot(BaseManager<UserManager>.Instance.GetSelf().Item_Instance, BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex))
        {
            // The slot check runs even for free buys, before the cost loop.
            BaseManager<UIManager>.Instance.ShowItemSlotPopup();
            return false;
        }

        //필요한 아이템 갯수 부족으로 풀력 못하는지 확인.
        if (false == m_bFreeBuy)
        {
            // Each cost is checked on its own. For example, costs of 100 and 5 with holdings of
            // 120 and 4 fail on the second entry.
            for (int i = 0, max = template.LIST_COST_ID.Count; i < max; i++)
            {
                int nItemCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(template.LIST_COST_ID[i]);
                if (nItemCount < template.LIST_COST_COUNT[i])
                {
                    string strTitle = BaseManager<StringTable>.Instance.GetString(template.NOT_ENOUGH_TITLE);
                    BaseManager<UIManager>.Instance.ShowVolatilePopup(strTitle, null);
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Jumps to the screen set by the template's shortcut, typically to obtain the missing cost
    /// item.
    /// </summary>
    public void OnClick_NotEnough()
    {
        if (null == m_GachaShopData)
        {
            return;
        }

        GachaShopTemplate template = BaseManager<GachaShopTemplateManager>.Instance.GetGachaShopTemplate(m_GachaShopData.GACHA_TEMPLATE_ID);
        if (null == template)
        {
            return;
        }

        BaseManager<ShortCutManager>.Instance.ChangeUI(template.SHORTCUT_ID);
    }

    public void DoNotthing()
    {
 
    }


    /// <summary>
    /// Confirm action of MakePopup's message box, called by the string name "AutoBuyWealth". It
    /// checks crystals against the total from SetRequireCrystal and then sends the purchase with
    /// auto-buy forced on.
    /// </summary>
    private void AutoBuyWealth()
    {
        BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetWealthItemTemplateBySubType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH);

        // Too few crystals for the computed total opens the not-enough popup for the crystal item
        // instead of sending.
        if (m_nTotalReqCrystal > BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(itemTemplate))
        {
            BaseManager<PopupManager>.Instance.MakePopupNotEnoughObject(itemTemplate.ItemTemplateID);
            return;
        }

        BaseManager<NetworkManager>.Instance.SendBuyShopUsebleItem(m_GachaShopData.m_strKey, true, this, "OnReciveBuy");
    }

    /// <summary>
    /// Builds the auto-buy confirmation. It stops for missing slots, and also when auto-buy is on
    /// and crystals do not cover the total. Otherwise it lists up to two short items with their
    /// missing amounts and the crystal total. An empty shortfall list shows nothing.
    /// </summary>
    private void MakePopup()
    {
        if (false == m_GachaShopData.CheckEnoughSlot(BaseManager<UserManager>.Instance.GetSelf().Item_Instance, BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex))
        {
            BaseManager<UIManager>.Instance.ShowItemSlotPopup();
            return;
        }

        BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetWealthItemTemplateBySubType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH);
        if (true == BaseManager<OptionManager>.Instance.GACHA_SHOP_WEALTH_AUTO_BUY && m_nTotalReqCrystal > BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(itemTemplate))
        {
            BaseManager<PopupManager>.Instance.MakePopupNotEnoughObject(itemTemplate.ItemTemplateID);
            return;
        }

        if(m_listNotEnoughItemInfo.Count > 0)
        {
            string strTooltip = string.Empty;

            string strCrystalName = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(itemTemplate, eItemInfoDataType.NAME));
            // Only the first two shortfall entries are named; with three or more, the third and
            // later are left out of the text but still counted in the crystal total.
            if(m_listNotEnoughItemInfo.Count > 1)
            {
                strTooltip = string.Format(BaseManager<StringTable>.Instance.GetString(BaseManager<GachaShopManager>.Instance.GachaShopSetting.m_strPopupTooltip_2), 
                    m_listNotEnoughItemInfo[0].m_strItemName, 
                    m_listNotEnoughItemInfo[0].m_nReqCount,
                    m_listNotEnoughItemInfo[1].m_strItemName,
                    m_listNotEnoughItemInfo[1].m_nReqCount,
                    strCrystalName,
                    m_nTotalReqCrystal);
            }
            else
            {
                strTooltip = string.Format(BaseManager<StringTable>.Instance.GetString(BaseManager<GachaShopManager>.Instance.GachaShopSetting.m_strPopupTooltip_1), 
                    m_listNotEnoughItemInfo[0].m_strItemName, 
                    m_listNotEnoughItemInfo[0].m_nReqCount, 
                    strCrystalName,
                    m_nTotalReqCrystal);
            }

            BaseManager<UIManager>.Instance.ShowMessageBox_OKCancel(  BaseManager<StringTable>.Instance.GetString(BaseManager<GachaShopManager>.Instance.GachaShopSetting.m_strPopupTitle),
                            strTooltip,
                            this,
                            "AutoBuyWealth",
                                            string.Empty, false);
        }
    }

    /// <summary>
    /// Reply handler for both rebuy paths. On success it resets this screen and has the scene
    /// prepare the next reveal; on any other result it leaves the screen as is.
    /// </summary>
    private void OnReciveBuy(object recvBody)
    {
        if (ePacketResult.PACKET_RESULT_SUCCESSED != BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult)
        {
            return;
        }

        // ResetSetting runs first so the cards and lists are fresh before the scene re-runs its
        // reveal setup.
        ResetSetting();
        GachaSceneEventHandler.ReBuySetting();
    }

    /// <summary>
    /// Flips the stored auto-buy option, mirrors it on the checkbox and recomputes the crystal
    /// requirement display.
    /// </summary>
    public void OnClickAutoBuy()
    {
        bool bAutoBuy = !BaseManager<OptionManager>.Instance.GACHA_SHOP_WEALTH_AUTO_BUY;

        if(null != m_AutoBuyCheck)
        {
            m_AutoBuyCheck.SetActive(bAutoBuy);
        }

        BaseManager<OptionManager>.Instance.GACHA_SHOP_WEALTH_AUTO_BUY = bAutoBuy;

        SetRequireCrystal();
    }

    /// <summary>
    /// With auto-buy on, sums the missing amount of each cost item and converts it to crystals. It
    /// fills the shortfall list and shows the crystal cost only when the total is above 0. With
    /// auto-buy off, it hides that object and leaves the previous totals in place.
    /// </summary>
    private void SetRequireCrystal()
    {
        if(null == m_GachaShopData)
        {
            return;
        }

        bool bAutoBuy = BaseManager<OptionManager>.Instance.GACHA_SHOP_WEALTH_AUTO_BUY;
        // 자동 구매 미체크.
        if (false == bAutoBuy)
        {
            // The earlier total and shortfall list are not cleared on this path.
            if (null != m_RequiredCrystalObject)
            {
                m_RequiredCrystalObject.SetActive(bAutoBuy);
            }

            return;
        }

        // Both fields are rebuilt from scratch on each call so entries from a previous cost state
        // do not accumulate.
        GachaShopTemplate template = BaseManager<GachaShopTemplateManager>.Instance.GetGachaShopTemplate(m_GachaShopData.GACHA_TEMPLATE_ID);
        m_nTotalReqCrystal = 0;
        m_listNotEnoughItemInfo.Clear();
        for (int i = 0, max = template.LIST_COST_ID.Count ; i < max ; ++i )
        {
            int nItemCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(template.LIST_COST_ID[i]);
            if(nItemCount < template.LIST_COST_COUNT[i])
            {
                stEnoughWealthInfo enoughWealthInfo = new stEnoughWealthInfo();
                enoughWealthInfo.m_nItemID = template.LIST_COST_ID[i];
                // Example: a cost of 100 with 60 owned records a shortfall of 40.
                enoughWealthInfo.m_nReqCount = template.LIST_COST_COUNT[i] - nItemCount;
                enoughWealthInfo.m_strItemName = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(template.LIST_COST_ID[i], eItemInfoDataType.NAME));

                // Each shortfall is converted with rounding off, and the converted values add into
                // m_nTotalReqCrystal.
                m_listNotEnoughItemInfo.Add(enoughWealthInfo);

                //수트라 전환.
                m_nTotalReqCrystal +=  BaseManager<ItemManager>.Instance.GetConversionRatioCrystal(template.LIST_COST_ID[i], enoughWealthInfo.m_nReqCount, eRoundingType.OFF);
            }
        }

        // With nothing missing, the total stays 0 and the crystal cost object is hidden even
        // though auto-buy is on.
        if (0 < m_nTotalReqCrystal)
        {

            BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetWealthItemTemplateBySubType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH);
            if (null != itemTemplate)
            {
                if (null != m_CrystalIcon)
                {
                    m_CrystalIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(itemTemplate, eItemInfoDataType.ICON);
                }

                if (null != m_CrystalCostCount)
                {
                    m_CrystalCostCount.text = string.Format("X{0}", m_nTotalReqCrystal.ToString("#,##0"));
                }

                if (null != m_CrystalWealthColorEnable)
                {
                    m_CrystalWealthColorEnable.SetWealthItem(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH, m_nTotalReqCrystal, true);
                    m_CrystalWealthColorEnable.Refresh();
                }
            }
        }
        else
        {
            bAutoBuy = false;
        }

        if(null != m_RequiredCrystalObject)
        {
            m_RequiredCrystalObject.SetActive(bAutoBuy);
        }
    }

    /// <summary>
    /// Starts a share of the result, typed as a hero or equipment draw by the flag
    /// RefreshCurrentWealth set.
    /// </summary>
    public void OnClick_FacebookShare()
    {
        if (bSoulStonGacha)
        {
            BaseManager<PublisherManager>.Instance.FaceBookShare(_facebookshare, eFaceBookShareType.gacha_hero.ToString());
        }
        else
        {
            BaseManager<PublisherManager>.Instance.FaceBookShare(_facebookshare, eFaceBookShareType.gacha_equipment.ToString());
        }
    }

    /// <summary>
    /// Share result callback; only SUCCESS and RETRY are logged, and FAILED and RESET do nothing.
    /// </summary>
    private void _facebookshare(ePublisherResult result, params object[] param)
    {
        switch (result)
        {
            case ePublisherResult.SUCCESS:
                Debug.ForceLogError("ScreenShot Success");
                break;
            case ePublisherResult.FAILED:
                break;
            case ePublisherResult.RESET:
                break;
            case ePublisherResult.RETRY:
                Debug.ForceLogError("none login");
                break;
        }
    }

    /// <summary>
    /// Lets other code show or hide the share button, which Update and the skip handler also
    /// toggle.
    /// </summary>
    public void SetFBShareButtonActive(bool bActive)
    {
        if(null != m_ShareButton)
        {
            m_ShareButton.SetActive(bActive);
        }
    }

    /// <summary>
    /// Kind of open request; OpenCardEvent acts only on the Open value.
    /// </summary>
    enum eCardClickType
    {
        eCardClickType_Open = 0,
        eCardClickType_Skip,
    } // eCardClickType
    
    /// <summary>
    /// Values 1 and 10 equal the card counts that select each type.
    /// </summary>
    enum eGachaOpenType
    {
        NONE = 0,
        Solo = 1,
        Package = 10,
    } // eGachaOpenType

    /// <summary>
    /// Serializable so its fields can be set in the Inspector through m_arrCurrentWealthInfo.
    /// </summary>
    [System.Serializable]
    private struct stCurrentWealthInfo
    {
        public UISprite m_ReqItemIcon;
        public UILabel m_nCurrentCount;
    }

    /// <summary>
    /// One missing cost item: its ID, display name and the amount still needed.
    /// </summary>
    private struct stEnoughWealthInfo
    {
        public int m_nItemID;
        public string m_strItemName;
        public int m_nReqCount;
    }
}

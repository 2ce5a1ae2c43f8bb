/*
 * Shows the result popup after a hero item level-up. Init places the pre-upgrade item under the
 * intro position and starts a coroutine that waits for the intro animator to finish, hides the
 * intro and runs the outro. The outro shows the upgraded item, stores both item infos in
 * base-class fields, works out the exp bar and calls Refresh. Refresh draws the main and sub
 * stats, comparing pre-upgrade and upgraded values, then the level and exp widgets.
 * PopupManager.IgnoreEsc stays true from Awake until OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



/// <summary>
/// Relies on base-class state: m_MainItemInstanceInfo, m_MainItemUpGradSimulInfo, m_bShowSimulStat,
/// the stat handlers, GetEquipDetailObject and SelfObject.
/// </summary>
public class UI_Hero_Levelup_Result_Popup_EventHandler : UI_Item_UpGrade_Base_EventHandler
{
	[Header("[UI_Hero_Levelup_Result_Popup_EventHandler(Child)]")]
	[SerializeField]
	private Animator	m_IntroAnimator			= null;

	[SerializeField] 
	private GameObject	m_IntroObject			= null;

	[SerializeField] 
	private GameObject	m_OutroObject			= null;

	[SerializeField]
	private Transform   m_IntroItemPos			= null; // 인트로 애니메이션에 나올 아이템 프리팹 위치

	[SerializeField]
	private Transform   m_ResultItemPos			= null; // 애니메이션 후 나올 아이템 프리팹 위치

	[SerializeField]
	private UILabel     m_SimulationLevelLabel		= null; // 시뮬레이션 레벨

	[SerializeField]
	private UILabel     m_SimulationExpValueLabel	= null; // 시뮬레이션 경험치

	[SerializeField]
	private UISprite    m_SimulationExpFillBar		= null; // 시뮬레이션 경험치 바 컨트롤

	[SerializeField]
	private UILabel 	m_PrevLv_Label 				= null; // 강화전 레벨

	[SerializeField]
	private UILabel 	m_SimulationLv_Label 		= null; // 강화 후 레벨

	private int 		m_nItemLevel            	= 0; // 아이템 현재 레벨
	private int 		m_nItemExp              	= 0; // 아이템 현재 경험치
	/// <summary>
	/// GetRemainExptoPercent can return -1, which is shown as a full bar.
	/// </summary>
	private float 		m_fExpAmount            	= 0; // 아이템 남은 경험치%
	private float 		m_fExpValue             	= 0; // 아이템 현재 경험치 바 값
	/// <summary>
	/// Set only in StartOutroAni, and Refresh dereferences it, so Refresh must not run before the
	/// outro has built the result item.
	/// </summary>
	private Hero_Item_GridItem 	m_LevelupItem       = null;

	// Item 업그레이드 적용 전 정보
	private ItemInstanceInfo m_PrevItemInfo			= null; 

	#region override
	/// <summary>
	/// Must be assigned before OK is pressed on a max-level item, because that path calls
	/// CloseWindow on it.
	/// </summary>
	public UI_Hero_Levelup_LeftWindow_EventHandler PARENT_EVENTHANDLER{ get; set; }
    private void Awake()
	{
		// Reset in OnDestroy, so the flag holds exactly as long as this popup exists.
		BaseManager<PopupManager>.Instance.IgnoreEsc = true;
	}

	private void OnDestroy()
	{
		BaseManager<PopupManager>.Instance.IgnoreEsc = false;
	}

    public void Init(ItemInstanceInfo _prevItem, ItemInstanceInfo _LevelUpItem)
	{
		// The coroutine runs up to its first yield before returning, then continues on later
		// frames while the intro item is built below.
		StartCoroutine(StartAnimation(_prevItem, _LevelUpItem));
        if (m_IntroItemPos == null)
			return;

		NGUITools.DestroyChildren(m_IntroItemPos);
        GameObject  introItem   = MakeObj(_prevItem, m_IntroItemPos);
        if (introItem == null)
            return;

		Hero_Item_GridItem  item    = introItem.GetComponent<Hero_Item_GridItem>();
        item.ITEM_INSTANCE = _prevItem;
	}

	private IEnumerator StartAnimation(ItemInstanceInfo _prevItem, ItemInstanceInfo _LevelUpItem)
	{
		yield return StartCoroutine(WaitIntroAni());
		// The intro is hidden before the outro object is activated, so the two are never shown
		// together.
		m_IntroObject.SetActive(false);
		StartOutroAni(_prevItem, _LevelUpItem);
	}

	private bool IsPlayingAnimator()
	{
		// normalizedTime counts completed loops of the current state, so values below 1 mean the
		// first pass has not ended.
		return m_IntroAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f;
	}

	private IEnumerator WaitIntroAni()
	{
		while (IsPlayingAnimator())
			yield return null;
	}

	private void StartOutroAni(ItemInstanceInfo _prevItem, ItemInstanceInfo _LevelUpItem)
	{
		m_OutroObject.SetActive(true);

		// These are stored before any early return, so the OK button and the stat refresh still
		// have both infos even when no result position is assigned.
		m_MainItemInstanceInfo = _prevItem;
        m_MainItemUpGradSimulInfo = _LevelUpItem;

		if (m_ResultItemPos == null)
			return;

		NGUITools.DestroyChildren(m_ResultItemPos);
        GameObject  obj = MakeObj(_LevelUpItem, m_ResultItemPos);
        if (obj == null)
            return;

        // The prefab comes from GetEquipDetailObject, so the item data is attached here after it
        // is instantiated.
        m_LevelupItem = obj.GetComponent<Hero_Item_GridItem>();
        m_LevelupItem.ITEM_INSTANCE = _LevelUpItem;

        // Item 업그레이드 적용 전 정보
        m_PrevItemInfo = _prevItem;

		// [1804 변경점] 경험치 바 계산 처리
		m_fExpAmount = _LevelUpItem.LEVEL_DATA.GetRemainExptoPercent(_LevelUpItem.ITEM_HAVE_EXP);
		m_fExpValue = m_fExpAmount;
		if (m_fExpAmount == -1)
			m_fExpValue = 1;
		m_nItemLevel = _LevelUpItem.ItemLevel;

		// [1804 변경점] 레벨 텍스트 적용 처리
		if(m_PrevLv_Label != null 	&& _prevItem != null)
			m_PrevLv_Label.text = _prevItem.ItemLevel.ToString();

		if(m_SimulationLv_Label != null && _LevelUpItem != null)
			m_SimulationLv_Label.text = m_nItemLevel.ToString();

		Refresh();
	}

	public override void Refresh()
	{
        //20180118 UI 히어로 레벨업 결과팝업 스텟 리로드
        m_bShowSimulStat = true;//시뮬레이션 상태를 보여줌.
        // Main stats are refreshed before sub stats; both read the item infos that StartOutroAni
        // stored.
        _RefreshMainStatLevelUp();
        _RefreshSubStatLevelUp();

		// 레벨 갱신
		if (m_SimulationLevelLabel != null)
		{
			// 최대 레벨일 경우 처리
			if (m_LevelupItem.ITEM_INSTANCE.LEVEL_DATA.IsMaxLevel(m_LevelupItem.ITEM_INSTANCE.ItemLevel) == true)
			{
				m_SimulationLevelLabel.text = "Lv. Max";
			}
			else
			{
				m_SimulationLevelLabel.text = "Lv. " + m_nItemLevel;
			}
		}

		if (m_fExpValue == -1)
			m_fExpValue = 1;

		if (m_SimulationExpValueLabel != null)
			m_SimulationExpValueLabel.text = (int)(m_fExpValue * 100) + "%";

		if (m_SimulationExpFillBar != null)
			m_SimulationExpFillBar.fillAmount = m_fExpValue;
	}

	private GameObject MakeObj(ItemInstanceInfo instance, Transform _parentTransform)
	{
		// Returns null when the base class supplies no prefab; callers check for null before using
		// the result.
		GameObject prefabObject = GetEquipDetailObject();
		if (prefabObject != null)
			return NGUITools.AddChild(_parentTransform.gameObject, prefabObject);

		return null;
	}
    #endregion override

    /// <summary>
    /// At max level no further upgrade can follow, so the parent window closes too; otherwise only
    /// this popup is removed.
    /// </summary>
    public void OnClickOK_Button()
	{
		// 업그레이드를 더이상 할수 없으면 창닫기
		if(m_MainItemUpGradSimulInfo.LEVEL_DATA.IsMaxLevel(m_MainItemUpGradSimulInfo.ItemLevel) == true)
		{
			BaseManager<PopupManager>.Instance.DeletePopupPrefab(SelfObject);
			PARENT_EVENTHANDLER.CloseWindow();
		}
		// 계속 가능
		else
		{
			BaseManager<PopupManager>.Instance.DeletePopupPrefab(SelfObject);
		}
	}

    #region Private Method
    //20180118 UI 히어로 레벨업 결과팝업 UI 수정
    //메인 스탯 레벨업 정보 갱신
    private void _RefreshMainStatLevelUp()
    {
        if (m_MainStatEventHandler == null)
            return;

        // Only weapons and body, head and boots armour have a main stat; other subtypes leave the
        // main stat widgets untouched.
        switch (m_MainItemInstanceInfo.Template.ItemSubType)
        {
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
                // 메인 스탯 처리 (무기 DPS)
                {
                    float cur_damage = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DAMAGE, m_MainItemInstanceInfo.ITEM_GROWTEMPLATE);
                    string strToatalDamage = BaseManager<StringTable>.Instance.GetString("STRING_DPS");
                    m_MainStatEventHandler.SetStat(strToatalDamage, cur_damage, eItemStatStateType.ITEM_STAT_NORMAL, true);

                    if (m_bShowSimulStat == true && m_MainSimulStatEventHandler != null)
                    {
						m_MainSimulStatEventHandler.SelfObject.SetActive(true);
                        float cur_simle_damage = cur_damage;
                        if (m_MainItemUpGradSimulInfo != null)
                        {
                            cur_simle_damage = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DAMAGE, m_MainItemUpGradSimulInfo.ITEM_GROWTEMPLATE);
                        }
                        // Only the sign is used. Positive shows the pre-upgrade value, negative
                        // shows the simulated value, and zero shows 0. For weapons every case
                        // keeps the normal state mark.
                        int result_state = HavanaGlobal.CompareFloat(cur_damage, cur_simle_damage, 1);
                        if (result_state > 0)
                        {
                            m_MainSimulStatEventHandler.SetStat(strToatalDamage, cur_damage, eItemStatStateType.ITEM_STAT_NORMAL, true);
						}
						else if (result_state < 0)
						{
							m_MainSimulStatEventHandler.SetStat(strToatalDamage, cur_simle_damage, eItemStatStateType.ITEM_STAT_NORMAL, true);
						}
						else
						{
							m_MainSimulStatEventHandler.SetStat(strToatalDamage, 0, eItemStatStateType.ITEM_STAT_NORMAL, true);
						}
					}
					else if (m_MainSimulStatEventHandler != null)
					{
						m_MainSimulStatEventHandler.SelfObject.SetActive(false);
					}
                }
                break;
            // Armour shows base defence and, unlike weapons, marks the simulated value down or up.
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:
                // 메인 스탯 처리 (방어구 방어력)
                {
                    float cur_damage = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ITEM_DEFENCE, m_MainItemInstanceInfo.ITEM_GROWTEMPLATE);
                    string strToatalDamage = BaseManager<StringTable>.Instance.GetString("STRING_ITEM_BASE_DEFENSE");
                    m_MainStatEventHandler.SetStat(strToatalDamage, cur_damage, eItemStatStateType.ITEM_STAT_NORMAL, true);

                    if (m_bShowSimulStat == true && m_MainSimulStatEventHandler != null)
                    {
						m_MainSimulStatEventHandler.SelfObject.SetActive(true);
						float cur_simle_damage = cur_damage;
                        if (m_MainItemUpGradSimulInfo != null)
                        {
                            cur_simle_damage = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ITEM_DEFENCE, m_MainItemUpGradSimulInfo.ITEM_GROWTEMPLATE);
                        }
                        // For example, a defence of 10 before the upgrade and 12 after gives a
                        // negative result, so 12 is shown with the up mark.
                        int result_state = HavanaGlobal.CompareFloat(cur_damage, cur_simle_damage, 1);
                        if (result_state > 0)
                        {
                            m_MainSimulStatEventHandler.SetStat(strToatalDamage, cur_damage, eItemStatStateType.ITEM_STAT_DOWN, true);
						}
						else if (result_state < 0)
						{
							m_MainSimulStatEventHandler.SetStat(strToatalDamage, cur_simle_damage, eItemStatStateType.ITEM_STAT_UP, true);
						}
						else
						{
							m_MainSimulStatEventHandler.SetStat(strToatalDamage, 0, eItemStatStateType.ITEM_STAT_NORMAL, true);
						}
					}
					else if (m_MainSimulStatEventHandler != null)
					{
						m_MainSimulStatEventHandler.SelfObject.SetActive(false);
					}
                }
                break;
        }
    }

    //20180118 UI 히어로 레벨업 결과팝업 UI 수정
    //서브 스탯 레벨업 정보 갱신
    private void _RefreshSubStatLevelUp()
    {
		// Both handler arrays and both item infos are required; otherwise the sub stats are left
		// as they were.
		if (m_arrSubSimulStatEventHandler == null || m_arrSubStatEventHandler == null)
            return;
        if (m_MainItemInstanceInfo == null || m_MainItemUpGradSimulInfo == null)
            return;

        // Both stat sets are built the same way, so the same status types can be compared between
        // them.
        GrowTemplateData baseStat = m_MainItemInstanceInfo.MakeVirtualStat_Level_Reinforce();
        GrowTemplateData simlStat = m_MainItemUpGradSimulInfo.MakeVirtualStat_Level_Reinforce();

        // i walks the base stats and index counts the handler slots filled. Skipped entries use no
        // slot. For example, with four values where the second is ITEM_BASE_MAX_DAMAGE, entries 0,
        // 2 and 3 fill slots 0, 1 and 2.
        for (int i = 0, index = 0; i < baseStat.VALUES.Count && index < m_arrSubStatEventHandler.Length; i++)
        {
            stGrowValue growValue = baseStat.VALUES[i];
            if (growValue.statusType == eGrowStatusType.ITEM_BASE_MAX_DAMAGE)
                continue;

            float   cur_value    = 0f;
            string  language_key = string.Empty;

            // 서브 스탯 정보 인벤아이템에 기본 스탯으로 세팅   
            cur_value    = growValue.fValue;
            // The key is "STRING_" followed by the enum member name, because format "F" writes the
            // name rather than the number.
            language_key = "STRING_" + growValue.statusType.ToString("F");

            if(m_arrSubStatEventHandler[index] != null)
                m_arrSubStatEventHandler[index].SetStat(language_key, cur_value, eItemStatStateType.ITEM_STAT_NORMAL, true);

                   // 서브 시뮬레이션 스탯 정보 세팅
                    float sim_value = cur_value;
			// The simulated value is looked up by status type, not by position, so the two lists
			// need not share an order.
			sim_value = simlStat.GetValue(growValue.statusType);

			// The simulated array is bounds-checked on its own because it may be shorter than the
			// base handler array, which the loop condition already bounds.
			if (m_arrSubSimulStatEventHandler.Length > index && m_arrSubSimulStatEventHandler[index] != null)
			{
				int result_state = HavanaGlobal.CompareFloat(cur_value, sim_value, 1);

				if (result_state > 0)
				{
					// This overload takes the status type directly, whereas the base column above
					// passes a language key.
					m_arrSubSimulStatEventHandler[index].SetStat(growValue.statusType, sim_value, eItemStatStateType.ITEM_STAT_DOWN, true);
				}
				else if (result_state < 0)
				{
					m_arrSubSimulStatEventHandler[index].SetStat(growValue.statusType, sim_value, eItemStatStateType.ITEM_STAT_UP, true);
				}
				else
				{
					m_arrSubSimulStatEventHandler[index].SetStat(growValue.statusType, 0, eItemStatStateType.ITEM_STAT_NORMAL, true);
				}
			}
            // The slot advances even when its handler is null, so base and simulated rows stay
            // paired by index.
            index++;
        }
    }
    #endregion Private Method

}

/*
 * Shows the outcome of an item enhancement as a popup. Init puts the item and the material in an
 * intro panel and starts a coroutine. The coroutine waits for the intro animation to finish, then
 * shows either the success or the fail panel. That panel holds a fresh copy of the item detail
 * object, and its stat rows compare the item before and after enhancement. The previous item and
 * the displayed item are kept in fields so the two refresh helpers can read them. Escape handling
 * in the popup manager is turned off while the popup exists and turned back on in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class UI_Hero_Enhance_Result_Popup_EventHandler : MessageBox_EventHandler
{
	/// <summary>
	/// Panel that is visible while the intro animation plays; the coroutine hides it once the
	/// animation ends.
	/// </summary>
	[SerializeField]
	private GameObject		m_IntroObj;

	[SerializeField]
	private GameObject		m_SuccessObj;
	[SerializeField]
	private GameObject		m_FailObj;

	[SerializeField]
	private Transform		m_IntroItemPos;
	[SerializeField]
	private Hero_Item_GridItem	m_IntroMaterialGridItem;

	[SerializeField]
	private Transform		m_SuccessItemPos;
	[SerializeField]
	private Transform		m_FailItemPos;

	/// <summary>
	/// The single handlers hold the main stat (damage or base defence) before and after
	/// enhancement. The arrays hold the sub stats, with one slot per row.
	/// </summary>
	[SerializeField]
	private UI_Hero_ItemStat_EventHandler m_arrPrevMainSucessStatEventHandler;
	[SerializeField]
	private UI_Hero_ItemStat_EventHandler m_arrMainSucessStatEventHandler;
	[SerializeField]
	private UI_Hero_ItemStat_EventHandler[] m_arrPrevSucessStatEventHandler;
	[SerializeField]
	private UI_Hero_ItemStat_EventHandler[] m_arrSucessStatEventHandler;

	[SerializeField]
	private UI_Hero_ItemStat_EventHandler m_arrPrevMainFailStatEventHandler;
	[SerializeField]
	private UI_Hero_ItemStat_EventHandler m_arrMainFailStatEventHandler;
	[SerializeField]
	private UI_Hero_ItemStat_EventHandler[] m_arrPrevFailStatEventHandler;
	[SerializeField]
	private UI_Hero_ItemStat_EventHandler[] m_arrFailStatEventHandler;

	public UI_Hero_Enhance_LeftWindow_EventHandler PARENT_EVENTHANDLER { get; set; } = null;

	/// <summary>
	/// Grid item inside whichever panel was filled last. _RefreshMainStat and _RefreshSubStat read
	/// the enhanced item from its ITEM_INSTANCE.
	/// </summary>
	private Hero_Item_GridItem m_EnhanceItem = null;
	/// <summary>
	/// Item as it was before enhancement, kept so the stat rows can show the old values next to the
	/// new ones.
	/// </summary>
	private ItemInstanceInfo m_PrevItemInfo = null;
  
	protected override void Awake()
	{
		base.Awake();

		PopupManager popuManager = BaseManager<PopupManager>.Instance;
		// Escape is ignored so the result cannot be closed halfway through the animation.
		// OnDestroy turns it back on.
		popuManager.IgnoreEsc = true;
	}

	public void Init(ItemInstanceInfo _prevItem, ItemInstanceInfo _EnhanceUpItem, ItemInstanceInfo _MaterialItem, bool bSuccess = true)
	{
		// The coroutine starts before any null check, so the result panel still appears when the
		// intro position is unassigned. It runs up to its first yield right away, which means the
		// animator is read during this call.
		StartCoroutine(WaitResultAni(_prevItem, _EnhanceUpItem, bSuccess));

		if(null == m_IntroItemPos)
			return;

		m_IntroObj.SetActive(true);
		NGUITools.DestroyChildren(m_IntroItemPos);

		// The intro copy is built from the enhanced item but is given the previous instance, so
		// the intro shows the item as it was before enhancement.
		GameObject obj = MakeObj(_EnhanceUpItem, m_IntroItemPos);
		if(null == obj)
			return;

		m_EnhanceItem = obj.GetComponent<Hero_Item_GridItem>();
		m_EnhanceItem.ITEM_INSTANCE	= _prevItem;

		if (m_IntroMaterialGridItem != null)
		{
			m_IntroMaterialGridItem.ITEM_INSTANCE = _MaterialItem;
		}
	}

	private bool IsPlayingAnimator()
	{
		// Reads only layer 0. A normalizedTime of 1 or more means the current state has played
		// through once, so the wait ends after the first full play.
		AnimatorStateInfo animatorStateInfo = m_IntroAnimator.GetCurrentAnimatorStateInfo(0);
		return (animatorStateInfo.normalizedTime < 1.0f);
	}

	private IEnumerator WaitResultAni(ItemInstanceInfo _prevItem, ItemInstanceInfo _EnhanceUpItem, bool bSuccess = true)
	{
		while (IsPlayingAnimator())
		{
			yield return null;
		}

		m_IntroObj.SetActive(false);
		StartResultAni(_prevItem, _EnhanceUpItem, bSuccess);
	}

	/// <summary>
	/// Both branches do the same work against different panels. Each shows its own panel, hides the
	/// other, replaces any old child under the item position with a new detail object and stores
	/// the two items. The matching refresh then fills the stat rows. If the position or the new
	/// object is missing, it returns before any stats are written.
	/// </summary>
	private void StartResultAni(ItemInstanceInfo _prevItem, ItemInstanceInfo _EnhanceUpItem, bool bSuccess = true)
	{
		if(bSuccess)
		{
			if(null != m_SuccessObj)
				m_SuccessObj.SetActive(true);

			if(null != m_FailObj)
				m_FailObj.SetActive(false);  

			if(null == m_SuccessItemPos)
				return;

			NGUITools.DestroyChildren(m_SuccessItemPos);

			GameObject obj = MakeObj(_EnhanceUpItem, m_SuccessItemPos);
			if(null == obj)
				return;

			m_EnhanceItem = obj.GetComponent<Hero_Item_GridItem>();
			m_EnhanceItem.ITEM_INSTANCE	= _EnhanceUpItem;
      
			m_PrevItemInfo = _prevItem;

			SuccessRefresh();
		}
		else
		{
			if(null != m_SuccessObj)
				m_SuccessObj.SetActive(false);

			if(null != m_FailObj)
				m_FailObj.SetActive(true);  

			if(null == m_FailItemPos)
				return;

			NGUITools.DestroyChildren(m_FailItemPos);

			GameObject obj = MakeObj(_EnhanceUpItem, m_FailItemPos);
			if(null == obj)
				return;

			m_EnhanceItem = obj.GetComponent<Hero_Item_GridItem>();
			m_EnhanceItem.ITEM_INSTANCE	= _EnhanceUpItem;
      
			m_PrevItemInfo = _prevItem;

			FailRefresh();
		}
	}

	/// <summary>
	/// For sub stats, the previous-value handlers go in as the second argument and the result
	/// handlers as the first, which matches _RefreshSubStat's parameter order.
	/// </summary>
	private void FailRefresh()
	{
		{
			// 메인 옵션 갱신
			_RefreshMainStat(m_arrPrevMainFailStatEventHandler, m_arrMainFailStatEventHandler);

			// 서브 옵션 갱신
			_RefreshSubStat(m_arrFailStatEventHandler, m_arrPrevFailStatEventHandler);
		}
	}

	private void SuccessRefresh()
	{
		{
			// 메인 옵션 갱신
			_RefreshMainStat(m_arrPrevMainSucessStatEventHandler, m_arrMainSucessStatEventHandler);

			// 서브 옵션 갱신
			_RefreshSubStat(m_arrSucessStatEventHandler, m_arrPrevSucessStatEventHandler);
		}
	}

	/// <summary>
	/// The first handler gets the previous value. The second gets the new value, marked as a drop
	/// when CompareFloat(prev, new) is positive and a rise when it is negative. When the two are
	/// equal, it gets 0 with the normal state. Only weapons (total damage) and body, head and boots
	/// (base defence) are handled, so other sub types leave both rows untouched.
	/// </summary>
	private void _RefreshMainStat(UI_Hero_ItemStat_EventHandler m_MainStatEventHandler, UI_Hero_ItemStat_EventHandler m_MainSimulStatEventHandler)
	{
		eItemSubTypeData subType = m_EnhanceItem.ITEM_INSTANCE.Template.ItemSubType;
		switch (subType)
		{
			// 무기의 경우 
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
				{
					float prevTotalDamage = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DAMAGE, m_PrevItemInfo.ITEM_GROWTEMPLATE);
					string statusName = BaseManager<StringTable>.Instance.GetString("STRING_DPS");

					m_MainStatEventHandler.SetStat(statusName, prevTotalDamage);

					// If the enhanced item has no instance, the new value stays equal to the old
					// one and the row falls into the equal branch.
					float simulStatValue = 0f;
					simulStatValue = prevTotalDamage;
					if (null != m_EnhanceItem.ITEM_INSTANCE)
					{
						simulStatValue = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DAMAGE, m_EnhanceItem.ITEM_INSTANCE.ITEM_GROWTEMPLATE);
					}

					int compare = HavanaGlobal.CompareFloat(prevTotalDamage, simulStatValue);
					if (compare > 0)
					{
						m_MainSimulStatEventHandler.SetStat(statusName, simulStatValue, eItemStatStateType.ITEM_STAT_DOWN);
					}
					else if (compare < 0)
					{
						m_MainSimulStatEventHandler.SetStat(statusName, simulStatValue, eItemStatStateType.ITEM_STAT_UP);
					}
					else
					{
						m_MainSimulStatEventHandler.SetStat(statusName, 0f, eItemStatStateType.ITEM_STAT_NORMAL);
					}
				}
				break;
			// 기본 방어력의 경우 갑옷, 투구, 신발
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:
				{
					float prevDefence = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ITEM_DEFENCE, m_PrevItemInfo.ITEM_GROWTEMPLATE);
					string statusName = BaseManager<StringTable>.Instance.GetString("STRING_ITEM_BASE_DEFENSE");

					m_MainStatEventHandler.SetStat(statusName, prevDefence);

					float afterDefence = prevDefence;
					if (null != m_EnhanceItem.ITEM_INSTANCE)
					{
						afterDefence = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ITEM_DEFENCE, m_EnhanceItem.ITEM_INSTANCE.ITEM_GROWTEMPLATE);
					}

					int compare = HavanaGlobal.CompareFloat(prevDefence, afterDefence);
					if (compare > 0)
					{
						m_MainSimulStatEventHandler.SetStat(statusName, afterDefence, eItemStatStateType.ITEM_STAT_DOWN);
					}
					else if (compare < 0)
					{
						m_MainSimulStatEventHandler.SetStat(statusName, afterDefence, eItemStatStateType.ITEM_STAT_UP);
					}
					else
					{
						m_MainSimulStatEventHandler.SetStat(statusName, 0f, eItemStatStateType.ITEM_STAT_NORMAL);
					}
				}
				break;

			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:
				{
					float prevDefence = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ITEM_DEFENCE, m_PrevItemInfo.ITEM_GROWTEMPLATE);
					string statusName = BaseManager<StringTable>.Instance.GetString("STRING_ITEM_BASE_DEFENSE");

					m_MainStatEventHandler.SetStat(statusName, prevDefence);

					float afterDefence = prevDefence;
					if (null != m_EnhanceItem.ITEM_INSTANCE)
					{
						afterDefence = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ITEM_DEFENCE, m_EnhanceItem.ITEM_INSTANCE.ITEM_GROWTEMPLATE);
					}

					int compare = HavanaGlobal.CompareFloat(prevDefence, afterDefence);
					if (compare > 0)
					{
						m_MainSimulStatEventHandler.SetStat(statusName, afterDefence, eItemStatStateType.ITEM_STAT_DOWN);
					}
					else if (compare < 0)
					{
						m_MainSimulStatEventHandler.SetStat(statusName, afterDefence, eItemStatStateType.ITEM_STAT_UP);
					}
					else
					{
						m_MainSimulStatEventHandler.SetStat(statusName, 0f, eItemStatStateType.ITEM_STAT_NORMAL);
					}
				}
				break;

			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:
				{
					float prevDefence = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ITEM_DEFENCE, m_PrevItemInfo.ITEM_GROWTEMPLATE);
					string statusName = BaseManager<StringTable>.Instance.GetString("STRING_ITEM_BASE_DEFENSE");

					m_MainStatEventHandler.SetStat(statusName, prevDefence);

					float afterDefence = prevDefence;
					if (null != m_EnhanceItem.ITEM_INSTANCE)
					{
						afterDefence = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ITEM_DEFENCE, m_EnhanceItem.ITEM_INSTANCE.ITEM_GROWTEMPLATE);
					}

					int compare = HavanaGlobal.CompareFloat(prevDefence, afterDefence);
					if (compare > 0)
					{
						m_MainSimulStatEventHandler.SetStat(statusName, afterDefence, eItemStatStateType.ITEM_STAT_DOWN);
					}
					else if (compare < 0)
					{
						m_MainSimulStatEventHandler.SetStat(statusName, afterDefence, eItemStatStateType.ITEM_STAT_UP);
					}
					else
					{
						m_MainSimulStatEventHandler.SetStat(statusName, 0f, eItemStatStateType.ITEM_STAT_NORMAL);
					}
				}
				break;
		}
	}

	/// <summary>
	/// The first array takes the after-enhancement rows and the second takes the previous rows.
	/// </summary>
	void _RefreshSubStat(UI_Hero_ItemStat_EventHandler[] m_arrSubSimulStatEventHandler, UI_Hero_ItemStat_EventHandler[] m_arrSubStatEventHandler)
	{
		if (m_arrSubSimulStatEventHandler == null || m_arrSubStatEventHandler == null)
			return;

		if (null == m_PrevItemInfo || null == m_EnhanceItem || null == m_EnhanceItem.ITEM_INSTANCE)
			return;

		// The virtual stat sets for level and reinforce are rebuilt for both items, so the two can
		// be compared stat by stat.
		GrowTemplateData strengthInstanceData = m_PrevItemInfo.MakeVirtualStat_Level_Reinforce();
		GrowTemplateData strengthSimulInstanceData = m_EnhanceItem.ITEM_INSTANCE.MakeVirtualStat_Level_Reinforce();

		// i walks the previous item's stat values and j walks the row slots. The loop ends when
		// either runs out, so extra stats are dropped and extra rows stay untouched. For example,
		// with values [ITEM_BASE_MAX_DAMAGE, A, B] and two rows, i=0 is skipped, A fills row 0 and
		// B fills row 1.
		for (int i = 0, j = 0; i < strengthInstanceData.VALUES.Count && j < m_arrSubStatEventHandler.Length; i++)
		{
			stGrowValue statusValue = strengthInstanceData.VALUES[i];

			if (statusValue.statusType == eGrowStatusType.ITEM_BASE_MAX_DAMAGE)
			{
				// Skipped without advancing j, so max damage never takes up a row.
				continue;
			}

			// 보여지는 값
			float statusPrevValue = 0f;
			string statusValueStr = string.Empty;

			statusPrevValue = statusValue.fValue;
			// The row label is a string-table key built from the enum name, for example "STRING_"
			// followed by the name of the stat type.
			statusValueStr = "STRING_" + statusValue.statusType.ToString("F");

			if (m_arrSubStatEventHandler[j] != null)
			{
				m_arrSubStatEventHandler[j].SetStat(statusValueStr, statusPrevValue);
			}

			// 강화하여 보여짐 될 때 계산숫자값
			float statusSimulValue = statusPrevValue;

			// The new value is looked up by stat type in the enhanced set, not by position, so the
			// two lists may be ordered differently.
			statusSimulValue = strengthSimulInstanceData.GetValue(statusValue.statusType);

			if (m_arrSubSimulStatEventHandler.Length > j && m_arrSubSimulStatEventHandler[j] != null)
			{
				int compare = HavanaGlobal.CompareFloat(statusPrevValue, statusSimulValue);
			
				if (compare > 0)
				{
					m_arrSubSimulStatEventHandler[j].SetStat(statusValue.statusType, statusSimulValue, eItemStatStateType.ITEM_STAT_DOWN);
				}
				else if (compare < 0)
				{
					m_arrSubSimulStatEventHandler[j].SetStat(statusValue.statusType, statusSimulValue, eItemStatStateType.ITEM_STAT_UP);
				}
				else
				{
					m_arrSubSimulStatEventHandler[j].SetStat(statusValue.statusType, 0f, eItemStatStateType.ITEM_STAT_NORMAL);
				}
			}

			j++;
		}
	}

	public void OnClickExit()
	{
		base.OnCancleClick();
	}

	public void OnClickOK()
	{
		base.DeleteSelfObject();
	}

	/// <summary>
	/// The left enhance window is found by searching the scene, and its equip detail object is
	/// cloned as a child of the given transform. Returns null if the window or its template is
	/// missing, and callers then stop filling the panel.
	/// </summary>
	private GameObject MakeObj(ItemInstanceInfo instance, Transform _parentTransform)
	{
		UI_Hero_Enhance_LeftWindow_EventHandler parent = Object.FindObjectOfType<UI_Hero_Enhance_LeftWindow_EventHandler>();
		if( null == parent)
			return null;

		GameObject obj = parent.GetEquipDetailObject();
		if(null != obj)
			return NGUITools.AddChild(_parentTransform.gameObject, obj);

		return null;
	}

	[SerializeField]
	private Animator m_IntroAnimator;

	/// <summary>
	/// Restores escape handling that Awake turned off, however the popup is closed.
	/// </summary>
	private void OnDestroy()
	{
		PopupManager popupManager = BaseManager<PopupManager>.Instance;
		popupManager.IgnoreEsc = false;
	}
}

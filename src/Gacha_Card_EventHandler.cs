/*
 * Drives one face-down reward card in the gacha reveal, tied by m_nItemIndex to a slot of the
 * player's lottery reward list. OnCardEffect must run first. It resets the card and picks its back
 * material and rarity from the reward's sub type and rank. For soul stones it also records the
 * character tree index, the required soul count and the fixed-summon flag. A click or open-all
 * then runs SummonReady. That either plays a scale effect and hands a summon to the controlling
 * UI_Gacha_EventHandler, or flips the card by rotation.
 */
#region

using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;

#endregion

public class Gacha_Card_EventHandler : CacheObject
{
	/// <summary>
	/// Position of this card's reward in m_listLotteryReward; every lookup first checks that the
	/// list is longer than this index.
	/// </summary>
	[SerializeField] private int m_nItemIndex = 0;
	/// <summary>
	/// Seconds the scale effect plays before SummonReady continues for a soul stone that reaches a
	/// summon.
	/// </summary>
	[SerializeField] private float m_fSummoneffectWaitTime = 1f;

	[SerializeField] private Hero_Item_GridItem m_ItemInfo;
	[SerializeField] private UI_Gacha_Card_Master_EventHandler m_MasterCardInfo;
	[SerializeField] public TweenRotation m_tweenRotation;
	[SerializeField] private Renderer m_BackRenderer;
	[SerializeField] private GameObject m_EffectObject;
	[SerializeField] private BoxCollider m_BoxCollider;
	[SerializeField] private GameObject m_ClickEffect;
	[SerializeField] private GameObject[] m_arrCardEffect;
	[SerializeField] public TweenScale m_tweenScale;
	[SerializeField] private GameObject m_SummonWaitEffect;

	/// <summary>
	/// Soul count needed to summon the card's character, read from CharTreeManager in OnCardEffect;
	/// it is 0 until that call.
	/// </summary>
	private int m_nSummonCount = 0;
	/// <summary>
	/// Character info ID of the soul stone's character, parsed to int; IsSameItem and the
	/// controller calls use it.
	/// </summary>
	private int m_nSummonTreeIndex = 0;

	private bool bopen = true;

	private UI_Gacha_EventHandler m_ControlHandler;
	private eCardType m_eCardType = eCardType.NORMAL;
	/// <summary>
	/// Set in OnCardEffect when this card's index is in m_listLotterySummonCardIndex; a fixed card
	/// counts as a summon whatever its soul count.
	/// </summary>
	private bool m_bSummonFixed = false;
	private bool bSummonEventEnd = false;

	public int CardIndex
	{
		get { return m_nItemIndex; }
	}

	public eCardType CardType
	{
		get { return m_eCardType; }
	}

	public UI_Gacha_EventHandler ControlHandler
	{
		get { return m_ControlHandler; }
		set { m_ControlHandler = value; }
	}

	public bool IS_END_ROATION_ANIMATION { get; set; }

	public bool IS_OPEN_CARD { get; set; }

	public bool SummonFixed
	{
		get { return m_bSummonFixed; }
	}

	/// <summary>
	/// Puts the card back face down, then classifies its reward. Armor, weapons and accessories of
	/// rank 4 become RARE and those above 4 become LEGENDARY. Those below 4 stay NORMAL with the
	/// premium material. Soul stones take their type and material from character rarity. Other sub
	/// types keep NORMAL and the current material.
	/// </summary>
	public void OnCardEffect()
	{
		if (m_tweenRotation != null)
		{
			m_tweenRotation.ResetToBeginning();
		}

		if (m_ClickEffect != null)
		{
			m_ClickEffect.SetActive(false);
		}

		m_bSummonFixed = false;

		IS_END_ROATION_ANIMATION = false;
		bSummonEventEnd = false;

		if (m_SummonWaitEffect != null)
		{
			m_SummonWaitEffect.SetActive(false);
		}

		if (m_arrCardEffect != null)
		{
			for (int idx = 0; idx < m_arrCardEffect.Length; ++idx)
			{
				GameObject target = m_arrCardEffect[idx];

				if (target == null)
				{
					continue;
				}

				target.SetActive(false);
			}
		}

		if (m_BoxCollider != null)
		{
			m_BoxCollider.enabled = false;
		}

		if (m_EffectObject != null)
		{
			m_EffectObject.SetActive(true);
		}

		// Falls back to the MeshRenderer on the rotation tween's object, so m_tweenRotation has to
		// be assigned whenever m_BackRenderer is not.
		if (m_BackRenderer == null)
		{
			m_BackRenderer = m_tweenRotation.gameObject.GetComponent<MeshRenderer>();
		}

		if (m_ItemInfo == null)
		{
			m_ItemInfo = SelfObject.GetComponentInChildren<Hero_Item_GridItem>();
		}

		if (m_MasterCardInfo == null)
		{
			m_MasterCardInfo = SelfObject.GetComponentInChildren<UI_Gacha_Card_Master_EventHandler>();
		}

		if (m_ItemInfo != null)
		{
			m_ItemInfo.SelfObject.SetActive(false);
		}

		if (m_MasterCardInfo != null)
		{
			m_MasterCardInfo.SelfObject.SetActive(false);
		}

		List<ItemInstanceInfo> rewardList = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward;
		List<int> listTemplates = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotterySummonCardIndex;

		// Reset before classifying, so a reward matching none of the cases below ends as NORMAL
		// instead of keeping an earlier value.
		m_eCardType = eCardType.NORMAL;

		if (rewardList != null &&
		    rewardList.Count > m_nItemIndex)
		{
			ItemInstanceInfo info = rewardList[m_nItemIndex];

			if (info != null)
			{
				switch (info.Template.ItemSubType)
				{
					case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:
					case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:
					case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:
					{
						if (info.Template.ItemRank >= 4)
						{
							m_BackRenderer.material = ControlHandler.SP_Armor_Material;

                            if (info.Template.ItemRank == 4)
                            {
                                m_eCardType = eCardType.RARE;
                            }
                            else
                            {
                                m_eCardType = eCardType.LEGENDARY;
                            }
						}
						else
						{
							m_BackRenderer.material = ControlHandler.Premium_Armor_Material;
						}
					}
						break;

					case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
					{
						if (info.Template.ItemRank >= 4)
						{
							m_BackRenderer.material = ControlHandler.SP_Weapon_Material;

							if (info.Template.ItemRank == 4)
                            {
                                m_eCardType = eCardType.RARE;
                            }
                            else
                            {
                                m_eCardType = eCardType.LEGENDARY;
                            }
						}
						else
						{
							m_BackRenderer.material = ControlHandler.Premium_Weapon_Material;
						}
					}
						break;

					case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING:
					case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK:
					{
						if (info.Template.ItemRank >= 4)
						{
							m_BackRenderer.material = ControlHandler.SP_Acc_Material;

							if (info.Template.ItemRank == 4)
                            {
                                m_eCardType = eCardType.RARE;
                            }
                            else
                            {
                                m_eCardType = eCardType.LEGENDARY;
                            }
						}
						else
						{
							m_BackRenderer.material = ControlHandler.Premium_Acc_Material;
						}
					}
						break;

					case eItemSubTypeData.E_ITEM_SUB_TYPE_SOUL_STONE:
					{
						CharacterTemplateData chTemplate =
							BaseManager<CharacterManager>.Instance.GetMasterTemplate_by_Soulstone(info.TemplateID);

						// With no character for this soul stone, the break leaves the switch with
						// type NORMAL, no material change and no summon data recorded.
						if (chTemplate == null)
						{
							break;
						}

						if (listTemplates.Contains(m_nItemIndex))
						{
							m_bSummonFixed = true;
						}

						string strInfoId = chTemplate.GetString(eCharacterTemplateDataType.CHARACTER_INFO_ID);

						// Convert.ToInt32 throws if the info ID string is not an integer.
						m_nSummonTreeIndex = System.Convert.ToInt32(strInfoId);
						m_nSummonCount = BaseManager<CharTreeManager>.Instance.GetReqSoulCount(m_nSummonTreeIndex);

						switch ((eCharacterRarity)(chTemplate.GetInteger(eCharacterTemplateDataType.RARITY)))
						{
							case eCharacterRarity.Normal:
							{
								m_BackRenderer.material = ControlHandler.Normal_Master_Material;
							}
								break;

							case eCharacterRarity.Rare:
							{
								m_BackRenderer.material = ControlHandler.Premium_Master_Material;
								m_eCardType = eCardType.RARE;
							}
								break;

							case eCharacterRarity.Legendary:
							{
								m_BackRenderer.material = ControlHandler.SP_Master_Material;
								m_eCardType = eCardType.LEGENDARY;
							}
								break;

							default:
							{
								m_BackRenderer.material = ControlHandler.Normal_Master_Material;
							}
								break;
						}

						ControlHandler.MakeOverLapCount(info.TemplateID, info.Count);


					}
						break;
				}
			}

			if (m_arrCardEffect != null)
			{
				// The card type's integer value is used directly as the index, so m_arrCardEffect
				// must follow the eCardType order; a shorter array or a null entry shows nothing.
				int nIndex = (int)m_eCardType;

				if (m_arrCardEffect.Length > nIndex &&
				    m_arrCardEffect[nIndex] != null)
				{
					m_arrCardEffect[nIndex].SetActive(true);
				}
			}
		}
	}

	public void SetSummonEventEnd()
	{
		bSummonEventEnd = true;
	}

	public bool IsEndSummonEventCard()
	{
		return bSummonEventEnd;
	}

	/// <summary>
	/// True for a soul stone whose count meets m_nSummonCount, or for a fixed card. With a required
	/// count of 10, a reward of 12 stones is a summon, and 5 is not unless the card is fixed.
	/// Depends on OnCardEffect having set both fields.
	/// </summary>
	public bool IsSummonEventCard()
	{
		List<ItemInstanceInfo> rewardList = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward;

		if (rewardList != null &&
		    rewardList.Count > m_nItemIndex)
		{
			ItemInstanceInfo instance = rewardList[m_nItemIndex];

			if (instance != null)
			{
				//--------------------------------------
				//++SoulStone 처리 중 아니면 건너 뛴다.
				if (instance.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_SOUL_STONE)
				{
					if (instance.Count >= m_nSummonCount)
					{
						return true;
					}
					else if (m_bSummonFixed)
					{
						return true;
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// True for any reward that is not a soul stone, including sub types other than equipment;
	/// false when the index is out of range or the slot is null.
	/// </summary>
	public bool IsEquipCard()
	{
		List<ItemInstanceInfo> rewardList = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward;

		if (rewardList != null &&
		    rewardList.Count > m_nItemIndex)
		{
			ItemInstanceInfo instance = rewardList[m_nItemIndex];

			if (instance != null)
			{
				//--------------------------------------
				//++Equip 처리 중 아니면 건너 뛴다.

				if (instance.Template.ItemSubType != eItemSubTypeData.E_ITEM_SUB_TYPE_SOUL_STONE)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Unlike OnClickCard this does not check ClickOpenAllCard, so it still runs while that flag
	/// blocks single clicks.
	/// </summary>
	public void OnClickOpenCardAll()
	{
		if (IS_OPEN_CARD == true)
		{
			return;
		}

		StartCoroutine(SummonReady());
	}

	public void OnClickCard()
	{
		if (IS_OPEN_CARD == true)
		{
			return;
		}

		if (ControlHandler.ClickOpenAllCard == true)
		{
			return;
		}

		StartCoroutine(SummonReady());
	}

	/// <summary>
	/// Reveals the card. A summon card shows the wait effect and plays the scale tween for
	/// m_fSummoneffectWaitTime seconds between SuperClose and SuperOpen. It then hides the rarity
	/// effects and snaps the rotation to its end. Any other card plays the flip and a sound chosen
	/// by rarity. Afterwards the master or item view is filled and the card is marked open.
	/// </summary>
	private IEnumerator SummonReady()
	{
		List<ItemInstanceInfo> listItemInfo = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward;

		//--------------------------------------
		//++SoulStone 처리 중
		if (IsSummonEventCard())
		{
			if (m_tweenScale != null)
			{
				UIGateKeeper.SuperClose();

				if (m_SummonWaitEffect != null)
				{
					m_SummonWaitEffect.SetActive(true);
				}

				SetTweenScale(true);
				HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.SE_UI_SUMMON_8_CARDOPENANDBRIGHT_a_v1.ToString());

				yield return new WaitForSeconds(m_fSummoneffectWaitTime);

				SetTweenScale(false);

				UIGateKeeper.SuperOpen();
			}


			if (m_arrCardEffect != null)
			{
				for (int idx = 0; idx < m_arrCardEffect.Length; ++idx)
				{
					GameObject target = m_arrCardEffect[idx];

					if (target == null)
					{
						continue;
					}

					target.SetActive(false);
				}
			}


			if (m_tweenRotation != null)
			{
				m_tweenRotation.Sample(1.0f, true);
			}
		}
		//--------------------------------------
		//++Equip 처리
		else
		{
			if (m_tweenRotation != null)
			{
				m_tweenRotation.PlayForward();

				// AfterTimeEndRotationAnimation starts only while this object is active; otherwise
				// IS_END_ROATION_ANIMATION is not set on this path.
				if (gameObject.activeSelf)
				{
					Coroutiner.StartCoroutine(AfterTimeEndRotationAnimation(m_tweenRotation.duration));
				}
			}
            if (m_eCardType == eCardType.NORMAL)
            {
                HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.SE_UI_SUMMON_11_LOWCARD_a_v1.ToString());
            }
            else if (m_eCardType == eCardType.RARE)
            {
                HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.SE_UI_SUMMON_12_MIDDLECARD_a_v1.ToString());
            }
            else
            {
                HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.SE_UI_SUMMON_13_HIGHCARD_a_v1.ToString());
            }
        }

		if (m_EffectObject != null)
		{
			m_EffectObject.SetActive(false);
		}

		if (listItemInfo != null &&
		    listItemInfo.Count > m_nItemIndex)
		{
			ItemInstanceInfo info = listItemInfo[m_nItemIndex];
			if (info != null)
			{
				//--------------------------------------
				//++SoulStone 처리 중
				if (info.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_SOUL_STONE)
				{
					if (m_MasterCardInfo != null)
					{
						// ItemTotalCount takes whatever AddOverLapCount returns for this template
						// and count.
						m_MasterCardInfo.ItemTotalCount = ControlHandler.AddOverLapCount(info.TemplateID, info.Count);

						m_MasterCardInfo.SelfObject.SetActive(true);
						m_MasterCardInfo.SummonCharacterInfoIndex = m_nSummonTreeIndex;
						// FixedSummon calls IsSummonEventCard again, so it is true both for enough
						// stones and for a fixed card; IsFirstSummon carries only the fixed flag.
						m_MasterCardInfo.FixedSummon = IsSummonEventCard();
						m_MasterCardInfo.IsFirstSummon = m_bSummonFixed;
						m_MasterCardInfo.OverLapSummon = ControlHandler.CheckHasFirstSummonItem(info.TemplateID, m_nSummonTreeIndex);
						m_MasterCardInfo.ITEM_INSTANCE = info;

						ControlHandler.PlaySameStone(info.TemplateID, m_nSummonTreeIndex);
					}

					// Same test as IsSummonEventCard. The rotation counts as finished at once, and
					// the controller builds the summon with this card's back material and a
					// reference to this card.
					if (info.Count >= m_nSummonCount ||
					    m_bSummonFixed)
					{
						IS_END_ROATION_ANIMATION = true;

						ControlHandler.MakeSummonPrefab(m_nSummonTreeIndex, info.Count, m_bSummonFixed, m_BackRenderer.material,
						                                this);
					}
				}
				else
				{
					if (m_ItemInfo != null)
					{
						m_ItemInfo.SelfObject.SetActive(true);
						m_ItemInfo.ITEM_INSTANCE = info;



					}
				}
			}
		}

		BaseManager<MarketReviewManager>.Instance.SavedMakePopup(eConditionType.CONDITION_REVIEW_GACHA_GET_ITEM);

		// Once set, OnClickCard and OnClickOpenCardAll return without doing anything.
		IS_OPEN_CARD = true;

		yield return null;
	}

	/// <summary>
	/// Overwrites the shown total with nCurrentItemCount and clears the overlap flag before
	/// refreshing the master view.
	/// </summary>
	public void ReplayGetCount(int nCurrentItemCount)
	{
		if (m_MasterCardInfo != null)
		{
			m_MasterCardInfo.ItemTotalCount = nCurrentItemCount;
			m_MasterCardInfo.OverLapSummon = false;

			m_MasterCardInfo.Refresh();
		}
	}

	public bool IsSameItem(int nSummonTreeIndex)
	{
		if (m_nSummonTreeIndex == nSummonTreeIndex)
		{
			return true;
		}

		return false;
	}

	public void EnableBoxCollider()
	{
		if (m_BoxCollider != null)
		{
			m_BoxCollider.enabled = true;
		}
	}

	public void SetEndRoationAnimation()
	{
		IS_END_ROATION_ANIMATION = true;
	}

	private IEnumerator AfterTimeEndRotationAnimation(float duration)
	{
		yield return new WaitForSeconds(duration);

		IS_END_ROATION_ANIMATION = true;
	}


	/// <summary>
	/// Turning the click effect off and then on re-enables it even when it is already active.
	/// Summon cards also hide every rarity effect.
	/// </summary>
	public void ShowClickEffect()
	{
		if (m_ClickEffect != null)
		{
			m_ClickEffect.SetActive(false);
			m_ClickEffect.SetActive(true);
		}

		if (IsSummonEventCard() &&
		    m_arrCardEffect != null)
		{
			for (int idx = 0; idx < m_arrCardEffect.Length; ++idx)
			{
				GameObject target = m_arrCardEffect[idx];

				if (target == null)
				{
					continue;
				}

				target.SetActive(false);
			}
		}
	}

	/// <summary>
	/// True restarts the scale tween from its beginning; false rewinds it and disables the tween
	/// component, which stops it.
	/// </summary>
	public void SetTweenScale(bool bActive)
	{
		if (m_tweenScale != null)
		{
			if (bActive == true)
			{
				this.m_tweenScale.ResetToBeginning();
				m_tweenScale.PlayForward();
			}
			else
			{
				this.m_tweenScale.ResetToBeginning();
				m_tweenScale.enabled = false;
			}
		}
	}
}

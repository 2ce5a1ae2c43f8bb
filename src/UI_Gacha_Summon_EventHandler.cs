/*
 * Shows a gacha summon result popup: Init loads the user's character for the chosen tree index,
 * picks master or stone mode, hides every rarity effect and calls Refresh. Refresh starts the
 * shared dummy-character coroutine, fills the rank stars and tooltip for the mode, then turns on
 * the one effect that matches the character's rarity. The dummy is held back until
 * ShowSummonCharacter releases it, which also reveals the Facebook share button. SummonTreeIndex,
 * SummonFixed and StoneCount are plain fields, so they must be set before Init reads them.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UI_Gacha_Summon_EventHandler : UI_Summon_Base
{
	#region Variable

	[HeaderAttribute("[Summon_Effect]")]

	//유저가 클릭을 못하게 막아주는 오브젝트.
	[SerializeField]
	private GameObject m_TouchDisable;


	[SerializeField]
	private Renderer m_BackRenderer;

	[SerializeField]
	private GameObject m_NormalRankEffect;
	[SerializeField]
	private GameObject m_RareRankEffect;
	[SerializeField]
	private GameObject m_LegendaryRankEffect;

	[SerializeField]
	private GameObject m_FBShareButton;


	/// <summary>
	/// Tree index of the summoned character; Init and _OnReceivedSummon both use it to look up the
	/// user's own character data.
	/// </summary>
	private int nTreeIndex = 0;
	public int SummonTreeIndex
	{
		get { return nTreeIndex; }
		set { nTreeIndex = value; }
	}

	//소환에 사용된 카드수 (스톤 가챠에서 사용됨)
	private int m_nStoneCount = 0;
	/// <summary>
	/// Only the stone branch of Refresh reads this count, as the argument placed into the localized
	/// tooltip.
	/// </summary>
	public int StoneCount
	{
		get { return m_nStoneCount; }
		set { m_nStoneCount = value; }
	}
	#endregion


	public void SetMaterail(Material _material)
	{
		this.m_BackRenderer.material = _material;
	}

	/// <summary>
	/// Read only by Init, where true selects master mode and false selects stone mode.
	/// </summary>
	private bool m_bSummonFixed = false;
	public bool SummonFixed
	{
		get { return m_bSummonFixed; }
		set { m_bSummonFixed = value; }
	}

	public override void Init(eSummonPopupType _popupType)
	{
        // Replaces the base Init, which is never called, so the troop manager's current character
        // data is not used here.
        m_CharacterInstanceData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(nTreeIndex);
		
		if (m_FBShareButton != null)
		{
			m_FBShareButton.SetActive(false);
		}

		if (SummonFixed == true)
		{
            m_PopupType = eSummonPopupType.GACHA_SUMMON_MASTER;
		}
		else
		{
            m_PopupType = eSummonPopupType.GACHA_SUMMON_STONE;
		}		

		// All three effects start hidden so that Refresh can turn on exactly the one for the
		// current rarity.
		if (m_NormalRankEffect != null)
		{
			m_NormalRankEffect.SetActive(false);
		}

		if (m_RareRankEffect != null)
		{
			m_RareRankEffect.SetActive(false);
		}

		if (m_LegendaryRankEffect != null)
		{
			m_LegendaryRankEffect.SetActive(false);
		}

        Refresh();
    }

    protected override void Refresh()
    {
        base.Refresh();

		switch( m_PopupType)
		{
            case eSummonPopupType.GACHA_SUMMON_MASTER:
                {
					StartCoroutine(_WaitLoadDone());

					SetActiveGrid(true);
					// The base Refresh hides the stars in both gacha modes, so master mode draws
					// them here, with awakening rank fixed at 0.
					if (m_CharacterInstanceData != null)
					{
						SetRankStar(m_CharacterInstanceData.Rank, 0);
					}					

					ShowSummonToolTip();
					break;

                }
            case eSummonPopupType.GACHA_SUMMON_STONE:
                {
					SetActiveGrid(false);
					StartCoroutine(_WaitLoadDone());

					if (m_ToolTip_1_Label != null)
					{
						string strTooltip = BaseManager<GachaShopManager>.Instance.GachaShopSetting.m_strSummonTooltip_2;
						// Any {0} in the localized tooltip is filled with the stone count, so
						// StoneCount 10 puts 10 in the text; master mode uses ShowSummonToolTip
						// instead.
						m_ToolTip_1_Label.text = string.Format( BaseManager<StringTable>.Instance.GetString(strTooltip),m_nStoneCount);
                    }

					break;
                }
		}

		if(m_CharacterInstanceData != null)
		{
			if(m_CharacterInstanceData.CharacterTemplate != null)
			{
				// A rarity other than Normal, Rare or Legendary leaves every effect hidden, as
				// does a null template.
				switch((eCharacterRarity)m_CharacterInstanceData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.RARITY))
				{
					case eCharacterRarity.Normal:
					{
						if(m_NormalRankEffect != null)
						{
							m_NormalRankEffect.SetActive(true);
						}
					}
					break;
					case eCharacterRarity.Rare:
					{
						if(m_RareRankEffect != null)
						{
							m_RareRankEffect.SetActive(true);
						}
					}
					break;
					case eCharacterRarity.Legendary:
					{
						if(m_LegendaryRankEffect != null)
						{
							m_LegendaryRankEffect.SetActive(true);
						}
					}
					break;
				}
			}
		}
    }

	private void _OnReceivedSummon(object body)
	{
		Dictionary<string, object> dicBody = body as Dictionary<string, object>;
		if (dicBody == null)
		{
			return;
		}

		// A body that is not a dictionary returns quietly, but the indexer throws if the "RESULT"
		// key is absent.
		Dictionary<string, object> dicResult = dicBody["RESULT"] as Dictionary<string, object>;
		if (dicResult == null)
		{
			return;
		}

		ePacketResult packetResult = (ePacketResult)HavanaGlobal.GetInteger(dicResult, "PACKET_RESULT");
		if (packetResult != ePacketResult.PACKET_RESULT_SUCCESSED)
		{
			return;
		}

		m_CharacterInstanceData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(nTreeIndex);
		if (m_CharacterInstanceData == null)
		{
			return;
		}

		// Calls base.Refresh rather than Refresh, so the mode branches and rarity effects are
		// skipped and only the name label, stars and tooltip are updated.
		StartCoroutine(_WaitLoadDone());

		m_strName = BaseManager<StringTable>.Instance.GetString(BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_CharacterInstanceData.CharacterTemplate, eCharacterInfoDataType.NAME));
		base.Refresh();

		ShowSummonToolTip();
	}

	public override void ShowSummonCharacter()
	{
		// The base call clears the wait flag that holds the dummy coroutine, and the share button
		// is shown only from this point.
		base.ShowSummonCharacter();

		if (m_FBShareButton != null)
		{
			m_FBShareButton.SetActive(true);
		}
	}

	public override void DestroyTouchDisableObject()
	{
		// The base call re-centers the dummy; the blocker that stops user clicks is then hidden.
		base.DestroyTouchDisableObject();

		if (m_TouchDisable != null)
		{
			m_TouchDisable.SetActive(false);
		}
	}

	public void DespawnObject()
	{
		if (m_objDummyCharacter == null)
		{
			return;
		}

		// Hands the dummy back to the troop manager; nothing here clears the reference afterward.
		BaseManager<TroopManager>.Instance.DespawnPrefab(m_objDummyCharacter);
	}

	public void OnClick_FacebookShare()
	{
		// Passes _facebookshare as the result callback along with the share type name.
		BaseManager<PublisherManager>.Instance.FaceBookShare(_facebookshare, eFaceBookShareType.gacha_hero.ToString());
	}

	private void _facebookshare(ePublisherResult result, params object[] param)
	{
		// Only SUCCESS and RETRY log anything; FAILED and RESET are ignored.
		switch (result)
		{
			case ePublisherResult.SUCCESS:
				{
					Debug.ForceLogError("ScreenShot Success");
				}
				break;
			case ePublisherResult.FAILED:
				{
				}
				break;
			case ePublisherResult.RESET:
				{
				}
				break;
			case ePublisherResult.RETRY:
				{
					Debug.ForceLogError("none login");

				}
				break;
		}
	}
}

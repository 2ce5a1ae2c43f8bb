/*
 * Controls the gacha scene. On Awake it creates the gacha UI from a prefab, links the UI back to
 * this handler, sets the skybox and resets the effect groups. GachaStart and GachaEffectOn turn on
 * effect sets chosen by EVENT_TYPE and by the size of the player's lottery reward list.
 * ReBuySetting clears spawned summon objects and restarts the sequence once the
 * ParticleStateChecker reports TimeCheck. SetSummonEffect and SetAllOffSummonEffect switch
 * per-card summon effects, with a separate set for a single draw.
 */
#region

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#endregion

public class Gacha_EventHandler : MonoBehaviour
{
	[SerializeField] private GameObject[] m_arrPublicEffectObject;
	[SerializeField] private GameObject[] m_arrEffectObject_1;
	[SerializeField] private GameObject[] m_arrEffectObject_2;
	[SerializeField] private GameObject m_prefabGachaUI;
	[SerializeField] private GameObject m_GachaShopTouchArea;
	[SerializeField] private Material m_SkyBoxMaterial;
	[SerializeField] private GameObject m_newGachaTreeEffect;
	[SerializeField] private ParticleStateChecker m_ParticleStateChecker;
	[SerializeField] private GameObject m_GachaBackGroundObject;
	[SerializeField] private GameObject m_GachaSoloBackGround;
	[SerializeField] private GameObject m_GachaPackageBackGround;

	/// <summary>
	/// One spawn transform per card slot. ReBuySetting reads Count without a null check, so this
	/// list must be assigned.
	/// </summary>
	[SerializeField] private List<Transform> m_ListPrefabPos;
	/// <summary>
	/// Indexed by card index; each entry holds that card's summon effect objects, indexed by effect
	/// index.
	/// </summary>
	[SerializeField] private List<stSummonEffect> m_ListSummonEffectarr;
	[SerializeField] private Transform m_SoloSummonPos;
	[SerializeField] private stSummonEffect m_SoloSummonEffect;

	private UI_Gacha_EventHandler m_gachaUI_eventHandler;
	private eGachaEventType m_eventType;

	public ParticleStateChecker ParticleStateChecker
	{
		get { return m_ParticleStateChecker; }
	}

	public List<Transform> ListPrefabPos
	{
		get { return m_ListPrefabPos; }
	}

	public GameObject GachaBackGroundObject
	{
		get { return m_GachaBackGroundObject; }
	}

	public Transform SoloPrefabPos
	{
		get { return m_SoloSummonPos; }
	}

	public bool IsGachaShop { get; set; }

	public GameObject GachaShopTouchArea
	{
		get { return m_GachaShopTouchArea; }
		set { m_GachaShopTouchArea = value; }
	}

	public eGachaEventType EVENT_TYPE
	{
		get { return m_eventType; }
		set { m_eventType = value; }
	}

	private void Awake()
	{
		Init();

		if (m_newGachaTreeEffect != null)
		{
			m_newGachaTreeEffect.SetActive(false);
		}

		if (m_prefabGachaUI != null)
		{
			// A null parent puts the UI at the scene root rather than under this object, which is
			// why OnDestroy destroys it explicitly.
			GameObject objUI = NGUITools.AddChild(null, m_prefabGachaUI);

			if (objUI != null)
			{
				m_gachaUI_eventHandler = objUI.GetComponent<UI_Gacha_EventHandler>();

				if (m_gachaUI_eventHandler != null)
				{
					m_gachaUI_eventHandler.GachaSceneEventHandler = this;
				}
			}
		}

		if (m_SkyBoxMaterial != null)
		{
			RenderSettings.skybox = m_SkyBoxMaterial;
		}
	}

	private void OnDestroy()
	{
		if (m_gachaUI_eventHandler != null)
		{
			Object.Destroy(m_gachaUI_eventHandler.SelfObject);
		}

		m_gachaUI_eventHandler = null;

		// Checks that the manager still exists before clearing gacha summon prefabs during
		// teardown.
		if (BaseManager<TroopManager>.Instance != null)
		{
			BaseManager<TroopManager>.Instance.ClearGachaSummonPrefab();
		}
	}

	/// <summary>
	/// Toggling off and then on re-enables the public and first effect sets even if they are
	/// already active. The second set is only switched off here; GachaStart and GachaEffectOn turn
	/// it back on for SUMMON.
	/// </summary>
	public void Init()
	{
		if (m_arrPublicEffectObject != null)
		{
			for (int i = 0; i < m_arrPublicEffectObject.Length; i++)
			{
				GameObject SummonEffect = m_arrPublicEffectObject[i];

				if (SummonEffect == null)
				{
					continue;
				}

				SummonEffect.SetActive(false);
				SummonEffect.SetActive(true);
			}
		}

		if (m_arrEffectObject_1 != null)
		{
			for (int i = 0; i < m_arrEffectObject_1.Length; i++)
			{
				GameObject SummonEffect = m_arrEffectObject_1[i];

				if (SummonEffect == null)
				{
					continue;
				}

				SummonEffect.SetActive(false);
				SummonEffect.SetActive(true);
			}
		}

		if (m_arrEffectObject_2 != null)
		{
			for (int i = 0; i < m_arrEffectObject_2.Length; i++)
			{
				GameObject SummonEffect = m_arrEffectObject_2[i];

				if (SummonEffect == null)
				{
					continue;
				}

				SummonEffect.SetActive(false);
			}
		}
	}

	private void SetBackGroundImg(bool bSolo)
	{
		if (m_GachaSoloBackGround != null)
		{
			m_GachaSoloBackGround.SetActive(bSolo);
		}

		if (m_GachaPackageBackGround != null)
		{
			m_GachaPackageBackGround.SetActive(!bSolo);
		}
	}

	public void GachaEffectOn()
	{
		switch (EVENT_TYPE)
		{
			case eGachaEventType.GACHA:
			{
				// Solo background for one reward and package background for ten; any other count
				// leaves both backgrounds as they were.
				if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward.Count == 1)
				{
					SetBackGroundImg(true);
				}
				else if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward.Count == 10)
				{
					SetBackGroundImg(false);
				}

				if (m_newGachaTreeEffect != null)
				{
					m_newGachaTreeEffect.SetActive(true);
				}
			}
				break;

			case eGachaEventType.SUMMON:
			{
				if (m_arrEffectObject_2 != null)
				{
					for (int i = 0; i < m_arrEffectObject_2.Length; i++)
					{
						GameObject SummonEffect = m_arrEffectObject_2[i];

						if (SummonEffect == null)
						{
							continue;
						}

						SummonEffect.SetActive(true);
					}
				}
			}
				break;
		}
	}

	public bool SkipPress { get; set; }

	public void GachaStart()
	{
		if (SkipPress == true)
		{
			return;
		}

		Init();

		if (m_gachaUI_eventHandler != null)
		{
			// nCount stays 0 when the reward list is null, and RunAnimation receives that value.
			int nCount = 0;

			List<ItemInstanceInfo> rewardList = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward;
			if (rewardList != null)
			{
				nCount = rewardList.Count;
			}

			m_gachaUI_eventHandler.SetFBShareButtonActive(false);
			m_gachaUI_eventHandler.RunAnimation(nCount);
		}

		switch (EVENT_TYPE)
		{
			case eGachaEventType.GACHA:
			{
				if (m_arrEffectObject_1 != null)
				{
					for (int i = 0; i < m_arrEffectObject_1.Length; i++)
					{
						GameObject Eff = m_arrEffectObject_1[i];

						if (Eff == null)
						{
							continue;
						}

						Eff.SetActive(true);
					}
				}
			}
				break;

			case eGachaEventType.SUMMON:
			{
				if (m_arrEffectObject_2 != null)
				{
					for (int i = 0; i < m_arrEffectObject_2.Length; i++)
					{
						GameObject Eff = m_arrEffectObject_2[i];

						if (Eff == null)
						{
							continue;
						}

						Eff.SetActive(true);
					}
				}
			}
				break;
		}

		if (m_GachaBackGroundObject != null)
		{
			m_GachaBackGroundObject.SetActive(true);
		}
	}

	public void OffSkipButtonEffect()
	{
		if (m_ParticleStateChecker != null)
		{
			m_ParticleStateChecker.TimeCheck = true;
		}

		if (m_newGachaTreeEffect != null)
		{
			m_newGachaTreeEffect.SetActive(false);
			DarkTonic.MasterAudio.MasterAudio.StopAllOfSound("UI_Sound");
		}
	}

	public void ReBuySetting()
	{
		if (m_newGachaTreeEffect != null)
		{
			m_newGachaTreeEffect.SetActive(false);
		}

		if (m_GachaBackGroundObject != null)
		{
			m_GachaBackGroundObject.SetActive(false);
		}

		// Removes objects spawned under every card position and under the solo position before the
		// next run.
		for (int i = 0; i < m_ListPrefabPos.Count; i++)
		{
			if (m_ListPrefabPos[i] == null)
			{
				continue;
			}

			NGUITools.DestroyChildren(m_ListPrefabPos[i]);
		}

		if (SoloPrefabPos != null)
		{
			NGUITools.DestroyChildren(SoloPrefabPos);
		}

		ParticleStateChecker.ResetSetting();

		StartCoroutine(Reset());
	}

	/// <summary>
	/// Forces GACHA mode and its effects, then waits frame by frame until TimeCheck is true before
	/// marking the shop and calling GachaStart. OffSkipButtonEffect is one place that sets
	/// TimeCheck. GachaStart does nothing while SkipPress is true.
	/// </summary>
	private IEnumerator Reset()
	{
		EVENT_TYPE = eGachaEventType.GACHA;
		GachaEffectOn();

		while (ParticleStateChecker.TimeCheck != true)
		{
			yield return null;
		}

		IsGachaShop = true;
		GachaStart();
		yield break;
	}

	/// <summary>
	/// Out-of-range indexes make this a no-op; with three card entries, nCardIndex 3 returns
	/// without change. With bSolo, nCardIndex is ignored and the solo list is used.
	/// </summary>
	public void SetSummonEffect(int nCardIndex, int nEffectIndex, bool bSolo = false)
	{
		if (bSolo)
		{
			if (m_SoloSummonEffect.m_arrSummonEffect.Count <= nEffectIndex)
			{
				return;
			}

			if (m_SoloSummonEffect.m_arrSummonEffect[nEffectIndex] == null)
			{
				return;
			}

			m_SoloSummonEffect.m_arrSummonEffect[nEffectIndex].SetActive(true);
		}
		else
		{
			if (m_ListSummonEffectarr != null)
			{
				if (m_ListSummonEffectarr.Count <= nCardIndex)
				{
					return;
				}

				if (m_ListSummonEffectarr[nCardIndex].m_arrSummonEffect.Count <= nEffectIndex)
				{
					return;
				}

				if (m_ListSummonEffectarr[nCardIndex].m_arrSummonEffect[nEffectIndex] == null)
				{
					return;
				}

				m_ListSummonEffectarr[nCardIndex].m_arrSummonEffect[nEffectIndex].SetActive(true);
			}
		}
	}

	/// <summary>
	/// Deactivates every per-card and solo summon effect, skipping null entries.
	/// </summary>
	public void SetAllOffSummonEffect()
	{
		if (m_ListSummonEffectarr != null)
		{
			for (int i = 0; i < m_ListSummonEffectarr.Count; i++)
			{
				for (int j = 0; j < m_ListSummonEffectarr[i].m_arrSummonEffect.Count; j++)
				{
					if (m_ListSummonEffectarr[i].m_arrSummonEffect[j] == null)
					{
						continue;
					}

					m_ListSummonEffectarr[i].m_arrSummonEffect[j].SetActive(false);
				}
			}
		}

		if (m_SoloSummonEffect.m_arrSummonEffect != null)
		{
			for (int i = 0; i < m_SoloSummonEffect.m_arrSummonEffect.Count; i++)
			{
				if (m_SoloSummonEffect.m_arrSummonEffect[i] == null)
				{
					continue;
				}

				m_SoloSummonEffect.m_arrSummonEffect[i].SetActive(false);
			}
		}
	}

	[System.Serializable]
	private struct stSummonEffect
	{
		public List<GameObject> m_arrSummonEffect;
	};
}

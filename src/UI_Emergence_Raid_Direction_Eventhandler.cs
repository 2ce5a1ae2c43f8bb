/*
 * Builds the popup that announces a newly discovered emergence raid boss. Init takes the discovery
 * stage template from EmergenceRaid_Manager, copies its episode ID, stage ID and boss image, and
 * clears the manager's field. Refresh then paints the stage color, the formatted boss name and the
 * image. OK jumps to the emergence raid UI through ShortCutManager, while cancel only sets
 * IsClickCancelButton; both buttons destroy the popup. OnActiveEffect restarts every listed effect
 * object.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_Emergence_Raid_Direction_Eventhandler : CacheObject
{
	// external member
	[SerializeField]
	private UILabel m_BossNameLabel;
	[SerializeField]
	private UISprite m_BossImageSprite;
	[SerializeField]
	private List<UISprite>	m_listStageColorSprite;

	[System.NonSerialized]
	public GameResult_Base_EventHandler CallerResultUI;

	// logic member
	[SerializeField] private List<Color> testcolor;	
	[SerializeField] private TweenScale test1;
	[SerializeField] private TweenAlpha test2;
	[SerializeField] private List<GameObject> effect;		
	[SerializeField] private TweenAlpha test3;
	[SerializeField] private TweenAlpha test4;

	int tempint = 0;

	private int m_nDiscoveryEpisodeID = 0;
	private int m_nDiscoveryStageID = 0;
	private string m_strBossName = string.Empty;
	private string m_strBossSpriteName = string.Empty;
	private StageBaseTemplateData m_Discovery_EmergenceRaid_StageTemplate = null;

	public bool IsClickCancelButton { get; set; }

	public void Init()
	{
		m_Discovery_EmergenceRaid_StageTemplate = BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_Discovery_StageTemplate;
		// With no pending discovery Init returns before Refresh, so the labels and sprites keep
		// their prefab values.
		if (m_Discovery_EmergenceRaid_StageTemplate == null)
			return;

		// These IDs are read through the manager before its field is nulled below; the sprite name
		// further down is read from the local copy, which still holds the template.
		m_nDiscoveryEpisodeID = BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_Discovery_StageTemplate.EPISODE_ID;
		m_nDiscoveryStageID = BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_Discovery_StageTemplate.STAGE_ID;
		// Shown once: a later result shows no discovery until a stage end's reply names a new one.
		BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_Discovery_StageTemplate = null;

		m_strBossSpriteName = m_Discovery_EmergenceRaid_StageTemplate.BOSS_STAGE_IMAGE;

		Refresh();
	}

	private void Refresh()
	{
		if (m_listStageColorSprite != null)
		{
			Color stageColor = BaseManager<EmergenceRaid_Manager>.Instance.GetBossStageColor(m_nDiscoveryStageID);
			for (int i = 0; i < m_listStageColorSprite.Count; i++)
			{
				if (m_listStageColorSprite[i] == null)
					continue;

				m_listStageColorSprite[i].color = stageColor;
			}
		}

		if (m_BossNameLabel != null)
		{
			m_strBossName = BaseManager<EmergenceRaid_Manager>.Instance.GetBossLevelAndName(m_nDiscoveryStageID);
			// Any {0} in the looked-up string is replaced by the episode ID.
			m_BossNameLabel.text = string.Format(BaseManager<StringTable>.Instance.GetString(m_strBossName), m_nDiscoveryEpisodeID);
        }

		if (m_BossImageSprite != null)
			m_BossImageSprite.spriteName = m_strBossSpriteName;
	}

	/// <summary>
	/// Reset each time the popup becomes active, so a reused popup reports false until cancel is
	/// pressed again.
	/// </summary>
	private void OnEnable()
	{
		IsClickCancelButton = false;
	}

	public void	OnClickOKButton()
	{
		BaseManager<ShortCutManager>.Instance.ChangeSceneAndUI(eShortCutUIType.E_UI_EMERGEMCE_RAID);		
		
		Destroy(SelfObject);
	}

	public void OnClickCancelButton()
	{
		IsClickCancelButton = true;

		Destroy(SelfObject);
	}

	public void OnActiveEffect()
	{
		if (effect == null)
			return;

		for (int i=0; i<=effect.Count-1; i++)
		{
			if (effect[i] == null)
				continue;

            // Turning each effect off and then on restarts it, even if it was already active.
            effect[i].SetActive(false);
            effect[i].SetActive(true);
        }
    }

	private enum bossname
	{
		Tx_UI_Lobby_Start_Button_Dungeon_01_a,
		Tx_UI_Lobby_Start_Button_Dungeon_02_a,
		Tx_UI_Lobby_Start_Button_Dungeon_03_a,
		Tx_UI_Lobby_Start_Button_Dungeon_04_a,
		Tx_UI_Lobby_Start_Button_Dungeon_05_a
	}
}

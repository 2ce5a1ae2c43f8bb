/*
 * Fills the emergence raid result panel with the remaining-HP title, boss name, HP bar and HP
 * numbers, on top of the shared stage result setup. Awake blanks the labels and fills the bar so
 * nothing from an earlier showing stays visible. SetResultUI runs the stage setup, starts the
 * button tween, then reads the played raid info from the raid manager singleton. With no played
 * raid info the panel keeps its blank state from Awake.
 */
using UnityEngine;

public class UI_GameResult_Emergence_EventHandler : UI_GameResult_Stage_EventHandler
{
	[Header("[EmergenceRaid_Result]")]
    [SerializeField]
    UILabel RemainHP_Title_Label;

    [SerializeField]
    UILabel m_BossNameLabel;
    [SerializeField]
    UISprite m_BossHPBarSprite;
    [SerializeField]
    UILabel  m_BossHP_Label;
    protected override void Awake()
    {
        base.Awake();
        if (RemainHP_Title_Label != null)
            RemainHP_Title_Label.text = string.Empty;
        if (m_BossNameLabel != null)
            m_BossNameLabel.text = string.Empty;
        if (m_BossHPBarSprite != null)
            m_BossHPBarSprite.fillAmount = 1f;
    }
    protected override void SetResultUI()
    {
        base.SetResultUI();
        if (m_ButtonTweener != null)
            m_ButtonTweener.PlayForward();
        RefreshRemainHP();
    }
    void RefreshRemainHP()
    {
        // Returning here leaves the labels empty and the bar full, as Awake set them.
        if (BaseManager<EmergenceRaid_Manager>.Instance.PlayedEmergenceRaidInfo == null)
            return;

        if(RemainHP_Title_Label != null)
            RemainHP_Title_Label.text = BaseManager<StringTable>.Instance.GetString(BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_UIInfo.REMAIN_HP_TOOLTIP);

        if (m_BossNameLabel != null)
        {
            string stringKey = BaseManager<EmergenceRaid_Manager>.Instance.GetBossLevelAndName(BaseManager<EmergenceRaid_Manager>.Instance.PlayedEmergenceRaidInfo.StageID);
            // The table string is a format whose {0} receives the episode ID.
            m_BossNameLabel.text = string.Format(BaseManager<StringTable>.Instance.GetString(stringKey), BaseManager<EmergenceRaid_Manager>.Instance.PlayedEmergenceRaidInfo.EpisodeID);
        }
        if( m_BossHPBarSprite != null)
        {
            float bossHPRatio = BaseManager<EmergenceRaid_Manager>.Instance.PlayedEmergenceRaidInfo.GetBossHPRatio();
            if (m_BossHPBarSprite != null)
                m_BossHPBarSprite.fillAmount = bossHPRatio * 0.01f;
        }

        // The HP text is written only when the bar sprite is assigned too.
        if (m_BossHP_Label != null && m_BossHPBarSprite != null)
        {
            int maxBossHP = BaseManager<EmergenceRaid_Manager>.Instance.PlayedEmergenceRaidInfo.MaxBossHP;
            int currentBossHP = BaseManager<EmergenceRaid_Manager>.Instance.PlayedEmergenceRaidInfo.CurrentBossHP;

            if (m_BossHP_Label != null)
                m_BossHP_Label.text = string.Format("{0:#,##0}/{1:#,##0}", currentBossHP, maxBossHP);
        }
    }
}

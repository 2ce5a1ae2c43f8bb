/*
 * Top-level corps PVP HUD. On Start it looks up the self and enemy swap groups by their enum
 * member names and hands them to the two info panels. Each frame it shows the stage's elapsed time
 * as minutes and seconds.
 */
using UnityEngine;

public class CorpsPVP_EventHandler : MonoBehaviour {

    [SerializeField]
    private CorpsPVP_CharInfo_EventHandler m_SelfCharInfo = null;
    [SerializeField]
    private CorpsPVP_CharInfo_EventHandler m_EnemyCharInfo = null;
    [SerializeField]
    private UILabel                        m_TimeLabel = null;

    // Use this for initialization
    void Start()
    {
        BaseSwapCharacter selfswap = BaseManager<SwapCharacterManager>.Instance.GetSwapCharacterByName(eCorpsPVPType.CORPS_PVP_SELF.ToString("F"));
        BaseSwapCharacter enemyswap = BaseManager<SwapCharacterManager>.Instance.GetSwapCharacterByName(eCorpsPVPType.CORPS_PVP_ENEMY.ToString("F"));

        m_SelfCharInfo.SWAP_CHARACTER = selfswap;
        m_EnemyCharInfo.SWAP_CHARACTER = enemyswap;
    }

    // Update is called once per frame
    void Update()
    {
        float worldTime = BaseManager<UserManager>.Instance.PlayStageInfo.fElapsedTime;

        // For 125.7 seconds, minute is 2 and second is FloorToInt(5.7) = 5, shown as "2:05".
        int minute = Mathf.FloorToInt(worldTime / 60.0f);
        int second = Mathf.FloorToInt(worldTime - minute * 60);
        string result =  string.Format("{0:0}:{1:00}", minute, second);

        m_TimeLabel.text = result;
    }

    public void OnClickPause()
    {
        BaseManager<UIManager>.Instance.ShowIngameUI(eUIName.pf_Gui_Pause_pop);
    }
}

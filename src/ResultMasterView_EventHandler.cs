/*
 * Fills the master result slots each time the object is enabled. It walks the sub slots of the
 * camp used by the current play stage in order. Each slot holding character data fills the next
 * stResultMasterInfo entry with its icon and an experience bar animation, running from the
 * backed-up experience to the current one. Entries left over after the loop are hidden.
 */
using UnityEngine;

public class ResultMasterView_EventHandler : MonoBehaviour
{
    //마스터 아이콘을 세팅 -> 경험치 업 -> 레벨 업 이펙트,

    [System.Serializable]
    public struct stResultMasterInfo
    {
        /// <summary>
        /// The root of one slot's UI; it is shown when the slot gets a character and hidden
        /// otherwise.
        /// </summary>
        public GameObject m_GroupObject;
        public DeckSetting_MasterGridItem_EventHandler m_MasterIconEventHandler;
        public UIExpProgressAnimation m_ExpAnimation;
    }

    [SerializeField]
    stResultMasterInfo[] m_arrMasterInfo;


    /// <summary>
    /// This runs on every enable, so the animations restart each time the panel is shown again.
    /// </summary>
    void OnEnable()
    {
        // The camp is chosen by the CAMP_INDEX of the stage being played, not by any field of this
        // component.
        CampDataInfo slotDataInfo = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp(
           BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.CAMP_INDEX);

        if (slotDataInfo == null)
            return;

        // The sub slots hold character ids, which are looked up in the user's character instances
        // below.
        int[] arrSubSlots = slotDataInfo.GetSubSlots();
        int nSubCnt = 0;

        if (m_arrMasterInfo == null)
            return;

        for (int i = 0; i < arrSubSlots.Length; i++)
        {
            // Once every UI entry is used, the method returns; no entry is left to hide, so the
            // hiding loop below isn't needed.
            if (m_arrMasterInfo.Length <= nSubCnt)
                return ;

            // Ids with no character data are skipped without using a UI entry, so filled entries
            // stay contiguous.
            CharacterInstanceData datInstanceData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(arrSubSlots[i]);
            if (datInstanceData != null)
            {
                if (m_arrMasterInfo[nSubCnt].m_GroupObject != null)
                    m_arrMasterInfo[nSubCnt].m_GroupObject.SetActive(true);

                if (m_arrMasterInfo[nSubCnt].m_MasterIconEventHandler != null)
                    m_arrMasterInfo[nSubCnt].m_MasterIconEventHandler.CHARACTER_INSTANCE_DATA = datInstanceData;

                // The backup value is the experience before the gain and l_now the value after;
                // the two are measured in their own levels below.
                long l_now = datInstanceData.EXP;
                long l_backupNow = datInstanceData.GET_BACK_UP_EXP;

                int curRebirthCount = datInstanceData.LEVEL_DATA.GetLevel(l_backupNow);
                long curRestExp = datInstanceData.LEVEL_DATA.GetNextLevelRestExp(l_backupNow);
                long curRestExpCurrRebirth = datInstanceData.LEVEL_DATA.GetNextLevelRestExpByLevel(curRebirthCount);
                // Start fraction within the pre-battle level. For example, a 100-exp level with 30
                // left gives 0.7. It becomes 1 when that level has a zero requirement (level cap).
                double l_per = (double)(curRestExpCurrRebirth - curRestExp) / (double)curRestExpCurrRebirth;

                if (curRestExpCurrRebirth == 0)
                {
                    l_per = 1;
                }

                int nowRebirthCount = datInstanceData.LEVEL_DATA.GetLevel(l_now);
                long nowRestExp = datInstanceData.LEVEL_DATA.GetNextLevelRestExp(l_now);
                long nowRestExpCurrRebirth = datInstanceData.LEVEL_DATA.GetNextLevelRestExpByLevel(nowRebirthCount);
                double l_per2 = 0;

                // With no requirement at the new level, the end point is treated as a full bar.
                // The gain then becomes whatever remains of the starting level.
                if (nowRestExpCurrRebirth == 0)
                {
                    l_per2 = 1 - l_per;
                }
                else
                {
                    // 레벨업 여부
                    l_per2 = (double)(nowRestExpCurrRebirth - nowRestExp) / (double)((nowRestExpCurrRebirth == 0) ? 1 : nowRestExpCurrRebirth);
                    // The gain is the end fraction minus the start fraction plus the levels
                    // gained. For example, starting at 0.7 and ending one level higher at 0.2
                    // gives 0.2 - 0.7 + 1 = 0.5.
                    l_per2 -= l_per;
                    l_per2 += (nowRebirthCount - curRebirthCount);
                }

                if (m_arrMasterInfo[nSubCnt].m_ExpAnimation != null)
                    m_arrMasterInfo[nSubCnt].m_ExpAnimation.Play((float)l_per, (float)l_per2);

                nSubCnt++;
            }
        }

        // Entries beyond the last filled one are hidden so no slot from an earlier showing remains
        // visible.
        if (nSubCnt < m_arrMasterInfo.Length)
        {
            for (int i = nSubCnt; i < m_arrMasterInfo.Length ; i++)
            {
                if (m_arrMasterInfo[i].m_GroupObject != null)
                    m_arrMasterInfo[i].m_GroupObject.SetActive(false);
            }
        }
    }
}

/*
 * Tracks an ordered set of spawn group triggers, each due once its StartElapsedTime reaches its
 * InvokeData1. It reports the time to the first pending spawn and that slot's boss icon, looked up
 * by the same index in m_arrBossCharacter. It can skip ahead to that spawn while shifting later
 * ones by the same gap. It destroys its own GameObject once every slot is null.
 */
using UnityEngine;

public class InfinityTrigger : MonoBehaviour
{
    [SerializeField]
    private SpawnGroupTrigger[] m_arrSpawnGroupTrigger;

    [SerializeField]
    private HaObject[] m_arrBossCharacter;
    
    private int m_nLength;

    [SerializeField]
    private string m_strNameKey = string.Empty;
    public string NAME_KEY { get { return m_strNameKey; } }

    void Awake()
    {
        // Cached once, so later methods assume the array does not change length after Awake.
        m_nLength = m_arrSpawnGroupTrigger.Length;
    }

    /// <summary>
    /// Destroyed Unity objects compare equal to null, so this object removes itself once every
    /// spawn group trigger is gone.
    /// </summary>
    void Update()
    {
        bool bExistTable = false;
        for(int n = 0; n < m_nLength; ++n)
        {
            if(m_arrSpawnGroupTrigger[n] != null)
            {
                bExistTable = true;
                break;
            }
        }

        if(!bExistTable)
        {
            UnityEngine.Object.Destroy(gameObject);
        }
    }

    /// <summary>
    /// Example: B (due 30, elapsed 22) is the first pending trigger, so the gap is 8 and B jumps to
    /// 30; every non-null trigger after B, C (due 60, elapsed 22) among them, gains 8 and becomes
    /// 30.
    /// </summary>
    public void ForceMonsterSpawn()
    {
        bool bFind = false;
        float fGapTime = 0f;
        for(int n = 0; n < m_nLength; ++n)
        {
            if(m_arrSpawnGroupTrigger[n] == null)
            {
                continue;
            }

            if(!bFind)
            {
                float fIntoBattleTime = m_arrSpawnGroupTrigger[n].InvokeData1;
                float fElapsedTime = m_arrSpawnGroupTrigger[n].StartElapsedTime;
                if(fElapsedTime >= fIntoBattleTime)
                {
                    continue;
                }

                fGapTime = fIntoBattleTime - fElapsedTime;
                bFind = true;

                m_arrSpawnGroupTrigger[n].StartElapsedTime = fIntoBattleTime;
            }
            else
            {
                m_arrSpawnGroupTrigger[n].StartElapsedTime = m_arrSpawnGroupTrigger[n].StartElapsedTime + fGapTime;
            }
        }
    }

    /// <summary>
    /// Time left until the first pending spawn, or 0 when none is pending.
    /// </summary>
    public float GetNextMonsterSpawn()
    {
        for(int n = 0; n < m_nLength; ++n)
        {
            if(m_arrSpawnGroupTrigger[n] == null)
            {
                continue;
            }

            float fIntoBattleTime = m_arrSpawnGroupTrigger[n].InvokeData1;
            float fElapsedTime = m_arrSpawnGroupTrigger[n].StartElapsedTime;
            if(fElapsedTime >= fIntoBattleTime)
            {
                continue;
            }

            return fIntoBattleTime - fElapsedTime;
        }

        return 0f;
    }

    public string GetNextMonsterIcon()
    {
        for(int n = 0; n < m_nLength; ++n)
        {
            if(m_arrSpawnGroupTrigger[n] == null)
            {
                continue;
            }

            float fIntoBattleTime = m_arrSpawnGroupTrigger[n].InvokeData1;
            float fElapsedTime = m_arrSpawnGroupTrigger[n].StartElapsedTime;
            if(fElapsedTime >= fIntoBattleTime)
            {
                continue;
            }

            // Icons pair with spawn groups by index, and an empty boss slot gives an empty icon.
            if(m_arrBossCharacter[n] == null)
            {
                return string.Empty;
            }

            CharacterTemplateData characterTemplate = BaseManager<CharacterManager>.Instance.GetTemplate(m_arrBossCharacter[n].CharacterTemplateID);
            string strIcon = BaseManager<CharacterManager>.Instance.GetCharacterInfo(characterTemplate, eCharacterInfoDataType.ICON);
            return strIcon;
        }

        return string.Empty;
    }
}

/*
 * Loads content entries from CONTENTS_INFO_TABLE and tracks, for each main character tree index,
 * which entries are still locked, so that newly unlocked ones can be reported once. LoadJsonToFile
 * fills m_dicContentsInfo. ArrangementContents snapshots each main character's locked entries
 * through ConditionManager. GetNewOpenContents rechecks that snapshot, returns the entries whose
 * conditions now pass and removes them so that later calls do not report them again.
 */
using System.Collections.Generic;
using SimpleJSON;

public class ContentsInfoManager : BaseManager<ContentsInfoManager>
{
    private Dictionary<int, List<ContentsInfoData>> m_dicCloseContents;
    private Dictionary<string, ContentsInfoData> m_dicContentsInfo = new Dictionary<string, ContentsInfoData>();

    public override void Init()
    {
        LoadDataFile("CONTENTS_INFO_TABLE", LoadJsonToFile, eLoadDataPriority.NORMAL);
    }

    private void LoadJsonToFile(JSONNode root)
    {
        JSONObject rootObject = root as JSONObject;
        if (rootObject == null)
        {
            return;
        }

        m_dicContentsInfo.Clear();

        // The root holds groups of entries. Keys are kept unique across all groups, and the first
        // occurrence of a repeated key wins.
        foreach (KeyValuePair<string, JSONNode> listPair in rootObject)
        {
            if (listPair.Value == null)
                continue;

            JSONObject listNode = listPair.Value as JSONObject;
            foreach (KeyValuePair<string, JSONNode> pair in listNode)
            {
                if (pair.Value == null)
                    continue;

                if (m_dicContentsInfo.ContainsKey(pair.Key))
                    continue;

                ContentsInfoData info = new ContentsInfoData(pair.Key, pair.Value);
                m_dicContentsInfo.Add(pair.Key, info);
            }
        }
    }

    public void ArrangementContents()
    {
        List<CharacterInstanceData> charList = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetMainCharacterList(true);
        if (charList == null || charList.Count == 0)
            return;

        if (m_dicCloseContents == null)
            m_dicCloseContents = new Dictionary<int, List<ContentsInfoData>>();

        // Because the snapshot is rebuilt from scratch, entries unlocked since the last
        // arrangement are dropped without being reported.
        m_dicCloseContents.Clear();
        for (int i = 0; i < charList.Count; i++)
        {
            // After Clear, this finds a list only when two characters share a TreeIndex. Their
            // locked entries are then merged, and the Contains check keeps them unique.
            List<ContentsInfoData> closeContentsList = null;
            m_dicCloseContents.TryGetValue(charList[i].TreeIndex, out closeContentsList);

            if (closeContentsList == null)
                closeContentsList = new List<ContentsInfoData>();
            
            foreach (var pair in m_dicContentsInfo)
            {
                if (pair.Value == null)
                    continue;

                bool isOpen = ConditionManager.Instance.CheckCondition(pair.Value.OPEN_CONDITION, null, charList[i].TreeIndex);

                if (isOpen == false && closeContentsList.Contains(pair.Value) == false)
                    closeContentsList.Add(pair.Value);
            }

            m_dicCloseContents[charList[i].TreeIndex] = closeContentsList;
        }
    }
    
    public bool GetNewOpenContents(int nMainTreeIndex, out List<ContentsInfoData> listOpenContents, int outCount = 1)
    {
        List<ContentsInfoData> closeContentsList = null;


        listOpenContents = null;
        int outCounter = 0;

        // The first use builds the snapshot. If there are no main characters, the dictionary stays
        // empty and the call returns false.
        if (m_dicCloseContents == null)
        {
            m_dicCloseContents = new Dictionary<int, List<ContentsInfoData>>();

            this.ArrangementContents();
        }

        if (!m_dicCloseContents.ContainsKey(nMainTreeIndex))
            return false;

        closeContentsList = m_dicCloseContents[nMainTreeIndex];
        if (closeContentsList == null)
            return false;

        // Collects at most outCount unlocked entries in list order; an outCount of 0 or less still
        // stops after the first. Example: with locked [A, B, C], A and C now open and outCount 1,
        // the call returns [A] and leaves [B, C], so the next call returns C.
        for (int j = 0; j < closeContentsList.Count; j++) 
        {
            if (closeContentsList[j] == null)
                continue;

            bool isOpen = ConditionManager.Instance.CheckCondition(closeContentsList[j].OPEN_CONDITION, null, nMainTreeIndex);

            if (isOpen == true)
            {
                if (listOpenContents == null)
                    listOpenContents = new List<ContentsInfoData>();

                listOpenContents.Add(closeContentsList[j]);

                ++outCounter;

                if (outCounter >= outCount)
                {
                    break;
                }
            }
        }

        // Removing the reported entries means each unlock is returned only once per snapshot.
        if (listOpenContents != null)
        {
            for (int c = 0; c < listOpenContents.Count; c++)
            {
                closeContentsList.Remove(listOpenContents[c]);
            }
        }

        m_dicCloseContents[nMainTreeIndex] = closeContentsList;

        // listOpenContents stays null whenever this returns false.
        if (outCounter > 0)
            return true;

        return false;
    }

    public ContentsInfoData GetContentsInfoData(string strKey)
    {
        if (m_dicContentsInfo == null)
            return null;

        ContentsInfoData info = null;
        m_dicContentsInfo.TryGetValue(strKey, out info);
        return info;
    }
}

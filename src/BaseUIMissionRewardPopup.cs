/*
 * A popup that lists one reward row per mission level. Refresh adds a copy of the reward prefab
 * under the grid for each level from 1 to MAX_LEVEL, lets the item load that level, and keeps only
 * rows whose data loaded. OnClickExit hands control to the UI manager's Next.
 */
using UnityEngine;

public class BaseUIMissionRewardPopup : CacheObject
{
    [SerializeField]
    private ScrollGridView m_Grid;

    [SerializeField]
    private GameObject m_RewardGridItem;

    private MissionInstanceData m_MissionInstanceData;

    public BaseUIMissionRewardPopup() { }

    public void Init(MissionInstanceData missionInstanceData)
    {
        m_MissionInstanceData = missionInstanceData;
        Refresh();
    }

    protected virtual void Refresh()
    {
        // With no mission data the grid is still emptied, so rows from an earlier Init do not
        // remain on screen.
        if (m_MissionInstanceData == null || m_MissionInstanceData.MISSION_DATA == null)
        {
            if (m_Grid != null)
                m_Grid.ClearData(true, false);

            return;
        }

        if (m_Grid == null || m_RewardGridItem == null)
            return;

        m_Grid.ClearData(true, false);
        // i starts at 0, so Init gets 1-based levels. With MAX_LEVEL 3, the items get levels 1, 2
        // and 3.
        for (int i = 0; i < m_MissionInstanceData.MISSION_DATA.MAX_LEVEL; i++)
        {
            GameObject objChild = NGUITools.AddChild(m_Grid.SelfObject, m_RewardGridItem);

            BaseMissionInfoGridItem Item = objChild.GetComponent<BaseMissionInfoGridItem>();
            if (Item == null)
                continue;

            Item.Init(m_MissionInstanceData, i+1);

            // Items whose level data did not load are destroyed instead of being pushed into the
            // grid, so the grid can end up with fewer rows than MAX_LEVEL.
            if (Item.IS_VAILD_DATA == false)
                Destroy(objChild);
            else
                m_Grid.PushBack(objChild);
        }

        m_Grid.ResetDragAmount();
        m_Grid.Reposition();
    }        

    public virtual void OnClickExit()
    {
        BaseManager<UIManager>.Instance.Next();
    }
}

/*
 * Lets the user preview a character at another rank and level by writing the chosen values into
 * its CharacterInstanceData, restoring the originals when a different character is assigned.
 * Values change through the increment and decrement buttons or through two drag controllers wired
 * in Awake. Dragging only updates the labels; the data is rewritten and recalculated when the drag
 * ends. A rank change that maps to a different master prefab asks TroopManager for a dummy update.
 */
using System;
using UnityEngine;

public class Troop_VirtualController : MonoBehaviour
{
    [SerializeField]
    private UILabel m_RankLabel;
    [SerializeField]
    private UILabel m_LevelLabel;

    [SerializeField]
    private DragController m_RankDrag;
    [SerializeField]
    private DragController m_LevelDrag;

    [SerializeField]
    private UI_Hero_CharInfo_EventHandler m_RefreshObject;

    private CharacterInstanceData m_CharInstData;

    private int m_OrgRank;
    private int m_OrgLevel;
    private int m_Rank;
    private int m_Level;

    /// <summary>
    /// Assigning restores the previous character to its original rank and level before capturing
    /// the new one; assigning the same object does nothing, and assigning null makes every
    /// adjustment be ignored.
    /// </summary>
    public CharacterInstanceData CHAR_INST_DATA
    {
        get
        {
            return m_CharInstData;
        }
        set
        {
            if (m_CharInstData == value)
                return;
            _RecoverData();
            _SetData(value);
            _Refresh();
        }
    }

    private string m_MasterPrefabString = string.Empty;

    /// <summary>
    /// Rank is capped at 6 for every character, while minRank and maxLevel are replaced per
    /// character in _SetData.
    /// </summary>
    private int maxRank = 6;
    private int minRank;
    private int minLevel = 1;
    private int maxLevel = 50;

    private int startRank;
    private float deltaRank;
    private int startLevel;
    private float deltaLevel;

    private void RankStart()
    {
        startRank = m_Rank;
    }

    private void LevelStart()
    {
        startLevel = m_Level;
    }

    /// <summary>
    /// Horizontal deltas accumulate, and every 30 units move the rank by one, clamped to the range.
    /// Example: startRank 3 with a total of 70 gives 3 + RoundToInt(2.33) = 5; a total of -40 gives
    /// 2, or minRank if that is higher.
    /// </summary>
    private void RankDrag(Vector2 delta)
    {
        if (m_CharInstData == null)
            return;

        deltaRank += delta.x;
        int result = startRank + (Mathf.RoundToInt(deltaRank / 30));

        if (result < minRank)
        {
            result = minRank;
        }

        if (result > maxRank)
        {
            result = maxRank;
        }

        m_Rank = result;
        _Refresh();
    }

    /// <summary>
    /// Levels move ten times faster than ranks: each 3 units is one level, so a total of 10 from
    /// level 20 gives 23, clamped to minLevel..maxLevel.
    /// </summary>
    private void LevelDrag(Vector2 delta)
    {
        if (m_CharInstData == null)
            return;

        deltaLevel += delta.x;
        int result = startLevel + (Mathf.RoundToInt(deltaLevel / 3));

        if (result < minLevel)
        {
            result = minLevel;
        }

        if (result > maxLevel)
        {
            result = maxLevel;
        }

        m_Level = result;
        _Refresh();
    }

    /// <summary>
    /// Resets the drag baseline even with no character, so the next drag starts from the committed
    /// rank; only then are the data and the character info refreshed.
    /// </summary>
    private void RankDrop()
    {
        startRank = m_Rank;
        deltaRank = 0;

        if (m_CharInstData == null)
            return;

        _ChangeData();
        _Refresh();
        if (m_RefreshObject != null) m_RefreshObject.Refresh();

    }

    private void LevelDrop()
    {
        startLevel = m_Level;
        deltaLevel = 0;

        if (m_CharInstData == null)
            return;

        _ChangeData();
        _Refresh();
        if (m_RefreshObject != null) m_RefreshObject.Refresh();
    }

    public void Awake()
    {
        if (m_RankDrag != null)
        {
            m_RankDrag.StartFunc = RankStart;
            m_RankDrag.DeltaFunc = RankDrag;
            m_RankDrag.EndFunc = RankDrop;
        }

        if (m_LevelDrag != null)
        {
            m_LevelDrag.StartFunc = LevelStart;
            m_LevelDrag.DeltaFunc = LevelDrag;
            m_LevelDrag.EndFunc = LevelDrop;
        }
    }

    private void _SetData(CharacterInstanceData _Data)
    {
        m_CharInstData = _Data;
        if (m_CharInstData != null)
        {
            m_Rank = m_CharInstData.Rank;
            m_Level = m_CharInstData.LEVEL;
            m_OrgRank = m_Rank;
            m_OrgLevel = m_Level;

            minRank = BaseManager<CharTreeManager>.Instance.GetInitialRank(m_CharInstData.TreeIndex);
            maxLevel = m_CharInstData.LEVEL_DATA.GetMaxLavel();

            // The prefab for the current rank is the baseline, so crossing into a rank with
            // another model starts a dummy update.
            m_MasterPrefabString = BaseManager<TroopManager>.Instance.GetMasterPrefabString(m_CharInstData.TreeIndex, m_Rank);
        }
    }

    private void _ChangeData()
    {
        if (m_CharInstData == null)
            return;

        // EXP is set to the amount for the chosen level, and the factors are refreshed before the
        // status is recalculated.
        m_CharInstData.EXP = m_CharInstData.LEVEL_DATA.GetExpByLevel(m_Level);
        m_CharInstData.Rank = m_Rank;
        m_CharInstData.RefreshFactor();
        m_CharInstData.FACTOR_TABLE.RecalcStatus();

        string masterPrefab = BaseManager<TroopManager>.Instance.GetMasterPrefabString(m_CharInstData.TreeIndex, m_Rank);
        // A null prefab name leaves the stored baseline unchanged and skips the dummy update.
        if (masterPrefab == null)
            return;
        if (!masterPrefab.Equals(m_MasterPrefabString))
        {
            m_MasterPrefabString = masterPrefab;
            BaseManager<TroopManager>.Instance.StartDummyUpdate();
        }
    }

    private void _RecoverData()
    {
        if (m_CharInstData == null)
            return;

        m_CharInstData.EXP = m_CharInstData.LEVEL_DATA.GetExpByLevel(m_OrgLevel);
        m_CharInstData.Rank = m_OrgRank;
        m_CharInstData.RefreshFactor();
        m_CharInstData.FACTOR_TABLE.RecalcStatus();
    }

    private void _Refresh()
    {
        if (m_RankLabel != null)
            m_RankLabel.text = m_Rank.ToString();

        // Pads to two digits, so level 5 shows as 05.
        if (m_LevelLabel != null)
            m_LevelLabel.text = string.Format("{0:D2}", m_Level);
    }

    /// <summary>
    /// Unlike dragging, a step that would leave the range is dropped entirely instead of clamped,
    /// so at rank 6 an increment does nothing. Each accepted step is applied to the data at once.
    /// </summary>
    public void AddRank(int amount)
    {
        if (m_CharInstData == null)
            return;
        if (m_Rank + amount < minRank)
            return;
        if (m_Rank + amount > maxRank)
            return;

        m_Rank = m_Rank + amount;

        _ChangeData();
        _Refresh();

        if (m_RefreshObject != null) m_RefreshObject.Refresh();
    }

    public void AddLevel(int amount)
    {
        if (m_CharInstData == null)
            return;
        if (m_Level + amount < minLevel)
            return;
        if (m_Level + amount > maxLevel)
            return;

        m_Level = m_Level + amount;

        _ChangeData();
        _Refresh();

        if (m_RefreshObject != null) m_RefreshObject.Refresh();
    }

    public void OnIncRankButton()
    {
        AddRank(1);
    }

    public void OnDecRankButton()
    {
        AddRank(-1);
    }

    public void OnIncLevelButton()
    {
        AddLevel(1);
    }

    public void OnDecLevelButton()
    {
        AddLevel(-1);
    }
}

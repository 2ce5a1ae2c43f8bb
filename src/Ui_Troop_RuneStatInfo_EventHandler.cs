/*
 * Shows the stats of a character's equipped runes. Init blanks every stat row, the set title and
 * the set-stat row. The refresh then sums the grow values of the rune items per status type into
 * the rows, in dictionary order. It also shows a set name and one set stat, both found by grouping
 * equipped rune template IDs by set ID. RuneStatGridItem does the formatting: zero shows blank,
 * string keys containing "PER" show as a one-decimal percentage, and other values are truncated
 * with thousands separators.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ui_Troop_RuneStatInfo_EventHandler : CacheObject, ITroopRune
{
	public Troop_Rune_EventHandler PARENT_HANDLER { get; set; }

	public CharacterInstanceData CHARACTER_INST_DATA { get; set; }

    // =====================================================
    // Rune Stat
    /// <summary>
    /// 룬이 가진 스텟 표시.
    /// </summary>
    [System.Serializable]
    public class RuneStatGridItem
    {
        public UILabel m_RuneStatTitleLabel;
        public UILabel m_RuneStatDescLabel;

        /// <summary>
        /// The title is looked up in the string table as a key. The value is formatted by that
        /// key's name rather than by the stat type.
        /// </summary>
        public void Init(string title, float value)
        {
            if (m_RuneStatTitleLabel != null)
                m_RuneStatTitleLabel.text = BaseManager<StringTable>.Instance.GetString(title);

            if (m_RuneStatDescLabel != null)
            {
                // Only an exact zero clears the value label, and Init_RuneStatInfo relies on this
                // to blank rows.
                if (value == 0)
                {
                    m_RuneStatDescLabel.text = string.Empty;
                }
                else
                {
                    if (title.Contains("PER"))
                    {
                        // The value is scaled by ten, rounded with the OFF rounding type, then
                        // scaled back. For example, if 12.34 rounds to 123 here, the label reads
                        // "12.3%". The "#.0" format drops the leading zero, so 0.5 shows as ".5%".
                        float temp = HavanaGlobal.RoundToInt(value * 10.0f, eRoundingType.OFF);
                        temp *= 0.1f;
                        m_RuneStatDescLabel.text = StringUtils.Append(temp.ToString("#.0"), "%");
                    }
                    else
                    {
                        // For example, 1234.9 truncates to 1234 and shows as "1,234".
                        value = (float)System.Math.Truncate(value);
                        m_RuneStatDescLabel.text = value.ToString("#,##0");
                    }
                }
            }
        }
    };

    [Header("[Set]")]
    public UILabel m_RuneSetTitleLabel;

    public List<RuneStatGridItem> m_RuneStaGridItemList = new List<RuneStatGridItem>();
    /// <summary>
    /// This single row shows the one set stat from GetSetStatGrowValue.
    /// </summary>
    public RuneStatGridItem m_RuneSetStatGridItem = new RuneStatGridItem();

    public void Init(Troop_Rune_EventHandler parent, CharacterInstanceData characterInstanceData)
    {
        PARENT_HANDLER = parent;
        CHARACTER_INST_DATA = characterInstanceData;

        // Blanking comes first so that rows beyond the number of summed stat types stay empty
        // after the refresh.
        Init_RuneStatInfo();
        Refresh_RuneStatInfo();
    }

    /// <summary>
    /// 바뀐 캐릭터에 대하여 rune 스텟 표시.
    /// </summary>
    void Init_RuneStatInfo()
    {
        // init
        for (int i = 0; i < m_RuneStaGridItemList.Count; ++i)
        {
            m_RuneStaGridItemList[i].Init(string.Empty, 0.0f);
        }

        if (m_RuneSetTitleLabel != null)
            m_RuneSetTitleLabel.text = string.Empty;

        m_RuneSetStatGridItem.Init(string.Empty, 0.0f);
    }

    /// <summary>
    /// 장착한 룬에 대하여 스텟 표시.
    /// </summary>
    public void Refresh_RuneStatInfo()
    {
        Dictionary<eGrowStatusType, stGrowValue> itemGrowValue = GetRuneItmeGrowValue();

        int nItemCount = 0;
        // Stat types beyond the number of rows are skipped, and row order follows the dictionary's
        // enumeration order.
        foreach (var item in itemGrowValue)
        {
            if (nItemCount < m_RuneStaGridItemList.Count)
            {
                // The string key is "STRING_" followed by the enum name, and the same key also
                // decides the percentage formatting.
                m_RuneStaGridItemList[nItemCount].Init("STRING_" + item.Value.statusType.ToString(), item.Value.fValue);
                nItemCount++;
            }
        }

        // 세트명.
        if (m_RuneSetTitleLabel != null)
            m_RuneSetTitleLabel.text = BaseManager<StringTable>.Instance.GetString(GetSetStatTitle());

        // set 스텟.
        stGrowValue? setStatValue = GetSetStatGrowValue();
        // When no set stat is found, the set row is left as it was.
        if (setStatValue != null)
        {
            if (setStatValue != null)
                m_RuneSetStatGridItem.Init("STRING_" + setStatValue.Value.statusType.ToString(), setStatValue.Value.fValue);
        }
    }

    /// <summary>
    /// 현재 장착한 Rune 성장 스탯 정보.
    /// </summary>
    Dictionary<eGrowStatusType, stGrowValue> GetRuneItmeGrowValue()
    {
        Dictionary<eGrowStatusType, stGrowValue> itemTotalGrowValue = new Dictionary<eGrowStatusType, stGrowValue>();
        for (int i = 0; i < CHARACTER_INST_DATA.ListItemInfo.Count; ++i)
        {
            // ListItemInfo can hold non-rune items, which are skipped by sub type.
            if (BaseManager<ItemManager>.Instance.IsCheckSubTypeRune(CHARACTER_INST_DATA.ListItemInfo[i].Template.ItemSubType) == false)
                continue;

            for (int j = 0; j < CHARACTER_INST_DATA.ListItemInfo[i].ITEM_GROWTEMPLATE.VALUES.Count; ++j)
            {
                stGrowValue growValue = CHARACTER_INST_DATA.ListItemInfo[i].ITEM_GROWTEMPLATE.VALUES[j];
                if (itemTotalGrowValue.ContainsKey(growValue.statusType))
                {
                    stGrowValue temp;
                    temp.statusType = growValue.statusType;
                    // Both sides are rounded to one decimal before adding: 1.23 already stored
                    // plus 2.06 gives 1.2 + 2.1 = 3.3. The first value for a type is stored
                    // unrounded.
                    temp.fValue = (float)System.Math.Round((double)itemTotalGrowValue[growValue.statusType].fValue, 1) + (float)System.Math.Round((double)growValue.fValue, 1);
                    itemTotalGrowValue[growValue.statusType] = temp;
                }
                else
                {
                    itemTotalGrowValue.Add(growValue.statusType, growValue);
                }
            }
        }
        return itemTotalGrowValue;
    }

    /// <summary>
    ///  룬에 따라 셋트명.
    /// </summary>
    public string GetSetStatTitle()
    {
        // Returns the set name from the first set ID, in dictionary order, whose template is a
        // RuneSetItemTemplate with data for the equipped template IDs, or an empty string if none
        // qualifies.
        Dictionary<string, List<int>> runeDicSet = GetRuneDicSet();

        foreach (var dicSet in runeDicSet)
        {
            SetItemTemplate setItemTemplate = BaseManager<SetItemManager>.Instance.GetSetItemTemplate(dicSet.Key);
            if (setItemTemplate == null)
                continue;

            RuneSetItemTemplate runeSetItemTemplate = setItemTemplate as RuneSetItemTemplate;
            if (runeSetItemTemplate != null)
            {
                // The data list is built from the IDs grouped under this set, and only its first
                // entry's name is used.
                if (runeSetItemTemplate.GetRuneSetItemData(dicSet.Value).Count <= 0)
                    continue;

                RuneSetItemTemplate.stRuneSetItemData runSetData = runeSetItemTemplate.GetRuneSetItemData(dicSet.Value)[0];
                return runSetData.setName;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// 룬 셋트 된 스탯 총합
    /// </summary>
    public stGrowValue? GetSetStatGrowValue()
    {
        // The loop stops at the first set with a non-null grow template. If that template has no
        // values, the result stays empty even when a later set has some.
        stGrowValue? setStatValue = new stGrowValue?();
        Dictionary<string, List<int>> runeDicSet = GetRuneDicSet();

        foreach (var dicSet in runeDicSet)
        {
            SetItemTemplate setItemTemplate = BaseManager<SetItemManager>.Instance.GetSetItemTemplate(dicSet.Key);
            if (setItemTemplate == null)
                continue;

            GrowTemplateData growTemplate = setItemTemplate.CreateGrowTemplateData(dicSet.Value);
            if (growTemplate == null)
                continue;

            if (growTemplate.VALUES.Count > 0)
            {
                setStatValue = new stGrowValue?();
                setStatValue = growTemplate.VALUES[0];
            }
            break;
        }
        return setStatValue;
    }

    /// <summary>
    /// 장착되어 있는 룬의 set id를 딕셔너리로 구성
    /// </summary>
    Dictionary<string, List<int>> GetRuneDicSet()
    {
        // Groups the template IDs of equipped runes by set ID. Runes with a null or empty set ID
        // are left out, and two runes with the same template add the ID twice.
        Dictionary<string, List<int>> runeDicSet = new Dictionary<string, List<int>>();
        for (int i = 0; i < CHARACTER_INST_DATA.ListItemInfo.Count; ++i)
        {
            if (BaseManager<ItemManager>.Instance.IsCheckSubTypeRune(CHARACTER_INST_DATA.ListItemInfo[i].Template.ItemSubType) == false)
                continue;

            string itemSetID = CHARACTER_INST_DATA.ListItemInfo[i].Template.SetID;

            if (string.IsNullOrEmpty(itemSetID) == false)
            {
                List<int> itemIDSet = null;

                if (runeDicSet.ContainsKey(itemSetID) == false)
                {
                    itemIDSet = new List<int>();
                    runeDicSet.Add(itemSetID, itemIDSet);
                }
                else
                {
                    // The existing list is fetched here so that the Add below appends to the list
                    // already stored under this set ID.
                    runeDicSet.TryGetValue(itemSetID, out itemIDSet);
                }
                 itemIDSet.Add(CHARACTER_INST_DATA.ListItemInfo[i].Template.ItemTemplateID);
            }
        }

        return runeDicSet;
    }
}

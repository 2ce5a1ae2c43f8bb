/*
 * Shows the result of an auto-equip in a message box. RefreshGridItem puts one reward cell per
 * received item into the grid. It then builds the set of items worn afterwards: every received
 * item, plus each item the selected character currently wears whose sub-type no received item has.
 * _RefreshStat is called twice. The first call uses only the current items, so each stat shows its
 * present value with a neutral state. The second compares current and resulting totals of damage,
 * defence and HP, and marks each stat as up, down or unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Result_AutoEquip_EventHandler : MessageBox_EventHandler {

	[Header ("[Result_AutoEquip]")]
    [SerializeField]
    private UIGrid m_ItemGrid;
    [SerializeField]
    private GameObject m_GridItem;

    [SerializeField]
    private UI_Hero_ItemStat_EventHandler[] ItemStat_Eventhandler;
    [SerializeField]
    private UI_Hero_ItemStat_EventHandler[] CompareItemStat_Eventhandler;

    private List<ItemInstanceInfo> m_listAfterItem = null;
    /// <summary>
    /// Rebuilt on every refresh: received items first, then kept current items.
    /// </summary>
    private List<ItemInstanceInfo> listAfterAutoEquip = new List<ItemInstanceInfo>();
    /// <summary>
    /// Keyed by ItemSubType's string; only records which sub-types the received items cover, with
    /// the first received item of each sub-type kept.
    /// </summary>
    private Dictionary<string, ItemInstanceInfo> m_dicAfterAutoEquip = new Dictionary<string, ItemInstanceInfo>();

    public override void RefreshGridItem(List<ItemInstanceInfo> listGetItem)
    {
        base.RefreshGridItem(listGetItem);
        if (listGetItem==null)
        {
            return;
        }

        if (m_ItemGrid == null || m_GridItem == null)
        {
            return;
        }

        // Removes cells from the previous refresh before new ones are added.
        NGUITools.DestroyChildren(m_ItemGrid.transform);

        //장착해제할 아이템 스텟계산을 위해 사용
        int iCurrentIndex = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
        CharacterInstanceData CurrentCID = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(iCurrentIndex);
        List<ItemInstanceInfo> listCurrentCharacterItem = CurrentCID.ListItemInfo;

        foreach (ItemInstanceInfo itemInfo in listGetItem)
        {
            var newChild = NGUITools.AddChild (m_ItemGrid.gameObject, m_GridItem);

            var newItem = newChild.GetComponent<WorldMap_StageInfo_StageReward_GridItem_Eventhandler> ();
            if (newItem != null)
            {
                newItem.Refresh (itemInfo, false, true);
            }
        }

        listAfterAutoEquip.Clear();
        m_dicAfterAutoEquip.Clear();
        foreach (ItemInstanceInfo itemInfo in listGetItem)
        {
            // List.Contains uses the default equality, so the same item passed twice is counted
            // once in the totals.
            if (!listAfterAutoEquip.Contains(itemInfo))
            {
                listAfterAutoEquip.Add(itemInfo);
            }
          
            string key = itemInfo.Template.ItemSubType.ToString();
            // Two received items of one sub-type both go into the list, but only the first becomes
            // the dictionary entry.
            if (!m_dicAfterAutoEquip.ContainsKey(key))
            {
                m_dicAfterAutoEquip.Add(key, itemInfo);
            }
        }


        for (int i = 0; i < listCurrentCharacterItem.Count; i++)
        {
            if (listCurrentCharacterItem[i] == null)
            {
                continue;
            }
            
            ItemInstanceInfo info = listCurrentCharacterItem[i];
            string key = info.Template.ItemSubType.ToString();

            // A current item survives only if no received item shares its sub-type. If a helmet
            // and a weapon are worn and a weapon is received, the result is the new weapon plus
            // the old helmet.
            if (!m_dicAfterAutoEquip.ContainsKey(key))
            {
                if (!listAfterAutoEquip.Contains(info))
                {
                    listAfterAutoEquip.Add(info);
                }
            }

        }


        // 스텟 처리
        _RefreshStat(listCurrentCharacterItem, null, ItemStat_Eventhandler);
        _RefreshStat(listCurrentCharacterItem, listAfterAutoEquip, CompareItemStat_Eventhandler);

        // Reposition runs after all children exist so the grid lays out the new cells.
        m_ItemGrid.Reposition ();
    }

    private float _GetCompareValue(eItemSubTypeData subType)
    {
        float result = 0;

        return result;
    }

    #region 장착해제할 아이템 스텟계산
    /// <summary>
    /// Totals each stat over listCurrentItem, and over listAfterItem if given, then writes the
    /// after total into arrSubStat with a state from the sign of the difference.
    /// </summary>
    private void _RefreshStat(List<ItemInstanceInfo> listCurrentItem, List<ItemInstanceInfo> listAfterItem, UI_Hero_ItemStat_EventHandler[] arrSubStat)
    {
        float fDamage = 0;
        float fDefence = 0;
        float fHp = 0;

        float fDamage_After = 0;
        float fDefence_After = 0;
        float fHp_After = 0;

        //장착해제할 아이템 정보 계산
        for (int i = 0; i < listCurrentItem.Count; i++)
        {
            if (listCurrentItem[i] == null)
            {
                continue;
            }

            GrowTemplateData growData_NORMAL = listCurrentItem[i].GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
            GrowTemplateData growData_REINFORCE = listCurrentItem[i].GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);
            GrowTemplateData growData_LEVEL = listCurrentItem[i].GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);

            float baseHP_NORMAL = growData_NORMAL.GetValue(eGrowStatusType.ITEM_BASE_HP);
            float baseHP_REINFORCE = growData_REINFORCE.GetValue(eGrowStatusType.ITEM_BASE_HP);
            float baseHP_LEVEL = growData_LEVEL.GetValue(eGrowStatusType.ITEM_BASE_HP);

            float baseDamage_NORMAL = growData_NORMAL.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE);
            float baseDamage_REINFORCE = growData_REINFORCE.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE);
            float baseDamage_LEVEL = growData_LEVEL.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE);

            float baseDefence_NORMAL = growData_NORMAL.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE);
            float baseDefence_REINFORCE = growData_REINFORCE.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE);
            float baseDefence_LEVEL = growData_LEVEL.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE);

            //수치 계산
            fHp += (baseHP_NORMAL + baseHP_LEVEL) * (1f + 0.01f * baseHP_REINFORCE);
            fDefence += (baseDefence_NORMAL + baseDefence_LEVEL) * (1f + 0.01f * baseDefence_REINFORCE);
            fDamage += (baseDamage_NORMAL + baseDamage_LEVEL) * (1f + 0.01f * baseDamage_REINFORCE);
        }


        //변경될 장착아이템 정보 계산
        if (listAfterItem != null)
        {
            for (int i = 0; i < listAfterItem.Count; i++)
            {
                GrowTemplateData growData_NORMAL = listAfterItem[i].GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
                GrowTemplateData growData_REINFORCE = listAfterItem[i].GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);
                GrowTemplateData growData_LEVEL = listAfterItem[i].GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);

                float baseHP_NORMAL = growData_NORMAL.GetValue(eGrowStatusType.ITEM_BASE_HP);
                float baseHP_REINFORCE = growData_REINFORCE.GetValue(eGrowStatusType.ITEM_BASE_HP);
                float baseHP_LEVEL = growData_LEVEL.GetValue(eGrowStatusType.ITEM_BASE_HP);

                float baseDamage_NORMAL = growData_NORMAL.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE);
                float baseDamage_REINFORCE = growData_REINFORCE.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE);
                float baseDamage_LEVEL = growData_LEVEL.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE);

                float baseDefence_NORMAL = growData_NORMAL.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE);
                float baseDefence_REINFORCE = growData_REINFORCE.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE);
                float baseDefence_LEVEL = growData_LEVEL.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE);

                //수치 계산
                fHp_After += (baseHP_NORMAL + baseHP_LEVEL) * (1f + 0.01f * baseHP_REINFORCE);
                fDefence_After += (baseDefence_NORMAL + baseDefence_LEVEL) * (1f + 0.01f * baseDefence_REINFORCE);
                fDamage_After += (baseDamage_NORMAL + baseDamage_LEVEL) * (1f + 0.01f * baseDamage_REINFORCE);
            }
        }
        else
        {
            // With no after list both totals are equal, so every stat below takes the NORMAL
            // state.
            fHp_After = fHp;
            fDefence_After = fDefence;
            fDamage_After = fDamage;
        }


        //스텟 갱신
        if (arrSubStat[0] != null)
        {
            // Exact float comparison: any nonzero difference counts as up or down, and the
            // displayed value is always the after total.
            if (fDamage_After - fDamage > 0)
            {
                arrSubStat[0].SetStat(eGrowStatusType.ITEM_BASE_DAMAGE, fDamage_After, eItemStatStateType.ITEM_STAT_UP, true);
            }
            else if (fDamage_After - fDamage < 0)
            {
                arrSubStat[0].SetStat(eGrowStatusType.ITEM_BASE_DAMAGE, fDamage_After, eItemStatStateType.ITEM_STAT_DOWN, true);
            }
            else
            {
                arrSubStat[0].SetStat(eGrowStatusType.ITEM_BASE_DAMAGE, fDamage_After, eItemStatStateType.ITEM_STAT_NORMAL, true);
            }

           
        }

        if (arrSubStat[1] != null)
        {
            if (fDefence_After - fDefence > 0)
            {
                arrSubStat[1].SetStat(eGrowStatusType.ITEM_BASE_DEFENSE, fDefence_After, eItemStatStateType.ITEM_STAT_UP, true);
            }
            else if (fDefence_After - fDefence < 0)
            {
                arrSubStat[1].SetStat(eGrowStatusType.ITEM_BASE_DEFENSE, fDefence_After, eItemStatStateType.ITEM_STAT_DOWN, true);
            }
            else
            {
                arrSubStat[1].SetStat(eGrowStatusType.ITEM_BASE_DEFENSE, fDefence_After, eItemStatStateType.ITEM_STAT_NORMAL, true);
            }
        }

        if (arrSubStat[2] != null)
        {
            if (fHp_After - fHp > 0)
            {
                arrSubStat[2].SetStat(eGrowStatusType.ITEM_BASE_HP, fHp_After, eItemStatStateType.ITEM_STAT_UP, true);
            }
            else if (fHp_After - fHp < 0)
            {
                arrSubStat[2].SetStat(eGrowStatusType.ITEM_BASE_HP, fHp_After, eItemStatStateType.ITEM_STAT_DOWN, true);
            }
            else
            {
                arrSubStat[2].SetStat(eGrowStatusType.ITEM_BASE_HP, fHp_After, eItemStatStateType.ITEM_STAT_NORMAL, true);
            }
        }
    }
    #endregion
}

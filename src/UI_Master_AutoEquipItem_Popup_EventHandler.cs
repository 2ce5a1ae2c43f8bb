/*
 * Builds and runs a popup that proposes the best master equipment for one character, slot by slot,
 * and applies it through the server. Init stores the character and the parent equipment handler,
 * then Refresh calls ShowAutoEquip. ShowAutoEquip sorts the user's master-only inventory into
 * per-slot candidate lists, and AutoEquipSortItem picks each slot's winner with
 * _SortAutoEquipComparer, keeping only winners that differ from what is equipped. Refresh then
 * either closes the popup with a short message or merges the winners with the kept equipment into
 * a predicted loadout, which it shows as grid items and as current-versus-after stat totals.
 * OnClickOK sends the winners, and OnRecvEquipItemList applies the server's result and closes the
 * popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using System.Linq;
/// <summary>
/// Popup handler whose work runs once per Init: every list and marker below is rebuilt or reset in
/// Init and Refresh, and the popup is either shown or removed before Init returns, provided both
/// Init arguments are non-null.
/// </summary>
public class UI_Master_AutoEquipItem_Popup_EventHandler : CacheObject
{
    #region INSPECTOR_VAL

    /// <summary>
    /// Slot anchors, one per equipment subtype. _RefreshGridItem clears an anchor's children and
    /// adds a fresh copy of m_SimpleGridObjectPrefab under it. The Special anchor serves the havana
    /// stone subtype. An anchor left unassigned means that slot shows no grid item.
    /// </summary>
    [SerializeField]
    private GameObject m_EquipItem_Weapon_Pos;
    [SerializeField]
    private GameObject m_EquipItem_Neck_Pos;
    [SerializeField]
    private GameObject m_EquipItem_Ring_Pos;
    [SerializeField]
    private GameObject m_EquipItem_Head_Pos;
    [SerializeField]
    private GameObject m_EquipItem_Body_Pos;
    [SerializeField]
    private GameObject m_EquipItem_Boots_Pos;
    [SerializeField]
    private GameObject m_EquipItem_Special_Pos;
    /// <summary>
    /// Per-slot highlight objects. Init hides them all, and _RefreshGridItem turns one on only when
    /// its slot receives an item that is not in the equipped list, so a lit marker flags a slot
    /// that would change.
    /// </summary>
    [SerializeField]
    private GameObject m_Weapon_SelectOn;
    [SerializeField]
    private GameObject m_Neck_SelectOn;
    [SerializeField]
    private GameObject m_Ring_SelectOn;
    [SerializeField]
    private GameObject m_Head_SelectOn;
    [SerializeField]
    private GameObject m_Body_SelectOn;
    [SerializeField]
    private GameObject m_Boots_SelectOn;
    [SerializeField]
    private GameObject m_Special_SelectOn;
   

    /// <summary>
    /// Template that _RefreshGridItem instantiates once for each shown slot. It is expected to
    /// carry a Hero_Item_GridItem component, which is filled with the item data.
    /// </summary>
    [SerializeField]
    private GameObject m_SimpleGridObjectPrefab;


    /// <summary>
    /// Stat rows for the current loadout, read by index: 0 is damage, 1 is defense and 2 is HP.
    /// Refresh passes no after-list for these rows, so they always show the current totals in the
    /// normal state. The array needs at least three entries.
    /// </summary>
    [SerializeField]
    private UI_Hero_ItemStat_EventHandler[] ItemStat_Eventhandler;
    /// <summary>
    /// Stat rows for the predicted loadout, using the same 0/1/2 index layout. Each row is marked
    /// up, down or normal against the current totals.
    /// </summary>
    [SerializeField]
    private UI_Hero_ItemStat_EventHandler[] CompareItemStat_Eventhandler;

    #endregion

    #region EVENTHANDLER_INFO
    /// <summary>
    /// Character being equipped, set by Init. Its equipped items, its soldier type (used to filter
    /// candidates) and its UUID (used after the server reply) all come from here.
    /// </summary>
    private CharacterInstanceData m_charInstanceData;
    /// <summary>
    /// Parent equipment view. It is refreshed after a successful equip so that it reflects the new
    /// items.
    /// </summary>
    private UI_Troop_Equipment_EventHandler m_MasterEquip_Eventhandler;
    #endregion
    #region AutoEquip_DATA
    /// <summary>
    /// Shared state between AutoEquipSortItem and _SortAutoEquipComparer. AutoEquipSortItem writes
    /// it before looping, and the comparer branches on it, so the comparer only gives the intended
    /// slot formula right after that assignment.
    /// </summary>
    private eAutoEquipSortType m_eAutoEquipSortType;
    private ItemInstanceInfo m_EquipHavanaStoneInfo;
    private ItemInstanceInfo m_AfterEquipHavanaStoneInfo;
    private UISprite m_WeaponSprite;
    private UISprite m_PartsSprite;


    /// <summary>
    /// Candidate lists, one per slot. ShowAutoEquip clears and refills them each time. Boots go
    /// into m_listPartItemInstanceInfo, and no list exists for havana stones.
    /// </summary>
    private List<ItemInstanceInfo> m_listWeaponItemInstanceInfo = new List<ItemInstanceInfo>();
    private List<ItemInstanceInfo> m_listBodyItemInstanceInfo = new List<ItemInstanceInfo>();
    private List<ItemInstanceInfo> m_listPartItemInstanceInfo = new List<ItemInstanceInfo>();
    private List<ItemInstanceInfo> m_listHeadItemInstanceInfo = new List<ItemInstanceInfo>();
    private List<ItemInstanceInfo> m_listNeckItemInstanceInfo = new List<ItemInstanceInfo>();
    private List<ItemInstanceInfo> m_listRingItemInstanceInfo = new List<ItemInstanceInfo>();
    /// <summary>
    /// Items the character has equipped now, taken from the character data in ShowAutoEquip. It
    /// serves as the "current" side of the stat comparison and as the test for lighting slot
    /// markers.
    /// </summary>
    private List<ItemInstanceInfo> m_listEquipedItemInstanceInfo = new List<ItemInstanceInfo>();
    /// <summary>
    /// Recommended replacements: at most one per slot and only when it differs from the equipped
    /// item. This exact list is what OnClickOK sends to the server.
    /// </summary>
    private List<ItemInstanceInfo> m_listAutoEquipedItemInstanceInfo = new List<ItemInstanceInfo>();

    

    /// <summary>
    /// Sign the comparer returns when Data1 scores higher. With -1, a better item compares as
    /// smaller, so a List.Sort would put it first. AutoEquipSortItem keeps its current pick
    /// whenever the comparer returns zero or less.
    /// </summary>
    protected int OrderValue = -1;
    #endregion

    /// <summary>
    /// Predicted loadout after applying the recommendations: every recommended item, plus each
    /// equipped item whose slot got no recommendation. It is rebuilt in Refresh.
    /// </summary>
    private List<ItemInstanceInfo> listAfterAutoEquip = new List<ItemInstanceInfo>();
    /// <summary>
    /// Recommended items keyed by the ItemSubType enum name. Refresh uses it to decide which
    /// equipped items stay in the predicted loadout.
    /// </summary>
    private Dictionary<string, ItemInstanceInfo> m_dicAfterAutoEquip = new Dictionary<string, ItemInstanceInfo>();

    #region INIT

    /// <summary>
    /// Entry point after the popup prefab is created. A null argument returns at once, with the
    /// popup neither hidden nor refreshed. Otherwise the popup is hidden, the markers are reset,
    /// and Refresh decides whether to show or delete it.
    /// </summary>
    public void Init(CharacterInstanceData charInstanceData, UI_Troop_Equipment_EventHandler _eventhandler)
    {
        

        if (charInstanceData == null)
        {
            return;
        }

        if (_eventhandler == null)
        {
            return;
        }


        // The popup stays hidden unless Refresh reaches its show branch. In both no-change cases
        // it is deleted without ever appearing.
        SelfObject.SetActive(false);

        m_charInstanceData = charInstanceData;

        m_MasterEquip_Eventhandler = _eventhandler;

        // Markers are reset before Refresh because _RefreshGridItem only ever turns them on.
        // Without the reset, a marker lit earlier would stay lit.
        if (m_Weapon_SelectOn != null)
        {
            m_Weapon_SelectOn.SetActive(false);
        }

        if (m_Ring_SelectOn != null)
        {
            m_Ring_SelectOn.SetActive(false);
        }

        if (m_Neck_SelectOn != null)
        {
            m_Neck_SelectOn.SetActive(false);
        }

        if (m_Body_SelectOn != null)
        {
            m_Body_SelectOn.SetActive(false);
        }

        if (m_Boots_SelectOn != null)
        {
            m_Boots_SelectOn.SetActive(false);
        }

        if (m_Head_SelectOn != null)
        {
            m_Head_SelectOn.SetActive(false);
        }

        if (m_Special_SelectOn != null)
        {
            m_Special_SelectOn.SetActive(false);
        }

        // Refresh needs m_charInstanceData, so it has to run after the assignment above.
        Refresh();

    }

    #endregion

    #region GET
    /// <summary>
    /// Returns the grid item template. _RefreshGridItem passes it to NGUITools.AddChild as the
    /// object to copy.
    /// </summary>
    public GameObject GetEquipSimpleObject()
    {
        return m_SimpleGridObjectPrefab;
    }
    #endregion

    #region REFRESH

    /// <summary>
    /// Sums damage, defense and HP over two item lists and writes the "after" totals into three
    /// stat rows, tagged by how they differ from the "current" totals. Every entry of
    /// listCurrentItem is dereferenced, so the list and its items must be non-null. A null
    /// listAfterItem means "no change".
    /// </summary>
    private void _RefreshStat(List<ItemInstanceInfo> listCurrentItem, List<ItemInstanceInfo> listAfterItem, UI_Hero_ItemStat_EventHandler[] arrSubStat)
    {
        float damage_cur = 0;
        float defence_cur = 0;
        float hp_cur = 0;
        float damage_after = 0;
        float defence_after = 0;
        float hp_after = 0;

        // Each stat combines the item's normal and level grow values, then scales the sum by the
        // reinforce value read as a percent.
        for (int i = 0; i < listCurrentItem.Count; i++)
        {
            GrowTemplateData normalGrowData = listCurrentItem[i].GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
            GrowTemplateData reinforceGrowData = listCurrentItem[i].GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);
            GrowTemplateData levelGrowData = listCurrentItem[i].GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);



            //HP
            float fNormalHP = normalGrowData.GetValue(eGrowStatusType.ITEM_BASE_HP);
            float fReinforceHP = reinforceGrowData.GetValue(eGrowStatusType.ITEM_BASE_HP);
            float fLevelHP = levelGrowData.GetValue(eGrowStatusType.ITEM_BASE_HP);
            // Example: normal HP 100, level HP 20 and reinforce 10 give (100 + 20) × (1 + 0.10) =
            // 132 for that item.
            hp_cur += ((fNormalHP + fLevelHP) * (1f + (fReinforceHP * 0.01f)));



            //방어력
            float fNormalDefense = normalGrowData.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE);
            float fReinforceDefense = reinforceGrowData.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE);
            float fLevelDefense = levelGrowData.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE);
            defence_cur += ((fNormalDefense + fLevelDefense) * (1f + (fReinforceDefense * 0.01f)));


            //공격력
            float fNormalOptionDamage = normalGrowData.GetValue(eGrowStatusType.ITEM_OPTION_DAMAGE);
            float fReinforceOptionDamage = reinforceGrowData.GetValue(eGrowStatusType.ITEM_OPTION_DAMAGE);
            float fLevelOptionDamage = levelGrowData.GetValue(eGrowStatusType.ITEM_OPTION_DAMAGE);



            float fNormalDamage = normalGrowData.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE);
            float fReinforceDamage = reinforceGrowData.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE);
            float fLevelDamage = levelGrowData.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE);

            // Damage adds two separately scaled parts, option damage and base damage, each with
            // its own reinforce percent. Example: option 10 with reinforce 0 plus base 50 with
            // reinforce 20 gives 10 + 60 = 70.
            damage_cur += (((fNormalOptionDamage + fLevelOptionDamage) * (1f + (fReinforceOptionDamage * 0.01f))) + ((fNormalDamage + fLevelDamage) * (1f + (fReinforceDamage * 0.01f))));
        }

        // The after-totals come from the predicted loadout. The else branch copies the current
        // totals, so every row in that call ends up in the normal state.
        if (listAfterItem != null)
        {
            for (int i = 0; i < listAfterItem.Count; i++)
            {
                GrowTemplateData normalGrowData = listAfterItem[i].GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
                GrowTemplateData reinforceGrowData = listAfterItem[i].GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);
                GrowTemplateData levelGrowData = listAfterItem[i].GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);

                //HP
                float fNormalHP = normalGrowData.GetValue(eGrowStatusType.ITEM_BASE_HP);
                float fReinforceHP = reinforceGrowData.GetValue(eGrowStatusType.ITEM_BASE_HP);
                float fLevelHP = levelGrowData.GetValue(eGrowStatusType.ITEM_BASE_HP);
                hp_after += ((fNormalHP + fLevelHP) * (1f + (fReinforceHP * 0.01f)));

                //방어력
                float fNormalDefense = normalGrowData.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE);
                float fReinforceDefense = reinforceGrowData.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE);
                float fLevelDefense = levelGrowData.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE);
                defence_after += ((fNormalDefense + fLevelDefense) * (1f + (fReinforceDefense * 0.01f)));


                //공격력
                float fNormalOptionDamage = normalGrowData.GetValue(eGrowStatusType.ITEM_OPTION_DAMAGE);
                float fReinforceOptionDamage = reinforceGrowData.GetValue(eGrowStatusType.ITEM_OPTION_DAMAGE);
                float fLevelOptionDamage = levelGrowData.GetValue(eGrowStatusType.ITEM_OPTION_DAMAGE);



                float fNormalDamage = normalGrowData.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE);
                float fReinforceDamage = reinforceGrowData.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE);
                float fLevelDamage = levelGrowData.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE);

                damage_after += (((fNormalOptionDamage + fLevelOptionDamage) * (1f + (fReinforceOptionDamage * 0.01f))) + ((fNormalDamage + fLevelDamage) * (1f + (fReinforceDamage * 0.01f))));
            }
        }
        else
        {
            hp_after = hp_cur;
            defence_after = defence_cur;
            damage_after = damage_cur;
        }


        // The state is chosen from the difference truncated to an int. Small gains or losses are
        // therefore shown as normal, and the value displayed is always the after-total.
        if (arrSubStat[0] != null)
        {
            float fRealBasedDamage = damage_after;

            // Example: after 100.7 against current 100.2 leaves a difference of 0.5, which
            // truncates to 0 and is shown as normal. After 102.0 against 100.2 truncates to 1 and
            // is shown as up.
            if ((int)(fRealBasedDamage - damage_cur) > 0)
            {
                arrSubStat[0].SetStat(eGrowStatusType.ITEM_BASE_DAMAGE, fRealBasedDamage, eItemStatStateType.ITEM_STAT_UP, true);
            }
            else if ((int)(fRealBasedDamage - damage_cur) < 0)
            {

                arrSubStat[0].SetStat(eGrowStatusType.ITEM_BASE_DAMAGE, fRealBasedDamage, eItemStatStateType.ITEM_STAT_DOWN, true);
            }
            else
            {
                arrSubStat[0].SetStat(eGrowStatusType.ITEM_BASE_DAMAGE, fRealBasedDamage, eItemStatStateType.ITEM_STAT_NORMAL, true);
            }
        }


        if (arrSubStat[1] != null)
        {
            float fRealBasedDefense = defence_after;

            if ((int)(fRealBasedDefense - defence_cur) > 0)
            {
                arrSubStat[1].SetStat(eGrowStatusType.ITEM_BASE_DEFENSE, fRealBasedDefense, eItemStatStateType.ITEM_STAT_UP, true);
            }
            else if ((int)(fRealBasedDefense - defence_cur) < 0)
            {

                arrSubStat[1].SetStat(eGrowStatusType.ITEM_BASE_DEFENSE, fRealBasedDefense, eItemStatStateType.ITEM_STAT_DOWN, true);
            }
            else
            {
                arrSubStat[1].SetStat(eGrowStatusType.ITEM_BASE_DEFENSE, fRealBasedDefense, eItemStatStateType.ITEM_STAT_NORMAL, true);
            }
        }

        if (arrSubStat[2] != null)
        {
            float fRealBasedHP = hp_after;

            if ((int)(fRealBasedHP - hp_cur) > 0)
            {
                arrSubStat[2].SetStat(eGrowStatusType.ITEM_BASE_HP, fRealBasedHP, eItemStatStateType.ITEM_STAT_UP, true);
            }
            else if ((int)(fRealBasedHP - hp_cur) < 0)
            {

                arrSubStat[2].SetStat(eGrowStatusType.ITEM_BASE_HP, fRealBasedHP, eItemStatStateType.ITEM_STAT_DOWN, true);
            }
            else
            {
                arrSubStat[2].SetStat(eGrowStatusType.ITEM_BASE_HP, fRealBasedHP, eItemStatStateType.ITEM_STAT_NORMAL, true);
            }
        }

       
    }
   

  
   
    /// <summary>
    /// Places one grid item under the anchor for each item's subtype. It marks slots whose item is
    /// not currently equipped and hands each created grid item its item, character and popup type.
    /// A null list does nothing.
    /// </summary>
    private void _RefreshGridItem(List<ItemInstanceInfo> listRefreshItem = null)
    {
        if (listRefreshItem == null)
        {
            return;
        }
            
        GameObject _objSimpleGrid = null;
        // Each item gets a fresh copy of the template. Items whose subtype has no case below get
        // no grid item and no data assignment.
        foreach (ItemInstanceInfo item in listRefreshItem)
        {
            Hero_Item_GridItem hero_ItemEquip_GridItem = null;
            _objSimpleGrid = GetEquipSimpleObject();

            // Every case follows the same pattern: skip if the anchor is unassigned, light the
            // marker if the item is not equipped now, then replace the anchor's children with a
            // new grid item.
            switch (item.Template.ItemSubType)
            {
                case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
                {
                    if (m_EquipItem_Weapon_Pos != null)
                    {
                        // Contains uses the equipped list filled by ShowAutoEquip. A recommended
                        // item therefore lights its slot, while an equipped item kept in the
                        // predicted loadout does not.
                        if (m_listEquipedItemInstanceInfo.Contains(item) == false)
                        {
                            if (m_Weapon_SelectOn != null)
                            {
                                m_Weapon_SelectOn.SetActive(true);
                            }
                        }
                        // Children are destroyed before the new one is added, so each anchor shows
                        // only the last item of its subtype in the list.
                        NGUITools.DestroyChildren(m_EquipItem_Weapon_Pos.transform);
                        GameObject obj = NGUITools.AddChild(m_EquipItem_Weapon_Pos, _objSimpleGrid);
                        hero_ItemEquip_GridItem = obj.GetComponent<Hero_Item_GridItem>();
                    }
                }
                break;

                case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK:
                {
                    if (m_EquipItem_Neck_Pos != null)
                    {
                        if (m_listEquipedItemInstanceInfo.Contains(item) == false)
                        {
                            if (m_Neck_SelectOn != null)
                            {
                                m_Neck_SelectOn.SetActive(true);
                            }
                        }
                        NGUITools.DestroyChildren(m_EquipItem_Neck_Pos.transform);
                        GameObject obj = NGUITools.AddChild(m_EquipItem_Neck_Pos, _objSimpleGrid);
                        hero_ItemEquip_GridItem = obj.GetComponent<Hero_Item_GridItem>();
                    }
                }
                break;

                case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING:
                {
                    if (m_EquipItem_Ring_Pos != null)
                    {
                        if (m_listEquipedItemInstanceInfo.Contains(item) == false)
                        {
                            if (m_Ring_SelectOn != null)
                            {
                                m_Ring_SelectOn.SetActive(true);
                            }
                        }
                        NGUITools.DestroyChildren(m_EquipItem_Ring_Pos.transform);
                        GameObject obj = NGUITools.AddChild(m_EquipItem_Ring_Pos, _objSimpleGrid);
                        hero_ItemEquip_GridItem = obj.GetComponent<Hero_Item_GridItem>();
                    }
                }
                break;

                case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:
                {
                    if (m_EquipItem_Head_Pos != null)
                    {
                        if (m_listEquipedItemInstanceInfo.Contains(item) == false)
                        {
                            if (m_Head_SelectOn != null)
                            {
                                m_Head_SelectOn.SetActive(true);
                            }
                        }
                        NGUITools.DestroyChildren(m_EquipItem_Head_Pos.transform);
                        GameObject obj = NGUITools.AddChild(m_EquipItem_Head_Pos, _objSimpleGrid);
                        hero_ItemEquip_GridItem = obj.GetComponent<Hero_Item_GridItem>();
                    }
                }
                break;

                case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:
                {
                    if (m_EquipItem_Body_Pos != null)
                    {
                        if (m_listEquipedItemInstanceInfo.Contains(item) == false)
                        {
                            if (m_Body_SelectOn != null)
                            {
                                m_Body_SelectOn.SetActive(true);
                            }
                        }
                        NGUITools.DestroyChildren(m_EquipItem_Body_Pos.transform);
                        GameObject obj = NGUITools.AddChild(m_EquipItem_Body_Pos, _objSimpleGrid);
                        hero_ItemEquip_GridItem = obj.GetComponent<Hero_Item_GridItem>();
                    }
                }
                break;

                case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:
                {
                    if (m_EquipItem_Boots_Pos != null)
                    {
                        if (m_listEquipedItemInstanceInfo.Contains(item) == false)
                        {
                            if (m_Boots_SelectOn != null)
                            {
                                m_Boots_SelectOn.SetActive(true);
                            }
                        }
                        NGUITools.DestroyChildren(m_EquipItem_Boots_Pos.transform);
                        GameObject obj = NGUITools.AddChild(m_EquipItem_Boots_Pos, _objSimpleGrid);
                        hero_ItemEquip_GridItem = obj.GetComponent<Hero_Item_GridItem>();
                    }
                }
                break;

                case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE:
                {
                    if (m_EquipItem_Special_Pos != null)
                    {
                        if (m_listEquipedItemInstanceInfo.Contains(item) == false)
                        {
                            if (m_Special_SelectOn != null)
                            {
                                m_Special_SelectOn.SetActive(true);
                            }
                        }
                        NGUITools.DestroyChildren(m_EquipItem_Special_Pos.transform);
                        GameObject obj = NGUITools.AddChild(m_EquipItem_Special_Pos, _objSimpleGrid);
                        hero_ItemEquip_GridItem = obj.GetComponent<Hero_Item_GridItem>();
                    }
                }
                break;


                }

                // Stays null when the anchor is unassigned or the subtype is unhandled. The
                // component lookup can also return null if the template lacks it.
                if (hero_ItemEquip_GridItem != null)
                {
                    // The detail popup type is set to NONE, so these grid items are configured
                    // without a detail popup type.
                    hero_ItemEquip_GridItem.ITEM_INSTANCE = item;
                    hero_ItemEquip_GridItem.CHARACTER_INSTANCE_DATA = m_charInstanceData;
                    hero_ItemEquip_GridItem.DETAIL_POPUP_TYPE = eItemDetailPopupType.NONE;
                }

            }
       
      
    }

    private void _RefreshHavanaSkill()
    {

    }
    #endregion
    /// <summary>
    /// Decides the popup's fate. ShowAutoEquip first rebuilds the candidates and recommendations.
    /// With no candidates at all, or with candidates but no recommended change, it shows a short
    /// message and deletes the popup. Otherwise it builds the predicted loadout and draws slots and
    /// stats.
    /// </summary>
    private void Refresh()
    {
        ShowAutoEquip();

        if (_IsHaveEquipItem() == false)
        {
            // The message key is built from the enum name with a "STRING_" prefix and resolved
            // through the string table.
            string languageKey = "STRING_" + ePopupMessageValue.UI_ITEM_NOHAVE_EQUIPMENT.ToString();
            BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString(languageKey), null);

            // 없으면 지워버립니다.
            BaseManager<PopupManager>.Instance.DeletePopupPrefab(SelfObject);
        }
        else if (m_listAutoEquipedItemInstanceInfo.Count == 0)
        {
            // This branch is reached when candidates exist but AutoEquipSortItem returned null for
            // every slot, meaning every equipped item already won or tied its comparison.
            string languageKey = "STRING_" + ePopupMessageValue.UI_ITEM_NOCHANGE_EQUIPMENT.ToString();
            BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString(languageKey), null);

            // 없으면 지워버립니다.
            BaseManager<PopupManager>.Instance.DeletePopupPrefab(SelfObject);
        }
        else
        {

            // The popup is only made visible here. Init hid it beforehand.
            SelfObject.SetActive(true);

            // Cleared first so that repeated refreshes do not stack items from earlier runs.
            listAfterAutoEquip.Clear();
            m_dicAfterAutoEquip.Clear();

            // 포함 시켜줍니다.
            foreach (var item in m_listAutoEquipedItemInstanceInfo)
            {
                if (listAfterAutoEquip.Contains(item) == false)
                {
                    listAfterAutoEquip.Add(item);
                }

                // Keyed by subtype name with first-wins insertion. Since recommendations hold at
                // most one item per slot, every recommendation ends up in the dictionary.
                string subType = item.Template.ItemSubType.ToString();
                if (m_dicAfterAutoEquip.ContainsKey(subType) == false)
                {
                    m_dicAfterAutoEquip.Add(subType, item);
                }
            }

            // 장착중인 아이템은..?
            for (int i =0; i < m_listEquipedItemInstanceInfo.Count; i++)
            {
                // Null entries in the equipped list are skipped here.
                if (m_listEquipedItemInstanceInfo[i] == null)
                {
                    continue;
                }

                ItemInstanceInfo item = m_listEquipedItemInstanceInfo[i];

                string subType = item.Template.ItemSubType.ToString();
                // An equipped item stays in the predicted loadout only when its slot got no
                // recommendation. A recommended item thus replaces the equipped one of the same
                // subtype.
                if (m_dicAfterAutoEquip.ContainsKey(subType) == false && listAfterAutoEquip.Contains(item) == false)
                {
                    listAfterAutoEquip.Add(item);
                }
            }

            // Grid items first, then two stat passes. The first pass compares the equipped items
            // with themselves, so it shows the current totals; the second shows the predicted
            // totals against the current ones.
            _RefreshGridItem(listAfterAutoEquip);
            _RefreshStat(m_listEquipedItemInstanceInfo, null, ItemStat_Eventhandler);
            _RefreshStat(m_listEquipedItemInstanceInfo, listAfterAutoEquip, CompareItemStat_Eventhandler);
        }
    }


    /// <summary>
    /// Returns false only when all six candidate lists are empty. Equipped items are not counted,
    /// so a character with gear but no matching inventory items also gets the "no equipment"
    /// message.
    /// </summary>
    bool _IsHaveEquipItem()
    {
        if(m_listWeaponItemInstanceInfo.Count == 0 && m_listBodyItemInstanceInfo.Count == 0 && m_listPartItemInstanceInfo.Count == 0 && m_listHeadItemInstanceInfo.Count == 0
            && m_listNeckItemInstanceInfo.Count == 0 && m_listRingItemInstanceInfo.Count == 0)
        {
            return false;
        }

        return true;
    }

    #region POPUP_BUTTON_EVENT
    /// <summary>
    /// Closes the popup without sending anything.
    /// </summary>
    public void OnClickCancel()
    {
        BaseManager<PopupManager>.Instance.DeletePopupPrefab(SelfObject);
    }
    /// <summary>
    /// Sends only the recommended items, not the merged predicted loadout. The reply is routed by
    /// the method name "OnRecvEquipItemList", so renaming that method requires changing this
    /// string. The popup stays open until that callback succeeds.
    /// </summary>
    public void OnClickOK()
    {
        // 장착해주는 패킷보내기
        BaseManager<NetworkManager>.Instance.SendEquipItemList(m_charInstanceData, m_listAutoEquipedItemInstanceInfo, this, "OnRecvEquipItemList");
        return;
    }


    #endregion

    #region AutoEquip
    /// <summary>
    /// Rebuilds the candidate lists from the user's master-only inventory, then lets
    /// AutoEquipSortItem choose one winner per slot. With no character set it returns early and
    /// leaves all lists as they were.
    /// </summary>
    void ShowAutoEquip()
    {
        if (m_charInstanceData == null)
        {
            return;
        }

        // The recommendation list is cleared too, because AutoEquipSortItem only appends to it.
        m_listWeaponItemInstanceInfo.Clear();
        m_listBodyItemInstanceInfo.Clear();
        m_listPartItemInstanceInfo.Clear();
        m_listHeadItemInstanceInfo.Clear();
        m_listNeckItemInstanceInfo.Clear();
        m_listRingItemInstanceInfo.Clear();
        m_listAutoEquipedItemInstanceInfo.Clear();


        // Snapshot point for "current" equipment, used by Refresh, _RefreshGridItem and
        // _RefreshStat.
        m_listEquipedItemInstanceInfo = m_charInstanceData.ListItemInfo;

        eItemRestrictCategory restrict_category = eItemRestrictCategory.ONLY_MASTER;

        // Restricted to the ONLY_MASTER category, so only master equipment becomes a candidate.
        IEnumerable<ItemInstanceInfo> ie = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(restrict_category);

        foreach (var item in ie)
        {
            // An item is skipped when its Master_Type is set and differs from the character's
            // soldier type. A Master_Type of 0 lets the item through for any character.
            if (item.Template != null &&
           item.Template.Master_Type != 0 &&
           m_charInstanceData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_SOLDIER) != item.Template.Master_Type)
            {
                continue;
            }

            // Subtypes without a case, such as havana stones, are dropped and never recommended.
            switch (item.Template.ItemSubType)
            {
                case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
                    {
                        m_listWeaponItemInstanceInfo.Add(item);
                    }
                    break;

                case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:
                    {
                        m_listBodyItemInstanceInfo.Add(item);
                    }
                    break;

                case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:
                    {
                        // Boots are collected into the part list, which is later sorted with the
                        // PARTS formula and the BOOTS subtype.
                        m_listPartItemInstanceInfo.Add(item);
                    }
                    break;

                case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:
                    {
                        m_listHeadItemInstanceInfo.Add(item);
                    }
                    break;

                case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK:
                    {
                        m_listNeckItemInstanceInfo.Add(item);
                    }
                    break;

                case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING:
                    {
                        m_listRingItemInstanceInfo.Add(item);
                    }
                    break;

            }


        }


        // Each call sets the shared sort type before comparing, so these calls can be reordered
        // freely. Their return values are not used; the winners are collected in
        // m_listAutoEquipedItemInstanceInfo.
        AutoEquipSortItem(m_listWeaponItemInstanceInfo, eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_WEAPON, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON);
        AutoEquipSortItem(m_listBodyItemInstanceInfo, eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_BODY, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY);
        AutoEquipSortItem(m_listPartItemInstanceInfo, eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_PARTS, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS);
        AutoEquipSortItem(m_listHeadItemInstanceInfo, eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_HEAD, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD);
        AutoEquipSortItem(m_listNeckItemInstanceInfo, eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_NECK, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK);
        AutoEquipSortItem(m_listRingItemInstanceInfo, eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_RING, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING);
    }

    /// <summary>
    /// Server reply for OnClickOK. It returns early, leaving the popup open, on a non-JSON payload,
    /// a failed last packet result or a missing ITEM_MANY_UPDATE block. Otherwise it raises events
    /// for each deleted item id, refreshes the parent view and deletes the popup.
    /// </summary>
    void OnRecvEquipItemList(object objectData)
    {
        JSONObject root = objectData as JSONObject;
        if (null == root)
        {
            return;
        }

        // The success flag is read from the user's data set rather than from this payload.
        ePacketResult nResult = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
        if (ePacketResult.PACKET_RESULT_SUCCESSED != nResult)
        {
            return;
        }

        JSONObject ITEM_MANY_UPDATE = JSONDataStruct.GetDataObject(root, "ITEM_MANY_UPDATE") as JSONObject;
        if (null == ITEM_MANY_UPDATE)
        {
            return;
        }

        // Ids listed under DELETE in the update block. When the list is null, the per-item events
        // are skipped, but the refresh and close below still run.
        List<string> listDeleteItemData = JSONDataStruct.GetDataArrayString(ITEM_MANY_UPDATE, "DELETE");

        // The character's scene object receives the thrown events. When it is not found, the
        // events are skipped, but the refresh and close still run.
        HaObject obj = BaseManager<HaObjectManager>.Instance.GetObject(m_charInstanceData.UUID);
        if (null != obj && null != listDeleteItemData)
        {
            for (int i = 0; i < listDeleteItemData.Count; ++i)
            {
                // Asks the character data for a part item matching the deleted id string. The
                // result decides which of the two events is thrown.
                ItemInstanceInfo itemData = m_charInstanceData.GetPartItem(listDeleteItemData[i].ToString());
                stGetCustomData cd;
                cd = new stGetCustomData();
                if (null != itemData )
                {
                    // 장착장비 뺄때는 유저 인벤토리 정보에 들어있는 장비템 삭제처리

                    cd.Temp_Object1 = itemData;
                    cd.Temp_Bool1 = true;
                    // USE_ITEM is thrown with the matched item and Temp_Bool1 set to true.
                    BaseObject.ThrowObject(obj, eThrowEventType.E_THROW_EVENT_TYPE_USE_ITEM, cd);
                }
                else
                {
                    cd.Temp_Object1 = itemData;
                    // In this branch the lookup returned null, so the DETACH event is thrown with
                    // a null Temp_Object1.
                    BaseObject.ThrowObject(obj, eThrowEventType.E_THROW_EVENT_TYPE_DETACH_EQUIP_ITEM_BY_INSTANCE, cd);
                    // 영웅만 들어있던 장비템 정보 지워줌
                }
            }
        }

        // The parent view is refreshed after all events are thrown, so it reads the state that
        // those events produced.
        if (null != m_MasterEquip_Eventhandler)
        {
            m_MasterEquip_Eventhandler.Refresh();
        }

        // Only this successful path closes the popup after OK.
        BaseManager<PopupManager>.Instance.DeletePopupPrefab(SelfObject);
    }

    /// <summary>
    /// Ranks two items by the formula chosen through m_eAutoEquipSortType. It returns OrderValue
    /// (-1) when Data1 ranks higher and its negation when lower. Ties, including a sort type with
    /// no case, fall through to the sub-stat comparison, and then to 0.
    /// </summary>
    protected int _SortAutoEquipComparer(ItemInstanceInfo Data1, ItemInstanceInfo Data2)
    {
        // 같은 주소일 경우 return 0
        if (Data1 == Data2) return 0;

        // Reads the field at call time, so a change to OrderValue flips the order of every branch.
        int int_resultSign = OrderValue;

        switch (m_eAutoEquipSortType)
        {
            case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_DPS:
                // DPS uses the formula table's TOTAL_DAMAGE calculation on the item's grow
                // template, with no extra context passed.
                float fTotalDamage1 = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DAMAGE, Data1.ITEM_GROWTEMPLATE, null);
                float fTotalDamage2 = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DAMAGE, Data2.ITEM_GROWTEMPLATE, null);
                // DPS, ATTACK, DEFFENCE and BATTLE compare truncated ints. Example: 10.9 against
                // 10.2 truncates to 10 against 10, which is a tie here and goes on to the sub-stat
                // tie-break.
                if ((int)fTotalDamage1 > (int)fTotalDamage2) return int_resultSign;
                if ((int)fTotalDamage1 < (int)fTotalDamage2) return -int_resultSign;
                break;

            case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_ATTACK:
                GrowTemplateData normalGrowData_Data1 = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
                GrowTemplateData normalGrowData_Data2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);

                GrowTemplateData levelGrowData_Data1 = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);
                GrowTemplateData levelGrowData_Data2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);

                GrowTemplateData reinforceGrowData_Data1 = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);
                GrowTemplateData reinforceGrowData_Data2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);


                // Base damage is (normal + level) × (1 + reinforce%). Example: 40 + 10 with
                // reinforce 20 gives 50 × 1.2 = 60.
                float fAttackPower1 = (normalGrowData_Data1.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE) + levelGrowData_Data1.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE)) * (1f + ((float)reinforceGrowData_Data1.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE) * 0.01f));
                float fAttackPower2 = (normalGrowData_Data2.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE) + levelGrowData_Data2.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE)) * (1f + ((float)reinforceGrowData_Data2.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE) * 0.01f));

                if ((int)fAttackPower1 > (int)fAttackPower2) return int_resultSign;
                if ((int)fAttackPower1 < (int)fAttackPower2) return -int_resultSign;
                break;


            case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_DEFFENCE:
                normalGrowData_Data1 = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
                normalGrowData_Data2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);

                levelGrowData_Data1 = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);
                levelGrowData_Data2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);

                reinforceGrowData_Data1 = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);
                reinforceGrowData_Data2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);



                float fDefense1 = (normalGrowData_Data1.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) + levelGrowData_Data1.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE)) * (1f + ((float)reinforceGrowData_Data1.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) * 0.01f));
                float fDefense2 = (normalGrowData_Data2.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) + levelGrowData_Data2.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE)) * (1f + ((float)reinforceGrowData_Data2.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) * 0.01f));

                if ((int)fDefense1 > (int)fDefense2) return int_resultSign;
                if ((int)fDefense1 < (int)fDefense2) return -int_resultSign;
                break;

            case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_BATTLE:
                float fBattlePower1 = 0.0f;
                float fBattlePower2 = 0.0f;

                GrowTemplateData normalGrowData1 = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
                GrowTemplateData reinforceGrowData1 = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);

                GrowTemplateData normalGrowData2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
                GrowTemplateData reinforceGrowData2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);

                // Uses only the first value in each item's normal grow data, plus the reinforce
                // value of that same status type, added as a flat amount rather than as a percent.
                // If either item has no normal values, both scores stay 0 and the items tie.
                if (normalGrowData1.VALUES.Count > 0 && normalGrowData2.VALUES.Count > 0)
                {
                    stGrowValue stBase1 = normalGrowData1.VALUES[0];
                    stGrowValue stBase2 = normalGrowData2.VALUES[0];
                            
                    float nReinforce1 = reinforceGrowData1.GetValue(stBase1.statusType);
                    float nReinforce2 = reinforceGrowData2.GetValue(stBase2.statusType);

                    fBattlePower1 = (stBase1.fValue + nReinforce1);
                    fBattlePower2 = (stBase2.fValue + nReinforce2);
                }

                if ((int)fBattlePower1 > (int)fBattlePower2) return int_resultSign;
                if ((int)fBattlePower1 < (int)fBattlePower2) return -int_resultSign;
                break;

            case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_WEAPON:

                GrowTemplateData normalGrowData_Weapon = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
                GrowTemplateData normalGrowData_Weapon2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);

                GrowTemplateData levelGrowData_Weapon = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);
                GrowTemplateData levelGrowData_Weapon2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);

                GrowTemplateData reinforceGrowData_Weapon = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);
                GrowTemplateData reinforceGrowData_Weapon2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);

                // The weapon score multiplies base damage, attack speed and expected critical
                // gain, and compares the floats without truncation.
                float _fAttackPower1 = (normalGrowData_Weapon.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE) + levelGrowData_Weapon.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE)) * (1f + ((float)reinforceGrowData_Weapon.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE) * 0.01f));
                float _fAttackPower2 = (normalGrowData_Weapon2.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE) + levelGrowData_Weapon2.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE)) * (1f + ((float)reinforceGrowData_Weapon2.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE) * 0.01f));

                float _fAttackSpeed1 = (1f + (normalGrowData_Weapon.GetValue(eGrowStatusType.ITEM_BASE_PER_ATTACK_SPEED) + levelGrowData_Weapon.GetValue(eGrowStatusType.ITEM_BASE_PER_ATTACK_SPEED)) * 0.01f);
                float _fAttackSpeed2 = (1f + (normalGrowData_Weapon2.GetValue(eGrowStatusType.ITEM_BASE_PER_ATTACK_SPEED) + levelGrowData_Weapon2.GetValue(eGrowStatusType.ITEM_BASE_PER_ATTACK_SPEED)) * 0.01f);

                // Critical gain is crit% × crit-damage% / 10000. Example: crit 10 and crit damage
                // 150 give 0.15. With power 100 and speed 20, the score is 100 × 1.2 × 1.15 = 138.
                float _fPercentCritical1 = (normalGrowData_Weapon.GetValue(eGrowStatusType.ITEM_BASE_PER_CRI) + levelGrowData_Weapon.GetValue(eGrowStatusType.ITEM_BASE_PER_CRI)) * (normalGrowData_Weapon.GetValue(eGrowStatusType.ITEM_BASE_PER_CRITICAL_DAMAGE) + levelGrowData_Weapon.GetValue(eGrowStatusType.ITEM_BASE_PER_CRITICAL_DAMAGE)) * 0.01f * 0.01f;
                float _fPercentCritical2 = (normalGrowData_Weapon2.GetValue(eGrowStatusType.ITEM_BASE_PER_CRI) + levelGrowData_Weapon2.GetValue(eGrowStatusType.ITEM_BASE_PER_CRI)) * (normalGrowData_Weapon2.GetValue(eGrowStatusType.ITEM_BASE_PER_CRITICAL_DAMAGE) + levelGrowData_Weapon2.GetValue(eGrowStatusType.ITEM_BASE_PER_CRITICAL_DAMAGE)) * 0.01f * 0.01f;

                float fWeapon1 = _fAttackPower1 * _fAttackSpeed1 * (1f + _fPercentCritical1);
                float fWeapon2 = _fAttackPower2 * _fAttackSpeed2 * (1f + _fPercentCritical2);

                if (fWeapon1 > fWeapon2) return int_resultSign;
                if (fWeapon1 < fWeapon2) return -int_resultSign;
                break;


            case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_BODY:

                 normalGrowData_Data1 = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
                 normalGrowData_Data2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);

                 levelGrowData_Data1 = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);
                 levelGrowData_Data2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);

                 reinforceGrowData_Data1 = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);
                 reinforceGrowData_Data2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);

                 fDefense1 = (normalGrowData_Data1.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) + levelGrowData_Data1.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE)) * (1f + ((float)reinforceGrowData_Data1.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) * 0.01f));
                 fDefense2 = (normalGrowData_Data2.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) + levelGrowData_Data2.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE)) * (1f + ((float)reinforceGrowData_Data2.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) * 0.01f));

                // HP adds no reinforce and is scaled by 0.01 as a plain factor. An item with zero
                // HP therefore scores 0 regardless of defense. Example: defense 50, HP 200 and CC
                // resist 10 give 50 × 2 × 1.1 = 110.
                float fHp1 = (normalGrowData_Data1.GetValue(eGrowStatusType.ITEM_BASE_HP) + levelGrowData_Data1.GetValue(eGrowStatusType.ITEM_BASE_HP)) * 0.01f;
                float fHp2 = (normalGrowData_Data2.GetValue(eGrowStatusType.ITEM_BASE_HP) + levelGrowData_Data2.GetValue(eGrowStatusType.ITEM_BASE_HP)) * 0.01f;

                float fResistancePercent1 = (1f + (((normalGrowData_Data1.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST) + levelGrowData_Data1.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST)) * 0.01f)));
                float fResistancePercent2 = (1f + (((normalGrowData_Data2.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST) + levelGrowData_Data2.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST)) * 0.01f)));

                float fBody1 = fDefense1 * fHp1 * fResistancePercent1;
                float fBody2 = fDefense2 * fHp2 * fResistancePercent2;

                if (fBody1 > fBody2) return int_resultSign;
                if (fBody1 < fBody2) return -int_resultSign;
                break;

            case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_HEAD:

                normalGrowData_Data1 = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
                normalGrowData_Data2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);

                levelGrowData_Data1 = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);
                levelGrowData_Data2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);

                reinforceGrowData_Data1 = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);
                reinforceGrowData_Data2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);

                fDefense1 = (normalGrowData_Data1.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) + levelGrowData_Data1.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE)) * (1f + ((float)reinforceGrowData_Data1.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) * 0.01f));
                fDefense2 = (normalGrowData_Data2.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) + levelGrowData_Data2.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE)) * (1f + ((float)reinforceGrowData_Data2.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) * 0.01f));





                // Head score is defense × (1 + ENHANCE_PER_ATK%). Example: defense 40 with 25
                // gives 40 × 1.25 = 50.
                float fHeal1 = 1f + (((normalGrowData_Data1.GetValue(eGrowStatusType.ENHANCE_PER_ATK)) + levelGrowData_Data1.GetValue(eGrowStatusType.ENHANCE_PER_ATK)) * 0.01f);
                float fHeal2 = 1f + (((normalGrowData_Data2.GetValue(eGrowStatusType.ENHANCE_PER_ATK)) + levelGrowData_Data2.GetValue(eGrowStatusType.ENHANCE_PER_ATK)) * 0.01f);

                float fHead1 = fDefense1 * fHeal1;
                float fHead2 = fDefense2 * fHeal2;

                if (fHead1 > fHead2) return int_resultSign;
                if (fHead1 < fHead2) return -int_resultSign;
                break;


            case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_PARTS:

                 normalGrowData_Data1 = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
                 normalGrowData_Data2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);

                 levelGrowData_Data1 = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);
                 levelGrowData_Data2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);

                 reinforceGrowData_Data1 = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);
                 reinforceGrowData_Data2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);

                 fDefense1 = (normalGrowData_Data1.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) + levelGrowData_Data1.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE)) * (1f + ((float)reinforceGrowData_Data1.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) * 0.01f));
                 fDefense2 = (normalGrowData_Data2.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) + levelGrowData_Data2.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE)) * (1f + ((float)reinforceGrowData_Data2.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) * 0.01f));

                // Boots score is defense × (1 + evade%). Example: defense 30 with evade 10 gives
                // 33.
                float fSpeed1 = (1f + (((normalGrowData_Data1.GetValue(eGrowStatusType.ITEM_OPTION_PER_EVADE) + levelGrowData_Data1.GetValue(eGrowStatusType.ITEM_OPTION_PER_EVADE)) * 0.01f)));
                float fSpeed2 = (1f + (((normalGrowData_Data2.GetValue(eGrowStatusType.ITEM_OPTION_PER_EVADE) + levelGrowData_Data2.GetValue(eGrowStatusType.ITEM_OPTION_PER_EVADE)) * 0.01f)));

                float fParts1 = fDefense1 * fSpeed1;
                float fParts2 = fDefense2 * fSpeed2;

                if (fParts1 > fParts2) return int_resultSign;
                if (fParts1 < fParts2) return -int_resultSign;
                break;

            case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_RING:
                normalGrowData_Data1 = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
                normalGrowData_Data2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);

                levelGrowData_Data1 = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);
                levelGrowData_Data2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);

                reinforceGrowData_Data1 = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);
                reinforceGrowData_Data2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);



                // Reuses fAttackPower1/2, which are declared in the ATTACK section. All switch
                // sections share one scope, so moving or renaming those declarations breaks this
                // case. The ring score is base damage compared as floats.
                fAttackPower1 = (normalGrowData_Data1.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE) + levelGrowData_Data1.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE)) * (1f + ((float)reinforceGrowData_Data1.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE) * 0.01f));
                fAttackPower2 = (normalGrowData_Data2.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE) + levelGrowData_Data2.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE)) * (1f + ((float)reinforceGrowData_Data2.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE) * 0.01f));

                if (fAttackPower1 > fAttackPower2) return int_resultSign;
                if (fAttackPower1 < fAttackPower2) return -int_resultSign;
                break;

            case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_NECK:
                normalGrowData_Data1 = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
                normalGrowData_Data2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);

                levelGrowData_Data1 = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);
                levelGrowData_Data2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);

                reinforceGrowData_Data1 = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);
                reinforceGrowData_Data2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);

                // Neck score is defense alone, computed with the same reinforce formula and
                // compared as floats.
                fDefense1 = (normalGrowData_Data1.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) + levelGrowData_Data1.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE)) * (1f + ((float)reinforceGrowData_Data1.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) * 0.01f));
                fDefense2 = (normalGrowData_Data2.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) + levelGrowData_Data2.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE)) * (1f + ((float)reinforceGrowData_Data2.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) * 0.01f));

                if (fDefense1 > fDefense2) return int_resultSign;
                if (fDefense1 < fDefense2) return -int_resultSign;
                break;
        }


        // Tie-break for equal scores or unknown sort types: the item manager's sub-stat value for
        // each item, compared with the same sign convention.
        float fComp1 = BaseManager<ItemManager>.Instance.GetSubStatValue(Data1, Data1.ITEM_GROWTEMPLATE);
        float fComp2 = BaseManager<ItemManager>.Instance.GetSubStatValue(Data2, Data2.ITEM_GROWTEMPLATE);

        if (fComp1 > fComp2) return int_resultSign;
        if (fComp1 < fComp2) return -int_resultSign;

        // A 0 result makes AutoEquipSortItem keep the item it already holds, so the equipped item
        // survives ties.
        return 0;
    }

    /// <summary>
    /// Picks a slot's best item. It starts from the currently equipped item, or from the first
    /// candidate when nothing is equipped, and keeps whichever wins each comparison. It returns
    /// null when the winner is the equipped item; otherwise it appends the winner to the
    /// recommendation list and returns it.
    /// </summary>
    ItemInstanceInfo AutoEquipSortItem(List<ItemInstanceInfo> Itemlist, eAutoEquipSortType SortType, eItemSubTypeData SubType)
    {
        // Must be set before the loop, because _SortAutoEquipComparer reads it to choose the
        // formula.
        m_eAutoEquipSortType = SortType;

        //현재 장착중인 아이템정보 가져옴
        ItemInstanceInfo itemInstance = null;

        if (m_charInstanceData != null)
        {
            // Starting from the equipped item means a candidate must strictly beat it to be
            // recommended.
            itemInstance = m_charInstanceData.GetPartItem(SubType);
        }
        
        if (Itemlist != null)
        {
            foreach (var item in Itemlist)
            {

                // With no equipped item, the first candidate becomes the starting pick without any
                // comparison.
                if (itemInstance == null)
                {
                    itemInstance = item;
                    continue;
                }

                // Example with WEAPON scores: equipped 150 against a candidate at 120 returns -1,
                // so 150 is kept. Against 180 it returns +1, so 180 is taken. The final pick is
                // 180.
                itemInstance = _SortAutoEquipComparer(itemInstance, item) <= 0 ? itemInstance : item;
            }
        }

        // 장착 되어있는 템이랑 같은 템이라면 null 을 반환한다.
        if (itemInstance == m_charInstanceData.GetPartItem(SubType))
        {
            itemInstance = null;
        }

        // Contains keeps the same item from being listed twice, though the per-slot calls only
        // ever add one item each.
        if (itemInstance != null && !m_listAutoEquipedItemInstanceInfo.Contains(itemInstance))
        {
            m_listAutoEquipedItemInstanceInfo.Add(itemInstance);
        }


        // ShowAutoEquip ignores the returned winner and relies on the list instead.
        return itemInstance;
    }
    #endregion

    


   


}

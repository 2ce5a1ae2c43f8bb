/*
 * Fills the equipment book's detail panel for one equipment template. Init stores the template,
 * the list of templates passed for set display and a character tree index. It then calls _Refresh,
 * which builds two item instances of the template, one with minimum and one with maximum
 * abilities. From these it writes the name, a min-to-max range for each normal and dynamic stat
 * row, and the option panels. The sub type checks are mutually exclusive, so at most one option
 * panel can show: weapon skill, body/boots/head set, neck/ring set or stone skill. Each other
 * option panel is told to hide itself. Nothing is recomputed until Init is called again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class EquipmentBook_Info_Eventhandler : CacheObject
{
    /// <summary>
    /// Public, and also exposed through EQUIP_ITEM_TEMPLATE. _Refresh and the _Update methods read
    /// it directly.
    /// </summary>
    public EquipItemTemplate m_ItemTemplate;
    /// <summary>
    /// Template list handed in by Init and passed unchanged to the set panels. A null list makes
    /// both set panels hide.
    /// </summary>
    private List<EquipItemTemplate> m_SetItemList;

    /// <summary>
    /// One label pair in a stat row. The name argument is used as a StringTable key and looked up,
    /// while the value is shown as given.
    /// </summary>
    [Serializable]
    public class Stat
    {
        public UILabel name;
        public UILabel value;
        public void UpdateStat(string name, string value)
        {
            this.name.text = BaseManager<StringTable>.Instance.GetString(name);
            this.value.text = value;
        }
    }

    [SerializeField]
    private UILabel m_ItemNamelabel;
    [SerializeField]
    private GameObject m_BookInfoObject;
    [SerializeField]
    private GameObject m_GradeInfoObject;
    [SerializeField]
    private UILabel m_GradeOptionCountLabel;

    /// <summary>
    /// Rows for the normal grow type stats, filled by index. Entries beyond the available stat
    /// values are blanked.
    /// </summary>
    [SerializeField]
    private Stat[] m_DefaultStat;
    /// <summary>
    /// Rows for the first dynamic grow type, shown inside the grade info panel.
    /// </summary>
    [SerializeField]
    private Stat[] m_GradeStat;
    [Serializable]
    public class WeaponOption
    {
        public UI_Hero_ItemSkill_EventHandler itemSkillEventHandler;

        /// <summary>
        /// Shows the first skill (index 0) of the given instance. A null instance or a failed
        /// GetSkill hides the skill panel, and a missing handler makes the call do nothing.
        /// </summary>
        public void UpdateItemSkillEventHandler(ItemInstanceInfo itemInfo)
        {
            if (itemSkillEventHandler == null)
                return;

            if (itemInfo == null)
            {
                itemSkillEventHandler.SelfObject.SetActive(false);
                return;
            }

            stItemSkillData skillData = new stItemSkillData();
            bool result = itemInfo.GetSkill(0, ref skillData);
            if (result)
            {
                itemSkillEventHandler.SelfObject.SetActive(true);
                itemSkillEventHandler.ITEM_SKILL_DATA = skillData;
            }
            else {
                itemSkillEventHandler.SelfObject.SetActive(false);
            }

        }
    }
    [SerializeField]
    private WeaponOption m_WeaponOption;

    [Serializable]
    public class DefenseSetOption
    {
        public UI_Hero_ItemSet_EventHandler itemSetEventHandler;

        /// <summary>
        /// A null template or list, a missing set ID or a missing set template hides the
        /// panel.
        /// </summary>
        public void UpdateItemSetEventHandler(EquipItemTemplate equipItemTemplate, List<EquipItemTemplate> setItemList, int currentCharacterTreeIndex)
        {
            if (equipItemTemplate == null || setItemList == null)
            {
                itemSetEventHandler.SelfObject.SetActive(false);
                return;
            }

            string setID = equipItemTemplate.SetID;
            if (string.IsNullOrEmpty(setID))
            {
                itemSetEventHandler.SelfObject.SetActive(false);
                return;
            }

            SetItemTemplate setItemTmepalte = BaseManager<SetItemManager>.Instance.GetSetItemTemplate(setID);
            if (setItemTmepalte == null)
            {
                itemSetEventHandler.SelfObject.SetActive(false);
                return;
            }

            itemSetEventHandler.SelfObject.SetActive(true);
            // The set panel receives a new temporary character with the given tree index. It holds
            // a maximum-ability instance of every template in the list.
            CharacterInstanceData temps = new CharacterInstanceData();
            temps.TreeIndex = currentCharacterTreeIndex;

            for (int i = 0; i < setItemList.Count; i++)
                temps.AddPartItem(BaseManager<ItemManager>.Instance.CreateItem(setItemList[i], true, eGetAbilityMode.MAX));

            itemSetEventHandler.SetCharacterAndSetItem(temps, setItemTmepalte);
        }
    }
    [SerializeField]
    private DefenseSetOption m_DefenseOption;

    /// <summary>
    /// Same steps as DefenseSetOption, applied to the accessory set panel. It hides on a null
    /// template or list, an empty set ID or an unknown set. Otherwise it shows the set built from
    /// maximum-ability instances of the list.
    /// </summary>
    [Serializable]
    public class AccSetOption
    {
        public UI_Hero_ItemSet_EventHandler itemSetEventHandler;

        public void UpdateItemSetEventHandler(EquipItemTemplate equipItemTemplate, List<EquipItemTemplate> setItemList, int currentCharacterTreeIndex)
        {
            if (equipItemTemplate == null || setItemList == null)
            {
                itemSetEventHandler.SelfObject.SetActive(false);
                return;
            }

            string setID = equipItemTemplate.SetID;
            if (string.IsNullOrEmpty(setID))
            {
                itemSetEventHandler.SelfObject.SetActive(false);
                return;
            }

            SetItemTemplate setItemTmepalte = BaseManager<SetItemManager>.Instance.GetSetItemTemplate(setID);
            if (setItemTmepalte == null)
            {
                itemSetEventHandler.SelfObject.SetActive(false);
                return;
            }

            itemSetEventHandler.SelfObject.SetActive(true);
            CharacterInstanceData temps = new CharacterInstanceData();
            temps.TreeIndex = currentCharacterTreeIndex;

            for (int i = 0; i < setItemList.Count; i++)
                temps.AddPartItem(BaseManager<ItemManager>.Instance.CreateItem(setItemList[i], true, eGetAbilityMode.MAX));

            itemSetEventHandler.SetCharacterAndSetItem(temps, setItemTmepalte);
        }
    }
    [SerializeField]
    private AccSetOption m_AccOption;


    /// <summary>
    /// Same behaviour as WeaponOption, applied to the stone skill panel.
    /// </summary>
    [Serializable]
    public class StoneOption
    {
        public UI_Hero_ItemSkill_EventHandler itemSkillEventHandler;

        public void UpdateItemSkillEventHandler(ItemInstanceInfo itemInfo)
        {
            if (itemSkillEventHandler == null)
                return;

            if (itemInfo == null)
            {
                itemSkillEventHandler.SelfObject.SetActive(false);
                return;
            }

            stItemSkillData skillData = new stItemSkillData();
            bool result = itemInfo.GetSkill(0, ref skillData);
            if (result)
            {
                itemSkillEventHandler.SelfObject.SetActive(true);
                itemSkillEventHandler.ITEM_SKILL_DATA = skillData;
            }
            else
            {
                itemSkillEventHandler.SelfObject.SetActive(false);
            }

        }
    }
    [SerializeField]
    private StoneOption m_StoneOption;

    /// <summary>
    /// Tree index given to Init and copied into the temporary character used by the set panels.
    /// </summary>
    private int m_CurrentCharacterTreeIndex;

    public EquipItemTemplate EQUIP_ITEM_TEMPLATE
    {
        get { return m_ItemTemplate; }
        set { m_ItemTemplate = value; }
    }

    public void Init(EquipItemTemplate equipItemTemplate, List<EquipItemTemplate> setItemList, int currentCharacterTreeIndex)
    {
        EQUIP_ITEM_TEMPLATE = equipItemTemplate;
        m_SetItemList = setItemList;
        m_CurrentCharacterTreeIndex = currentCharacterTreeIndex;
        _Refresh();
    }

    private void _Refresh()
    {
        // With no template nothing is updated, so the panel keeps the previous item's content.
        if (EQUIP_ITEM_TEMPLATE == null)
            return;

        _UpdateItemName();

        // The min and max instances give the two ends of each displayed range. Both are created
        // with the same second argument and differ only in eGetAbilityMode.
        ItemInstanceInfo iteminfoMIN = BaseManager<ItemManager>.Instance.CreateItem(m_ItemTemplate, true, eGetAbilityMode.MIN); 
        ItemInstanceInfo iteminfoMAX = BaseManager<ItemManager>.Instance.CreateItem(m_ItemTemplate, true, eGetAbilityMode.MAX);

        EquipItemTemplate equipTemplateMIN = iteminfoMIN.Template as EquipItemTemplate;
        EquipItemTemplate equipTemplateMAX = iteminfoMAX.Template as EquipItemTemplate;


        // Runs for each instance before any of the stat or option updates below read those
        // instances.
        BaseManager<ItemManager>.Instance._GetAllDynamicAiblity(iteminfoMIN, equipTemplateMIN, eGetAbilityMode.MIN);
        BaseManager<ItemManager>.Instance._GetAllDynamicAiblity(iteminfoMAX, equipTemplateMAX, eGetAbilityMode.MAX);

        _UpdateDefaultStat(iteminfoMIN, iteminfoMAX);
        _UpdateGradeStat(iteminfoMIN, iteminfoMAX);
        // The skill panels use only the maximum instance.
        _UpdateWeaponOption(iteminfoMAX);
        _UpdateDefenseSetOption();
        _UpdateAccSetOption();
        _UpdateStoneOption(iteminfoMAX);
    }

    private void _UpdateItemName()
    {
        string itemName = BaseManager<ItemManager>.Instance.GetItemInfo(m_ItemTemplate, eItemInfoDataType.NAME);
        itemName = BaseManager<StringTable>.Instance.GetString(itemName);
        m_ItemNamelabel.text = itemName;
    }
    private void _UpdateDefaultStat(ItemInstanceInfo itemInfoMin, ItemInstanceInfo itemInfoMax)
    {
        GrowTemplateData growDataMIN = itemInfoMin.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
        GrowTemplateData growDataMAX = itemInfoMax.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);

        for (int i = 0; i < m_DefaultStat.Length; i++)
        {
            // A row gets values only when both instances have a value at that index. For example,
            // with 4 rows and 3 values, row 3 (zero based) is filled with an empty name and value.
            if (growDataMIN.VALUES.Count <= i || growDataMAX.VALUES.Count <= i)
                m_DefaultStat[i].UpdateStat(String.Empty, String.Empty);
            else
            {
                stGrowValue tempMinGrowValue = growDataMIN.VALUES[i];
                stGrowValue tempMaxGrowValue = growDataMAX.VALUES[i];

                // The row label key is STRING_ followed by the stat type's enum name, taken from
                // the minimum instance. The minimum value is looked up by that type, and the
                // maximum value by the maximum instance's type at the same index.
                string name = StringUtils.Append("STRING_", tempMinGrowValue.statusType.ToString("F"));
                float valueMIN = growDataMIN.GetValue(tempMinGrowValue.statusType);
                float valueMAX = growDataMAX.GetValue(tempMaxGrowValue.statusType);
                string value = String.Empty;
                // Stat keys containing PER are shown as percentages. "#,##0" rounds to whole
                // numbers with thousands separators, so 1234.6 and 2000 give "1,235 ~ 2,000".
                if (name.Contains("PER"))
                    value = StringUtils.Append(valueMIN.ToString("#,##0"), "%", " ~ ", valueMAX.ToString("#,##0"), "%");
                else
                    value = StringUtils.Append(valueMIN.ToString("#,##0"), " ~ ", valueMAX.ToString("#,##0"));

                m_DefaultStat[i].UpdateStat(name, value);
            }
           
        }
    }
    private void _UpdateGradeStat(ItemInstanceInfo itemInfoMin, ItemInstanceInfo itemInfoMax)
    {
        // The grade panel is hidden when either instance's rank is 2 or lower, but the option
        // count label and the rows below are still written.
        if (itemInfoMin.Template.ItemRank <= 2 || itemInfoMax.Template.ItemRank <= 2)
            m_GradeInfoObject.SetActive(false);
        else
            m_GradeInfoObject.SetActive(true);


        // The label shows the maximum instance's OptionCount inside fixed text.
        m_GradeOptionCountLabel.text = StringUtils.Append("(무작위 ", itemInfoMax.Template.OptionCount.ToString(), "개)");

        GrowTemplateData growDataMIN = itemInfoMin.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1);
        GrowTemplateData growDataMAX = itemInfoMax.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1);

        for (int i = 0; i < m_GradeStat.Length; i++)
        {
            if (growDataMIN.VALUES.Count <= i || growDataMAX.VALUES.Count <= i)
                m_GradeStat[i].UpdateStat(String.Empty, String.Empty);
            else
            {
                stGrowValue tempMinGrowValue = growDataMIN.VALUES[i];
                stGrowValue tempMaxGrowValue = growDataMAX.VALUES[i];

                string name = StringUtils.Append("STRING_", tempMinGrowValue.statusType.ToString("F"));
                float valueMIN = growDataMIN.GetValue(tempMinGrowValue.statusType);
                float valueMAX = growDataMAX.GetValue(tempMaxGrowValue.statusType);
                string value = String.Empty;
                // Percent stats keep one optional decimal with "0.#", so 3.14 gives "3.1" and 5
                // gives "5". Other stats are truncated toward zero first, so 12.9 shows as "12"
                // rather than rounding up to "13".
                if (name.Contains("PER"))
                    value = StringUtils.Append(valueMIN.ToString("0.#"), "%", " ~ ", valueMAX.ToString("0.#"), "%");
                else
                {
                    valueMIN = (float)Math.Truncate((double)valueMIN);
                    valueMAX = (float)Math.Truncate((double)valueMAX);
                    value = StringUtils.Append(valueMIN.ToString("#,##0"), " ~ ", valueMAX.ToString("#,##0"));
                }
                    

                m_GradeStat[i].UpdateStat(name, value);
            }
        }
    }
    private void _UpdateWeaponOption(ItemInstanceInfo iteminfo)
    {
        // Only weapons show the skill panel. Every other sub type passes null, which hides it.
        if (m_ItemTemplate.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON)
            m_WeaponOption.UpdateItemSkillEventHandler(iteminfo);
        else
            m_WeaponOption.UpdateItemSkillEventHandler(null);
    }
    private void _UpdateDefenseSetOption()
    {
        // Body, boots and head items show the defense set panel. Other sub types pass a null
        // template and list, which hides it.
        if (m_ItemTemplate.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY ||
            m_ItemTemplate.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS ||
            m_ItemTemplate.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD)
            m_DefenseOption.UpdateItemSetEventHandler(m_ItemTemplate, m_SetItemList, m_CurrentCharacterTreeIndex);
        else
            m_DefenseOption.UpdateItemSetEventHandler(null, null, m_CurrentCharacterTreeIndex);
    }
    private void _UpdateAccSetOption()
    {
        // Neck and ring items show the accessory set panel. Other sub types hide it the same way.
        if (m_ItemTemplate.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK ||
            m_ItemTemplate.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING)
            m_AccOption.UpdateItemSetEventHandler(m_ItemTemplate, m_SetItemList, m_CurrentCharacterTreeIndex);
        else
            m_AccOption.UpdateItemSetEventHandler(null, null, m_CurrentCharacterTreeIndex);
    }
    private void _UpdateStoneOption(ItemInstanceInfo iteminfo)
    {
        // Only the stone sub type shows the stone skill panel.
        if (m_ItemTemplate.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE)
            m_StoneOption.UpdateItemSkillEventHandler(iteminfo);
        else
            m_StoneOption.UpdateItemSkillEventHandler(null);
    }


    /// <summary>
    /// Toggles only the book info object and leaves the panel content as it is.
    /// </summary>
    public void SetActiveBookInfo(bool active)
    {
        m_BookInfoObject.SetActive(active);
    }
}

/*
 * Shows a popup listing the tag effects attached to a skill's special attack options. SetSkillData
 * stores the skill and rebuilds the list, and Start rebuilds it again once the object starts. Each
 * option id becomes a skill instance, which is shown only if IsConditionTagSkill accepts it. After
 * layout, the background is resized and the grid recentered to fit the rows.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using System;

public class UI_TagEffectInfo_Popup_EventHandler : CacheObject
{
    [SerializeField]
    private UIGrid m_Grid;

    [SerializeField]
    private GameObject m_GridItem;

    [SerializeField]
    private UISprite m_Background;

    /// <summary>
    /// Extra background height, in the same units as cellHeight, which is also used to shift the
    /// grid.
    /// </summary>
    [SerializeField]
    private int m_fGridYPos = 30;

    private List<GameObject> m_listGridItem = new List<GameObject>();

    private CharacterSkillData m_skillData;

    public void SetSkillData(CharacterSkillData skillData)
    {
        // A null skill is ignored, keeping any previous data and rows.
        if (skillData == null)
            return;

        m_skillData = skillData;
        _Reflash();
    }

    void Start()
    {
        _Reflash();
    }

    private void _Reflash()
    {
        if (m_Grid == null || m_skillData == null) return;

        List<string> listOption = m_skillData.GetListString(eCharacterSkillProperty.SPECIAL_ATTACK_OPTION);

        // Old rows are destroyed before the template check, so a missing m_GridItem leaves the
        // grid empty.
        NGUITools.DestroyChildren(m_Grid.transform);

        if (m_GridItem == null)
            return;

        for (int i = 0; i < listOption.Count; i++)
        {
            // Each option must be a numeric skill id, because Convert.ToInt32 throws on anything
            // else.
            SkillInstance skillInstance = BaseManager<SkillManager>.Instance.MakeInstanceSkill(Convert.ToInt32(listOption[i]));

            if (skillInstance == null || !skillInstance.DataSet.HasValue)
                continue;

            if (!IsConditionTagSkill(skillInstance)) // 조건이 맞지 않으면 브레이크
                continue;

            GameObject memCardDataGridItem = NGUITools.AddChild(m_Grid.gameObject, m_GridItem);
            string strTagIcon = skillInstance.DataSet.Value.ICON;
            string strSkillName = skillInstance.DataSet.Value.NAME;
            string strTooltip = skillInstance.DataSet.Value.TOOLTIP;

            // Child lookups are by name; a row template that lacks TagIcon, SkillName or ToolTip
            // just leaves that part unset.
            Transform IconObject = memCardDataGridItem.transform.Find("TagIcon");
            if (IconObject != null)
            {
                UISprite Icon = IconObject.GetComponent<UISprite>();
                if (Icon != null)
                {
                    Icon.spriteName = strTagIcon;
                }
            }

            Transform skillNameObject = memCardDataGridItem.transform.Find("SkillName");
            if (skillNameObject != null)
            {
                UILabel skillName = skillNameObject.GetComponent<UILabel>();
                if (skillName != null)
                {
                    skillName.text = strSkillName;
                }
            }

            Transform tooltipObject = memCardDataGridItem.transform.Find("ToolTip");
            if (tooltipObject != null)
            {
                UILabel tooltip = tooltipObject.GetComponent<UILabel>();
                if (tooltip != null)
                {
                    tooltip.text = strTooltip;
                }
            }

            // Rows are activated explicitly, so the template may be kept inactive.
            memCardDataGridItem.SetActive(true);
        }
        m_Grid.Reposition();

        // Worked example: cellHeight 40, three rows and m_fGridYPos 30 give allCellHeight 120, a
        // background height of 150, and a grid y of 60 - 20 - 15 = 25.
        int childCount = m_Grid.transform.childCount;

        float cellHeight = m_Grid.cellHeight;
        float allCellHeight = cellHeight*childCount;

        if (m_Background != null)
        {
            m_Background.height = (int)allCellHeight + m_fGridYPos;

            float Grid_YPos = (allCellHeight / 2) - (cellHeight / 2) - (m_fGridYPos / 2f);

            m_Grid.transform.localPosition = new Vector3(m_Grid.transform.localPosition.x, Grid_YPos, 0);
        }
    }

    // 조건이 맞는지 확인
    public bool IsConditionTagSkill(SkillInstance skillInstance)
    {
        // A null skill fails. A skill passes when every type read from its condition nodes is the
        // tag condition and every paired condition id passes ConditionManager, so a skill with no
        // conditions passes.
        if (skillInstance == null)
            return false;

        /*
         * 발동 시킬수있는 조건이 맞는지 확인한다.
         * 해당 조건이 2개 이상일수도 있으므로 하나라도 맞지 않으면 브레이크
         */

        // "condition" 조건 번호 리스트, "type" 타입 리스트이다
        List<string> listInt = new List<string>();
        List<string> listType = new List<string>();
        int nullCnt = 0; // 조건이 없는 경우를 대비해서 만든 카운트
        for (int i = 0; i < skillInstance.ListConditionNode.Count; i++)
        {
            var curConditionNodeData = skillInstance.ListConditionNode[i];

            JSONArray array = curConditionNodeData.nodeData as JSONArray;
            // Nodes without an array are counted and skipped, and they add no conditions.
            if (array == null)
            {
                // 조건이 없는 경우
                nullCnt ++;
                continue;
            }
            JSONNode node = null;
            for (int j = 0; j < array.Count; j++)
            {
                node = array[j];
                // 조건 id, 타입 가져옴
                JSONDataStruct.GetDataArrayString(node, SkillBase.GetString(eSkillConditionProperty.USER_CONDITION), ref listInt, true); // 조건
                JSONDataStruct.GetDataArrayString(node, SkillBase.GetString(eSkillConditionProperty.TYPE), ref listType, true); // 타입
                // Types and condition ids are paired by index, so the k-th type goes with the k-th
                // id; listInt needs at least as many entries as listType.
                for (int k = 0; k < listType.Count; k++)
                {
                    // 타입 확인
                    int type = Convert.ToInt32(listType[k]);
                    // Any type other than the tag condition (20) rejects the whole skill.
                    if (type != (int)eConditionSkillCheckData.E_CONDITION_SKILL_TAG)
                        return false;

                    // 조건 확인
                    int conditionID = Convert.ToInt32(listInt[k]);
                    // The first failing condition rejects the skill without checking the rest.
                    bool bCkCondition = BaseManager<ConditionManager>.Instance.CheckCondition(conditionID);
                    if (bCkCondition == false)
                        return false;
                  
                }  
            }            
        }
        return true;
    }

    public void OnCkickOk()
    {
        // Closing destroys the whole popup object rather than hiding it.
        NGUITools.Destroy(SelfObject);
    }
}

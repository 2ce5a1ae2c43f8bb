/*
 * Shows one character's social skill icon in a slot and opens a detail popup for it. Assigning
 * CHARACTER_INSTANCE_DATA stores the character and its template and refreshes, which finds the
 * social skill's SkillDataSet and sets the icon. ShowPopUp later reads that stored skill data, the
 * player's skill level and the skill ID to build the popup text, and ClosePopUp closes it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
///  덱셋팅이나 다른 마스터정보 사회 스킬 슬롯 스크립트
/// </summary>
public class DeckSetting_MasterSocialSkillGridItem_EventHandler : CacheObject
{
    [SerializeField]
    UISprite m_SkillSprite;

    [SerializeField]
    UILabel m_SkillDescLabel;

    [SerializeField]
    DeckSetting_MasterSocialSkill_InfoPopUp_EventHandler m_MasterSocialSkillInfoPopUp;

    /// <summary>
    /// Holds the skill found by the last Refresh, or null when the lookup failed; both the icon and
    /// the popup read it.
    /// </summary>
    SkillDataSet? m_SkillDataNode = null;

    /// <summary>
    /// 캐릭터 장착 인스턴스
    /// </summary>
    CharacterInstanceData m_CharacterInstanceData = null;
    /// <summary>
    /// 캐릭터 템플릿 인덱스 정보
    /// </summary>
    CharacterTemplateData m_CharacterTemplateData = null;

    eCampIndexType m_eCampIndex;
    public eCampIndexType CampIndex
    {
        get { return m_eCampIndex; }
        set { m_eCampIndex = value; }
    }

    public CharacterInstanceData CHARACTER_INSTANCE_DATA
    {
        get { return m_CharacterInstanceData; }
        // Setting this dereferences the value and refreshes at once, so null throws and a new
        // character updates the icon immediately.
        set
        {
            m_CharacterInstanceData = value;
            m_CharacterTemplateData = m_CharacterInstanceData.CharacterTemplate;
            Init();
        }
    }
    void Awake()
    {
    }

    public void Init()
    {
        Refresh();
    }

    /// <summary>
    /// 리프레쉬
    /// </summary>
    public void Refresh()
    {
        if (m_CharacterInstanceData == null)
        {
            return;
        }

        string strSkillListIndex = m_CharacterTemplateData.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
        CharacterSkillData skillData = BaseManager<CharacterManager>.Instance.GetCharacterSkillList(strSkillListIndex);
        if (null == skillData)
        {
            return;
        }

        List<string> list_Skill = skillData.GetListString(eCharacterSkillProperty.SOCIAL_SKILL);

        // Each pass resets the node before the lookup, so the node ends up holding the last listed
        // skill, or null if a lookup failed. With IDs 301 and 302 where 302 is missing, the node
        // is null and the icon is not set. An empty list leaves the previous node in place.
        for (int i = 0; i < list_Skill.Count; i++)
        {
            m_SkillDataNode = default(SkillDataSet?);

            int iData = 0;
            int.TryParse(list_Skill[i], out iData);
            SkillDataSet _skillData;
            if (!BaseManager<SkillManager>.Instance.TryGetSkillDataSet(iData, out _skillData))
            {
                break;
            }
            m_SkillDataNode = _skillData;
        }
		if (m_SkillDataNode != null)
		{
			if (m_SkillSprite != null)
			{
				m_SkillSprite.spriteName = m_SkillDataNode.Value.ICON;
			}

			if (m_SkillDescLabel != null)
			{
			}
		}
	}

    public void ShowPopUp()
    {
        if (m_CharacterInstanceData == null)
        {
            return;
        }

        if (m_MasterSocialSkillInfoPopUp != null && m_SkillDataNode != null)
        {
            string title = m_SkillDataNode.Value.NAME;

            // The level stays -1 unless the player's own skill list for this UUID has an entry
            // tagged SOCIAL_SKILL_1, and the last such entry wins.
            int skillLevel = -1;
            List<SkillInstanceData> listSkillInstData = BaseManager<UserManager>.Instance.GetSelf().Skill_Instance.GetSkillDataList(m_CharacterInstanceData.UUID);
            for (int k = 0; k < listSkillInstData.Count; k++)
            {
                if (listSkillInstData[k].SKILL_TAG == ePopUpInfoSkillTag.SOCIAL_SKILL_1.ToString())
                {
                    skillLevel = listSkillInstData[k].SKILL_LEVEL;
                }
            }

            string table_strSocialSkill = m_CharacterTemplateData.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
            CharacterSkillData skillData = BaseManager<CharacterManager>.Instance.GetCharacterSkillList(table_strSocialSkill);
            if (null == skillData)
            {
                return;
            }
            int SKILL_DATA_ID = -1;
            List<string> list_Skill = skillData.GetListString(eCharacterSkillProperty.SOCIAL_SKILL);

            // The loop ends with the last listed ID, or leaves -1 when the list is empty.
            for (int i = 0; i < list_Skill.Count; i++)
            {
                SKILL_DATA_ID = System.Convert.ToInt32(list_Skill[i]);
            }

            string output = m_SkillDataNode.Value.TOOLTIP;
            // A zero ID, which Convert.ToInt32 also yields for a null entry, uses a plain string
            // lookup. Any other ID, including -1, goes through GetStatApply with the level.
            if (SKILL_DATA_ID != 0)
            {
                output = BaseManager<StringTable>.Instance.GetStatApply(output, SKILL_DATA_ID, skillLevel);
            }
            else
            {
                output = BaseManager<StringTable>.Instance.GetString(output);
            }

            // The popup is placed at the icon's world position, with the title passed through
            // StringTable.
            m_MasterSocialSkillInfoPopUp.Show(m_SkillSprite.transform.position, BaseManager<StringTable>.Instance.GetString(title), skillLevel.ToString(), output);
        }
    }

    public void ClosePopUp()
    {
        if (m_MasterSocialSkillInfoPopUp != null)
        {
            m_MasterSocialSkillInfoPopUp.Close();
        }
    }

    public void SetActiveIcon(bool activeIcon)
    {
        // Only the sprite component is toggled, and the GameObject stays active.
        m_SkillSprite.enabled = activeIcon;
    }
}

/*
 * Offers three buff skills from the tower character on a panel, one per category. Init gets the
 * character, sorts its skills by SKILL_PROPERTY into attack (1), defence (2) and utility (3)
 * lists, picks one at random from each and shows their icons. A click fires the chosen skill,
 * blocks further clicks and plays the tweens; when the selected handler's alpha tween ends,
 * SetUseBuffSkill hides the panel. SetInit lifts the block, rewinds every tween and runs Init
 * again.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_WeeklyWorldBoss_SkillHelper : CacheObject 
{
    [SerializeField]
    UISprite m_Attack_SkillIcon;
    [SerializeField]
    UISprite m_Defence_SkillIcon;
    [SerializeField]
    UISprite m_Utility_SkillIcon;
    /// <summary>
    /// The order matches the click handlers: 0 is attack, 1 defence and 2 utility.
    /// </summary>
    [SerializeField]
    List<Buff_Tween_EventHandler> m_list_Tween_Eventhandler;

    GameCharacter m_HelperCharacter;
    HaObject m_HelperObject;

    SkillInstance m_AttackSkillInstance;
    SkillInstance m_DefenceSkillInstance;
    SkillInstance m_UtilitySkillInstance;

    /// <summary>
    /// Set by the first accepted click, so only one buff can be used until SetInit clears it.
    /// </summary>
    bool bUsebuffSkill;

    /// <summary>
    /// These lists are not cleared between Init calls; the Contains checks keep a skill from being
    /// added twice.
    /// </summary>
    List<SkillInstance> m_listAttackSkillInstance = new List<SkillInstance>();
    List<SkillInstance> m_listDefenceSkillInstance = new List<SkillInstance>();
    List<SkillInstance> m_listUtilitySkillInstance = new List<SkillInstance>();

    public void Init()
    {
        m_HelperCharacter = BaseManager<CharacterManager>.Instance.GetTower();
        GetSkill();
        Refresh();

        if (m_HelperCharacter != null)
            SelfObject.SetActive(true);
    }

    void GetSkill()
    {
        if (m_HelperCharacter == null)
        {
            return;
        }

        List<SkillInstance> skillInstList = m_HelperCharacter.GetSkillsBySkillTag(eSkillInstanceType.E_SKILL_INSTANCE_SKILL);

        for (int i = 0; i < skillInstList.Count; ++i)
        {
            if (skillInstList[i] == null)
            {
                continue;
            }

            // Properties other than 1, 2 and 3 are ignored, so those skills are never offered.
            switch (skillInstList[i].DataSet.Value.SKILL_PROPERTY)
            {
                case 1:

                    {
                        if (!m_listAttackSkillInstance.Contains(skillInstList[i]))
                        {
                            m_listAttackSkillInstance.Add(skillInstList[i]);
                        }
                    }

                    break;
                case 2:

                    {
                        if (!m_listDefenceSkillInstance.Contains(skillInstList[i]))
                        {
                            m_listDefenceSkillInstance.Add(skillInstList[i]);
                        }
                    }

                    break;
                case 3:

                    {
                        if (!m_listUtilitySkillInstance.Contains(skillInstList[i]))
                        {
                            m_listUtilitySkillInstance.Add(skillInstList[i]);
                        }
                    }
                    break;
            }
        }
    }

    void Refresh()
    {
        m_AttackSkillInstance = _SetRandomSkill(m_listAttackSkillInstance);
        m_DefenceSkillInstance = _SetRandomSkill(m_listDefenceSkillInstance);
        m_UtilitySkillInstance = _SetRandomSkill(m_listUtilitySkillInstance);

        // A category with no skill keeps its earlier icon sprite, and its click handler does
        // nothing.
        if(m_AttackSkillInstance != null)
        {
            if (m_Attack_SkillIcon != null)
            {
                m_Attack_SkillIcon.spriteName = m_AttackSkillInstance.DataSet.Value.ICON;
            }

            DebugCustom.Log((object)m_AttackSkillInstance.SkillDataIndex, DebugColor.aqua);
        }

        if(m_DefenceSkillInstance != null)
        {
            if (m_Defence_SkillIcon != null)
            {
                m_Defence_SkillIcon.spriteName = m_DefenceSkillInstance.DataSet.Value.ICON;
            }

            DebugCustom.Log((object)m_DefenceSkillInstance.SkillDataIndex, DebugColor.green);
        }

        if (m_UtilitySkillInstance != null)
        {
            if (m_Utility_SkillIcon != null)
            {
                m_Utility_SkillIcon.spriteName = m_UtilitySkillInstance.DataSet.Value.ICON;
            }

            DebugCustom.Log((object)m_UtilitySkillInstance.SkillDataIndex, DebugColor.yellow);

        }
    }

    SkillInstance _SetRandomSkill(List<SkillInstance> _listskillInstance)
    {
        // The int overload excludes the upper bound, so a list of 3 gives 0, 1 or 2. An empty list
        // gives Range(0, 0) = 0, which the check below turns into null.
        int nRandom = UnityEngine.Random.Range(0, _listskillInstance.Count);

        if (_listskillInstance.Count <= nRandom)
            return null;

        return _listskillInstance[nRandom];
    }

    public void OnClickAttackSkill()
    {
        if(m_AttackSkillInstance == null)
        {
            return;
        }

        // The null check comes before the block, so clicking an empty category does not block the
        // others.
        if (bUsebuffSkill)
        {
            return;
        }

        bUsebuffSkill = true;
        _FireBuffSkill(m_AttackSkillInstance);
        _SetTween(0);
    }

    public void OnClickDefenceSkill()
    {
        if (m_DefenceSkillInstance == null)
        {
            return;
        }

        if (bUsebuffSkill)
        {
            return;
        }
        bUsebuffSkill = true;
        _FireBuffSkill(m_DefenceSkillInstance);
        _SetTween(1);
    }

    public void OnClickUtilitySkill()
    {
        if (m_UtilitySkillInstance == null)
        {
            return;
        }

        if (bUsebuffSkill)
        {
            return;
        }
        bUsebuffSkill = true;
        _FireBuffSkill(m_UtilitySkillInstance);
        _SetTween(2);
    }

    void _FireBuffSkill(SkillInstance _instance)
    {
        GameCharacter pPlayer = _instance.Owner;
        stGetCustomData pCustomData;

        // 발동 스킬 하나만
        pCustomData = new stGetCustomData();
        // The first event targets the owner. The same data is then refilled with the skill tag and
        // instance for the second event, so the target is always set before the skill is used.
        pCustomData.Temp_Object1 = pPlayer;
        BaseObject.ThrowObject(_instance.Owner.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, pCustomData);

        pCustomData.Temp_string1 = _instance.SkillTag;
        pCustomData.Temp_Object1 = _instance;

        BaseObject.ThrowObject(_instance.Owner.Parent, eThrowEventType.E_THROW_EVENT_TYPE_USE_RESERVE_SKILL, pCustomData);
    }

    void _SetTween(int nIndex)
    {
        if (m_list_Tween_Eventhandler == null)
            return;
        // An index beyond the list skips all tweens, though the skill has already fired.
        if (m_list_Tween_Eventhandler.Count <= nIndex)
            return;
        for(int i = 0; i < m_list_Tween_Eventhandler.Count; i++)
        {
            // A null entry ends the loop, leaving later handlers unplayed.
            if (m_list_Tween_Eventhandler[i] == null)
                return;
            if(nIndex == i)
            {
                // The callback is registered before playing so the panel hides when this handler's
                // alpha tween finishes; here the selected entry plays only its position tween.
                m_list_Tween_Eventhandler[i].SetOnFinishedFunc(SetUseBuffSkill);
                m_list_Tween_Eventhandler[i].SelectedBuff();
            }
            else
            {
                m_list_Tween_Eventhandler[i].UnSelectedBuff();
            }
        }
        
    }

    public void SelectTweenFinish(Buff_Tween_EventHandler _selectTween)
    {
        if (_selectTween != null)
        {
            // Plays the handler's alpha and scale tweens. For the selected handler, that alpha
            // tween carries the callback set in _SetTween, so the panel hides when it ends.
            _selectTween.FinishEndFunc();
        }
    }

    public void SetUseBuffSkill()
    {
        SelfObject.SetActive(false);
    }

    public void SetInit()
    {
        // Cleared before Init so the new random picks can be clicked.
        bUsebuffSkill = false;

        if (m_list_Tween_Eventhandler != null)
        {
            for (int i = 0; i < m_list_Tween_Eventhandler.Count; i++)
            {
                if (m_list_Tween_Eventhandler[i] == null)
                    continue;

                m_list_Tween_Eventhandler[i].AllInit();
            }
        }

        Init();
    }
}

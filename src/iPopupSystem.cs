/*
 * Abstract base for popup components: subclasses supply UpdateComponent, and shared helpers read a
 * character's skill data by taking the CHARACTER_SKILL key from its template and fetching
 * CharacterSkillData from CharacterManager. Skill lists hold entries as strings that are parsed to
 * integers, and an array index picks one entry; out-of-range indexes give false or 0 instead of
 * throwing.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class iPopupSystem : MonoBehaviour {
    //-----------------------------------------------------------------------------

    public abstract void UpdateComponent();
    //-----------------------------------------------------------------------------


    public virtual bool SkillIsAcquired(CharacterInstanceData characterInstance, eCharacterSkillProperty eSkillProperty, int nArrayIndex)
    {
        bool bAcquired = false;
        string strCharacterSkill = characterInstance.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
        CharacterSkillData characterSkill = BaseManager<CharacterManager>.Instance.GetCharacterSkill(strCharacterSkill);
        string strSkillProperty = eSkillProperty.ToString();

        strSkillProperty += "_CONDITION";
        // The condition property is found by name, appending _CONDITION to the given property's
        // name; Enum.Parse throws ArgumentException when no such member exists.
        eCharacterSkillProperty eSkillPropertyCondition = (eCharacterSkillProperty)System.Enum.Parse(typeof(eCharacterSkillProperty), strSkillProperty);
        List<string> listSkillCondition = characterSkill.GetListString(eSkillPropertyCondition);
        int nCondition = characterSkill.GetInteger(eSkillPropertyCondition);
        // 검 강화 ( 검을 배우면 획득 ) / 리치 강화 ( 리치를 배우면 획득 ); 
        if (null != listSkillCondition && nArrayIndex < listSkillCondition.Count && eSkillProperty != eCharacterSkillProperty.CAMP_PASSIVE)
        {
            // Ordinary skill properties use a per-index list of condition ids, checked against the
            // character's TreeIndex; CAMP_PASSIVE instead uses a single integer condition below.
            string strCondition = listSkillCondition[nArrayIndex];
            int nCondition2 = 0;
            // An entry that does not parse leaves nCondition2 at 0, which is still passed to
            // CheckCondition.
            int.TryParse(strCondition, out nCondition2);

            if (BaseManager<ConditionManager>.Instance.CheckCondition(nCondition2, null, characterInstance.TreeIndex, null) == true)
            {
                bAcquired = true;
            }
            else
            {
                bAcquired = false;
            }
        }
        // 캠프 패시브 스킬( Condition모드 체크 . , 아직 public은 스킬 data가 없어서. );
        else if (nCondition != 0 && eSkillProperty == eCharacterSkillProperty.CAMP_PASSIVE)
        {
            // A camp passive condition of 0 is never checked and counts as not acquired.
            if (BaseManager<ConditionManager>.Instance.CheckCondition(nCondition, null, characterInstance.TreeIndex, null) == true)
            {
                bAcquired = true;
            }
            else
            {
                bAcquired = false;
            }
        }

        return bAcquired;
    }
    //-----------------------------------------------------------------------------

    public virtual bool GetSkillInfo(CharacterInstanceData characterInstance, eCharacterSkillProperty eSkillProperty, int nArrayIndex , ref SkillDataSet stSkillDataSet)
    {
        string strCharacterSkill = characterInstance.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
        CharacterSkillData characterSkill = BaseManager<CharacterManager>.Instance.GetCharacterSkill(strCharacterSkill);

        List<string> listSkill = characterSkill.GetListString(eSkillProperty);
        if (null == listSkill)
            return false;
        if (listSkill.Count < 1)
            return false;

        int nSkillIndex = 0;
        if (nArrayIndex >= listSkill.Count)
            return false;

        // An unparsable entry becomes skill id 0 and is still looked up.
        int.TryParse(listSkill[nArrayIndex],out nSkillIndex);

        SkillDataSet skillDataSet;
        if(BaseManager<SkillManager>.Instance.TryGetSkillDataSet(nSkillIndex, out skillDataSet))
        {
            // stSkillDataSet is written only on success; on any false return the caller's value is
            // left unchanged.
            stSkillDataSet = skillDataSet;
            return true;
        }

        return false;
    }
    //-----------------------------------------------------------------------------

    public virtual List<string> GetSkillArray(CharacterInstanceData characterInstance , eCharacterSkillProperty eSkillProperty)
    {
        string strCharacterSkill = characterInstance.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
        CharacterSkillData characterSkill = BaseManager<CharacterManager>.Instance.GetCharacterSkill(strCharacterSkill);
        List<string> listSkill = characterSkill.GetListString(eSkillProperty);

        // Returned as given by GetListString, possibly null, without the count or index checks the
        // other helpers apply.
        return listSkill;
    }
    //-----------------------------------------------------------------------------

    public virtual int GetCampPassive(CharacterInstanceData characterInstance)
    {
        string strCharacterSkill = characterInstance.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
        CharacterSkillData characterSkill = BaseManager<CharacterManager>.Instance.GetCharacterSkill(strCharacterSkill);
        // Reads the camp passive property as a single integer, the same value SkillIsAcquired uses
        // as a condition.
        int nCampPassive = characterSkill.GetInteger(eCharacterSkillProperty.CAMP_PASSIVE);
        return nCampPassive;
    }
    //-----------------------------------------------------------------------------

    public virtual int GetSkillIndex(CharacterInstanceData characterInstance, eCharacterSkillProperty eSkillProperty, int nArrayIndex)
    {
        // 0 is returned for a missing list, an out-of-range index or an unparsable entry, so
        // callers cannot tell those apart from a stored 0.
        int nSkillIndex = 0;

        string strCharacteSkill = characterInstance.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
        CharacterSkillData characterSkill = BaseManager<CharacterManager>.Instance.GetCharacterSkill(strCharacteSkill);

        List<string> listSkill = characterSkill.GetListString(eSkillProperty);
        if (null == listSkill)
            return nSkillIndex;
        if (listSkill.Count < 1)
            return nSkillIndex;

        if (listSkill.Count <= nArrayIndex)
            return nSkillIndex;

        int.TryParse(listSkill[nArrayIndex], out nSkillIndex);

        return nSkillIndex;

    }

    //-----------------------------------------------------------------------------
    public virtual Popup_BaseInformation GetBaseInfo()
    {
        // GetComponentInParent searches this GameObject and then its ancestors, returning null if
        // none has a Popup_BaseInformation.
        Popup_BaseInformation baseInfo = this.gameObject.GetComponentInParent<Popup_BaseInformation>();
        return baseInfo;
    }

}

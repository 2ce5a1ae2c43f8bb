/*
 * Reads a character's skill table entry from JSON into BaseTemplateData's typed storage. It fills
 * eight single integers (camp passive, rush and special values) and fourteen string lists:
 * attacks, skills, passives, reserve skills, their open conditions, special attacks and social
 * skills. AddList handles each list read, keyed by the enum member's name. The template index is
 * kept in its own public field.
 */
using System.Collections.Generic;
using SimpleJSON;

public class CharacterSkillData : BaseTemplateData<eCharacterSkillProperty> 
{
	public string TEMPLATE_INDEX = string.Empty;

    public CharacterSkillData(JSONNode node, string TemplateIndex) 
    {
    	TEMPLATE_INDEX = TemplateIndex;

    	// These integer reads pass the enum itself to GetDataInt, while the list reads pass
    	// ToString() of the enum.
    	AddInteger(eCharacterSkillProperty.CAMP_PASSIVE, 		JSONDataStruct.GetDataInt(node, eCharacterSkillProperty.CAMP_PASSIVE));
    	AddInteger(eCharacterSkillProperty.RUSH, 				JSONDataStruct.GetDataInt(node, eCharacterSkillProperty.RUSH));
    	AddInteger(eCharacterSkillProperty.RUSH_ACTION, 		JSONDataStruct.GetDataInt(node, eCharacterSkillProperty.RUSH_ACTION));
		AddInteger(eCharacterSkillProperty.RUSH_ACTION_POSITION, JSONDataStruct.GetDataInt(node, eCharacterSkillProperty.RUSH_ACTION_POSITION));
		AddInteger(eCharacterSkillProperty.ACTIVE_RUSH_ACTION,	JSONDataStruct.GetDataInt(node, eCharacterSkillProperty.ACTIVE_RUSH_ACTION));
    	
    	AddInteger(eCharacterSkillProperty.SPECIAL_BEGIN, 	 	JSONDataStruct.GetDataInt(node, eCharacterSkillProperty.SPECIAL_BEGIN));
    	AddInteger(eCharacterSkillProperty.SPECIAL_END, 	 	JSONDataStruct.GetDataInt(node, eCharacterSkillProperty.SPECIAL_END));
    	AddInteger(eCharacterSkillProperty.CAMP_PASSIVE_CONDITION,  JSONDataStruct.GetDataInt(node, eCharacterSkillProperty.CAMP_PASSIVE_CONDITION));
    	
        AddList(node, eCharacterSkillProperty.ATTACK);
        AddList(node, eCharacterSkillProperty.SKILL);
    	AddList(node, eCharacterSkillProperty.PASSIVE);
    	AddList(node, eCharacterSkillProperty.RESERVE_SKILL);

        AddList(node, eCharacterSkillProperty.MAIN_OPEN_SKILL_CONDITION);
        AddList(node, eCharacterSkillProperty.MAIN_OPEN_SKILL);
        AddList(node, eCharacterSkillProperty.SKILL_CONDITION);
        AddList(node, eCharacterSkillProperty.PASSIVE_CONDITION);
        
		AddList(node, eCharacterSkillProperty.SPECIAL_ATTACK);
		AddList(node, eCharacterSkillProperty.SPECIAL_ATTACK_OPTION);

		AddList(node, eCharacterSkillProperty.LANLEFEN_SKILL);

		AddList(node, eCharacterSkillProperty.SOCIAL_SKILL);
		AddList(node, eCharacterSkillProperty.SOCIAL_SKILL_CONDITION);
        AddList(node, eCharacterSkillProperty.SOCIAL_SKILL_OPEN_CONDITION);
    }

    void AddList(JSONNode node, eCharacterSkillProperty skillProperty)
    {
    	// Each call makes a new list, so no two properties end up sharing one list object. The
    	// list is filled by reference and then stored.
    	List <string> vctSkill = new List <string>();
    	JSONDataStruct.GetDataArrayString(node, skillProperty.ToString(), ref vctSkill, false);
    	AddListString(skillProperty, vctSkill);
    }
}

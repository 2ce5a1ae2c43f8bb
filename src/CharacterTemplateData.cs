/*
 * Parses one character template row from a JSON node into BaseTemplateData's typed storage. It
 * keeps the given index, then reads string identifiers such as the info, group, level-up, growth,
 * skill and enhancement IDs. It also reads integer type, property and rarity codes, one float
 * property factor, and a sound group list that is kept in its own public field. Every JSON key is
 * the enum member's name.
 */
using System.Collections.Generic;
using SimpleJSON;

public class CharacterTemplateData : BaseTemplateData<eCharacterTemplateDataType> 
{
    /// <summary>
    /// Filled only by the constructor, with a new list built from the JSON array.
    /// </summary>
    public List <string> SOUND_GROUP_LIST;
	public string TEMPLATE_INDEX = string.Empty;

    public CharacterTemplateData(JSONNode node, string TemplateIndex) 
    {
    	TEMPLATE_INDEX = TemplateIndex;

    	AddString( eCharacterTemplateDataType.CHARACTER_INFO_ID,        JSONDataStruct.GetDataString( node, eCharacterTemplateDataType.CHARACTER_INFO_ID.ToString() ) );
        AddString(eCharacterTemplateDataType.CHARACTER_GROUP,           JSONDataStruct.GetDataString(node, eCharacterTemplateDataType.CHARACTER_GROUP.ToString()));
        // Grade uses an explicit ToString() key, while the integer reads below pass the enum
        // directly to GetDataInt.
        AddInteger(eCharacterTemplateDataType.CHARACTER_GRADE,          JSONDataStruct.GetDataInt(node, eCharacterTemplateDataType.CHARACTER_GRADE.ToString()));

        AddInteger(eCharacterTemplateDataType.TYPE_CATEGORY, 			JSONDataStruct.GetDataInt(node, eCharacterTemplateDataType.TYPE_CATEGORY));
        AddInteger(eCharacterTemplateDataType.TYPE_RACE, 				JSONDataStruct.GetDataInt(node, eCharacterTemplateDataType.TYPE_RACE));
        AddInteger(eCharacterTemplateDataType.TYPE_SOLDIER, 			JSONDataStruct.GetDataInt(node, eCharacterTemplateDataType.TYPE_SOLDIER));
        AddInteger(eCharacterTemplateDataType.TYPE_GRADE, 				JSONDataStruct.GetDataInt(node, eCharacterTemplateDataType.TYPE_GRADE));
        AddInteger(eCharacterTemplateDataType.TYPE_CLASS, 				JSONDataStruct.GetDataInt(node, eCharacterTemplateDataType.TYPE_CLASS));
        AddInteger(eCharacterTemplateDataType.TYPE_SPEED, 				JSONDataStruct.GetDataInt(node, eCharacterTemplateDataType.TYPE_SPEED));
        AddInteger(eCharacterTemplateDataType.GUARDIAN_PLANET, 	        JSONDataStruct.GetDataInt(node, eCharacterTemplateDataType.GUARDIAN_PLANET));
        
        // These IDs are kept as strings, not integers, so any lookup that uses them goes by
        // string.
        AddString(eCharacterTemplateDataType.CHARACTER_LEVELUP_TABLE_ID,JSONDataStruct.GetDataString(node, eCharacterTemplateDataType.CHARACTER_LEVELUP_TABLE_ID.ToString()));        
        AddString(eCharacterTemplateDataType.GROW_TEMPLATE_ID, 			JSONDataStruct.GetDataString(node, eCharacterTemplateDataType.GROW_TEMPLATE_ID.ToString()));
        AddString(eCharacterTemplateDataType.CHARACTER_SKILL, 			JSONDataStruct.GetDataString(node, eCharacterTemplateDataType.CHARACTER_SKILL.ToString()));
        AddString(eCharacterTemplateDataType.SPECIALIZE, 				JSONDataStruct.GetDataString(node, eCharacterTemplateDataType.SPECIALIZE.ToString()));
        AddString(eCharacterTemplateDataType.ENHANCE_TABLE_ID, 			JSONDataStruct.GetDataString(node, eCharacterTemplateDataType.ENHANCE_TABLE_ID.ToString()));        
        AddString(eCharacterTemplateDataType.EX_ENHANCE_TABLE_ID, 		JSONDataStruct.GetDataString(node, eCharacterTemplateDataType.EX_ENHANCE_TABLE_ID.ToString()));        

    	AddInteger(eCharacterTemplateDataType.PROPERTY, 				JSONDataStruct.GetDataInt(node, eCharacterTemplateDataType.PROPERTY));
    	// PROPERTY_FACTOR is the only float value in this record. It sits next to the integer
    	// PROPERTY code.
    	AddFloat(eCharacterTemplateDataType.PROPERTY_FACTOR, 		    JSONDataStruct.GetDataFloat(node, eCharacterTemplateDataType.PROPERTY_FACTOR));
        AddInteger(eCharacterTemplateDataType.BOSS_EVENT, 				JSONDataStruct.GetDataInt(node, eCharacterTemplateDataType.BOSS_EVENT));
        AddInteger(eCharacterTemplateDataType.AI_ID, 				    JSONDataStruct.GetDataInt(node, eCharacterTemplateDataType.AI_ID));
		AddInteger(eCharacterTemplateDataType.PROPERTY_RESIST_ID, 		JSONDataStruct.GetDataInt(node, eCharacterTemplateDataType.PROPERTY_RESIST_ID));  

        AddString(eCharacterTemplateDataType.DESTINY_DATA_ID, 		    JSONDataStruct.GetDataString(node, eCharacterTemplateDataType.DESTINY_DATA_ID.ToString()));
        AddString(eCharacterTemplateDataType.AWAKENING_ENHANCE_TABLE_ID,JSONDataStruct.GetDataString(node, eCharacterTemplateDataType.AWAKENING_ENHANCE_TABLE_ID.ToString()));

        AddInteger(eCharacterTemplateDataType.RARITY, 				    JSONDataStruct.GetDataInt(node, eCharacterTemplateDataType.RARITY));

        // Sound groups bypass the base storage. Callers read them from SOUND_GROUP_LIST, which
        // gets a new list on each construction.
        List <string> listSoundGroup = new List <string>();
        JSONDataStruct.GetDataArrayString(node, eCharacterTemplateDataType.SOUND_GROUP_LIST.ToString(), ref listSoundGroup, false);
        SOUND_GROUP_LIST = listSoundGroup;

    }
}

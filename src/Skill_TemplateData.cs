/*
 * Holds one skill template row as property values keyed by eSkillTemplateProperty, built either by
 * copying another template or by reading a SimpleJSON node. Both constructors add the same
 * properties in the same order, so a copy exposes the same keys as a loaded template. END_TEMPLATE
 * comes from the constructor argument in both cases and is never copied from the source. List
 * properties from JSON go through AddList, which reads a string array stored under the property's
 * enum name. Skills read these values back through GetInteger, GetFloat, GetString and
 * GetListString; for example, SkillArea reads KNOCK_BACK_DISTANCE entries as floats per combo.
 */
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

public class Skill_TemplateData : BaseTemplateData<eSkillTemplateProperty>
{
	/// <summary>
	/// Set only from the bEndTemplate argument in either constructor, so a copy can differ from its
	/// source here.
	/// </summary>
	public bool END_TEMPLATE = false;
	/// <summary>
	/// Starts false, and neither constructor changes it.
	/// </summary>
	public bool D_TEMPLATE = false;
	/// <summary>
	/// Copied from the source template or taken from the TemplateIndex argument.
	/// </summary>
	public string TEMPLATE_INDEX = string.Empty;

	/// <summary>
	/// A null source returns before anything is added, leaving TEMPLATE_INDEX empty, END_TEMPLATE
	/// false and no properties.
	/// </summary>
	public Skill_TemplateData(Skill_TemplateData templateData, bool bEndTemplate = false)
	{
		if (templateData == null)
			return;

		TEMPLATE_INDEX = templateData.TEMPLATE_INDEX;
		END_TEMPLATE = bEndTemplate;
		// A property added to the JSON constructor must also be added here, or copies made with
		// this constructor will not carry it.
		AddInteger(eSkillTemplateProperty.TYPE, templateData.GetInteger(eSkillTemplateProperty.TYPE));
		AddInteger(eSkillTemplateProperty.COMBO, templateData.GetInteger(eSkillTemplateProperty.COMBO));
		AddInteger(eSkillTemplateProperty.SUMMON_ID, templateData.GetInteger(eSkillTemplateProperty.SUMMON_ID));
		AddFloat(eSkillTemplateProperty.SUMMON_TIME, templateData.GetFloat(eSkillTemplateProperty.SUMMON_TIME));
		AddInteger(eSkillTemplateProperty.DAMAGE_TYPE, templateData.GetInteger(eSkillTemplateProperty.DAMAGE_TYPE));
		AddFloat(eSkillTemplateProperty.DOT_TIME, templateData.GetFloat(eSkillTemplateProperty.DOT_TIME));
		AddFloat(eSkillTemplateProperty.DOT_INTERVAL, templateData.GetFloat(eSkillTemplateProperty.DOT_INTERVAL));
		AddFloat(eSkillTemplateProperty.DAMAGE_DELAY_TIME, templateData.GetFloat(eSkillTemplateProperty.DAMAGE_DELAY_TIME));
		AddInteger(eSkillTemplateProperty.ATTACH_TYPE, templateData.GetInteger(eSkillTemplateProperty.ATTACH_TYPE));
		AddString(eSkillTemplateProperty.ATTACH_BONE_NAME, templateData.GetString(eSkillTemplateProperty.ATTACH_BONE_NAME));
		AddString(eSkillTemplateProperty.LEVEL_UP_TABLE, templateData.GetString(eSkillTemplateProperty.LEVEL_UP_TABLE));
		AddInteger(eSkillTemplateProperty.DUMMY_COUNT, templateData.GetInteger(eSkillTemplateProperty.DUMMY_COUNT));
		// List-valued properties are carried over by passing what GetListString returns straight
		// to AddListString.
		var DUMMY_ATTACH_BONE_NAME = new List<string>();
		DUMMY_ATTACH_BONE_NAME = templateData.GetListString(eSkillTemplateProperty.DUMMY_ATTACH_BONE_NAME);
		AddListString(eSkillTemplateProperty.DUMMY_ATTACH_BONE_NAME, DUMMY_ATTACH_BONE_NAME);
		var ABILITY = new List<string>();
		ABILITY = templateData.GetListString(eSkillTemplateProperty.ABILITY);
		AddListString(eSkillTemplateProperty.ABILITY, ABILITY);
		var KNOCK_BACK_DISTANCE = new List<string>();
		KNOCK_BACK_DISTANCE = templateData.GetListString(eSkillTemplateProperty.KNOCK_BACK_DISTANCE);
		AddListString(eSkillTemplateProperty.KNOCK_BACK_DISTANCE, KNOCK_BACK_DISTANCE);
        AddInteger(eSkillTemplateProperty.PULL, templateData.GetInteger(eSkillTemplateProperty.PULL));
        AddFloat(eSkillTemplateProperty.PULL_DISTANCE, templateData.GetFloat(eSkillTemplateProperty.PULL_DISTANCE));
        AddInteger(eSkillTemplateProperty.RANGE_TYPE, templateData.GetInteger(eSkillTemplateProperty.RANGE_TYPE));
		AddFloat(eSkillTemplateProperty.RANGE_DATA_1, templateData.GetFloat(eSkillTemplateProperty.RANGE_DATA_1));
		AddFloat(eSkillTemplateProperty.RANGE_DATA_2, templateData.GetFloat(eSkillTemplateProperty.RANGE_DATA_2));
		AddFloat(eSkillTemplateProperty.RANGE_DATA_3, templateData.GetFloat(eSkillTemplateProperty.RANGE_DATA_3));
		AddInteger(eSkillTemplateProperty.DEST, templateData.GetInteger(eSkillTemplateProperty.DEST));
		AddInteger(eSkillTemplateProperty.DEST_TYPE, templateData.GetInteger(eSkillTemplateProperty.DEST_TYPE));
		var MISSILE_SKILL = new List<string>();
		MISSILE_SKILL = templateData.GetListString(eSkillTemplateProperty.MISSILE_SKILL);
		AddListString(eSkillTemplateProperty.MISSILE_SKILL, MISSILE_SKILL);
		AddInteger(eSkillTemplateProperty.MISSILE_SKILL_END, templateData.GetInteger(eSkillTemplateProperty.MISSILE_SKILL_END));
		AddInteger(eSkillTemplateProperty.MISSILE_PASS, templateData.GetInteger(eSkillTemplateProperty.MISSILE_PASS));
		AddFloat(eSkillTemplateProperty.MISSILE_SPEED, templateData.GetFloat(eSkillTemplateProperty.MISSILE_SPEED));
		AddFloat(eSkillTemplateProperty.MISSILE_DISTANCE, templateData.GetFloat(eSkillTemplateProperty.MISSILE_DISTANCE));
		AddInteger(eSkillTemplateProperty.MAX_TARGET, templateData.GetInteger(eSkillTemplateProperty.MAX_TARGET));
		AddInteger(eSkillTemplateProperty.DUPLICATE, templateData.GetInteger(eSkillTemplateProperty.DUPLICATE));
		AddInteger(eSkillTemplateProperty.SKILL_BUFF_ICON, templateData.GetInteger(eSkillTemplateProperty.SKILL_BUFF_ICON));
		AddInteger(eSkillTemplateProperty.PASSIVE_CONDITION, templateData.GetInteger(eSkillTemplateProperty.PASSIVE_CONDITION));
		AddInteger(eSkillTemplateProperty.COOLTIME_SKILL, templateData.GetInteger(eSkillTemplateProperty.COOLTIME_SKILL));
		AddInteger(eSkillTemplateProperty.SECOND_SKILL_INSTANCE_EFFECT, templateData.GetInteger(eSkillTemplateProperty.SECOND_SKILL_INSTANCE_EFFECT));
	}

	public Skill_TemplateData(JSONNode node, string TemplateIndex, bool bEndTemplate = false)
	{
		TEMPLATE_INDEX = string.Empty;
		TEMPLATE_INDEX = TemplateIndex;
		END_TEMPLATE = bEndTemplate;
		// Some lookups pass the enum and others pass its name through ToString("F"), which for an
		// enum value gives the constant's name, e.g. RANGE_TYPE becomes "RANGE_TYPE".
		AddInteger(eSkillTemplateProperty.TYPE, JSONDataStruct.GetDataInt(node, eSkillTemplateProperty.TYPE));
		AddInteger(eSkillTemplateProperty.COMBO, JSONDataStruct.GetDataInt(node, eSkillTemplateProperty.COMBO));
		AddInteger(eSkillTemplateProperty.SUMMON_ID, JSONDataStruct.GetDataInt(node, eSkillTemplateProperty.SUMMON_ID));
		AddFloat(eSkillTemplateProperty.SUMMON_TIME, JSONDataStruct.GetDataFloat(node, eSkillTemplateProperty.SUMMON_TIME));
		AddInteger(eSkillTemplateProperty.DAMAGE_TYPE, JSONDataStruct.GetDataInt(node, eSkillTemplateProperty.DAMAGE_TYPE));
		AddFloat(eSkillTemplateProperty.DOT_TIME, JSONDataStruct.GetDataFloat(node, eSkillTemplateProperty.DOT_TIME));
		AddFloat(eSkillTemplateProperty.DOT_INTERVAL, JSONDataStruct.GetDataFloat(node, eSkillTemplateProperty.DOT_INTERVAL));
		AddFloat(eSkillTemplateProperty.DAMAGE_DELAY_TIME, JSONDataStruct.GetDataFloat(node, eSkillTemplateProperty.DAMAGE_DELAY_TIME));
		AddInteger(eSkillTemplateProperty.ATTACH_TYPE, JSONDataStruct.GetDataInt(node, eSkillTemplateProperty.ATTACH_TYPE));
		// The string properties are always looked up by the enum's name string rather than by the
		// enum value.
		AddString(eSkillTemplateProperty.ATTACH_BONE_NAME, JSONDataStruct.GetDataString(node, eSkillTemplateProperty.ATTACH_BONE_NAME.ToString("F")));
		AddString(eSkillTemplateProperty.LEVEL_UP_TABLE, JSONDataStruct.GetDataString(node, eSkillTemplateProperty.LEVEL_UP_TABLE.ToString("F")));
		AddInteger(eSkillTemplateProperty.DUMMY_COUNT, JSONDataStruct.GetDataInt(node, eSkillTemplateProperty.DUMMY_COUNT));
		// These four list properties go through AddList instead of a single-value getter.
		AddList(node, eSkillTemplateProperty.DUMMY_ATTACH_BONE_NAME);
		AddList(node, eSkillTemplateProperty.ABILITY);
		AddList(node, eSkillTemplateProperty.KNOCK_BACK_DISTANCE);
		AddInteger(eSkillTemplateProperty.PULL, JSONDataStruct.GetDataInt(node, eSkillTemplateProperty.PULL.ToString("F")));
        AddFloat(eSkillTemplateProperty.PULL_DISTANCE, JSONDataStruct.GetDataFloat(node, eSkillTemplateProperty.PULL_DISTANCE));
        AddInteger(eSkillTemplateProperty.RANGE_TYPE, JSONDataStruct.GetDataInt(node, eSkillTemplateProperty.RANGE_TYPE.ToString("F")));
		AddFloat(eSkillTemplateProperty.RANGE_DATA_1, JSONDataStruct.GetDataFloat(node, eSkillTemplateProperty.RANGE_DATA_1.ToString("F")));
		AddFloat(eSkillTemplateProperty.RANGE_DATA_2, JSONDataStruct.GetDataFloat(node, eSkillTemplateProperty.RANGE_DATA_2.ToString("F")));
		AddFloat(eSkillTemplateProperty.RANGE_DATA_3, JSONDataStruct.GetDataFloat(node, eSkillTemplateProperty.RANGE_DATA_3.ToString("F")));
		AddInteger(eSkillTemplateProperty.DEST, JSONDataStruct.GetDataInt(node, eSkillTemplateProperty.DEST.ToString("F")));
		AddInteger(eSkillTemplateProperty.DEST_TYPE, JSONDataStruct.GetDataInt(node, eSkillTemplateProperty.DEST_TYPE));
		AddList(node, eSkillTemplateProperty.MISSILE_SKILL);
		AddInteger(eSkillTemplateProperty.MISSILE_SKILL_END, JSONDataStruct.GetDataInt(node, eSkillTemplateProperty.MISSILE_SKILL_END.ToString("F")));
		AddInteger(eSkillTemplateProperty.MISSILE_PASS, JSONDataStruct.GetDataInt(node, eSkillTemplateProperty.MISSILE_PASS.ToString("F")));
		AddFloat(eSkillTemplateProperty.MISSILE_SPEED, JSONDataStruct.GetDataFloat(node, eSkillTemplateProperty.MISSILE_SPEED.ToString("F")));
		AddFloat(eSkillTemplateProperty.MISSILE_DISTANCE, JSONDataStruct.GetDataFloat(node, eSkillTemplateProperty.MISSILE_DISTANCE.ToString("F")));
		AddInteger(eSkillTemplateProperty.MAX_TARGET, JSONDataStruct.GetDataInt(node, eSkillTemplateProperty.MAX_TARGET.ToString("F")));
		AddInteger(eSkillTemplateProperty.DUPLICATE, JSONDataStruct.GetDataInt(node, eSkillTemplateProperty.DUPLICATE.ToString("F")));
		AddInteger(eSkillTemplateProperty.SKILL_BUFF_ICON, JSONDataStruct.GetDataInt(node, eSkillTemplateProperty.SKILL_BUFF_ICON.ToString("F")));
		AddInteger(eSkillTemplateProperty.PASSIVE_CONDITION, JSONDataStruct.GetDataInt(node, eSkillTemplateProperty.PASSIVE_CONDITION.ToString("F")));
		AddInteger(eSkillTemplateProperty.COOLTIME_SKILL, JSONDataStruct.GetDataInt(node, eSkillTemplateProperty.COOLTIME_SKILL.ToString("F")));
		AddInteger(eSkillTemplateProperty.SECOND_SKILL_INSTANCE_EFFECT, JSONDataStruct.GetDataInt(node, eSkillTemplateProperty.SECOND_SKILL_INSTANCE_EFFECT.ToString("F")));
	}

	/// <summary>
	/// Looks up a string array under skillProperty.ToString(), the enum constant's name (e.g.
	/// "KNOCK_BACK_DISTANCE"), and stores the result under the same property. The list starts empty
	/// before GetDataArrayString fills it through ref.
	/// </summary>
	private void AddList(JSONNode node, eSkillTemplateProperty skillProperty)
	{
		var list = new List<string>();
		JSONDataStruct.GetDataArrayString(node, skillProperty.ToString(), ref list, false);
		AddListString(skillProperty, list);
	}
}

/*
 * Skill data template typed by eSkillDataProperty; adds no members.
 */
using SimpleJSON;
using UnityEngine;

public class Skill_DataTemplateData : BaseTemplateData<eSkillDataProperty>
{
}

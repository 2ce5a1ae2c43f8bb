/*
 * Skill client data template typed by eSkillClientDataProperty; adds no members.
 */
using SimpleJSON;

public class Skill_ClientDataTemplateData : BaseTemplateData<eSkillClientDataProperty>
{
}

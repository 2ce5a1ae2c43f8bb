/*
 * Fills a popup with a single skill. SetSkillData stores the character skill data and calls
 * _Reflash. _Reflash reads the skill id from the LANLEFEN_SKILL property, builds and calculates a
 * skill instance, looks up the data set for the same id, and writes the icon, name and tooltip. If
 * either lookup fails, _Reflash returns and the widgets keep what they held. OnOkClicked destroys
 * the popup.
 */
using UnityEngine;
using uLink;


/// <summary>
/// Popup that shows the one special skill whose id is stored under LANLEFEN_SKILL in the character
/// skill data.
/// </summary>
public class UI_LanlefenSkillInfo_Popup_EventHandler : CacheObject
{
	[SerializeField]
	public UISprite m_SkillIcon;
	[SerializeField]
	public UILabel m_SkillName;
	[SerializeField]
	public UILabel m_SKillToolTip;

	
	private CharacterSkillData		m_skillData;
	
	public void SetSkillData(CharacterSkillData skillData)
	{
		// A null argument keeps the previous data and leaves the display as it was.
		if(skillData == null) return;
		
		m_skillData = skillData;
		
		_Reflash();
	}
	
	private void _Reflash()
	{
		if(m_skillData == null) return;

		int lanlefenSkillId = m_skillData.GetInteger(eCharacterSkillProperty.LANLEFEN_SKILL);

		SkillInstance _SkillInstance = BaseManager<SkillManager>.Instance.MakeInstanceSkill(lanlefenSkillId, null, false);
		
		if(_SkillInstance == null) return;
		
		// The tooltip is formatted from this calculated instance, while the icon and name come
		// from the data set.
		_SkillInstance.CalcSkill();

		SkillDataSet _skill_data_set;

		if(false == BaseManager<SkillManager>.Instance.TryGetSkillDataSet(lanlefenSkillId, out _skill_data_set)) return;

		m_SkillIcon.spriteName = _skill_data_set.ICON;
		
		string skillNameTbl = _skill_data_set.NAME;
		m_SkillName.text = BaseManager<StringTable>.Instance.GetString(skillNameTbl);
	
		string skillTooltipTbl = _skill_data_set.TOOLTIP;
		m_SKillToolTip.text = BaseManager<StringTable>.Instance.GetStatApply(skillTooltipTbl, _SkillInstance);
	}
	
	public void OnOkClicked()
	{
		// Destory Self. 파괴.
		NGUITools.Destroy(SelfObject);
	}
	
	public void OnSkillChangeClicked()
	{
	}   
}

/*
 * Shows the cooldown of one skill of the character held by the parent Popup_BaseInformation,
 * picked by skill property and array index through the base class's GetSkillInfo. All three labels
 * must be assigned, or nothing is updated.
 */
using UnityEngine;



public class Popup_CoolTime : iPopupSystem {

	[SerializeField]
	UILabel			m_labelTitle;
	[SerializeField]
	UILabel			m_labelTitle_Passive;
	[SerializeField]
	UILabel			m_labelData;
	[SerializeField]
	eCharacterSkillProperty	m_eSkillProperty;
	[SerializeField]
	int				nArrayIndex = 0;

	public override void UpdateComponent()
	{
		if( m_labelData == null )
			return;

		if( m_labelTitle == null )
			return;

		if ( m_labelTitle_Passive == null )
			return;

		CharacterInstanceData		characterInstance = null;
		Popup_BaseInformation		baseInfo = gameObject.GetComponentInParent<Popup_BaseInformation>();
		if( baseInfo == null )
			return;
		
		characterInstance = baseInfo.CHARACTER_INSTANCE_DATA;
		if( characterInstance == null )
			return;

		var listSkillData = new SkillDataSet();

		if( GetSkillInfo(characterInstance, m_eSkillProperty, nArrayIndex, ref listSkillData) == false )
			return;

		var fCoolTime = listSkillData.COOLTIME;

		// A zero cooldown is shown as passive: the passive title replaces the normal title and the
		// value is blanked. Otherwise "F0" rounds to whole seconds, so 12.6 becomes "13s".
		if (fCoolTime == 0)
		{
			m_labelTitle_Passive.gameObject.SetActive(true);
			m_labelTitle.gameObject.SetActive(false);
			m_labelData.text = string.Empty;
		}
		else
		{
			m_labelTitle_Passive.gameObject.SetActive(false);
			m_labelTitle.gameObject.SetActive(true);
			m_labelData.text = fCoolTime.ToString("F0") + "s";
		}
	}
}

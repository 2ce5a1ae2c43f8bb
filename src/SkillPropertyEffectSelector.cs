/*
 * Switches the skill property effects and button-click effects so that at most one object in each
 * array is active, chosen by index.
 */
using UnityEngine;

public class SkillPropertyEffectSelector : MonoBehaviour
{
	[SerializeField] private GameObject[]			m_arrSkillPropertyEffect;
	[SerializeField] private GameObject[]			m_arrSkillButtonClickEffect;

	//========================================================================
	public	void	SetEffect( int _PropertyIndex )
	{
		// An index above Length leaves the effects as they are. An index equal to Length, or a
		// negative one, matches no slot and turns them all off.
		if( null == m_arrSkillPropertyEffect ||
			_PropertyIndex > m_arrSkillPropertyEffect.Length )
			return;

		for( int i = 0; i < m_arrSkillPropertyEffect.Length; ++i )
		{
			if( null == m_arrSkillPropertyEffect[i] )
				continue;

			if( i == _PropertyIndex )
			{
				m_arrSkillPropertyEffect[i].SetActive( true );
			}
			else
				m_arrSkillPropertyEffect[i].SetActive( false );
		}
	}

	public	void	OnClickEffect( int _PropertyIndex )
	{
		if( null == m_arrSkillButtonClickEffect ||
			_PropertyIndex > m_arrSkillButtonClickEffect.Length )
			return;

		for( int i = 0; i < m_arrSkillButtonClickEffect.Length; ++i )
		{
			if( null == m_arrSkillButtonClickEffect[i] )
				continue;

			if( i == _PropertyIndex )
			{
				// Disabling before enabling restarts an effect that is already active, since its
				// OnEnable runs again.
				m_arrSkillButtonClickEffect[i].SetActive( false );
				m_arrSkillButtonClickEffect[i].SetActive( true );
			}
			else
				m_arrSkillButtonClickEffect[i].SetActive( false );
		}
	}

	/// <summary>
	/// Turns off only the click effects; the property effects stay as last set.
	/// </summary>
	public	void	EffectAllOff()
	{
		if( null == m_arrSkillButtonClickEffect )
			return;

		for( int i = 0; i < m_arrSkillButtonClickEffect.Length; ++i )
		{
			if( null == m_arrSkillButtonClickEffect[i] )
				continue;

			m_arrSkillButtonClickEffect[i].SetActive( false );
		}
	}
}

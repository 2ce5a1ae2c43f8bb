/*
 * Freezes a character's Animator by setting its speed to 0, then restores the saved speed after a
 * time in seconds or a number of frames. UpdateTrigger finds the HaObject on this object or its
 * parents, starts the CharacterStop coroutine and returns OK. It keeps returning OK while the
 * coroutine waits, and returns END once the coroutine sets m_bEnd.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterStopTrigger : HavanaTrigger
{
	public enum eCharacterStopWaitType
	{
		E_CHARACTER_STOP_WAIT_TYPE_TIME,
		E_CHARACTER_STOP_WAIT_TYPE_FRAME
	}

	private HaObject m_CharacterOjbect;
	[SerializeField]
	public eCharacterStopWaitType m_eWiatType;
	[SerializeField]
	public float m_fWaitTime;
	[SerializeField]
	public int m_nWaitFrame;
	private bool m_bEnd;

	public HaObject CHARACTER_OBJECT
	{
		get
		{
			return m_CharacterOjbect;
		}
		set
		{
			m_CharacterOjbect = value;
		}
	}

	public eCharacterStopWaitType WAIT_TYPE
	{
		get
		{
			return m_eWiatType;
		}
		set
		{
			m_eWiatType = value;
		}
	}

	public override eHavanaTriggerType GetTriggerType()
	{
		return eHavanaTriggerType.E_HAVANA_TRIGGER_TYPE_CHARACTER_STOP;
	}

	public override void InitTrigger()
	{
		base.InitTrigger();
		m_bEnd = false;
	}

	public override eHavanaTriggerUpdateResult UpdateTrigger()
	{
		eHavanaTriggerUpdateResult eHavanaTriggerUpdateResult = base.UpdateTrigger();
		if (eHavanaTriggerUpdateResult != eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK)
		{
			return eHavanaTriggerUpdateResult;
		}
		if (m_bEnd)
		{
			return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
		}
		if (EventComplete)
		{
			return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK;
		}
		if (m_CharacterOjbect == null)
		{
			// The object itself is searched first, then its parents. While neither has an
			// HaObject, the trigger returns WAIT and searches again on the next update.
			m_CharacterOjbect = SelfObject.GetComponent<HaObject>();
			if (m_CharacterOjbect == null)
			{
				m_CharacterOjbect = SelfObject.GetComponentInParent<HaObject>();
			}
			m_SaveObject = true;
			if (m_CharacterOjbect == null)
			{
				return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
			}
		}
		// Reset before the coroutine starts so an earlier run does not end this one early; a
		// coroutine with no wait sets m_bEnd within StartCoroutine.
		m_bEnd = false;
		StartCoroutine(CharacterStop());
		EventComplete = true;
		return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK;
	}

	private IEnumerator CharacterStop()
	{
		// Without an Animator nothing is frozen, and m_bEnd is set in the coroutine's first step.
		if (m_CharacterOjbect != null && m_CharacterOjbect.CharacterAnimator != null)
		{
			float OriginSpeed = m_CharacterOjbect.CharacterAnimator.speed;
			m_CharacterOjbect.CharacterAnimator.speed = 0f;
			if (m_eWiatType == eCharacterStopWaitType.E_CHARACTER_STOP_WAIT_TYPE_TIME)
			{
				// A wait time of zero or less skips the yield, so the original speed is restored
				// in the same step.
				if (m_fWaitTime > 0f)
				{
					yield return new WaitForSeconds(m_fWaitTime);
				}
			}
			else if (m_eWiatType == eCharacterStopWaitType.E_CHARACTER_STOP_WAIT_TYPE_FRAME)
			{
				int FrameCount = 0;
				// Each pass waits for one end of frame. For example, m_nWaitFrame 3 keeps the
				// animator stopped across three ends of frame, and 0 or less skips the loop.
				while (FrameCount < m_nWaitFrame)
				{
					yield return new WaitForEndOfFrame();
					FrameCount++;
				}
			}
			m_CharacterOjbect.CharacterAnimator.speed = OriginSpeed;
		}
		m_bEnd = true;
		yield return null;
	}
}

/*
 * Shows a movie-sequence emoticon over a target. SetDatas stores the callback, picks the emoticon,
 * stops any previous run and starts a coroutine. The coroutine activates the object indexed by the
 * emoticon enum and replays its tweeners. It waits for the longest of them plus one second, then
 * plays the board's closing scale tween, hides the object and calls the callback. UpdateBoard
 * keeps the board over a transform or fixed position.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MovieEmoticonBoard : BaseBoard
{
	[Header("[MovieEmoticonBoard]")]
	[SerializeField] UISprite m_EmoticonIconSprite	= null;
	[SerializeField] TweenScale m_TweenScale		= null;
	/// <summary>
	/// Indexed by the integer value of eEmoticon, so the list order must match that enum.
	/// </summary>
	[SerializeField] List<GameObject> m_EmoticonObjectList = new List<GameObject>();

	public Action m_OnTimeNextScene					= null;

	private eEmoticon m_eEmoticon;
	private bool m_IsPlaying						= false;
	private Coroutine m_EmoticonRoutine				= null;

	public override eBoardType GetBoardType()
	{
		return eBoardType.E_BOARD_TYPE_MOVIE_EMOTICON;
	}

	public override void Init()
	{
		base.Init();
	}

	public override bool UpdateBoard()
	{
		if (eBoardTargetPositionType.E_BOARD_TARGET_TYPE_TRANSFORM == m_targetType && null == Target)
			return false;

		if (null == MainCamera || null == GUICamera)
			return false;

		if (false != m_Attach || false == m_bUpdateComplete)
		{
			switch (m_targetType)
			{
				case eBoardTargetPositionType.E_BOARD_TARGET_TYPE_TRANSFORM:
					m_Position = Target.position;
					break;
				case eBoardTargetPositionType.E_BOARD_TARGET_TYPE_POSITION:
					m_Position = TargetPosition;
					break;
			}
		}

		Vector3 screenPos = GUICamera.ViewportToWorldPoint(MainCamera.WorldToViewportPoint(m_Position));
		screenPos.z = 0;

		SelfTransform.position = screenPos;

		m_bUpdateComplete = true;
		return true;
	}

	public override void SetDatas(eBoardDataType boardDataType, stGetCustomData stSetData = default(stGetCustomData))
	{
		if (eBoardDataType.E_BOARD_DATA_SET_MOVIE_EMOTICON != boardDataType)
			return;

		m_OnTimeNextScene = stSetData.Temp_Object1 as Action;

		MovieBehaviourEmoticon emoticon = stSetData.Temp_Object2 as MovieBehaviourEmoticon;
		m_eEmoticon = emoticon.m_eEmoticon;

		if (null != m_EmoticonRoutine)
			StopCoroutine(m_EmoticonRoutine);


		if (emoticon.m_eChatting == eChatting.POSITION)
		{
			TargetPosition = emoticon.m_Position;
		}

		m_EmoticonRoutine = StartCoroutine(UpdateChatDesc());
	}


	IEnumerator UpdateChatDesc()
	{
		SelfTransform.localScale = Vector3.one;
		m_EmoticonObjectList[(int)m_eEmoticon].SetActive(true);


		// Waits for the longest tweener. Example: tweens of 0.3s and 0.5s give 0.5s, followed by
		// one more second.
		float duration = 0.0f;

		if(null != m_EmoticonObjectList[(int)m_eEmoticon])
		{
			UITweener[] tweenerList = m_EmoticonObjectList[(int)m_eEmoticon].GetComponentsInChildren<UITweener> ();

			for(int i =0; i< tweenerList.Length; ++i)
			{
				TweenScale scaleTween = tweenerList[i] as TweenScale; 
				// Scale tweens are reset to their from value so the emoticon restarts at its
				// starting size.
				if(null != scaleTween)
					scaleTween.transform.localScale = scaleTween.from;


				tweenerList[i].ResetToBeginning();
				tweenerList[i].PlayForward();

				if(duration < tweenerList[i].duration)
				{
					duration = tweenerList[i].duration;
				}
			}
		}

		yield return new WaitForSeconds(duration);

		yield return new WaitForSeconds(1);

		StartCoroutine(EndEmoticon());
	}

	IEnumerator EndEmoticon()
	{
		// The closing tween is reset first so it replays from its start on each emoticon.
		m_TweenScale.ResetToBeginning();
		m_TweenScale.PlayForward();

		yield return new WaitForSeconds(m_TweenScale.duration);

		m_EmoticonObjectList[(int)m_eEmoticon].SetActive(false);

		// EndBoard is set just before the callback, and only when a callback exists.
		if (null != m_OnTimeNextScene)
		{
			EndBoard = true;
			m_OnTimeNextScene();
		}
	}
}

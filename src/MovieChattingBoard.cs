/*
 * Shows a movie-sequence speech bubble with a character icon, a name, and a line typed out a
 * character at a time. SetDatas stores the next-scene callback, fills the icon and name, and
 * restarts the typing coroutine. That coroutine waits, scales the bubble in, then types. A click
 * while typing shows the whole line; a click after that scales the bubble out and invokes the
 * callback. UpdateBoard keeps the bubble over a transform or fixed position by projecting through
 * the main camera into the GUI camera.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MovieChattingBoard : BaseBoard
{
	[Header("[MovieChattingBoard]")]
	[SerializeField] UISprite m_CharIconSprite		= null;
	[SerializeField] UILabel m_CharNameLabel		= null;
	[SerializeField] UILabel m_ChatLabel			= null;

	[SerializeField] UIPanel m_Panel				= null;
	[SerializeField] public float m_ChatSpeed			= 0f;
	[SerializeField] TweenScale m_TweenScale		= null;

	/// <summary>
	/// Shared by all chatting boards; each new line raises it by one, wrapping within 0 to 99, so
	/// newer bubbles draw above older ones until the wrap.
	/// </summary>
	public static int s_MovieChattingBoardDepth = 0;

	public Action m_OnClickNextScene				= null;


	private bool m_IsPlaying						= false;
	private bool m_IsOnClickEnable					= false;

	private string m_ChatDesc						= string.Empty;
	private Coroutine m_ChattingRoutine				= null;

	public override eBoardType GetBoardType()
	{
		return eBoardType.E_BOARD_TYPE_MOVIE_CHATTING;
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

		// The position is re-read on every call when attached, otherwise only on the first
		// successful call.
		if (false != m_Attach || false == m_bUpdateComplete)
		{
			switch (m_targetType)
			{
				case eBoardTargetPositionType.E_BOARD_TARGET_TYPE_TRANSFORM: 
					m_Position = Target.position; break;
				case eBoardTargetPositionType.E_BOARD_TARGET_TYPE_POSITION: 
					m_Position = TargetPosition; break;
			}
		}

		// The world point becomes main-camera viewport coordinates, then a GUI-camera world point;
		// z is zeroed to keep it on the UI plane.
		Vector3 screenPos = GUICamera.ViewportToWorldPoint(MainCamera.WorldToViewportPoint(m_Position));
		screenPos.z = 0;

		SelfTransform.position = screenPos;

		m_bUpdateComplete = true;
		return true;
	}

	public override void SetDatas(eBoardDataType boardDataType, stGetCustomData stSetData = default(stGetCustomData))
	{
		if (eBoardDataType.E_BOARD_DATA_SET_MOVIE_CHATTING != boardDataType)
			return;

		m_OnClickNextScene = stSetData.Temp_Object1 as Action;

		MovieBehaviourChatting chatting = stSetData.Temp_Object2 as MovieBehaviourChatting;

		string chracterKey = stSetData.Temp_string1;
		// An empty key ends the board and calls the callback immediately when one is set, but the
		// rest of the setup below still runs.
		if(string.IsNullOrEmpty(chracterKey))
		{
			if(null != m_OnClickNextScene)
			{
				EndBoard = true;
				m_OnClickNextScene();		
			}
		}
		else
		{
			EndBoard = false;
		}
		
		string iconKey = BaseManager<CharacterManager>.Instance.GetCharacterInfo(chracterKey, eCharacterInfoDataType.ICON);
		string nameKey = BaseManager<CharacterManager>.Instance.GetCharacterInfo(chracterKey, eCharacterInfoDataType.NAME);

		m_CharIconSprite.spriteName = iconKey;
		m_CharNameLabel.text = BaseManager<StringTable>.Instance.GetString(nameKey);
		m_ChatLabel.text = string.Empty;
		m_ChatDesc = BaseManager<StringTable>.Instance.GetString(chatting.m_ChattingKey);

		if (chatting.m_eChatting == eChatting.POSITION)
		{
			TargetPosition = chatting.m_Position;
		}

		// Stops a previous typing run so two coroutines never write the label together.
		if (null != m_ChattingRoutine)
			StopCoroutine(m_ChattingRoutine);

		m_ChattingRoutine = StartCoroutine(UpdateChatDesc(chatting.m_DelayTime));
	}

	void AddPanelDepth()
	{
		if (null != m_Panel)
		{
			s_MovieChattingBoardDepth = NGUIMath.RepeatIndex(s_MovieChattingBoardDepth + 1, 100);
			m_Panel.depth = s_MovieChattingBoardDepth;
		}
	}


	IEnumerator UpdateChatDesc(float delayTime)
	{
		AddPanelDepth();
		m_IsOnClickEnable = false;
		SelfTransform.localScale = Vector3.zero;

		yield return new WaitForSeconds(delayTime);

		m_TweenScale.PlayForward();

		yield return new WaitForSeconds(m_TweenScale.duration);

		m_IsOnClickEnable = true;
		m_IsPlaying = true;

		if(m_ChatDesc == string.Empty)
		{
			m_IsPlaying = false;
			yield break ;
		}

		float chatSpeed = 0;
		string chatStream = string.Empty;

		int chatIndex = 0;

		while (m_IsPlaying)
		{
			// A character is added once the accumulated smoothDeltaTime reaches m_ChatSpeed.
			// Example: a speed of 0.05 at 60 frames per second adds about one character every
			// third frame.
			chatSpeed += Time.smoothDeltaTime;

			if(chatSpeed >= m_ChatSpeed)
			{
				chatStream += m_ChatDesc[chatIndex];

				// After a backslash the loop restarts without the label write or frame wait for
				// that step.
				if (m_ChatDesc[chatIndex].Equals("\\"[0]))
				{
					chatIndex += 1;
					chatSpeed = 0;

					if (chatIndex >= m_ChatDesc.Length)
					{
						m_ChatLabel.text = chatStream;
						break;
					}
					continue;
				}

				chatIndex += 1;
				chatSpeed = 0;
			}

			m_ChatLabel.text = chatStream;

			if (chatIndex >= m_ChatDesc.Length)
				break;

			yield return null;
		}

		m_IsPlaying = false;
	}

	void OnClick()
	{
		if (false == m_IsOnClickEnable)
			return;

		// Clearing m_IsPlaying ends the typing loop at its next check, and the full line is shown
		// at once.
		if (m_IsPlaying)
		{
			m_IsPlaying = false;
			m_ChatLabel.text = m_ChatDesc;
		}
		else
		{
			m_IsOnClickEnable = false;
			StartCoroutine(NextScene());
		}
	}

	/// <summary>
	/// Plays the scale tween in reverse, waits its duration, then marks the board ended before the
	/// callback.
	/// </summary>
	IEnumerator NextScene()
	{
		m_TweenScale.PlayReverse();

		yield return new WaitForSeconds(m_TweenScale.duration);

		if(null != m_OnClickNextScene)
		{
			EndBoard = true;
			m_OnClickNextScene();
			
		}
	}
}

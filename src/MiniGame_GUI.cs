/*
 * Drives the mini-game HUD: a two-part tutorial whose localized lines are typed into one label a
 * character at a time, two skill buttons with countdown overlays, a toggle for ordering the main
 * character, and a kill counter. Clicks move nTutorialIndex through the first list, then, after a
 * 5-second pause, nTutorialIndex_2 through the second. m_IsPlaying and blockClick drop clicks
 * while text is typing or during that pause. Skill presses start a cooldown that Update counts
 * down each frame, and player actions are forwarded to MiniGameHandler.Instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MiniGame_GUI : MonoBehaviour
{
	[SerializeField]
	GameObject				m_characterMoveCheck;
	[SerializeField]
	UITexture				m_Skill1;
	[SerializeField]
	UILabel					m_Skill1_Label;
	[SerializeField]
	UITexture				m_Skill2;
	[SerializeField]
	UILabel					m_Skill2_Label;
	[SerializeField]
	GameObject				m_TutorialObject;
	[SerializeField]
	UILabel					m_TutorialLabel;
	[SerializeField]
	List<string>			m_listTutorialString;
	[SerializeField]
	UILabel					m_KillCount;
	[SerializeField]
	List<string>			m_listTutorialString_2;

	MiniGameObject			m_Character;

	/// <summary>
	/// Position in m_listTutorialString; once it reaches the list's Count, clicks move on to the
	/// second list.
	/// </summary>
	int						nTutorialIndex;
	int						nTutorialIndex_2;
	/// <summary>
	/// Set during the 5-second wait before the second tutorial list starts, so clicks in that gap
	/// are dropped.
	/// </summary>
	bool					blockClick;
	/// <summary>
	/// True while UpdateChatDesc is typing a line; OnClickTutorial ignores clicks until the
	/// coroutine clears it.
	/// </summary>
	bool					m_IsPlaying;

	bool					m_bUseSkill1;
	bool					m_bUseSkill2;
	float					m_fElapsedTime1;
	float					fillamount1;
	float					m_fElapsedTime2;
	float					fillamount2;

	bool					bOnClick;
	int						nTotalKill;

	string					m_ChatDesc					= string.Empty;
	/// <summary>
	/// Seconds that must accumulate before the next character is added; at 0.001 nearly any frame
	/// time exceeds it, so in practice one character appears per frame.
	/// </summary>
	float					m_ChatSpeed					= 0.001f;

	float					m_fSkill1_CoolTime			= 10f;
	float					m_fSkill2_CoolTime			= 12f;

	public void StartTutorial()
	{
		if (m_TutorialObject != null)
		{
			m_TutorialObject.SetActive(true);
		}

		m_IsPlaying				= true;

		// Past the end of the first list there is nothing to show, so the panel is hidden again.
		if (m_listTutorialString != null && m_listTutorialString.Count <= nTutorialIndex)
		{
			if (m_TutorialObject != null)
			{
				m_TutorialObject.SetActive(false);
			}
			return;
		}

		m_ChatDesc				= BaseManager<StringTable>.Instance.GetString(m_listTutorialString[nTutorialIndex]);
		StopCoroutine(UpdateChatDesc(m_TutorialLabel));
		StartCoroutine(UpdateChatDesc(m_TutorialLabel));
	}

	void StartSecTutorial()
	{
		if (m_TutorialObject != null)
		{
			m_TutorialObject.SetActive(true);
		}

		m_IsPlaying				= true;

		if (m_listTutorialString_2 != null && m_listTutorialString_2.Count <= nTutorialIndex_2)
		{
			if (m_TutorialObject != null)
			{
				m_TutorialObject.SetActive(false);
			}
			return;
		}

		m_ChatDesc				= BaseManager<StringTable>.Instance.GetString(m_listTutorialString_2[nTutorialIndex_2]);
		StopCoroutine(UpdateChatDesc(m_TutorialLabel));
		StartCoroutine(UpdateChatDesc(m_TutorialLabel));

		// Re-enables the clicks that OnClickTutorial blocked when it scheduled this method.
		blockClick				= false;
	}

	public void OnClickTutorial()
	{
		if (m_IsPlaying)
		{
			return;
		}

		if (blockClick)
		{
			return;
		}

		// With the first list finished, each click shows the next line of the second list;
		// StartSecTutorial already showed its first line, so the index is advanced before reading.
		if (m_listTutorialString.Count <= nTutorialIndex)
		{
			nTutorialIndex_2++;

			if (m_listTutorialString_2.Count <= nTutorialIndex_2)
			{
				if (m_TutorialObject != null)
				{
					m_TutorialObject.SetActive(false);
				}
				return;
			}

			m_TutorialLabel.text	= string.Empty;
			m_IsPlaying				= true;
			m_ChatDesc				= BaseManager<StringTable>.Instance.GetString(m_listTutorialString_2[nTutorialIndex_2]);
			StopCoroutine(UpdateChatDesc(m_TutorialLabel));
			StartCoroutine(UpdateChatDesc(m_TutorialLabel));
			return;
		}

		// Advanced before the bounds check, so the click after the last first-list line lands in
		// the branch below.
		nTutorialIndex++;

		if (m_listTutorialString != null && m_listTutorialString.Count <= nTutorialIndex)
		{
			if (m_TutorialObject != null)
			{
				m_TutorialObject.SetActive(false);
			}

			blockClick			= true;
			// Called by name after 5 seconds, and blockClick keeps clicks out until then.
			Invoke("StartSecTutorial", 5f);
			return;
		}

		m_TutorialLabel.text	= string.Empty;
		m_ChatDesc				= BaseManager<StringTable>.Instance.GetString(m_listTutorialString[nTutorialIndex]);
		m_IsPlaying				= true;
		StopCoroutine(UpdateChatDesc(m_TutorialLabel));
		StartCoroutine(UpdateChatDesc(m_TutorialLabel));
	}

	IEnumerator UpdateChatDesc(UILabel _label)
	{
		// An empty line ends at once, clearing m_IsPlaying so the next click is accepted.
		if (m_ChatDesc == string.Empty)
		{
			m_IsPlaying			= false;
			yield break;
		}

		float fTime				= 0f;
		string strText			= string.Empty;
		int nIndex				= 0;

		while (m_IsPlaying)
		{
			fTime				+= Time.deltaTime;

			if (fTime >= m_ChatSpeed)
			{
				strText			+= m_ChatDesc[nIndex];

				// A backslash is shown together with the character after it, because the loop
				// continues without yielding. With frame time above m_ChatSpeed, text a,
				// backslash, n, b appears as a, then a plus backslash and n, then all four.
				if (m_ChatDesc[nIndex].Equals('\\'))
				{
					nIndex++;
					fTime		= 0f;

					// A trailing backslash is the last character, so the label is set here before
					// leaving the loop.
					if (nIndex >= m_ChatDesc.Length)
					{
						_label.text	= strText;
						break;
					}
					continue;
				}

				nIndex++;
				fTime			= 0f;
			}

			_label.text			= strText;

			if (nIndex >= m_ChatDesc.Length)
			{
				break;
			}

			yield return null;
		}

		// Clearing the flag lets OnClickTutorial accept the next click.
		m_IsPlaying				= false;
	}

	public void SetCharacter(GameObject Character)
	{
		if (Character != null)
		{
			m_Character			= Character.GetComponent<MiniGameObject>();
		}
	}

	void OnDestroy()
	{
		m_Character				= null;
	}

	public void OnClickSkill_1()
	{
		if (m_bUseSkill1)
		{
			return;
		}

		// A press while the handler reports a skill in progress is dropped without starting the
		// cooldown.
		if (MiniGameHandler.Instance != null && MiniGameHandler.Instance.IsSkillFire())
		{
			return;
		}

		// Set before firing, so a second press is rejected until Update ends the cooldown.
		m_bUseSkill1			= true;

		if (m_Skill1 != null)
		{
			m_Skill1.gameObject.SetActive(true);
			m_Skill1.enabled	= true;
		}

		if (m_Skill1_Label != null)
		{
			m_Skill1_Label.gameObject.SetActive(true);
			m_Skill1_Label.enabled	= true;
		}

		if (MiniGameHandler.Instance != null)
		{
			MiniGameHandler.Instance.FireSkill_1();
		}
	}

	public void OnClickSkill_2()
	{
		if (m_bUseSkill2)
		{
			return;
		}

		if (MiniGameHandler.Instance != null && MiniGameHandler.Instance.IsSkillFire())
		{
			return;
		}

		m_bUseSkill2			= true;

		if (m_Skill2 != null)
		{
			m_Skill2.gameObject.SetActive(true);
			m_Skill2.enabled	= true;
		}

		if (m_Skill2_Label != null)
		{
			m_Skill2_Label.gameObject.SetActive(true);
			m_Skill2_Label.enabled	= true;
		}

		if (MiniGameHandler.Instance != null)
		{
			MiniGameHandler.Instance.FireSkill_2();
		}
	}

	void Update()
	{
		if (m_bUseSkill1)
		{
			// smoothDeltaTime accumulates frame time; the cooldown ends once it reaches
			// m_fSkill1_CoolTime.
			m_fElapsedTime1		+= Time.smoothDeltaTime;
			// Shows the remaining seconds rounded by the format "0"; for example 10 - 4.6 = 5.4
			// shows 5.
			m_Skill1_Label.text	= (m_fSkill1_CoolTime - m_fElapsedTime1).ToString("0");

			if (m_fSkill1_CoolTime - m_fElapsedTime1 <= 0f)
			{
				fillamount1		= 0f;
			}
			else
			{
				// For 10 s cooldown and 4 s elapsed this gives 0.6, and it falls toward 0 as time
				// goes on.
				fillamount1		= (m_fSkill1_CoolTime - m_fElapsedTime1) / m_fSkill1_CoolTime;
			}

			if (m_Skill1 != null)
			{
				m_Skill1.fillAmount	= fillamount1;
			}

			// At the end the timer resets, and the overlay and label are disabled but left active
			// until the next press enables them.
			if (m_fElapsedTime1 >= m_fSkill1_CoolTime)
			{
				m_fElapsedTime1	= 0f;
				m_bUseSkill1	= false;

				if (m_Skill1_Label != null)
				{
					m_Skill1_Label.enabled	= false;
				}

				if (m_Skill1 != null)
				{
					m_Skill1.enabled	= false;
				}
			}
		}

		if (m_bUseSkill2)
		{
			m_fElapsedTime2		+= Time.smoothDeltaTime;
			m_Skill2_Label.text	= (m_fSkill2_CoolTime - m_fElapsedTime2).ToString("0");

			if (m_fSkill2_CoolTime - m_fElapsedTime2 <= 0f)
			{
				fillamount2		= 0f;
			}
			else
			{
				// For the 12 s cooldown and 3 s elapsed this gives 0.75, with the label showing 9.
				fillamount2		= (m_fSkill2_CoolTime - m_fElapsedTime2) / m_fSkill2_CoolTime;
			}

			if (m_Skill2 != null)
			{
				m_Skill2.fillAmount	= fillamount2;
			}

			if (m_fElapsedTime2 >= m_fSkill2_CoolTime)
			{
				m_bUseSkill2	= false;
				m_fElapsedTime2	= 0f;

				if (m_Skill2_Label != null)
				{
					m_Skill2_Label.enabled	= false;
				}

				if (m_Skill2 != null)
				{
					m_Skill2.enabled	= false;
				}
			}
		}
	}

	public void OnClickCharacter()
	{
		if (MiniGameHandler.Instance == null)
		{
			return;
		}

		// Each press flips the order state, and both the indicator object and the handler receive
		// the new value.
		bOnClick				= !bOnClick;

		if (m_characterMoveCheck != null)
		{
			m_characterMoveCheck.SetActive(bOnClick);
		}

		MiniGameHandler.Instance.OnClickMainCharacterOrder(bOnClick);
	}

	public void AddKillCount()
	{
		nTotalKill++;

		if (m_KillCount != null)
		{
			// The localized format string receives the running total as its first argument.
			m_KillCount.text	= string.Format(BaseManager<StringTable>.Instance.GetString("STRING_MINI_KILL_COUNT"), nTotalKill);
		}
	}

	void OnEnable()
	{
		if (m_KillCount != null)
		{
			// Refreshes the label with the current total whenever the HUD is re-enabled, since
			// AddKillCount writes it only on a kill.
			m_KillCount.text	= string.Format(BaseManager<StringTable>.Instance.GetString("STRING_MINI_KILL_COUNT"), nTotalKill);
		}
	}
}

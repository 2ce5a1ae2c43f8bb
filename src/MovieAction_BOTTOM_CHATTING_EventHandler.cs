/*
 * Shows one chat line at the bottom of the screen: ShowChat fills in a character icon (ICON2 for a
 * sub-character, ICON otherwise), a name and the chat text from the string table, then either
 * types the text out through UpdateChatDesc or shows it all at once. OnClickChatting first
 * completes a running type-out, and a later click runs ForceWait, which calls the stored callback
 * after m_WaitTime. In spread mode Update can instead fire that callback once fCloseTime has
 * passed, and each path clears the callback after calling it.
 */
using UnityEngine;
using System.Collections;
using System;

public class MovieAction_BOTTOM_CHATTING_EventHandler : MonoBehaviour
{
	[SerializeField]
	private UISprite m_CharIconSprite;
	[SerializeField]
	private UILabel m_CharNameLabel;
	[SerializeField]
	private UILabel m_ChatLabel;
	[SerializeField]
	public float m_ChatSpeed;
	[SerializeField]
	private float m_WaitTime = 0.5f;
	[SerializeField]
	private BoxCollider m_Collider;
	[Tooltip( "true = Spread at Once")]
	[SerializeField]
	private bool m_bSpreadLabel;

	public Action m_OnClickNextScene;

	private string m_ChatDesc = string.Empty;
	private bool m_IsPlaying;
	private Coroutine m_Coroutine;

	private bool m_bUseTimer;
	private float m_fElapsedTime;
	private float m_fCloseTime;

	private bool bOnceClick = false;

	void Awake()
	{
		if (m_Collider == null)
		{
			m_Collider = this.GetComponentInChildren<BoxCollider>();
		}
		if (m_Collider != null)
		{
			// Makes the collider four times the screen in each axis, so a click anywhere reaches
			// it; for example, 1920x1080 gives 7680x4320x1.
			Vector3 VBufferSize = new Vector3(Screen.width * 4.0f, Screen.height * 4.0f, 1f);
			m_Collider.size = VBufferSize;
		}
	}

	public void ShowChat(string chatKey, string charInfoID, Action onClickNextScene, bool bSubCharacter, bool bUseTimer = false, float fCloseTime = 0.0f)
	{
		m_OnClickNextScene = onClickNextScene;

		string iconKey = string.Empty;
		if( bSubCharacter )
		{
			iconKey = BaseManager<CharacterManager>.Instance.GetCharacterInfo( charInfoID, eCharacterInfoDataType.ICON2 );
        }
		else
		{
			iconKey = BaseManager<CharacterManager>.Instance.GetCharacterInfo( charInfoID, eCharacterInfoDataType.ICON );
		}

		string nameKey = BaseManager<CharacterManager>.Instance.GetCharacterInfo( charInfoID, eCharacterInfoDataType.NAME );

		m_CharIconSprite.spriteName = iconKey;

		m_CharNameLabel.text = BaseManager<StringTable>.Instance.GetString ( nameKey );

		gameObject.SetActive(true);

        m_ChatDesc = BaseManager<StringTable>.Instance.GetString(chatKey);
		m_ChatLabel.text = m_ChatDesc;
		// Stops an earlier type-out so that two coroutines never write the label, then resets
		// bOnceClick so this line can advance on a single click.
		if (m_Coroutine != null)
        {
            StopCoroutine(m_Coroutine);
        }

		bOnceClick = false;
		if( m_bSpreadLabel == false )
		{
			m_Coroutine = StartCoroutine( UpdateChatDesc() );
		}else
		{
			m_ChatLabel.text = m_ChatDesc;
			m_IsPlaying = false;
			m_bUseTimer = bUseTimer;
			m_fCloseTime = fCloseTime;
			m_fElapsedTime = 0.0f;
        }
    }

	void Update()
	{
		if (m_bUseTimer == true)
        {
			m_fElapsedTime += Time.smoothDeltaTime;
			
			// For example, with fCloseTime 3 the callback fires on the first frame where the
			// summed smoothed frame time reaches 3.
			if (m_fElapsedTime >= m_fCloseTime)
			{
				m_fElapsedTime = 0.0f;
                m_bUseTimer = false;
				if (m_OnClickNextScene != null)
				{
					m_OnClickNextScene();
					m_OnClickNextScene = null;
				}
			}
        }

    }

	private IEnumerator UpdateChatDesc()
	{
		m_IsPlaying = true;
		if (m_ChatDesc == string.Empty)
		{
			m_IsPlaying = false;
			yield break;
		}

		float elapsedTime = 0.0f;
		string descBuffer = string.Empty;
		int index = 0;
		while (m_IsPlaying == true)
		{
			elapsedTime += Time.deltaTime;

			// Reveals one character per m_ChatSpeed seconds; with m_ChatSpeed 0.05 at 60 fps that
			// is one every third frame, and with 0 it is one per frame.
			if( elapsedTime >= m_ChatSpeed )
			{
				descBuffer += m_ChatDesc[index];
				// A backslash is appended, then the loop continues without updating the label or
				// yielding, so the next character is tested in the same frame after this frame's
				// deltaTime is added again.
				if (m_ChatDesc[index].Equals("\\"[0]) == true)
				{
					++index;
					elapsedTime = 0.0f;

					if (index >= m_ChatDesc.Length)
					{
						m_ChatLabel.text = descBuffer;
						break;
					}
					continue;
				}
				else
				{
					++index;
					elapsedTime = 0.0f;
				}
			}

			m_ChatLabel.text = descBuffer;
			
			if (index >= m_ChatDesc.Length)
			{
				break;
			}

			yield return null;
		}
		m_IsPlaying = false;
	}

	public void OnClickChatting()
	{
		// While typing, a click only completes the text; the coroutine sees m_IsPlaying false when
		// it next resumes and stops.
		if (m_IsPlaying == true)
		{
			m_IsPlaying = false;
			m_ChatLabel.text = m_ChatDesc;
		}
		else
		{
			m_bUseTimer = false;
			m_fElapsedTime = 0.0f;
			
			if (m_OnClickNextScene != null && bOnceClick == false)
			{
				bOnceClick = true;
				StartCoroutine( ForceWait() );
			}
		}
	}

	private IEnumerator ForceWait()
	{
		yield return new WaitForSeconds( m_WaitTime );
		m_OnClickNextScene();
		m_OnClickNextScene = null;
    }

}

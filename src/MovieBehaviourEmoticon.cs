using UnityEngine;

/// <summary>
/// What a movie emoticon shows (MovieAction_EMOTICON hands it to the actor's MovieEmoticonBoard):
/// the emoticon and where it sits.
/// </summary>
public class MovieBehaviourEmoticon
{
	public eEmoticon m_eEmoticon;
	public eChatting m_eChatting;
	/// <summary>Where the emoticon sits when m_eChatting is POSITION.</summary>
	public Vector3 m_Position;

	public MovieBehaviourEmoticon(eEmoticon emoticon, eChatting chatting, Vector3 position)
	{
		m_eEmoticon = emoticon;
		m_eChatting = chatting;
		m_Position = position;
	}
}

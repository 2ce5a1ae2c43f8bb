using UnityEngine;

/// <summary>
/// What a movie chat bubble shows (MovieAction_CHATTING hands it to the actor's MovieChattingBoard):
/// the string key of the line, where the bubble sits, and how long it waits before it opens.
/// </summary>
public class MovieBehaviourChatting
{
	public string m_ChattingKey;
	public eChatting m_eChatting;
	/// <summary>Where the bubble sits when m_eChatting is POSITION.</summary>
	public Vector3 m_Position;
	public float m_DelayTime;

	public MovieBehaviourChatting(string chattingKey, eChatting chatting, Vector3 position, float delayTime)
	{
		m_ChattingKey = chattingKey;
		m_eChatting = chatting;
		m_Position = position;
		m_DelayTime = delayTime;
	}
}

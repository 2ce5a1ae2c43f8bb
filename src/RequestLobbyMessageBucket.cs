using SimpleJSON;

/// <summary>
/// A request a game server sends to the lobby and waits for: a coroutine that yields it stays
/// suspended until the lobby's reply with the same key has been stored in it.
/// </summary>
public class RequestLobbyMessageBucket : UnityEngine.CustomYieldInstruction
{
	private static UniqueLongGenerator uLongGen = new UniqueLongGenerator(0L, 1L);

	public long Key { get; private set; }
	public eTCP_MessageType MessageType { get; set; }
	public JSONObject ReceivedMessageData { get; set; }
	public bool IsResponsed { get; set; }

	public override bool keepWaiting
	{
		get { return !this.IsResponsed; }
	}

	public void RetrieveKey()
	{
		this.Key = uLongGen.retrieve();
	}

	/// <summary>
	/// Gives the key back and returns the bucket to the pool.
	/// </summary>
	public void Release()
	{
		uLongGen.release(this.Key, true);
		this.Key = 0;
		this.MessageType = eTCP_MessageType.NONE;
		this.ReceivedMessageData = null;
		this.IsResponsed = false;
		RecycledObjectPool.ReleaseData(this);
	}
}

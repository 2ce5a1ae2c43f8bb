/*
 * Builds JSON request strings for a database server, passes them to GameDatabaseManager for
 * sending, and acts as a Unity yield instruction that waits for the reply. Each request call
 * creates a new bucket with an ID from a static generator shared by all buckets. The caller yields
 * on that bucket; the response side fills it with SetResult or SetError and then calls
 * SetComplete. Set and Delete can instead append entries to a StringBuilder, and the joined
 * entries are sent together through BulkSend.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SimpleJSON;

public delegate void BucketResultNotifyCallback(GameDBBucket bucket);

public class GameDBBucket : CustomYieldInstruction
{
	public const char JsonStartChar = '{';
	public static char JsonEndChar = '}';
	public readonly string Name;

	//.. ex) { "BucketID":{0}, "Direction":{1}, "MessageType": "{2}", "Value": [ { {3} } ] }

	public const string BucketStringFormat = "\"BucketID\":{0},\"Direction\":{1},\"MessageType\":\"{2}\",{3}";
	/// <summary>
	/// The Value placeholder is inserted as raw JSON, so callers must pass valid JSON text, such as
	/// "\"\"" for an empty string.
	/// </summary>
	public const string OneValueStringFormat = "\"DatabaseIndex\":{0},\"UUID\":\"{1}\",\"UserUUID\":\"{2}\",\"StoreType\":{3},\"Value\":{4}";
	public const string PageStringFormat = "\"DatabaseIndex\":{0},\"UUID\":\"{1}\",\"UserUUID\":\"{2}\",\"StoreType\":{3},\"PageOffset\":{4},\"PageCount\":{5},\"Value\":{6}";
	/// <summary>
	/// Each batched entry is wrapped in braces and ends with a comma; the joined text becomes the
	/// body of the Datas array in BulkValueStringFormat.
	/// </summary>
	public const string BulkDataStringFormat = "{0}\"MessageType\":\"{1}\",\"Direction\":{2},\"DatabaseIndex\":{3},\"UUID\":\"{4}\",\"UserUUID\":\"{5}\",\"StoreType\":{6},\"Value\":{7}{8},";
	public const string BulkValueStringFormat = "\"DatabaseIndex\":{0},\"Datas\":[{1}]";
	/// <summary>
	/// IDs are taken from it in Send and returned to it by ReleaseBucketID so they can be reused.
	/// </summary>
	private static UniqueLongGenerator uLongGen = new UniqueLongGenerator(0L, 1L);
	private eDBErrorCode m_errorCode;
	private List<string> m_listResult = new List<string>();

	public GameDBBucket(string name)
	{
		Name = name;
	}

	public static byte[] RecvJsonStartBytes { get; private set; }

	static GameDBBucket()
	{
		RecvJsonStartBytes = Encoding.UTF8.GetBytes("{\"Result\":");
	}

	/// <summary>
	/// Slides a marker-sized window over the data one byte at a time and returns the first offset
	/// where it matches the UTF-8 bytes of {"Result":. For example, "xx{\"Result\":1}" returns 2.
	/// Null, empty or unmatched data returns -1.
	/// </summary>
	public static int FindPacketStartIndex(byte[] data)
	{
		if (data == null || data.Length == 0)
		{
			return -1;
		}

		var start = new byte[RecvJsonStartBytes.Length];

		for (var i = 0; i < (data.Length - RecvJsonStartBytes.Length); ++i)
		{
			Array.Copy(data, i, start, 0, RecvJsonStartBytes.Length);

			if (start.SequenceEqual(RecvJsonStartBytes))
			{
				return i;
			}
		}

		return -1;
	}


	public long BucketID { get; set; }
	public eGameDBQueryDirection Direction { get; set; }
	public BucketResultNotifyCallback ResultNotifyCallback { get; private set; }
	public bool IsResponsed { get; set; }

	/// <summary>
	/// The coroutine stays suspended until IsResponsed becomes true.
	/// </summary>
	public override bool keepWaiting
	{
		get
		{
			return !this.IsResponsed;
		}
	}

	/// <summary>
	/// A Bulk bucket with a callback is handed to the manager and keeps its ID for now. Every other
	/// bucket returns its ID straight away.
	/// </summary>
	public void SetComplete()
	{
		IsResponsed = true;
		if (Direction == eGameDBQueryDirection.Bulk && ResultNotifyCallback != null)
		{
			BaseManager<GameDatabaseManager>.Instance.AddResponsedBucket(this);
		}
		else
		{
			ReleaseBucketID();
		}
	}

	/// <summary>
	/// Get, GetAll, Set and GetRDB embed the given value. Delete always sends an empty string as
	/// the value. Bulk wraps the value in a Datas array. Any other direction returns null. Example:
	/// Get with dbIndex 3, key "k", user "u", store type 1 gives
	/// "DatabaseIndex":3,"UUID":"k","UserUUID":"u","StoreType":1,"Value":"".
	/// </summary>
	public static string MakeValue(eGameDBQueryDirection direction, int dbIndex, string key, string userUUID, string value, eRedisStoreType storeType)
	{
		string resultJson = null;
		switch (direction)
		{
			case eGameDBQueryDirection.Get:
			case eGameDBQueryDirection.GetAll:
			case eGameDBQueryDirection.Set:
			case eGameDBQueryDirection.GetRDB:
				resultJson = string.Format(OneValueStringFormat, dbIndex, key, userUUID, (int)storeType, value);
				break;
			case eGameDBQueryDirection.Delete:
				resultJson = string.Format(OneValueStringFormat, dbIndex, key, userUUID, (int)storeType, "\"\"");
				break;
			case eGameDBQueryDirection.Bulk:
				resultJson = string.Format(BulkValueStringFormat, dbIndex, value);
				break;
		}

		return resultJson;
	}

	/// <summary>
	/// The direction argument sets only the outer Direction field; the body is always built in the
	/// GetRDB form.
	/// </summary>
	public GameDBBucket GetRDB(int dbIndex, string key, string userUUID, eRedisStoreType storeType, eGameDBQueryDirection direction = eGameDBQueryDirection.GetRDB)
	{
		return Send(direction, MakeValue(eGameDBQueryDirection.GetRDB, dbIndex, key, userUUID, "\"\"", storeType));
	}
	public GameDBBucket GetRDBPage(int dbIndex, string key, string userUUID, long lPageOffset, long lPageCount, eRedisStoreType storeType, eGameDBQueryDirection direction = eGameDBQueryDirection.GetRDB)
	{
		var value =  string.Format(PageStringFormat, dbIndex, key, userUUID, (int)storeType, lPageOffset, lPageCount, "\"\"");
		return Send(direction, value);
	}
	public GameDBBucket Get(int dbIndex, string key, string userUUID, eRedisStoreType storeType, eGameDBQueryDirection direction = eGameDBQueryDirection.Get)
	{
		return Send(direction, MakeValue(eGameDBQueryDirection.Get, dbIndex, key, userUUID, "\"\"", storeType));
	}
	/// <summary>
	/// storeType comes before key here, unlike the other request methods.
	/// </summary>
	public GameDBBucket GetAll(int dbIndex, eRedisStoreType storeType, string key, string userUUID, eGameDBQueryDirection direction = eGameDBQueryDirection.GetAll)
	{
		return Send(direction, MakeValue(eGameDBQueryDirection.GetAll, dbIndex, key, userUUID, "\"\"", storeType));
	}
	/// <summary>
	/// Without a builder, the request is sent at once and the callback is attached to the returned
	/// bucket. With a builder, an entry is appended and null is returned, so there is nothing to
	/// yield on, and the callback is not used.
	/// </summary>
	public GameDBBucket Set(int dbIndex, string key, string value, string userUUID, eRedisStoreType storeType, StringBuilder stringBuilder = null, BucketResultNotifyCallback resultCallback = null)
	{
		if (stringBuilder == null)
		{
			var result = Send(eGameDBQueryDirection.Set, MakeValue(eGameDBQueryDirection.Set, dbIndex, key, userUUID, value, storeType));
			result.ResultNotifyCallback = resultCallback;
			return result;
		}
		else
		{
			stringBuilder.Append(string.Format(BulkDataStringFormat, JsonStartChar, Name, eGameDBQueryDirection.Set.ToString("D"), dbIndex, key, userUUID, (int)storeType, value, JsonEndChar));
			return null;
		}
	}
	/// <summary>
	/// The value argument is not used; "{}" is passed in, and MakeValue replaces it with an empty
	/// string.
	/// </summary>
	public GameDBBucket Delete(int dbIndex, string key, string value, string userUUID, eRedisStoreType storeType, StringBuilder stringBuilder = null, BucketResultNotifyCallback resultCallback = null)
	{
		if (stringBuilder == null)
		{
			var result = Send(eGameDBQueryDirection.Delete, MakeValue(eGameDBQueryDirection.Delete, dbIndex, key, userUUID, "{}", storeType));
			result.ResultNotifyCallback = resultCallback;
			return result;
		}
		else
		{
			stringBuilder.Append(string.Format(BulkDataStringFormat, JsonStartChar, Name, eGameDBQueryDirection.Delete.ToString("D"), dbIndex, key, userUUID, (int)storeType, "{}", JsonEndChar));
			return null;
		}
	}
	/// <summary>
	/// value should be the entries collected by Set or Delete into a StringBuilder.
	/// </summary>
	public GameDBBucket BulkSend(string value, int dbIndex, BucketResultNotifyCallback resultCallback)
	{
		var result = Send(eGameDBQueryDirection.Bulk, MakeValue(eGameDBQueryDirection.Bulk, dbIndex, null, null, value, eRedisStoreType.None));
		result.ResultNotifyCallback = resultCallback;
		return result;
	}

	/// <summary>
	/// The direction is written as its numeric value through ToString("D"), and the bucket Name
	/// becomes the MessageType.
	/// </summary>
	private GameDBBucket Send(eGameDBQueryDirection direction, string value)
	{
		var gameDBBucket = new GameDBBucket(Name);
		gameDBBucket.BucketID = uLongGen.retrieve();
		gameDBBucket.IsResponsed = false;
		gameDBBucket.Direction = direction;

		//... send packet to database server with json string of value.
		var str = string.Format(BucketStringFormat, gameDBBucket.BucketID, gameDBBucket.Direction.ToString("D"), gameDBBucket.Name, value);
		BaseManager<GameDatabaseManager>.Instance.Send(gameDBBucket, JsonStartChar + str + JsonEndChar);

		return gameDBBucket;
	}

	/// <summary>
	/// Should run once per bucket, after its response has been handled.
	/// </summary>
	public void ReleaseBucketID()
	{
		uLongGen.release(BucketID, false);
	}

	// Handle Db Response
	public void SetError(eDBErrorCode errorCode)
	{
		this.m_errorCode = errorCode;
	}

	/// <summary>
	/// Appends the JSON text of each member value in iteration order, after any values already
	/// stored.
	/// </summary>
	public void SetResult(JSONObject result)
	{
		// do not sort
		// do not remove duplication
		foreach (var o in result)
		{
			var v = o.Value.ToString();
			m_listResult.Add(v);
		}
	}

	// Get Db Response
	public bool TryGetValue(int nValueIndex, out string value)
	{
		value = string.Empty;

		if (m_errorCode != eDBErrorCode.Success)
			return false;
		if (m_listResult.Count <= nValueIndex)
			return false;

		value = this.m_listResult[nValueIndex];
		return true;
	}

	/// <summary>
	/// Same checks as the indexed overload, but returns null on failure and reads only the first
	/// value.
	/// </summary>
	public bool TryGetValue(out string value)
	{
		value = null;
		if (m_errorCode != eDBErrorCode.Success)
			return false;

		if (m_listResult.Count == 0)
			return false;

		value = this.m_listResult[0];
		return true;
	}

	public int GetValueCount()
	{
		if (this.m_listResult == null)
			return 0;

		return this.m_listResult.Count;
	}

	/// <summary>
	/// Also drops the list itself, so afterwards GetValueCount returns 0.
	/// </summary>
	public void ClearValue()
	{
		if (this.m_listResult == null)
			return;

		this.m_listResult.Clear();
		this.m_listResult = null;
	}

	/// <summary>
	/// Returns true when there is an error. A bucket still waiting for its reply reports
	/// NotResponsed.
	/// </summary>
	public bool TryGetError(out eDBErrorCode error)
	{
		error = eDBErrorCode.Unknown;
		if (IsResponsed == false)
		{
			// 응답이 없음
			error = eDBErrorCode.NotResponsed;
		}
		else
			error = m_errorCode;

		return (error != eDBErrorCode.Success);
	}
}

using System;
using System.Collections.Generic;

/// <summary>
/// In-memory ranking tables. Each table (ranking id, made by name) keeps one score per user,
/// ordered by score from high to low; an equal score ranks the earlier time stamp first.
/// Positions are 0-based.
/// </summary>
public class RankingManager<KeyType, ScoreType> where KeyType : IComparable<KeyType> where ScoreType : IComparable<ScoreType>
{
	public class UserScoreInfo
	{
		public KeyType UserId;
		public long ScoreTimeStamp;
		public ScoreType ScoreValue;
		public string ElementUUID;
	}

	public class ElementInfo
	{
		public int Position;
		public KeyType UserId;
		public ScoreType ScoreValue;
		public string ElementUUID;
	}

	class Entry
	{
		public KeyType UserId;
		public ScoreType ScoreValue;
		public long ScoreTimeStamp;
		public string ElementUUID;
		public long Sequence;
	}

	/// <summary>A user key that may be null (the default key of the first member).</summary>
	struct UserKey : IEquatable<UserKey>
	{
		public KeyType Value;
		public bool Equals(UserKey other) { return EqualityComparer<KeyType>.Default.Equals(Value, other.Value); }
		public override bool Equals(object obj) { return obj is UserKey && Equals((UserKey)obj); }
		public override int GetHashCode() { return Value == null ? 0 : EqualityComparer<KeyType>.Default.GetHashCode(Value); }
	}

	class EntryComparer : IComparer<Entry>
	{
		public int Compare(Entry x, Entry y)
		{
			int result = CompareScore(y.ScoreValue, x.ScoreValue);
			if (result != 0)
				return result;
			result = x.ScoreTimeStamp.CompareTo(y.ScoreTimeStamp);
			if (result != 0)
				return result;
			return x.Sequence.CompareTo(y.Sequence);
		}

		static int CompareScore(ScoreType a, ScoreType b)
		{
			if (a == null)
				return b == null ? 0 : -1;
			return a.CompareTo(b);
		}
	}

	class Table
	{
		public readonly List<Entry> Ordered = new List<Entry>();
		public readonly Dictionary<UserKey, Entry> ByUser = new Dictionary<UserKey, Entry>();
	}

	static readonly EntryComparer s_comparer = new EntryComparer();

	readonly List<Table> m_tables = new List<Table>();
	readonly Dictionary<string, int> m_rankingIdByName = new Dictionary<string, int>();
	long m_sequence;

	/// <summary>
	/// The id of the table called <paramref name="name"/>; a missing table is made when
	/// <paramref name="create"/> is set, else -1.
	/// </summary>
	public int AddOrGetRankingIdByName(bool create, string name)
	{
		if (name == null)
			return -1;

		int rankingId;
		if (m_rankingIdByName.TryGetValue(name, out rankingId))
			return rankingId;

		if (false == create)
			return -1;

		rankingId = m_tables.Count;
		m_tables.Add(new Table());
		m_rankingIdByName.Add(name, rankingId);
		return rankingId;
	}

	/// <summary>Copies the score in (the caller may reuse its UserScoreInfo).</summary>
	public void AddOrUpdateUserScore(int rankingId, UserScoreInfo scoreInfo)
	{
		Table table = GetTable(rankingId);
		UserKey key = new UserKey { Value = scoreInfo.UserId };

		Entry entry;
		if (table.ByUser.TryGetValue(key, out entry))
		{
			table.Ordered.RemoveAt(table.Ordered.BinarySearch(entry, s_comparer));
		}
		else
		{
			entry = new Entry { UserId = scoreInfo.UserId, Sequence = ++m_sequence };
			table.ByUser.Add(key, entry);
		}

		entry.ScoreValue = scoreInfo.ScoreValue;
		entry.ScoreTimeStamp = scoreInfo.ScoreTimeStamp;
		entry.ElementUUID = scoreInfo.ElementUUID;

		int index = table.Ordered.BinarySearch(entry, s_comparer);
		table.Ordered.Insert(index < 0 ? ~index : index, entry);
	}

	public void RemoveUserScore(KeyType userId, int rankingId)
	{
		Table table = GetTable(rankingId);
		UserKey key = new UserKey { Value = userId };

		Entry entry;
		if (false == table.ByUser.TryGetValue(key, out entry))
			throw new KeyNotFoundException("no score of " + userId + " in ranking " + rankingId);

		table.Ordered.RemoveAt(table.Ordered.BinarySearch(entry, s_comparer));
		table.ByUser.Remove(key);
	}

	public void RemoveAllUserScore(int rankingId)
	{
		Table table = GetTable(rankingId);
		table.Ordered.Clear();
		table.ByUser.Clear();
	}

	/// <summary>The user's place; Position is -1 when the user has no score in the table.</summary>
	public ElementInfo GetUserRanking(int rankingId, KeyType userId)
	{
		Table table = GetTable(rankingId);

		Entry entry;
		if (false == table.ByUser.TryGetValue(new UserKey { Value = userId }, out entry))
			return new ElementInfo { Position = -1, UserId = userId };

		return ToElementInfo(entry, table.Ordered.BinarySearch(entry, s_comparer));
	}

	public int GetUserCount(int rankingId)
	{
		return GetTable(rankingId).Ordered.Count;
	}

	/// <summary>Up to <paramref name="count"/> places from position <paramref name="start"/> on.</summary>
	public List<ElementInfo> GetUserRankingList(int rankingId, int start, int count)
	{
		Table table = GetTable(rankingId);
		List<ElementInfo> list = new List<ElementInfo>();

		for (int position = Math.Max(0, start); position < table.Ordered.Count && list.Count < count; ++position)
		{
			list.Add(ToElementInfo(table.Ordered[position], position));
		}

		return list;
	}

	Table GetTable(int rankingId)
	{
		if (rankingId < 0 || rankingId >= m_tables.Count)
			throw new ArgumentOutOfRangeException("rankingId", rankingId, "no such ranking");

		return m_tables[rankingId];
	}

	static ElementInfo ToElementInfo(Entry entry, int position)
	{
		return new ElementInfo
		{
			Position = position,
			UserId = entry.UserId,
			ScoreValue = entry.ScoreValue,
			ElementUUID = entry.ElementUUID,
		};
	}
}

/*
 * Maps levels to the cumulative experience they require and converts between experience, level,
 * remaining experience and progress. The table is sorted by level in descending order, so
 * GetLevel's scan returns the highest level whose threshold has been reached.
 */
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Orders larger integers first, giving the SortedDictionary descending level order.
/// </summary>
internal class sortComparer : IComparer<int> {
	public int Compare(int x, int y) {
		if( x == y) return 0;
		return x > y ? -1 : 1;
	}
}


public class LevelData  
{
	private string m_strName;
	private int m_MaxLavel;

	private SortedDictionary<int,long> m_dicLevel = new SortedDictionary<int,long>(new sortComparer() ); 

	public LevelData()
	{
	}

	public string NAME
	{
		set { m_strName = value ;}
		get{ return m_strName; }
	}

	/// <summary>
	/// A repeated level makes Add throw; the max level only ever grows.
	/// </summary>
	public  void AddLevel( int nLevel , long lExp )
	{
		m_dicLevel.Add( nLevel , lExp );
		if( nLevel > m_MaxLavel  )
		{
			m_MaxLavel = nLevel ;
		}
	}

	/// <summary>
	/// With thresholds 1:0, 2:100 and 3:250, an experience of 180 gives level 2. Experience below
	/// every threshold gives 1.
	/// </summary>
	public int GetLevel( long lExp)
	{
		foreach( KeyValuePair<int,long> pair in m_dicLevel )
		{
			if( pair.Value <= lExp )
			{
				return pair.Key;
			}
		}
		return 1;
	}
	
	/// <summary>
	/// Returns -1 for an unknown level, whereas GetExpByLevel returns 0.
	/// </summary>
	public long GetExp( int nLevel )
	{
		foreach( KeyValuePair<int,long> pair in m_dicLevel )
		{
			if( pair.Key == nLevel )
			{
				return pair.Value ;
			}
		}
		return -1;
	}
	public int GetMaxLavel()
	{
		return m_MaxLavel;
	}
	public bool IsMaxLevel( int nLevel )
	{
		if( m_MaxLavel == nLevel )
		{
			return true;
		}
		return false;
	}
	
	public long GetExpByLevel( int nLevel )
	{
		long lNowLv = 0;
		m_dicLevel.TryGetValue( nLevel, out lNowLv ); 
		return lNowLv;
	}
	public long GetMaxLevelExp()
	{
		return GetExpByLevel( m_MaxLavel );
	}
	/// <summary>
	/// With the example table, an experience of 180 leaves 250 - 180 = 70; with no next level the
	/// result is 0.
	/// </summary>
	public long GetNextLevelRestExp( long lExp)
	{
		int nLevel = GetLevel(lExp);
		long lNowLv = 0;
		if( m_dicLevel.TryGetValue( nLevel + 1 , out lNowLv  )  )
		{
			return lNowLv - lExp;
		}

		if( nLevel + 1 > GetMaxLavel() )
			return 0L;

		return 0;
	}
	
	/// <summary>
	/// Gives the experience span from a level to the next one (2 to 3 is 150), or long.MaxValue at
	/// or beyond the max level.
	/// </summary>
	public long GetNextLevelRestExpByLevel( int nLevel )
	{
		long lNextLv = 0;
		long lNowLv = 0;

		m_dicLevel.TryGetValue( nLevel , out lNowLv );
		m_dicLevel.TryGetValue( nLevel + 1 , out lNextLv );

		if( nLevel + 1 > GetMaxLavel() )
			return long.MaxValue;
		
		if( 0 == lNextLv )
			return 0;

		return lNextLv - lNowLv;
	}

	/// <summary>
	/// An experience of 180 gives (150 - 70) / 150, about 0.53. At the max level both terms are
	/// long.MaxValue and 0, so the result is 1.
	/// </summary>
	public float GetPercentage( int lExp)
	{
		int nLevel = GetLevel( lExp );
		long lNowLv = 0;
		long lNextLv = 0;

		m_dicLevel.TryGetValue( nLevel , out lNowLv );
		m_dicLevel.TryGetValue( nLevel + 1 , out lNextLv );

		long lApps = 0;

		if( nLevel + 1 > GetMaxLavel() )
			lApps = long.MaxValue;
		else
			lApps = lNextLv - lNowLv;
		
		long lRestApps = GetNextLevelRestExp( lExp );
		long lValue = lApps - lRestApps;
		float lPersentage = (float)lValue / (float)lApps;
		return lPersentage;
	}
}

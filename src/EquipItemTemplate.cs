/*
 * Holds an equipment template's skill names, fixed ability indices and four groups of optional
 * ability indices, and rolls random selections from them. Loaders fill the lists through the Add
 * methods, which parse string entries to ints and append them; the dynamic Add methods also
 * replace that group's min and max count. GetDynamicAbility draws a random number of entries from
 * each group through _CalcDynamicData, tags each entry with its group number 0 to 3, sorts by
 * ability index, then caps the total at MaxDynamicMaxCount. GetListSkill picks up to two skills at
 * random from a shuffled copy of the skill list.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipItemTemplate : BaseItemTemplate 
{
	/// <summary>
	/// Each group's min and max pair is the count range passed to s_Random.Next when rolling how
	/// many entries that group contributes.
	/// </summary>
	int							m_nDynamicAbilityMin1		= 0;
	int							m_nDynamicAbilityMax1		= 0;

	int							m_nDynamicAbilityMin2		= 0;
	int							m_nDynamicAbilityMax2		= 0;

	int							m_nDynamicAbilityMin3		= 0;
	int							m_nDynamicAbilityMax3		= 0;

	int							m_nDynamicAbilityMin4		= 0;
	int							m_nDynamicAbilityMax4		= 0;

	List<string>				m_listSkillList				= new List< string >();

	List< int >					m_listStaticAbility			= new List< int >();
	List< int >					m_listDynamicAbility1		= new List< int >();
	List< int >					m_listDynamicAbility2		= new List< int >();
	List< int >					m_listDynamicAbility3		= new List< int >();
	List< int >					m_listDynamicAbility4		= new List< int >();

	//------------------------------------------------------------------------------------------
	public		int			MaxDynamicMaxCount	
	{
		get;
		set;
	}
	//------------------------------------------------------------------------------------------
	public		List<string>		LIST_SKILL
	{
		get{ return m_listSkillList; }
	}
	//------------------------------------------------------------------------------------------
	public		void	AddSkillList( List< string > arrayData )
	{
		for (int i=0; i<arrayData.Count; ++i)
		{
			m_listSkillList.Add( arrayData[i] );
		}
	}
	//------------------------------------------------------------------------------------------
	public		void	AddStaticAbility( List<string> arrayData )
	{
		// Convert.ToInt32 throws on text that is not an integer and turns a null entry into 0;
		// entries accumulate over repeated calls.
		for( int i = 0; i < arrayData.Count; i++ )
		{
			m_listStaticAbility.Add( System.Convert.ToInt32( arrayData[i]) );
		}
	}
	//------------------------------------------------------------------------------------------
	public		void	AddDynamicAbility1( int nMinCount, int nMaxCount, List< string > arrayData  )
	{
		// Entries are appended to any earlier ones, but each call overwrites the group's min and
		// max.
		for (int i=0; i<arrayData.Count; ++i)
		{
			m_listDynamicAbility1.Add( System.Convert.ToInt32( arrayData[i]) );
		}

		m_nDynamicAbilityMin1 = nMinCount;
		m_nDynamicAbilityMax1 = nMaxCount;
	}
	//------------------------------------------------------------------------------------------
	public		void	AddDynamicAbility2( int nMinCount, int nMaxCount, List< string > arrayData  )
	{
		for (int i=0; i<arrayData.Count; ++i)
		{
			m_listDynamicAbility2.Add( System.Convert.ToInt32( arrayData[i]) );
		}
		m_nDynamicAbilityMin2 = nMinCount;
		m_nDynamicAbilityMax2 = nMaxCount;
	}
	//------------------------------------------------------------------------------------------
	public		void	AddDynamicAbility3( int nMinCount, int nMaxCount, List< string > arrayData  )
	{
		for (int i=0; i<arrayData.Count; ++i)
		{
			m_listDynamicAbility3.Add( System.Convert.ToInt32( arrayData[i]) );
		}
		m_nDynamicAbilityMin3 = nMinCount;
		m_nDynamicAbilityMax3 = nMaxCount;
	}
	//------------------------------------------------------------------------------------------
	public		void	AddDynamicAbility4( int nMinCount, int nMaxCount, List< string > arrayData  )
	{
		for (int i=0; i<arrayData.Count; ++i)
		{
			m_listDynamicAbility4.Add( System.Convert.ToInt32( arrayData[i]) );
		}
		m_nDynamicAbilityMin4 = nMinCount;
		m_nDynamicAbilityMax4 = nMaxCount;
	}

	//------------------------------------------------------------------------------------------
	public		List<int>		GetStaticAbility()
	{
		return m_listStaticAbility;
	}

	//----------------------------------------------------------------------------------------------------
	public	List<stDynamicAbilityInfo>	GetAllDynamicOption()
	{
		List<stDynamicAbilityInfo> arrayList = new List<stDynamicAbilityInfo>();
		// Uses only the first dynamic group, passes its full size as both bounds of the count roll
		// and skips the shuffle, so entries are taken in stored order, keyed 0, then sorted by
		// ability index.
		_CalcDynamicData( arrayList, m_listDynamicAbility1, m_listDynamicAbility1.Count, m_listDynamicAbility1.Count, 0,false);
		return arrayList;
	}

	//----------------------------------------------------------------------------------------------------
	public	List<stDynamicAbilityInfo>	GetDynamicAbility()
	{
		List<stDynamicAbilityInfo> arrayList = new List<stDynamicAbilityInfo>();

		// All groups add into one shared list, and each call re-sorts the whole list, including
		// entries from earlier groups.
		_CalcDynamicData(arrayList, m_listDynamicAbility1, m_nDynamicAbilityMin1, m_nDynamicAbilityMax1, 0);
		_CalcDynamicData(arrayList, m_listDynamicAbility2, m_nDynamicAbilityMin2, m_nDynamicAbilityMax2, 1);
		_CalcDynamicData(arrayList, m_listDynamicAbility3, m_nDynamicAbilityMin3, m_nDynamicAbilityMax3, 2);
		_CalcDynamicData(arrayList, m_listDynamicAbility4, m_nDynamicAbilityMin4, m_nDynamicAbilityMax4, 3);

		// Zero means no cap. Above the cap, the list is shuffled and its front is trimmed. For
		// example, 7 entries with a cap of 4 drop the first 3 after shuffling, which leaves a
		// random 4 in shuffled order rather than sorted order.
		if (MaxDynamicMaxCount != 0 && arrayList.Count > MaxDynamicMaxCount)
		{
			_Shuffle(arrayList);
			arrayList.RemoveRange(0, arrayList.Count - MaxDynamicMaxCount);
		}

		return arrayList;
	}

	//------------------------------------------------------------------------------------------
	public		int		GetListSkill( ref string  skill_1, ref string skill_2 )
	{
		// Shuffles a copy so LIST_SKILL keeps its stored order.
		List<string> listSkill = new List< string >();

		if( LIST_SKILL.Count == 0 )
		{
			skill_1 = string.Empty;
			skill_2 = string.Empty;

			return 0;
		}

		for (int i=0; i<LIST_SKILL.Count; ++i)
		{
			listSkill.Add( LIST_SKILL[i] );
		}

		_Shuffle( listSkill );

		int nCount = 1;
		skill_1 = listSkill[0];

		// With a single skill, skill_2 keeps the value the caller passed and 1 is returned. With
		// three skills, the first two shuffled entries are taken and 2 is returned.
		if( listSkill.Count > 1 )
		{
			skill_2 = listSkill[1];
			nCount = 2;
		}

		return nCount;
	}
	// Private Function
	private		void		_CalcDynamicData( List<stDynamicAbilityInfo> listDynamic , List<int> m_nDynamicAbility, int nMinCount, int nMaxCount, int nDynamicKey, bool bShuffle=true )
	{
		// Builds positions 0 to Count-1 so the shuffle reorders indices rather than the stored
		// group, which stays unchanged.
		List<int>  selectApplAbility = new List<int>();

		for (int j=0; j<m_nDynamicAbility.Count; ++j)
		{
			selectApplAbility.Add( j );
		}

		// 추가 옵션 셔플처리
		if( bShuffle )
			_Shuffle( selectApplAbility );

		//앞쪽에서 랜덤으로 뽑힌 숫자만큼 apply ability데이터를 추가한다.
		int nCount = s_Random.Next( nMinCount, nMaxCount );
		// The rolled count must not exceed the group's size, since the first nCount shuffled
		// positions are read.
		for( int i = 0; i < nCount; i++ )
		{
			stDynamicAbilityInfo data = new stDynamicAbilityInfo();
			data.nDynamicKey = nDynamicKey;
			data.nAbilityIndex = m_nDynamicAbility[ selectApplAbility[i] ];

			listDynamic.Add( data );
		}
		//옵션 정렬
		listDynamic.Sort( _SortCompare );
	}

	private		int			_SortCompare( stDynamicAbilityInfo data1, stDynamicAbilityInfo data2 )
	{
		// Orders ascending by nAbilityIndex. Equal indices compare as 0, and List.Sort does not
		// keep their prior order.
		int nCompare	= 1;

		int d1 	= data1.nAbilityIndex;
		int d2	= data2.nAbilityIndex;

		if( d1 > d2 )
			return nCompare;

		if( d1 < d2 )
			return -nCompare;

		return 0;
	}

	private		void		_Shuffle(List<int> arrayList)
	{
		// Fisher–Yates pass from the end: each step swaps slot i-1 with a slot drawn by
		// s_Random.Next(i), so lists of 0 or 1 element are left as they are.
		for (int i = arrayList.Count; i > 1; i--)
		{
			int a = s_Random.Next( i );

			int tmp = arrayList[a];
			arrayList[a] = arrayList[i - 1];
			arrayList[i - 1] = tmp;
		}
	}

	private		void		_Shuffle(List<string> arrayList)
	{
		for (int i = arrayList.Count; i > 1; i--)
		{
			int a = s_Random.Next( i );

			string tmp = arrayList[a];
			arrayList[a] = arrayList[i - 1];
			arrayList[i - 1] = tmp;
		}
	}

	private		void		_Shuffle(List<stDynamicAbilityInfo> arrayList)
	{
		// Same swap pass as the int overload, applied to rolled entries.
		for (int i = arrayList.Count; i > 1; i--)
		{
			int a = s_Random.Next( i );

			stDynamicAbilityInfo tmp = arrayList[a];
			arrayList[a] = arrayList[i - 1];
			arrayList[i - 1] = tmp;
		}
	}
}

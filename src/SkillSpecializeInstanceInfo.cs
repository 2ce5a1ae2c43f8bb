/*
 * Tracks which lines are selected in each tier of one specialization, with a fixed number of slots
 * per tier taken from the template. ToggleLine first checks the line's requirements through
 * ConditionManager. It then either clears an already selected line or fills the first free slot,
 * and _Sort keeps the filled slots packed at the front. A slot value of 0 means empty, and
 * GetTotalSelect counts the non-zero slots.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

[Serializable]
public class SkillSpecializeInstanceInfo : BaseData
{
	[SerializeField]
	private string m_specializeID;

	/// <summary>
	/// Excluded from serialization while m_specializeID is kept, so a deserialized object has no
	/// template until SetSpecializeTemplate runs again; ToggleLine reads it.
	/// </summary>
	[NonSerialized]
	private SkillSpecializeTemplate m_specializeTemplate;

	[SerializeField]
	private Dictionary<int, int[]> m_dicTierSelectLine = new Dictionary<int, int[]>();

	public void SetSpecializeTemplate( string specializeID, SkillSpecializeTemplate specializeTemplate )
	{
		m_specializeID = specializeID;
		m_specializeTemplate = specializeTemplate;
	}

	public string SPECIALIZE_ID { get { return m_specializeID; } }
	public SkillSpecializeTemplate SPECIALIZE_TEMPLATE { get { return m_specializeTemplate; } }
	public Dictionary<int, int[]> DIC_TIER_SELECT_LINE { get { return m_dicTierSelectLine; } }

	public void ToggleLine( int nTier, int nLine )
	{
		// Counted before any removal below; it only gates adding, so a full tier never blocks a
		// deselect.
		int nTotalSelect = GetTotalSelect( nTier );
		int nTierSelectCount = m_specializeTemplate.GetTierSelectCount( nTier );

		// 조건
		SkillSpecializeTemplate.stSpecializeData specializeData = m_specializeTemplate.GetSpecializeData( nTier, nLine );

		List<int> listRequire = specializeData.listRequire;
		for( int i = 0; i < listRequire.Count; ++i )
		{
			// Any failing requirement returns before the slot array is created or touched.
			if( !BaseManager<ConditionManager>.Instance.CheckCondition( listRequire[i], null, 0, null) )
			{
				return;
			}
		}

		int[] arrSelectLine = null;
		if ( false == m_dicTierSelectLine.ContainsKey( nTier ) )
		{
			arrSelectLine = new int[ nTierSelectCount ];
			m_dicTierSelectLine.Add( nTier, arrSelectLine );
		}
		else
			m_dicTierSelectLine.TryGetValue( nTier, out arrSelectLine);

		// 이미 존재하는 라인이면 토글한다.
		bool bAlreadySelect = false;
		for ( int i = 0; i < arrSelectLine.Length; ++i )
		{
			if ( arrSelectLine[ i ] == nLine )
			{
				arrSelectLine[ i ] = 0;
				bAlreadySelect = true;
				break;
			}
		}

		// 정렬
		_Sort( arrSelectLine );

		// 추가 가능한 경우 추가시킨다.
		if ( false == bAlreadySelect )
		{
			// Example with 2 slots: toggling 5 on [5,7] clears it to [0,7], and sorting gives
			// [7,0]; toggling 9 then sees a total of 1 < 2, so 9 fills the slot and gives [7,9].
			if ( nTierSelectCount > nTotalSelect )
				_SetData( arrSelectLine, nLine );
		}
	}

	private void _SetData( int[] arrSelectValue, int nLine )
	{
		if ( null == arrSelectValue )
			return;

		for ( int i = 0; i < arrSelectValue.Length; ++i )
		{
			if ( arrSelectValue[ i ] != 0 )
				continue;

			arrSelectValue[ i ] = nLine;
			break;
		}
	}

	private void _Sort( int[] arrSelectValue )
	{
		if ( null == arrSelectValue || arrSelectValue.Length < 2 )
			return;

		int[] arrDeletedData = new int[ arrSelectValue.Length ];

		for ( int i = 0; i < arrSelectValue.Length; ++i )
		{
			arrDeletedData[ i ] = arrSelectValue[ i ];
			arrSelectValue[ i ] = 0;
		}

		int nIndex = 0;
		for ( int i = 0; i < arrDeletedData.Length; ++i )
		{
			// 의미없는 선택데이터는 무시
			if ( arrDeletedData[ i ] == 0 )
				continue;

			arrSelectValue[ nIndex++ ] = arrDeletedData[ i ];
		}
	}

	public int GetTotalSelect( int nTier )
	{
		int[] arrSelectLine = null;
		m_dicTierSelectLine.TryGetValue( nTier, out arrSelectLine );

		int nTotalSelectCount = 0;
		if ( null != arrSelectLine )
		{
			foreach ( int nSelectNumber in arrSelectLine )
			{
				if ( nSelectNumber != 0 )
					++nTotalSelectCount;
			}
		}

		return nTotalSelectCount;
	}
}

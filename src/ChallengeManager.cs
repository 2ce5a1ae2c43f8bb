/*
 * Loads the challenge settings table at Init and answers per-mode queries from it. It reports
 * whether a tree index meets any entry condition, the mode's display name, and the first
 * condition's message. Entries are keyed by eChallengeMode names, so each JSON key must match an
 * enum name exactly. ConditionManager evaluates the conditions and builds the messages, using
 * condition ids stored as strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeManager : BaseManager<ChallengeManager> 
{
	Dictionary<string, stChallengeData> m_dicChallengeSetData = new Dictionary<string, stChallengeData>();

	public override void Init()
	{
		LoadDataFile( "CHALLENGE_INFO_TABLE", LoadChallengeInfoTable, eLoadDataPriority.NORMAL );
	}

	private void LoadChallengeInfoTable( SimpleJSON.JSONNode root )
	{
		// Clearing first makes a reload replace the previous table.
		m_dicChallengeSetData.Clear();

		SimpleJSON.JSONObject challengeObj = root as SimpleJSON.JSONObject;

		if( challengeObj == null )
		{
			return;
		}

		foreach( var challenge in challengeObj )
		{
			// Enum.Parse throws for a top-level key that is not an eChallengeSettingType name, and
			// only CHALLENGE_INFO_TABLE sections are read.
			eChallengeSettingType type = (eChallengeSettingType)Enum.Parse( typeof( eChallengeSettingType ), challenge.Key );

			switch( type )
			{
				case eChallengeSettingType.CHALLENGE_INFO_TABLE:
					{
						_Load_Challenge_Info_Table( challenge.Value );
						break;
					}
			}
		}
	}

	private void _Load_Challenge_Info_Table( SimpleJSON.JSONNode jsonNode )
	{
		stChallengeData challengeData = new stChallengeData();

		SimpleJSON.JSONObject obj = jsonNode as SimpleJSON.JSONObject;

		foreach( var childobj in obj )
		{
			if( childobj.Value == null )
				continue;

			challengeData.key									= childobj.Key;

			challengeData.enterLimitLevel				= JSONDataStruct.GetDataArrayString( childobj.Value, stChallengeData.eChallengeDataType.VALUE.ToString() ).ToArray();
			challengeData.contentName					= JSONDataStruct.GetDataString( childobj.Value, stChallengeData.eChallengeDataType.NAME.ToString() );

			// Dictionary.Add throws if the same mode key appears twice.
			m_dicChallengeSetData.Add( childobj.Key, challengeData );
		}
	}

	/// <summary>
	/// 챌린지 제한 확인
	/// </summary>
	public bool IsChallengeEnterLimit( eChallengeMode echallengemode, int treeIndex )
	{
		stChallengeData challdata;

		// An unknown mode counts as not meeting the limit.
		if( m_dicChallengeSetData.TryGetValue( echallengemode.ToString(), out challdata ) == false )
		{
			return false;
		}

		// Returns true as soon as any listed condition passes for treeIndex, so the conditions act
		// as alternatives. int.Parse throws if an entry is not a number.
		for( int i = 0; i < challdata.enterLimitLevel.Length; i++ )
		{
			if( BaseManager<ConditionManager>.Instance.CheckCondition(int.Parse( challdata.enterLimitLevel[i] ), null, treeIndex, null ) == true )
			{
				return true;
			}
		}

		return false;
	}
	
	public string GetChallengeModeName( eChallengeMode echallengemode )
	{
		stChallengeData data;

		if( m_dicChallengeSetData.TryGetValue( echallengemode.ToString(), out data ) == false )
		{
			return string.Empty;
		}

		return data.contentName;
	}

	public string GetEnterConditionMessage( eChallengeMode echallengemode )
	{
		stChallengeData data;

		if( m_dicChallengeSetData.TryGetValue( echallengemode.ToString(), out data ) == false )
		{
			return string.Empty;
		}

		// Only the first condition is described, and an empty VALUE list would make index 0 throw.
		return BaseManager<ConditionManager>.Instance.ConditionMessage( int.Parse( data.enterLimitLevel[0] ), 0 );
	}
}

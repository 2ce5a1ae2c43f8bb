/*
 * Builds a round-log request for one stage attempt. After SetHeaderData stores the player id,
 * SetBodyData uses the three static helpers to derive the game mode, mode detail and round
 * attribute from the stage template. It then adds the result code, start and end times, hero and
 * amount fields, and a modification time. Empty detail or attribute strings, and a zero level or
 * amount, are left out of the body.
 */
using UnityEngine;
using System;

public class SydeRex_Log_WriteRoundLog : SydeRexBase
{
    /// <summary>
    /// Sent as its decimal number through ToString("D"), so these explicit values, not the names,
    /// are what the log receives; for example, Success is sent as "21".
    /// </summary>
    public enum eResultTp{
        None = 0,
        Start = 10,
        Success = 21,
        Failed = 22,
        GiveUp = 23,
    }

	public SydeRex_Log_WriteRoundLog() 
        : base( true, false )
	{
        m_response = new KGResponse_Log_WriteBase();
    }

	/// <summary>
	/// STAGE_TYPE_NORMAL is logged as "Story". Stage types without a case, and a null template,
	/// give an empty mode.
	/// </summary>
	public static string GetGameMode( StageBaseTemplateData stageTemplateData )
	{
		string ret = string.Empty;

		if( stageTemplateData != null )
		{
			switch( stageTemplateData.STAGE_TYPE )
			{
				case eStageTemplateTypeData.STAGE_TYPE_NORMAL:				ret = "Story";				break;
				case eStageTemplateTypeData.STAGE_TYPE_ATTRIBUTE:			ret = "TrialDungeon";		break;
				case eStageTemplateTypeData.STAGE_TYPE_GOBLIN:				ret = "GoldGoblin";			break;
				case eStageTemplateTypeData.STAGE_TYPE_INFINITY:			ret = "MasterPrison";		break;
				case eStageTemplateTypeData.STAGE_TYPE_INFINITY_2:			ret = "RuneWarehouse";		break;
				case eStageTemplateTypeData.STAGE_TYPE_ARENA_PVP:			ret = "Arena";				break;
				case eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS:			ret = "Worldboss";			break;
				case eStageTemplateTypeData.STAGE_TYPE_EMERGENCE_RAID:		ret = "EmergenceRaid";		break;
			}
		}

		return ret;
	}

	/// <summary>
	/// The detail text depends on the stage type. Normal, world boss and both infinity types give
	/// "episode-stage"; for example, episode 3 stage 12 gives "3-12". Attribute stages name
	/// episodes 1 to 5, and emergence raids use the stage id alone. Arena, goblin and unlisted
	/// attribute episodes give empty.
	/// </summary>
	public static string GetGameModeDtl( StageBaseTemplateData stageTemplateData )
	{
		string ret = string.Empty;

		if( stageTemplateData != null )
		{
			switch( stageTemplateData.STAGE_TYPE )
			{
				case eStageTemplateTypeData.STAGE_TYPE_NORMAL:
				case eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS:
				case eStageTemplateTypeData.STAGE_TYPE_INFINITY:
				case eStageTemplateTypeData.STAGE_TYPE_INFINITY_2:
					ret = stageTemplateData.EPISODE_ID.ToString() + '-' + stageTemplateData.STAGE_ID.ToString();
					break;
				case eStageTemplateTypeData.STAGE_TYPE_ATTRIBUTE:
					switch( (int)stageTemplateData.EPISODE_ID )
					{
						case 1:	ret = "Fire";									break;
						case 2:	ret = "Water";									break;
						case 3:	ret = "Nature";									break;
						case 4:	ret = "MeleeAttack";							break;
						case 5:	ret = "RangedAttack";							break;
					}
					break;
				case eStageTemplateTypeData.STAGE_TYPE_EMERGENCE_RAID:
					ret = stageTemplateData.STAGE_ID.ToString();
					break;
			}
		}

		return ret;
	}

	/// <summary>
	/// Difficulty or floor text. Normal stages read GRADE_ID, while attribute, goblin and both
	/// infinity types read STAGE_ID; for example, attribute stage 5 gives "Penance". Emergence
	/// raids send the episode id. Arena, world boss and out-of-range ids give empty.
	/// </summary>
	public static string GetRoundAttr1( StageBaseTemplateData stageTemplateData )
	{
		string ret = string.Empty;

		if( stageTemplateData != null )
		{
			switch( stageTemplateData.STAGE_TYPE )
			{
				case eStageTemplateTypeData.STAGE_TYPE_NORMAL:
					switch( (int)stageTemplateData.GRADE_ID )
					{
						case 1:	ret = "Easy";										break;
						case 2:	ret = "Normal";										break;
						case 3:	ret = "Hard";										break;
					}
					break;
				case eStageTemplateTypeData.STAGE_TYPE_ATTRIBUTE:
					switch( (int)stageTemplateData.STAGE_ID )
					{
						case 1:	ret = "Easy";										break;
						case 2:	ret = "Normal";										break;
						case 3:	ret = "Hard";										break;
						case 4:	ret = "Hell";										break;
						case 5:	ret = "Penance";									break;
						case 6:	ret = "Transcendence";								break;
						case 7:	ret = "Limit";										break;
					}
					break;
				case eStageTemplateTypeData.STAGE_TYPE_GOBLIN:
					switch( (int)stageTemplateData.STAGE_ID )
					{
						case 1:	ret = "Easy";										break;
						case 2:	ret = "Normal";										break;
						case 3:	ret = "Hard";										break;
					}
					break;
				case eStageTemplateTypeData.STAGE_TYPE_INFINITY:
					switch( (int)stageTemplateData.STAGE_ID )
					{
						case 1:	ret = "PrisonOfficer";								break;
						case 2:	ret = "Prison1";									break;
						case 3:	ret = "Prison2";									break;
						case 4:	ret = "Prison3";									break;
					}
					break;
				case eStageTemplateTypeData.STAGE_TYPE_INFINITY_2:
					switch( (int)stageTemplateData.STAGE_ID )
					{
						case 1:	ret = "WarehouseKeeper";							break;
						case 2:	ret = "Warehouse1";									break;
						case 3:	ret = "Warehouse2";									break;
						case 4:	ret = "Warehouse3";									break;
					}
					break;
				case eStageTemplateTypeData.STAGE_TYPE_EMERGENCE_RAID:
					ret = stageTemplateData.EPISODE_ID.ToString();
					break;
			}
		}

		return ret;
	}

	protected override string GetAPIName()
	{
		return "log/writeRoundLog";
	}
	
	public KGResponse_Log_WriteBase GetResponse()
	{
		return m_response as KGResponse_Log_WriteBase;
	}

	public bool SetHeaderData( string playerId )
	{
		if( string.IsNullOrEmpty( playerId ) == true )
			return false;

		PlayerId = playerId;
		return true;
	}

	/// <summary>
	/// Only a null template is refused, and every other argument is accepted as given. gameMode is
	/// added even when empty, while gameModeDtl and roundAttr1 are skipped when empty.
	/// </summary>
	public bool SetBodyData( StageBaseTemplateData stageTemplateData, eResultTp resultTp, long startTime, long endTime, int heroTreeIndex, int heroLv, long resultAmt )
	{
		if( stageTemplateData == null )
			return false;

        AddBody( "gameMode"		, GetGameMode( stageTemplateData ) );

        string gameModeDtl = GetGameModeDtl( stageTemplateData );
        if( string.IsNullOrEmpty( gameModeDtl ) == false )
            AddBody( "gameModeDtl"	, gameModeDtl );

        string roundAttr1 = GetRoundAttr1( stageTemplateData );
        if( string.IsNullOrEmpty( roundAttr1 ) == false )
            AddBody( "roundAttr1"	, roundAttr1 );

        AddBody( "resultTp"		, resultTp.ToString( "D" ) );
		// startTime and endTime are tick counts passed through ConvertTicksToEpoch. An endTime of
		// 0 is sent as 0 without conversion.
		AddBody( "startTime"	, KakaoGameProcessor.ConvertTicksToEpoch( startTime ) );
        AddBody( "endTime"		, ( 0 == endTime ? 0 : KakaoGameProcessor.ConvertTicksToEpoch( endTime ) ) );
        // Only tree indices 1, 101 and 201 map to a character id. Any other index adds no
        // character1Id field.
        switch( heroTreeIndex )
        {
            case 1:
                AddBody( "character1Id"	, "Kei" );
                break;
            case 101:
                AddBody( "character1Id"	, "Irene" );
                break;
            case 201:
                AddBody( "character1Id"	, "Leah" );
                break;
        }
        if( 0 != heroLv ) AddBody( "character1Lv"	, (long)heroLv );
        if( 0 != resultAmt ) AddBody( "resultAmt", resultAmt );
        AddBody( "modTime"		, KakaoGameProcessor.ConvertDateToEpoch( DateTime.Now ) );

        return true;
	}
}

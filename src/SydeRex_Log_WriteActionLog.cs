/*
 * Builds an action-log request for the player. SetHeaderData stores the player id, one SetBodyData
 * overload writes the category and action, and SetBody_AdditionalValue then appends optional
 * label, value and attribute fields plus a modification time. SetBodyData succeeds only while the
 * body is still empty, so it must come first and a request carries a single category and action.
 * The static helpers turn mission types and item templates into the action number and strings
 * those calls take.
 */
using UnityEngine;
using System;
using System.Text;


public class SydeRex_Log_WriteActionLog : SydeRexBase
{
	#region Enum
	/// <summary>
	/// Member names, not numbers, are written into the body through ToString, so renaming a member
	/// here or in the action enums below changes the logged text.
	/// </summary>
	public enum eCategory
	{
		None = 0,
		Hero,
		Master,
		Challenge,
		Friend,
		Guild,
	}

	public enum eHeroAction
	{
		None = 0,
		Reinforce,
		Levelup,
		Rankup,
		OptionChange,
		OptionValueChange,
		SkillInitialize,
		ReinforceGradeProtectTicket,
	}

	public enum eMasterAction
	{
		None = 0,
		Summon,
		PartRankup,
		Rankup,
		Awakening,
		RuneRankup,
		RuneCompound,
	}

	public enum eChallengeAction
	{
		None = 0,
		DailyMission,
		WeeklyMission,
		Quest,
		Achievement,
		EventMission,
	}

	public enum eFriendAction
	{
		None = 0,
		Request,
		Accept,
		FriendshipPoint,
	}

	public enum eGuildAction
	{
		None = 0,
		Found,
		Breakup,
		Join,
		OptOut,
		Attend,
	}
	#endregion Enum
	
	
	#region Methods
	/// <summary>
	/// GetResponse casts m_response back to KGResponse_Log_WriteBase with "as", so a response of
	/// another type here would make it return null.
	/// </summary>
	public SydeRex_Log_WriteActionLog()
		: base( true, false )
	{
		m_response = new KGResponse_Log_WriteBase();
	}

	private static byte[] ConvertUnicodeToUTF8( string unicodeString )
	{
		if( string.IsNullOrEmpty( unicodeString ) == true )
			return null;
		
		byte[] bytes = Encoding.Unicode.GetBytes( unicodeString );
		try {
			return Encoding.Convert( Encoding.Default, Encoding.UTF8, bytes );
		} catch( Exception ) {
			return null;
		}
	}

	/// <summary>
	/// Returns the eChallengeAction number for a mission type. The four history types all map to
	/// Achievement, and event and guide both map to EventMission. Any other type gives None (0),
	/// which SetBodyData(eChallengeAction) rejects once the number is cast back.
	/// </summary>
	public static int GetChallengeAction( eMissionInfoType type )
	{
		switch( type )
		{
			case eMissionInfoType.E_MISSION_INFO_TYPE_DAILY:		return (int)eChallengeAction.DailyMission;
			case eMissionInfoType.E_MISSION_INFO_TYPE_WEEK:			return (int)eChallengeAction.WeeklyMission;
			case eMissionInfoType.E_MISSION_INFO_TYPE_MAIN_QUEST:	return (int)eChallengeAction.Quest;
			case eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_COLLECTION:
			case eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_COMBAT:
			case eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_CORPS:
			case eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_SOCIAL:
				return (int)eChallengeAction.Achievement;
			case eMissionInfoType.E_MISSION_INFO_TYPE_EVENT:
			case eMissionInfoType.E_MISSION_INFO_TYPE_GUIDE:
				return (int)eChallengeAction.EventMission;
		}

		return (int)eChallengeAction.None;
	}
	
	/// <summary>
	/// Groups equipment into a broad label: body, head and boots all give "Armor", and neck and
	/// ring share one accessory label. A null template or any other subtype gives an empty string,
	/// which SetBody_AdditionalValue then leaves out.
	/// </summary>
	public static string GetHeroActionLabel( BaseItemTemplate itemTemplate )
	{
		string ret = string.Empty;

		if( itemTemplate != null )
		{
			switch( itemTemplate.ItemSubType )
			{
				case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:										ret = "Weapon";			break;
				case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:
				case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:
				case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:										ret = "Armor";			break;
				case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK:
				case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING:										ret = "Accesory";		break;
				case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE:								ret = "HavanaStone";	break;
			}
		}

		return ret;
	}

	/// <summary>
	/// Names the single equipment slot, alongside the grouped label. Weapon and stone subtypes have
	/// no slot name and give an empty string, so their actionAttr1 field is omitted.
	/// </summary>
	public static string GetHeroActionAttr1( BaseItemTemplate itemTemplate )
	{
		string ret = string.Empty;

		if( itemTemplate != null )
		{
			switch( itemTemplate.ItemSubType )
			{
				case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:										ret = "Helmet";			break;
				case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:										ret = "Mail";			break;
				case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:										ret = "Boots";			break;
				case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING:										ret = "Ring";			break;
				case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK:										ret = "Necklace";		break;
			}
		}

		return ret;
	}

	protected override string GetAPIName()
	{
		return "log/writeActionLog";
	}
	
	public KGResponse_Log_WriteBase GetResponse()
	{
		return m_response as KGResponse_Log_WriteBase;
	}

	/// <summary>
	/// A null or empty id is refused and leaves PlayerId as it was.
	/// </summary>
	public bool SetHeaderData( string playerId )
	{
		if( string.IsNullOrEmpty( playerId ) == true )
			return false;

		PlayerId = playerId;
		return true;
	}

	/// <summary>
	/// Both checks run before any AddBody, so a rejected call writes nothing. A second call, or one
	/// made after SetBody_AdditionalValue, fails because the body is no longer empty; the other
	/// overloads follow the same rule.
	/// </summary>
	public bool SetBodyData( eHeroAction action )
	{
		if( eHeroAction.None == action )		return false;
		if( 0 != m_bodyDic.Count )				return false;

		AddBody( "category"		, eCategory.Hero.ToString() );
		AddBody( "action"		, action.ToString() );
		return true;
	}

	public bool SetBodyData( eMasterAction action )
	{
		if( eMasterAction.None == action )		return false;
		if( 0 != m_bodyDic.Count )				return false;

		AddBody( "category"		, eCategory.Master.ToString() );
		AddBody( "action"		, action.ToString() );
		return true;
	}

	public bool SetBodyData( eChallengeAction action )
	{
		if( eChallengeAction.None == action )	return false;
		if( 0 != m_bodyDic.Count )				return false;

		AddBody( "category"		, eCategory.Challenge.ToString() );
		AddBody( "action"		, action.ToString() );
		return true;
	}

	public bool SetBodyData( eFriendAction action )
	{
		if( eFriendAction.None == action )		return false;
		if( 0 != m_bodyDic.Count )				return false;

		AddBody( "category"		, eCategory.Friend.ToString() );
		AddBody( "action"		, action.ToString() );
		return true;
	}

	public bool SetBodyData( eGuildAction action )
	{
		if( eGuildAction.None == action )		return false;
		if( 0 != m_bodyDic.Count )				return false;

		AddBody( "category"		, eCategory.Guild.ToString() );
		AddBody( "action"		, action.ToString() );
		return true;
	}

	/// <summary>
	/// Each text field is added only when non-empty, so null or "" leaves that key out. modTime is
	/// added on every call from the current local time, earlier SetBodyData entries are kept, and
	/// the result is always true.
	/// </summary>
	public bool SetBody_AdditionalValue( string label, string valueStr, string actionAttr1, string actionAttr2, string actionAttr3 )
	{
		if( string.IsNullOrEmpty( label ) == false )		AddBody( "label"		, label );
		if( string.IsNullOrEmpty( valueStr ) == false )		AddBody( "valueStr"		, valueStr );
		if( string.IsNullOrEmpty( actionAttr1 ) == false )	AddBody( "actionAttr1"	, actionAttr1 );
		if( string.IsNullOrEmpty( actionAttr2 ) == false )	AddBody( "actionAttr2"	, actionAttr2 );
		if( string.IsNullOrEmpty( actionAttr3 ) == false )	AddBody( "actionAttr3"	, actionAttr3 );
		AddBody( "modTime"		, KakaoGameProcessor.ConvertDateToEpoch( DateTime.Now ) );

		return true;
	}
	#endregion Methods
}

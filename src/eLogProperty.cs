/// <summary>
/// Public fields of a log line.
/// </summary>
public enum eLogProperty
{
	Grade = 0 ,    //아이템 등급
	PlayerLV ,          //레벨
	Label ,             //이벤트 분류
	ValueStr ,          //String (February) , 
	ValueNo ,           //Int
	Memo ,              //String
    SubReason,          //subReason
}

/// <summary>
/// Internal log fields; Category takes values from eLogCategory and CurrencyType from
/// eLogValue_CurrencyType.
/// </summary>
enum eLogProperty_Private
{
	Category = 0 ,	//Action, Network, Stage, Resource
    Action ,        //Click / Move ...
	StageType ,
	StageResultType ,
	/// <summary>
	/// Times use year-month-day hour:minute:second with fractions.
	/// </summary>
	StartTime ,                 //YYYY-MM-DD HH:MM:SS.mmmm , StartTime ,         
	EndTime ,                   //EndTime ,
	CurrencyType ,              //재화타입   //eLogValue_CurrencyType (Gold = 0, ) 
	Reason ,                    //만들어질 재화의 사유, (구매, 획득)
	DeltaAmount ,               //변화 양
	ResultAmount ,              //변화 후 총량
	ModificationType ,          //더하기 , 빼기, 현행화?
	ModificationTime ,          //맵에 들어간 시간 ,  StageEndTime ,      
	ItemID ,                    //아이디 , ItemID , 
	Quantity ,                  //획득, 소모 갯수 , Quantity,
	Cost ,                      //소모 비용 , Cost , 
}

/// <summary>
/// Action values written into the Action field.
/// </summary>
public enum eLogValue_ActionType
{
	Click = 0 ,
	MoveLobby ,
}

/// <summary>
/// Currency values for the CurrencyType field; gold is the only one so far.
/// </summary>
public enum eLogValue_CurrencyType
{
	Gold = 0 ,
}

/// <summary>
/// How an amount changed: add, subtract, or set to a total.
/// </summary>
public enum eLogValue_AmountModificationType
{
	Add = 0 ,
	Subtract ,
	Set ,
}

/// <summary>
/// Reason values for an item change in the log.
/// </summary>
public enum eLogValue_ItemModifyReason
{
	DailyInit = 0 ,
	StageReward ,
	MissionReward ,
	Buy ,
	Sell ,
}

/// <summary>
/// Where a log is sent; flags may be combined, so 3 means both game server and publisher.
/// </summary>
[System.FlagsAttribute]
public enum eLogSendFlag
{
	NONE =0 ,
	GAME_SERVER = 0x01,
	PUBLISHER = 0x02 ,
}

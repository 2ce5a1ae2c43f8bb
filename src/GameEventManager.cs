/*
 * Loads event templates from JSON into a static table keyed by index, keeps one player's progress
 * records for those events, and decides which template applies for a given time.
 * GameEventManager.Init loads the EVENT_TEMPLATE file and fills the static table through
 * GameEventTemplate.LoadTemplateData. After that, GetTemplate, GetTemplateList and CheckEvent all
 * read that shared table. GameEventInstanceManager groups GameEventInstance records by the event
 * type of each record's template. Its CheckApply methods ask GameEventManager.CheckEvent which
 * template matches a time, create the instance if it is missing, then stamp DO_TIME. Most instance
 * setters mark the record as modified, which raises FreshData.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;
using LitJson;
using System.Diagnostics.Contracts;
using System.Diagnostics;
using Debug = UnityEngine.Debug;       

#region TemplateBase

/// <summary>
///  게임 이벤트를 위한 JSON 템플릿입니다.
/// </summary>
public class GameEventTemplate
{
   /// <summary>
   /// Key of this template in the static table. It comes from the JSON entry's integer key, not
   /// from a field inside the entry.
   /// </summary>
   public int m_index;
   public GameEventType m_eventType;
   /// <summary>
   /// For online events, START_TIME and END_TIME are compared with minutes of online time. For time
   /// events they are compared with the hour of day, so START_TIME 12 and END_TIME 15 cover 12:00
   /// to 14:59.
   /// </summary>
   public long m_startTime;
   public long m_endTime;
   public string m_postTemplateKey;
   public bool m_autoGiveReward;
   /// <summary>
   /// Index of the template that follows this one, with 0 meaning none. CheckApplyOnlineEvent reads
   /// its start time to work out the time left until it starts.
   /// </summary>
   public int m_nextTemplate;
   /// <summary>
   /// Cap on joins per instance. CheckJoinEvent treats 0 as no cap, while EventConditionCheck
   /// treats 0 as a failed count condition.
   /// </summary>
   public int m_maxJoinCount;
   /// <summary>
   /// Number of calendar days after DO_TIME before CheckInitGameEventInstants resets an instance; 0
   /// means the cycle never resets it.
   /// </summary>
   public int m_initCycle;
   public DateTime m_eventStartDate;
   public DateTime m_eventEndDate;
   public int m_benefitTemplateID;
   // manager와 일치해줘야합니다.

   const string templateFileName = "EVENT_TEMPLATE";
   const string SettingName = "EVENT_SETTING";
   /// <summary>
   /// Shared by all templates and filled only by LoadTemplateData. A later load adds new indexes
   /// but never replaces an index that is already present.
   /// </summary>
   private static Dictionary<int, GameEventTemplate>      m_dicTemplate = new Dictionary<int, GameEventTemplate>();
// 이벤트에 대한 SettingData //
   public static stEventSettingData SettingData = new stEventSettingData();


   private static DataFileLoaderFunc dataLoader = null;

   /// <summary>
   /// Starts with the widest date window, DateTime.MinValue to DateTime.MaxValue, so a template
   /// whose JSON lacks START_DATE or END_DATE stays open on that side. CheckInitGameEventInstants
   /// reads an end of exactly MaxValue as no end date.
   /// </summary>
   public GameEventTemplate(int index)
   {
       m_postTemplateKey    = string.Empty;
       m_eventStartDate     = new DateTime( DateTime.MinValue.Ticks );
       m_eventEndDate       = new DateTime( DateTime.MaxValue.Ticks );
       
	   m_index              = index;
   }

   /// <summary>
   /// A null node leaves every field at its constructor default.
   /// </summary>
   private void _ParseEventTemplate( SimpleJSON.JSONNode node )
   {
        if (node == null)
            return;

	    m_eventType          = (GameEventType) JSONDataStruct.GetDataInt(node, "EVENT_TYPE");
	    m_startTime          = JSONDataStruct.GetDataLong(node, "START_TIME");
	    m_endTime            = JSONDataStruct.GetDataLong(node, "END_TIME");
	    m_postTemplateKey    = JSONDataStruct.GetDataString(node, "POST_REWARD_KEY");
	    m_autoGiveReward     = JSONDataStruct.GetDataBool(node, "AUTO_REWARD");
	    m_nextTemplate       = JSONDataStruct.GetDataInt(node, "NEXT_EVENT");
	    m_maxJoinCount       = JSONDataStruct.GetDataInt(node, "MAX_COUNT");
	    m_initCycle          = JSONDataStruct.GetDataInt(node, "INIT_CYCLE");
	    m_benefitTemplateID  = JSONDataStruct.GetDataInt(node, "BENEFIT_EVENT_ID");

	    // A missing or empty date keeps the default. DateTime.Parse uses the current culture and
	    // throws FormatException on text it cannot read, which ends the whole template load.
	    string startDate     = JSONDataStruct.GetDataString(node, "START_DATE");
	    if( !string.IsNullOrEmpty(startDate) )
	    {
	        m_eventStartDate = DateTime.Parse( startDate );
	    }

	    string endDate       = JSONDataStruct.GetDataString(node, "END_DATE");
	    if( !string.IsNullOrEmpty(endDate) )
	    {
	        m_eventEndDate   = DateTime.Parse( endDate );
	    }
   }

    /// <summary>
    /// Returns null both when the table is missing and when the index is unknown.
    /// </summary>
    public static GameEventTemplate GetTemplate(int index)
    {
        if (m_dicTemplate == null)
            return null;

        GameEventTemplate returnTemplate = null;
        if (m_dicTemplate.TryGetValue(index, out returnTemplate) == false)
            return null;

        return returnTemplate;
    }

    //해당 테이블을 체크해서 시간이 제일 빠른 것으로 리턴.
    public static GameEventTemplate GetFirstEventTemplate(GameEventType type)
    {
        // Collects the templates of the type, then returns the first one, in dictionary
        // enumeration order, whose m_startTime is exactly 0. If every template of the type starts
        // later, the result is null.
        List<GameEventTemplate> list = new List<GameEventTemplate>();
        foreach (var item in m_dicTemplate)
        {
            if (item.Value == null)
                continue;

            if (item.Value.m_eventType != type)
                continue;

            list.Add(item.Value);
        }

        foreach (var item in list)
        {
            if (item.m_startTime != 0)
                continue;

            return item;
        }

        return null;
    }

    /// <summary>
    /// Never returns null. The list is empty when no template has the type, and it is a fresh list,
    /// so callers can change it without touching the table.
    /// </summary>
    public static List<GameEventTemplate> GetTemplateList(GameEventType type)
    {
        List<GameEventTemplate> returnList = new List<GameEventTemplate>();
        foreach (var item in m_dicTemplate)
        {
            if (item.Value == null)
                continue;

            if (item.Value.m_eventType != type)
                continue;

            returnList.Add(item.Value);
        }

        return returnList;
    }

    /// <summary>
    /// Queues the EVENT_TEMPLATE file with ManagerManager at NORMAL priority and passes
    /// LoadTemplateData as the callback that receives the loaded data.
    /// </summary>
    public static void LoadTemplateData()
	{
		ManagerManager.LoadDataFile( eLoadDataPriority.NORMAL, templateFileName, LoadTemplateData );
    }

	/// <summary>
	/// Expects a root object with two kinds of key. EVENT_SETTING holds an array whose first
	/// element fills SettingData. EVENT_TEMPLATE holds an object that maps integer strings to
	/// template entries.
	/// </summary>
	public static void LoadTemplateData(SimpleJSON.JSONNode jsonNode )
	{
        if (jsonNode == null)
            return;

		if( null == m_dicTemplate )
		{
			m_dicTemplate = new Dictionary<int, GameEventTemplate>();
		}

		JSONObject rootObject = jsonNode as JSONObject;
		if( rootObject == null )
			return;
		
		var dictEnum = rootObject.GetEnumerator();

		while( dictEnum.MoveNext() )
		{
			var kv = dictEnum.Current;
			
			if( kv.Key.Equals( SettingName ))
			{
				JSONArray nodeArray = kv.Value as JSONArray;
				if( null == nodeArray )
					continue;
				
				if( nodeArray.Count == 0 )
					continue;
				
				// Only the first element of the settings array is read; any further elements are
				// ignored.
				JSONNode node = nodeArray[0];
				
				if( null == node )
					continue;
				
				SettingData.HAPPYTIME_REWARD_TOOLTIP     = JSONDataStruct.GetDataString( node, "HAPPYTIME_REWARD_TOOLTIP"     );
				SettingData.HAPPY_TIME_REWARD_TIME_1     = JSONDataStruct.GetDataString( node, "HAPPY_TIME_REWARD_TIME_1"     );
				SettingData.HAPPY_TIME_REWARD_TIME_2     = JSONDataStruct.GetDataString( node, "HAPPY_TIME_REWARD_TIME_2"     );
				SettingData.ONLINE_REWARD_TOOLTIP        = JSONDataStruct.GetDataString( node, "ONLINE_REWARD_TOOLTIP"        );
				SettingData.STRING_ONLINE_REWARD_TIME_TOOLTIP = JSONDataStruct.GetDataString( node, "ONLINE_REWARD_TIME_TOOLTIP" );
			}
			else
			{
                // Every key other than EVENT_SETTING leads here, and the EVENT_TEMPLATE object is
                // fetched from the root whatever the current key is. The template object is
                // therefore walked once per such key, and the ContainsKey check below makes the
                // repeated walks add nothing.
                JSONObject rootData = JSONDataStruct.GetDataObject<JSONObject>(rootObject, templateFileName);
				var dictEnumTemplate = rootData.GetEnumerator();

				while( dictEnumTemplate.MoveNext() )
				{
					var kvTemplate = dictEnumTemplate.Current;

					if( kvTemplate.Value == null )
						continue;

					// int.Parse throws on a key that is not a plain integer.
					int idx = int.Parse(kvTemplate.Key);
					GameEventTemplate data = new GameEventTemplate(idx);
					data._ParseEventTemplate( kvTemplate.Value );

					// Entries without a usable type are dropped, so GetTemplate returns null for
					// their index.
					if( data.m_eventType == GameEventType.EVENT_TYPE_NONE )
						continue;

                    // The first definition of an index wins, within one file and across repeated
                    // loads.
                    if (m_dicTemplate.ContainsKey(idx))
                        continue;

					m_dicTemplate[idx] = data;
				}
			}
		}
	}
};
#endregion TemplateBase
#region Instance
/// <summary>
/// Progress of one player on one event template. SerializeField members are saved state, while
/// NonSerialized members hold runtime values that start at 0 after deserialization.
/// </summary>
[Serializable]
public class GameEventInstance : BaseData
{
    [SerializeField]
    int         m_eventID;
    [SerializeField]
    bool        m_getReward          = false;
    [SerializeField]
    long        m_doTime             = 0;
    [SerializeField]
    int         m_currentJoinTime    = 0;
    [SerializeField]
    long        m_eventApplyDuration = 0;
    [SerializeField]
    long        m_getRewardCount     = 0;

    [NonSerialized]
    long        m_nextEventRestTime  = 0;
    /// <summary>
    /// A non-zero m_eventStartTime marks the step-by-step event that is currently running, and
    /// _GetCurrentAccumulateOnlineEvent looks for it. EventEndProcess sets it back to 0.
    /// </summary>
    [NonSerialized]
    public long m_eventStartTime     = 0;
    [NonSerialized]
    public long m_eventEndTime       = 0;

    [NonSerialized]
    private     bool    m_bModifier = false;

    //생성자
    public GameEventInstance() {}
    /// <summary>
    /// Goes through the GAME_EVENT_ID setter, so the new record is marked as modified.
    /// </summary>
    public GameEventInstance( int templateID)
    {
        GAME_EVENT_ID = templateID;
    }

    /// <summary>
    /// Clears progress for a new cycle but keeps GAME_EVENT_ID and UUID. Each setter that changes a
    /// value marks the record as modified.
    /// </summary>
    public void InitGameEventInstance()
    {
        GET_REWARD            = false;
        DO_TIME               = 0;
        NEXT_EVENT_REST_TIME  = 0;
        CURRNET_JOIN_TIME     = 0;
        EVENT_APPLY_DURATION  = 0;
        GET_REWARD_COUNT      = 0;   
        m_eventStartTime      = 0;
        m_eventEndTime        = 0;
    }

	public bool GetModifier()            => m_bModifier;
	/// <summary>
	/// Only true is passed on to FreshData. Passing false clears the local flag but leaves
	/// FreshData as it was.
	/// </summary>
	public void SetModifier( bool bModifier )    
	{
		m_bModifier = bModifier;

		if( bModifier )
		{
			FreshData = true;
		}
	}

	public int   GAME_EVENT_ID
	{
		get { return m_eventID; }
		// The ID can be set only once. Any write while it is non-zero is ignored, so Parse cannot
		// change the ID of an instance that already has one.
		set
		{
			if( m_eventID == 0 )
			{
				m_eventID = value;
				SetModifier( true );
			}
		}
	}
	
	public bool GET_REWARD
	{
		get
		{
			return m_getReward;
		}
		set
		{
            if( m_getReward != value )
            {
			    m_getReward = value;
                SetModifier( true );
            }
		}
	}
	
	public long DO_TIME
	{
		get
		{
			return m_doTime;
		}
		set
		{
			if( m_doTime != value )
			{
                m_doTime = value;
                SetModifier( true );
            }
		}
	}
	
	public long NEXT_EVENT_REST_TIME
	{
		get
		{
			return m_nextEventRestTime;
		}
		// Unlike the other setters, this one sets m_bModifier directly and leaves FreshData
		// unchanged.
		set
		{
			if( m_nextEventRestTime != value )
			{
				m_nextEventRestTime = value;
				m_bModifier = true;
			}
		}
	}
	
	/// <summary>
	/// Holds the join count. It is saved under CURRENT_JOIN_COUNT and compared with the template's
	/// m_maxJoinCount.
	/// </summary>
	public int CURRNET_JOIN_TIME
	{
		get
		{
			return m_currentJoinTime;
		}
		set
		{
            if( m_currentJoinTime != value )
            {
			    m_currentJoinTime = value;
                SetModifier( true );
            }
		}
	}
	
	/// <summary>
	/// Ticks of online time gathered toward a step-by-step event by CheckAccumulateOnlineEvent.
	/// </summary>
	public long EVENT_APPLY_DURATION
	{
		get
		{
			return m_eventApplyDuration;
		}
		set
		{
            if( m_eventApplyDuration != value )
            {
                m_eventApplyDuration = value;
                SetModifier( true );
            }
		}
	}

    public long GET_REWARD_COUNT
    {
        get { return m_getRewardCount; }
        set
        {
			if( m_getRewardCount != value )
			{
                m_getRewardCount = value;
                SetModifier( true );
            }
		}
    }


    /// <summary>
    /// Builds the dictionary, takes its text, then disposes the dictionary before returning the
    /// text.
    /// </summary>
    public override string ToString()
    {
		JSONObject Dic = ToDictionary();
        string retString = Dic.ToString();
        Dic.Dispose();

        return retString;
    }

    public override JSONObject ToDictionary()
    {
		JSONObject returnData            = JSONDataStruct.MakeDictionary();
		returnData["UUID"]               = UUID;
		returnData["EVENT_ID"]           = GAME_EVENT_ID;
		returnData["GET_REWARD"]         = GET_REWARD;
		returnData["DO_TIME"]            = DO_TIME;
		returnData["NEXT_EVENT_REST_TIME"] = NEXT_EVENT_REST_TIME;
		returnData["CURRENT_JOIN_COUNT"]   = CURRNET_JOIN_TIME;
		returnData["APPLY_DURATION"]     = EVENT_APPLY_DURATION;
		returnData["GET_REWARD_COUNT"]     = GET_REWARD_COUNT;
		return returnData;
    }

    /// <summary>
    /// Assigns through the setters, so only values that differ from the current ones mark the
    /// record as modified. A missing APPLY_DURATION key resets the duration to 0.
    /// </summary>
    public override bool Parse(JSONObject dicData)
    {
        if (dicData == null)
            return false;

		UUID                  = JSONDataStruct.GetDataString(dicData, "UUID");
		GAME_EVENT_ID         = JSONDataStruct.GetDataInt(dicData, "EVENT_ID");
		GET_REWARD            = JSONDataStruct.GetDataBool(dicData, "GET_REWARD");
		DO_TIME               = JSONDataStruct.GetDataLong(dicData, "DO_TIME");
		NEXT_EVENT_REST_TIME  = JSONDataStruct.GetDataLong(dicData, "NEXT_EVENT_REST_TIME");
		CURRNET_JOIN_TIME     = JSONDataStruct.GetDataInt(dicData, "CURRENT_JOIN_COUNT");

        if (dicData.ContainsKey("APPLY_DURATION"))
            EVENT_APPLY_DURATION = JSONDataStruct.GetDataLong(dicData, "APPLY_DURATION");
        else
            EVENT_APPLY_DURATION = 0;


        GET_REWARD_COUNT = JSONDataStruct.GetDataLong(dicData, "GET_REWARD_COUNT");

        return true;
    }

    /// <summary>
    /// True when the event is completed (DO_TIME is set) but its reward has not yet been taken.
    /// </summary>
    public bool CheckGiveReward()
    {
        if (m_doTime == 0)
            return false;

        //이벤트 보상을 획득하지 않은 경우~
        if (m_getReward == false)
            return true; 

        return false;
    }

    /// <summary>
    /// Allows a join when the template exists and either has no cap or the join count is still
    /// below the cap. For example, a cap of 3 with 3 joins refuses.
    /// </summary>
    public bool CheckJoinEvent()
    {
        
        GameEventTemplate eventTemplate = GameEventTemplate.GetTemplate(GAME_EVENT_ID);

        if (eventTemplate == null)
            return false;

        if (eventTemplate.m_maxJoinCount != 0 && eventTemplate.m_maxJoinCount <= CURRNET_JOIN_TIME)
            return false;

        return true;
    }

    /// <summary>
    /// Increments the join count only when CheckJoinEvent allows it, and returns whether it did.
    /// </summary>
    public bool AddJoinEvent()
    {
        if (CheckJoinEvent() == false)
            return false;

        CURRNET_JOIN_TIME++;
        return true;
    }

    /// <summary>
    /// Ends the running step by recording the end ticks and clearing m_eventStartTime, which stops
    /// _GetCurrentAccumulateOnlineEvent from treating it as current. Passing true also marks the
    /// reward as taken; false leaves GET_REWARD as it was.
    /// </summary>
    public void EventEndProcess(bool bCheckReward = false)
    {
        m_eventEndTime = DateTime.Now.Ticks;
        m_eventStartTime = 0;
        //bCheckReward면 보너스 있어서 보상 받은 것으로 처리
        if( bCheckReward )
        {
            GET_REWARD = bCheckReward;
        }
    }
};
#endregion
#region InstanceManager

/// <summary>
/// Holds one player's event instances, grouped by the event type of each instance's template.
/// </summary>
[Serializable]
public class GameEventInstanceManager : BaseInstanceManager
{
    [SerializeField]
    Dictionary<GameEventType, List<GameEventInstance>> m_dicGameEvent = new Dictionary<GameEventType, List<GameEventInstance>>();
    /// <summary>
    /// Tick time of the previous accumulate check. While it is 0, CheckAccumulateOnlineEvent adds
    /// no duration.
    /// </summary>
    public long m_lastCheckTime = 0;

    public GameEventInstanceManager() { }

    public override eInstanceManagerType MANAGER_TYPE => eInstanceManagerType.GAME_EVENT;

    public Dictionary<GameEventType, List<GameEventInstance>> GAME_EVENT_DIC => m_dicGameEvent;
    
    /// <summary>
    /// Copies the saved fields onto the stored instance with the same ID, or stores the given
    /// object itself when no such instance exists. m_eventStartTime and m_eventEndTime are not
    /// copied.
    /// </summary>
    public void UpdateGameEvent( GameEventInstance instance )
    {
        if( null == instance )
            return;

        var dataInst = GetGameEvent( instance.GAME_EVENT_ID );

        if( null == dataInst )
        {
            AddGameEvent( instance );
            return;
        }

        
		dataInst.DO_TIME               = instance.DO_TIME;
		dataInst.GET_REWARD            = instance.GET_REWARD;
		dataInst.NEXT_EVENT_REST_TIME  = instance.NEXT_EVENT_REST_TIME;
		dataInst.EVENT_APPLY_DURATION  = instance.EVENT_APPLY_DURATION;
		dataInst.CURRNET_JOIN_TIME     = instance.CURRNET_JOIN_TIME;
		dataInst.GET_REWARD_COUNT      = instance.GET_REWARD_COUNT;
    }

    // 누적 접속 보상 이벤트 사용자 액션
    public void SpecialActionAccumulateEvent()
    {
        // Walks the steps in ascending ID order, skips rewarded ones and acts only on the first
        // unrewarded step. If that step is completed (DO_TIME set), nothing changes; otherwise it
        // is marked as running from now. With step 1 rewarded and step 2 untouched, step 2 starts.
        List<GameEventInstance> list = GetGameEventList(GameEventType.EVENT_TYPE_STEP_BY_STEP);
        if (list != null)
        {
            foreach (var instance in list)
            {
                if (instance.GET_REWARD == true)
                    continue;

                if (instance.DO_TIME != 0 && instance.GET_REWARD == false)
					break;

                instance.m_eventStartTime = DateTime.Now.Ticks;
                break;
            }
        }
    }

    #region public Function
    /// <summary>
    /// An instance whose template is unknown is dropped without notice, because its event type
    /// cannot be found. An instance already in its list is not added twice.
    /// </summary>
    public void AddGameEvent( GameEventInstance instance )
    {
        if( null == instance )
            return;

        GameEventTemplate eventTemplate = GameEventTemplate.GetTemplate(instance.GAME_EVENT_ID);
        if (eventTemplate == null)
            return;
        
        List<GameEventInstance> list;
        if( m_dicGameEvent.TryGetValue( eventTemplate.m_eventType, out list ) ==  false )
        {
            list = new List<GameEventInstance>();
            m_dicGameEvent.Add( eventTemplate.m_eventType, list );
        }          

        if( list.Contains( instance ))
            return;

        list.Add( instance );
    }

    /// <summary>
    /// Searches every type's list in turn and returns the first instance with the ID, or null.
    /// </summary>
    public GameEventInstance GetGameEvent( int eventID )
    {
        GameEventInstance getEvent = null;
        
        foreach( var item in m_dicGameEvent )
        {
            if( item.Value == null )
                continue;

            for( int i = 0; i < item.Value.Count; ++i )
            {
                if( item.Value[i].GAME_EVENT_ID == eventID )
                {
                    getEvent = item.Value[i];
                    break;
                }
            }

            if (getEvent != null)
                break;
        }

        return getEvent;
    }

    /// <summary>
    /// Sorts the stored list in place by ascending ID and returns that same list, so a caller that
    /// changes it changes the manager's data. Returns null when no instance of the type exists.
    /// </summary>
    public List<GameEventInstance> GetGameEventList(GameEventType type)
    {
        List<GameEventInstance> returnList;
        var bRet = m_dicGameEvent.TryGetValue(type, out returnList);
        if (bRet == false)
            return null;

        returnList.Sort(_sortEventID);

        return returnList;
    }
    #endregion

    #region Private Function
    int eventOrderValue = -1;
    /// <summary>
    /// With eventOrderValue at -1 the order is ascending. Comparing ID 5 with ID 3 returns 1, which
    /// places 5 after 3; a value of 1 would reverse the order.
    /// </summary>
    int _sortEventID(GameEventInstance Data1, GameEventInstance Data2)
    {
        if (Data1 == Data2)
            return 0;

        int reverseOrder = eventOrderValue;
        if (Data1.GAME_EVENT_ID > Data2.GAME_EVENT_ID)
            return -reverseOrder;
        else if (Data1.GAME_EVENT_ID < Data2.GAME_EVENT_ID)
            return reverseOrder;
        else
            return 0;
    }

    /// <summary>
    /// Resets each instance that has a DO_TIME once its template's end date has passed, or once
    /// INIT_CYCLE calendar days have passed since DO_TIME. Returns true only when a cycle reset
    /// happened; resets caused by the end date do not set it.
    /// </summary>
    public bool CheckInitGameEventInstants()
    {
        bool bReturnValue = false;
        foreach (var kvList in m_dicGameEvent)
        {
            List<GameEventInstance> listInstance = kvList.Value;
            if (listInstance == null)
                continue;

            foreach (var Inst in listInstance)
            {
                if(Inst.DO_TIME != 0)
                {
                    var doDate = new DateTime(Inst.DO_TIME);

                    // Compares date parts only, so 23:59 yesterday to 00:01 today counts as one
                    // day. With INIT_CYCLE 2, a DO_TIME on the 1st resets on the 3rd.
                    TimeSpan diffSpan = DateTime.Now.Date - doDate.Date;

                    GameEventTemplate eventTable = GameEventTemplate.GetTemplate(Inst.GAME_EVENT_ID);
                    if (eventTable == null)
                        continue;

                    //end time을 확인한다.
                    if (eventTable.m_eventEndDate.Ticks != DateTime.MaxValue.Ticks
                        && eventTable.m_eventEndDate <= DateTime.Now)
                    {
                        Inst.InitGameEventInstance();
                        continue;
                    }

                    //cycle을 초기식별 일때는 넘어가자.
                    if (eventTable.m_initCycle == 0)
                        continue;

                    if (diffSpan < TimeSpan.FromDays(eventTable.m_initCycle))
                        continue;
                   
                    // 초기화 해줍니다.
                    Inst.InitGameEventInstance();
                    bReturnValue = true;
                }
            }
        }

        return bReturnValue;
    }

    /// <summary>
    /// Creates the instance on first use and refuses when a positive join cap has been reached.
    /// Otherwise it stamps DO_TIME with the current ticks. It does not increment the join count;
    /// AddEventCount does that.
    /// </summary>
    public bool CheckEventCount(int eventID)
    {
        GameEventTemplate eventTable = GameEventTemplate.GetTemplate(eventID);
        if (eventTable == null)
            return false;

        GameEventInstance eventInstance = GetGameEvent(eventTable.m_index);
        if (eventInstance == null)
        {
            eventInstance = new GameEventInstance(eventTable.m_index);
            AddGameEvent(eventInstance);
        }

        if( eventTable.m_maxJoinCount > 0 && eventInstance.CheckJoinEvent() == false )
            return false;
        
        eventInstance.DO_TIME = System.DateTime.Now.Ticks;
        return true;
    }

    /// <summary>
    /// Increments the join count only for templates with a positive cap, and AddJoinEvent's own
    /// check keeps the count from passing that cap.
    /// </summary>
    public void AddEventCount(int eventID)
    {

        GameEventTemplate eventTable = GameEventTemplate.GetTemplate(eventID);
        if (eventTable == null)
            return;

        GameEventInstance eventInstance = GetGameEvent(eventTable.m_index);
        if (eventInstance == null)
        {
            eventInstance = new GameEventInstance(eventTable.m_index);
            AddGameEvent(eventInstance);
        }

        if( eventTable.m_maxJoinCount > 0 )
            eventInstance.AddJoinEvent();
    }

    /// <summary>
    /// onlineTime is in ticks. It is compared as whole total minutes, so 75 minutes compares as
    /// 75.
    /// </summary>
    public bool CheckApplyOnlineEvent(long onlineTime)
    {
        TimeSpan onlineSpan = new TimeSpan(onlineTime);

        // The template is chosen by whole minutes of online time falling in [START_TIME,
        // END_TIME).
        var onlineTable = GameEventManager.Instance.CheckEvent(GameEventType.EVENT_TYPE_ONLINE_EVENT, (long)onlineSpan.TotalMinutes);
        if (onlineTable == null)
            return false;

        var eventInstance = GetGameEvent(onlineTable.m_index);
        if (eventInstance == null)
        {
            eventInstance = new GameEventInstance(onlineTable.m_index);
            AddGameEvent(eventInstance);
        }

        //이벤트 처리된 시간을 계산한다.
        if (eventInstance.DO_TIME == 0)
            eventInstance.DO_TIME = System.DateTime.Now.Ticks;


        //다음 이벤트가 있다면 다음 이벤트까지 남은 시간을 계산해 둔다.
        if (onlineTable.m_nextTemplate != 0)
        {
            var nextTable = GameEventTemplate.GetTemplate(onlineTable.m_nextTemplate);
            if (nextTable == null)
                return true;

            // Minutes left until the next template starts. For example, a next START_TIME of 60
            // with 45 minutes online gives 15. A next template that cannot be found still returns
            // true.
            eventInstance.NEXT_EVENT_REST_TIME = nextTable.m_startTime - (long)onlineSpan.TotalMinutes;
        }

        return true;

    }

    /// <summary>
    /// checkTime is in ticks, and _CheckTimeEvent matches on its hour. DO_TIME is stamped only the
    /// first time, so a repeated check returns false until the instance is reset.
    /// </summary>
    public bool CheckApplyTimeEvent(long checkTime)
    {
        var checkEvent = GameEventManager.Instance.CheckEvent(GameEventType.EVENT_TYPE_TIME_EVENT, checkTime);

        if (checkEvent == null)
            return false;

        var eventInstance = GetGameEvent(checkEvent.m_index);
        if (eventInstance == null)
        {
            eventInstance = new GameEventInstance(checkEvent.m_index);
            AddGameEvent(eventInstance);
        }

        if (eventInstance.DO_TIME != 0)
            return false;

        eventInstance.DO_TIME = checkTime;
        return true;
    }

    /// <summary>
    /// Finds the running step of the step-by-step chain. With no instances yet, it creates one for
    /// the template that GetFirstEventTemplate returns and starts it. Otherwise it returns the
    /// first instance with a non-zero m_eventStartTime. If no step is running and none has a
    /// DO_TIME, it restarts the existing instance of that first template. If some step has a
    /// DO_TIME but none is running, it returns null.
    /// </summary>
    private GameEventInstance _GetCurrentAccumulateOnlineEvent()
    {
        // 현재 이벤트
        GameEventInstance currentEvent = null;

        List<GameEventInstance> listAccumulateEvent = GetGameEventList(GameEventType.EVENT_TYPE_STEP_BY_STEP);

        if (listAccumulateEvent == null)
        {
            // 새로 생성
            GameEventTemplate firstTemplate = GameEventTemplate.GetFirstEventTemplate(GameEventType.EVENT_TYPE_STEP_BY_STEP);
            if (firstTemplate != null)
            {
                GameEventInstance firstEventInstance = new GameEventInstance( firstTemplate.m_index );
                AddGameEvent(firstEventInstance);
                currentEvent = firstEventInstance;
                currentEvent.m_eventStartTime = System.DateTime.Now.Ticks;
            }
        }
        else
        {
            bool bFound  = false;
            bool bNewAdd = true;
            foreach( GameEventInstance item in listAccumulateEvent )
            {
                if( item.m_eventStartTime != 0)
                {
                    // 현재 이벤트인가 확인
                    currentEvent = item;
                    bFound       = true;
                    break;
                }
                if( item.DO_TIME != 0 || item.m_eventStartTime != 0 )
                {
                    // 과거 이벤트이다
                    bNewAdd = false;
                }
            }
            
            if(false == bFound && bNewAdd )
            {
                GameEventTemplate firstTemplate = GameEventTemplate.GetFirstEventTemplate(GameEventType.EVENT_TYPE_STEP_BY_STEP);
                if (firstTemplate != null)
                {
                    GameEventInstance firstEventInstance = GetGameEvent(firstTemplate.m_index);
                    if (firstEventInstance != null)
                    {
                        currentEvent = firstEventInstance;
                        currentEvent.m_eventStartTime = System.DateTime.Now.Ticks;
                    }
                }
            }
        }

        return currentEvent;
    }

    /// <summary>
    /// Adds the ticks since m_lastCheckTime to the running step's duration. Once the total reaches
    /// the step's span it stamps DO_TIME, which completes the step. Returns true when there is no
    /// running step or the step is already complete.
    /// </summary>
    public bool CheckAccumulateOnlineEvent(long checkTime)
    {
        long checkedTime = 0;
        if( m_lastCheckTime != 0 )
        {
            checkedTime  = DateTime.Now.Ticks - m_lastCheckTime;
        }

        bool returnValue = false;


        TimeSpan onlineSpan     = new TimeSpan( checkTime );

        GameEventInstance currentEvent = null;

        currentEvent = _GetCurrentAccumulateOnlineEvent();

        if (currentEvent == null)
        {
            return true;
        }

        if(currentEvent.DO_TIME != 0)
        {
            return true;
        }

        if ( currentEvent != null )
        {
            // 이벤트 대상자
            currentEvent.EVENT_APPLY_DURATION += checkedTime;
            // TotalMinutes is fractional, so 9 minutes 59 seconds against a 10-minute span does
            // not complete the step yet.
            TimeSpan applySpan = new TimeSpan( currentEvent.EVENT_APPLY_DURATION );

            var eventTemplate = GameEventTemplate.GetTemplate(currentEvent.GAME_EVENT_ID);

            // The step completes once the accumulated minutes reach the template span. For
            // example, START_TIME 0 and END_TIME 10 complete at 10 minutes. applySpan.TotalMinutes
            // is the whole accumulated time.
            if (eventTemplate != null
                && (eventTemplate.m_endTime - eventTemplate.m_startTime <= applySpan.TotalMinutes) )
            {
                currentEvent.DO_TIME = System.DateTime.Now.Ticks;
            }

            returnValue = true;
        }

        return returnValue;
    }
    #endregion

    /// <summary>
    /// Writes each type as an array of instance dictionaries under its enum name. A type whose list
    /// has no non-null instance gets no key, because the array is added only inside the element
    /// loop.
    /// </summary>
    public JSONObject ToDictionary()
    {

        JSONObject m_Dic = JSONDataStruct.MakeDictionary();

        foreach (KeyValuePair<GameEventType, List<GameEventInstance>> kvPair in GAME_EVENT_DIC)
        {
            if (kvPair.Value == null)
                continue;

            JSONArray arrayDict = JSONDataStruct.MakeArray();

            arrayDict.Clear();
            for (int i = 0; i < kvPair.Value.Count; ++i)
            {
                GameEventInstance Data = kvPair.Value[i];

                if (Data == null)
                    continue;

                arrayDict.Add( Data.ToDictionary() );
                m_Dic.Add(kvPair.Key.ToString(), arrayDict);
            }
        }

        return m_Dic;
    }
    
};
#endregion
#region ManagerBase


/// <summary>
/// Singleton that works over the static template table. Init loads the table, and CheckEvent and
/// GetNextTemplate pick templates for a time value.
/// </summary>
public class GameEventManager : BaseManager< GameEventManager >
{
    private long m_lOnLineRewardRemainTime = 0;
    public long OnLineRewardRemainTime { get { return m_lOnLineRewardRemainTime; } set { m_lOnLineRewardRemainTime = value; } }

    Dictionary<GameEventType, List<GameEventTemplate>>    m_dicGameEventTemplate = new Dictionary<GameEventType, List<GameEventTemplate>>();


    JSONDataStruct m_InitData = new JSONDataStruct();

    public GameEventManager() { }

    /// <summary>
    /// Loads EVENT_TEMPLATE through JSONDataStruct, fills the static table, then caches one list
    /// per GameEventType. GetTemplateList never returns null, so every type gets an entry, possibly
    /// empty, and a repeated Init keeps the first lists.
    /// </summary>
    public override void Init()
    {
        if( m_InitData.LoadJSONFile("EVENT_TEMPLATE") == false )
            return;

        var jsonNode = m_InitData.RootNode;
        if (jsonNode == null)
            return;

        GameEventTemplate.LoadTemplateData(jsonNode);

        foreach( GameEventType type in Enum.GetValues( typeof( GameEventType )))
        {
            List<GameEventTemplate> listTemplate = GameEventTemplate.GetTemplateList(type);
            if (listTemplate == null)
                continue;

            if (m_dicGameEventTemplate.ContainsKey(type))
                continue;

            m_dicGameEventTemplate.Add(type, listTemplate);
        }
    }

    /// <summary>
    /// Handles only ONLINE_EVENT, TIME_EVENT and STEP_BY_STEP; any other type returns null. The
    /// unit of checkTime depends on the type, as the private checks below show.
    /// </summary>
    public GameEventTemplate CheckEvent(GameEventType type, long checkTime)
    {
        GameEventTemplate returnTemplate = null;
        switch( type )
        {
        case GameEventType.EVENT_TYPE_ONLINE_EVENT:
            {
                returnTemplate = _CheckOnlineEvent(checkTime);
                break;
            }
        case GameEventType.EVENT_TYPE_TIME_EVENT:
            {
                returnTemplate = _CheckTimeEvent(checkTime);
                break;
            }
        case GameEventType.EVENT_TYPE_STEP_BY_STEP:
            {
                returnTemplate = _CheckAccumulateOnlineEvent(checkTime);
                break;
            }
        }

        return returnTemplate;
    }

    /// <summary>
    /// Only online and time events have a next-template lookup; any other type returns null.
    /// </summary>
    public GameEventTemplate GetNextTemplate(GameEventType type, long checkTime)
    {
        GameEventTemplate returnTemplate = null;
        switch (type)
        {
            case GameEventType.EVENT_TYPE_ONLINE_EVENT:
                {
                    returnTemplate = _CheckNextOnlineEvent(checkTime);
                    break;
                }
            case GameEventType.EVENT_TYPE_TIME_EVENT:
                {
                    returnTemplate = _CheckNextTimeEvent(checkTime);
                    break;
                }
        }

        return returnTemplate;
    }

    /// <summary>
    /// Returns the template listed right after the given one in GetTemplateList's order, which
    /// follows dictionary enumeration rather than start time. Returns null when the template is
    /// last or not present.
    /// </summary>
    public GameEventTemplate GetNextTemplate(GameEventTemplate template)
    {
        if (template == null)
            return null;

        GameEventTemplate outPutTemplate = null;

        var listTemplate = GameEventTemplate.GetTemplateList(template.m_eventType);
        if (listTemplate == null)
            return null;

        var listEnum = listTemplate.GetEnumerator();
        while (listEnum.MoveNext())
        {
            if (listEnum.Current == null)
                continue;

            if (listEnum.Current != template)
                continue;

            if(listEnum.MoveNext())
            {
                outPutTemplate = listEnum.Current;
                break;
            }
                
        }
        
        return outPutTemplate;
    }

    /// <summary>
    /// Picks the template with the smallest START_TIME strictly after checkTime. With starts of 10,
    /// 30 and 60 and a checkTime of 20, it returns the template starting at 30.
    /// </summary>
    private GameEventTemplate _CheckNextOnlineEvent(long checkTime)
    {
        GameEventTemplate returnTemplate = null;

        var eventList = GameEventTemplate.GetTemplateList(GameEventType.EVENT_TYPE_ONLINE_EVENT);
        if (eventList == null)
            return null;
        
        long nearTime = long.MaxValue;
        foreach (var item in eventList)
        {
            if (item == null)
                continue;

            if ( (checkTime < item.m_startTime) && (nearTime > item.m_startTime) )
            {
                nearTime = item.m_startTime;
                returnTemplate = item;
            }
        }
        return returnTemplate;
    }

    /// <summary>
    /// Returns the first template whose [START_TIME, END_TIME) range holds checkTime. When ranges
    /// overlap, enumeration order decides.
    /// </summary>
    GameEventTemplate _CheckOnlineEvent(long checkTime)
    {
        GameEventTemplate returnTemplate = null;

        var eventList = GameEventTemplate.GetTemplateList(GameEventType.EVENT_TYPE_ONLINE_EVENT);
        if (eventList == null)
            return null;

        foreach (var item in eventList)
        {
            if (item == null)
                continue;
            
            if (checkTime >= item.m_startTime
                && checkTime < item.m_endTime)
            {
                returnTemplate = item;
                break;
            }
        }

        return returnTemplate;
    }


    /// <summary>
    /// Applies the same range rule as the online check, but to step-by-step templates.
    /// </summary>
    GameEventTemplate _CheckAccumulateOnlineEvent(long checkTime)
    {
        GameEventTemplate returnTemplate = null;

        var eventList = GameEventTemplate.GetTemplateList(GameEventType.EVENT_TYPE_STEP_BY_STEP);
        if (eventList == null)
            return null;

        foreach (var item in eventList)
        {
            if (item == null)
                continue;

            if (checkTime >= item.m_startTime
                && checkTime < item.m_endTime)
            {
                returnTemplate = item;
                break;
            }
        }

        return returnTemplate;
    }

    /// <summary>
    /// Compares the hour of the checkTime ticks with START_TIME and returns the soonest later start
    /// on the same day. At 14:00, starts of 9, 16 and 20 give 16, and the search never wraps to the
    /// next day.
    /// </summary>
    private GameEventTemplate _CheckNextTimeEvent(long checkTime)
    {
        GameEventTemplate returnTemplate = null;

        var eventList = GameEventTemplate.GetTemplateList(GameEventType.EVENT_TYPE_TIME_EVENT);
        if (eventList == null)
            return null;

        DateTime nTime = new DateTime(checkTime);

        long nearTime = long.MaxValue;
        foreach(var item in eventList)
        {
            if (item == null)
                continue;

            if(nTime.Hour < item.m_startTime && nearTime > item.m_startTime)
            {
                nearTime = item.m_startTime;
                returnTemplate = item;
            }
        }

        return returnTemplate;
    }

    /// <summary>
    /// Matches the hour of the checkTime ticks against [START_TIME, END_TIME), so START 12 and END
    /// 15 match from 12:00 through 14:59.
    /// </summary>
    GameEventTemplate _CheckTimeEvent(long checkTime)
    {
        GameEventTemplate returnTemplate = null;

        var eventList = GameEventTemplate.GetTemplateList(GameEventType.EVENT_TYPE_TIME_EVENT);
        if (eventList == null)
            return null;

        DateTime nTime = new DateTime(checkTime);
        foreach( var item in eventList )
        {
            if( returnTemplate != null )
                break;
            
            if (item == null)
                continue;

            if( nTime.Hour >= item.m_startTime
                && nTime.Hour < item.m_endTime )
            {
                returnTemplate = item;
                break;
            }
        }
        return returnTemplate;
    }

    /// <summary>
    /// Requires now to fall within [start date, end date) and the join count to be below a non-zero
    /// cap. Unlike CheckJoinEvent, a cap of 0 makes this return false.
    /// </summary>
    public bool EventConditionCheck(GameEventInstance eventInstance)
    {
        bool bDatecond    = false;
        bool bCountCond   = false;

        if (eventInstance == null)
            return false;

        var eventTable = GameEventTemplate.GetTemplate( eventInstance.GAME_EVENT_ID );
        if (eventTable == null)
            return false;

        if (eventTable.m_eventStartDate <= DateTime.Now
            && eventTable.m_eventEndDate > DateTime.Now)
            bDatecond = true;

        if (eventTable.m_maxJoinCount != 0
            && eventTable.m_maxJoinCount > eventInstance.CURRNET_JOIN_TIME)
            bCountCond = true;

        if (bDatecond && bCountCond)
            return true;

        return false;
    }

}
#endregion

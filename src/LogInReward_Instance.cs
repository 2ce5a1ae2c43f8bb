/*
 * Keeps the state of one attendance-reward track: its reward type, how many days have been
 * counted, the last counted day, an expiry and a period key for cycling tables. Every setter that
 * changes a value calls SetModifier(true), which also sets the inherited FreshData flag.
 * UpdateAttendance advances the count at most once per calendar day, using the template resolved
 * from the reward type to pick cycle, fixed or once behavior. The state round-trips through
 * SimpleJSON via ToDictionary and Parse.
 */
using UnityEngine;
using System;
using SimpleJSON;

// 출석 체크 보상의 관리 데이터
[System.Serializable]
public class LogInReward_Instance : BaseData
{
    #region Save Data
    [SerializeField] eLogInRewardType m_RewardType;                 // 출석 보상 리스트 Type ( 월간, 주간 등등 )
    [SerializeField] int m_nAcquireCount;                           // 보상 받은 횟수
    [SerializeField] long m_lLastRewardDayTicks;                    // 보상 받은 날짜
    /// <summary>
    /// Not serialized, so it only reflects setter changes made during this object's lifetime.
    /// </summary>
    [System.NonSerialized] bool m_bModifier;                        // 변경 값
    /// <summary>
    /// Not serialized; TEMPLATE reloads it from the reward type whenever it is null, such as after
    /// deserialization.
    /// </summary>
    [System.NonSerialized] LogInRewardTemplate m_Template;          // 보상 템플릿
    /// <summary>
    /// Starts at DateTime.MaxValue ticks, which the constructor treats as nonzero and replaces for
    /// non-cycle templates.
    /// </summary>
    [SerializeField] long m_ExpireDayTicks = System.DateTime.MaxValue.Ticks;    // 출석 보상 해당 일자 기간 끝나는 날짜
    [SerializeField] String m_CurrentPeriodKey = String.Empty;      // 해당 Table값
    #endregion Save Data

    #region Property
    // RewardType
    public eLogInRewardType REWARD_TYPE
    {
        get
        {
            return m_RewardType;
        }
        set
        {
            m_RewardType = value;
            // Unlike the other setters, this one marks the instance modified even when the type is
            // unchanged, and it also replaces the cached template.
            m_Template = LogInRewardTemplate.GetTemplate(REWARD_TYPE);
            SetModifier(true);
        }
    }

    // 보상 받은 날짜
    public long LAST_REWARD_DAY_TICKS
    {
        get
        {
            return m_lLastRewardDayTicks;
        }
        set
        {
            if (value != m_lLastRewardDayTicks)
            {
                m_lLastRewardDayTicks = value;
                SetModifier(true);
            }
        }
    }

    // 보상 받은 횟수
    public int ACQUIRE_COUNT
    {
        get
        {
            return m_nAcquireCount;
        }
        set
        {
            if (value != m_nAcquireCount)
            {
                m_nAcquireCount = value;
                SetModifier(true);
            }
        }
    }


    // 만료 날짜
    public long EXPIRE_DAY_TICKS
    {
        get
        {
            return m_ExpireDayTicks;
        }
        set
        {
            if (value != m_ExpireDayTicks)
            {
                m_ExpireDayTicks = value;
                SetModifier(true);
            }
        }
    }

    // 순환형 테이블 key
    public String PERIOD_KEY
    {
        get
        {
            return m_CurrentPeriodKey;
        }
        set
        {
            if (value != m_CurrentPeriodKey)
            {
                m_CurrentPeriodKey = value;
                SetModifier(true);
            }
        }
    }

    // 출석 보상 리스트 템플릿
    public LogInRewardTemplate TEMPLATE
    {
        get
        {
            if (m_Template == null)
            {
                // Lazy lookup; it can still be null when no template exists for the type, which
                // IsValidInstance and IsNeedDelete treat as invalid.
                m_Template = LogInRewardTemplate.GetTemplate(REWARD_TYPE);
            }

            return m_Template;
        }
    }
    #endregion Property

    #region Create

    // LogInReward_Instance Constructor.
    public LogInReward_Instance()
    {

    }
    //-----------------------------------------------------------------------------

    // LogInReward_Instance Constructor.( 리워드 타입 Parameter )
    public LogInReward_Instance(eLogInRewardType type)
    {
        REWARD_TYPE = type;
        // GetTemplate found nothing for this type, so the instance is reset to NONE and otherwise
        // left at its defaults.
        if (m_Template == null)
        {
            REWARD_TYPE = eLogInRewardType.NONE;
            return;
        }        

        // These equal the field defaults, so they do not mark the instance modified.
        ACQUIRE_COUNT = 0;
        LAST_REWARD_DAY_TICKS = 0;
        if (REWARD_TYPE == eLogInRewardType.LOGIN_REWARD_TYPE_MONTHLY)  // 월간 보상 일 시 처음은 Page01로 시작
        {
            PERIOD_KEY = "LOGIN_REWARD_TYPE_MONTHLY_FIRST";
        }

        if (TEMPLATE.EXPIRE_TYPE != eLoginExpireType.CYCLE && EXPIRE_DAY_TICKS != 0)  // 순환형 보상 슬롯이 아닐 시 지정된 Period만큼 만료 일자를 설정
        {
            DateTime day = DateTime.Now.Date;

            // 864000000000 ticks is one day, so the expiry is today's midnight plus PERIOD_COUNT
            // days; with PERIOD_COUNT 7 it falls on midnight seven days from today.
            TimeSpan span = TimeSpan.FromTicks(864000000000 * (long)TEMPLATE.PERIOD_COUNT);           
            DateTime period = day + span;
            EXPIRE_DAY_TICKS = period.Ticks;
        }
    }
    #endregion Create 

    #region Modifier

    /// <summary>
    /// Passing false clears only the local flag; FreshData is never reset here.
    /// </summary>
    public void SetModifier(bool bModifier)
    {
        m_bModifier = bModifier;
        if (bModifier)
        {
            FreshData = true;
        }
    }

    public bool IsModifier()
    {
        return m_bModifier;
    }
    #endregion Modifier

    #region Update Attaendance
    /// <summary>
    /// Returns true only when the instance is not valid; every other path, including a missing
    /// period, returns false.
    /// </summary>
    public bool UpdateAttendance()
    {
        if (!IsValidInstance())
        {
            return true;
        }

        if (REWARD_TYPE == eLogInRewardType.LOGIN_REWARD_TYPE_MONTHLY && string.IsNullOrEmpty(PERIOD_KEY))   // 월간 첫 출석 보상 일 시 Instance의 PeriodKey를 월간 Page01로 한다. 
        {
            PERIOD_KEY = "LOGIN_REWARD_TYPE_MONTHLY_FIRST";
        }

        // 출석을 했는지 체크 ( 수령 했는지 체크는 UI단에서 수행한다. )
        if (LAST_REWARD_DAY_TICKS == 0 || LAST_REWARD_DAY_TICKS < System.DateTime.Now.Date.Ticks)
        {
            // Counting happens only when the last counted day is before today's midnight, so
            // repeated calls on the same day change nothing.
            if (TEMPLATE.EXPIRE_TYPE == eLoginExpireType.CYCLE)                  // 순환형 보상 슬롯 체크
            {
                LoginRewardInfo_Period loginPeriod_Info = LoginRewardInfoProvider_Server.GetPeriodInfo(PERIOD_KEY);
                // Without period info the day is not counted and LAST_REWARD_DAY_TICKS keeps its
                // old value, so a later call can retry.
                if (loginPeriod_Info == null)
                    return false;

                // 다음 계산하려는 날짜와 Template의 Total Count를 비교해서 넘어감. ( 월이 넘어간 시점에 체크됨)
                int nReward_Count = BaseManager<PostTemplateManager>.Instance.GetLoginRewardTotalCount(loginPeriod_Info.RewardListKey);
                // When the period's reward list is used up, the track moves to the next period key
                // and restarts; e.g. with 7 rewards and ACQUIRE_COUNT 7, the count resets to 0 and
                // the increment below makes it 1.
                if (nReward_Count <= ACQUIRE_COUNT)
                {
                    ACQUIRE_COUNT = 0;
                    PERIOD_KEY = loginPeriod_Info.NextPeriodKey;
                }
            }

            ACQUIRE_COUNT += 1;

            // Fixed tracks discard the increment and follow the day of the month: on day 15 with
            // 28 rewards the count becomes 15, while on day 31 with 28 rewards it becomes 0.
            if (TEMPLATE.EXPIRE_TYPE == eLoginExpireType.FIXED)                 // 고정형 보상 슬롯 체크
            {
                int nToday = System.DateTime.Now.Day;
                int nReward_Count = BaseManager<PostTemplateManager>.Instance.GetLoginRewardTotalCount(TEMPLATE.REWARD_TYPE.ToString());
                if (nReward_Count < nToday)
                {
                    ACQUIRE_COUNT = 0;
                }
                else
                {
                    ACQUIRE_COUNT = nToday;
                }
            }

            LAST_REWARD_DAY_TICKS = System.DateTime.Now.Date.Ticks;
        }

        return false;
    }

    // 리스트 날짜를 넘기는 출석 보상 체크용
    public bool IsNeedDelete()
    {
        if (TEMPLATE == null)
            return true;

        return false;
    }

    // 유효 날짜 확인
    public bool IsValidInstance()
    {
        if (TEMPLATE == null)
            return false;

        // 만료일 및 고정형 우선 체크
        if (TEMPLATE.EXPIRY_DATE != System.DateTime.MaxValue)
        {
            if (TEMPLATE.EXPIRY_DATE.Ticks > System.DateTime.Now.Date.Ticks)
            {
                return true;
            }
        }

        if (TEMPLATE.EXPIRE_TYPE == eLoginExpireType.CYCLE)
        {
            return true;
        }
        else if (TEMPLATE.EXPIRE_TYPE == eLoginExpireType.ONCE)
        {
            // 일회성 보상 잔여일 체크
            if (EXPIRE_DAY_TICKS <= System.DateTime.Now.Date.Ticks)
            {
                return false;
            }

            return true;
        }

        // Any other expire type, such as FIXED, is valid only through the template expiry date
        // check above.
        return false;
    }

    public int GetRemainDay()
    {
        DateTime ExpireDate = new DateTime(EXPIRE_DAY_TICKS);

        // TimeSpan.Days drops the partial day; e.g. an expiry at tomorrow's midnight seen at noon
        // today gives 0 days, so the result is 1.
        return (ExpireDate - DateTime.Now).Days + 1;
    }
	#endregion Update Attaendance

	#region Parsing
	public override string ToString()
	{
		JSONObject dicJsonData = ToDictionary();
		string strData = dicJsonData.ToString();
		dicJsonData.Dispose();
		return strData;
	}
	//-----------------------------------------------------------------------------

	public override JSONObject ToDictionary()
	{
		JSONObject dicData = JSONDataStruct.MakeDictionary();

		dicData["UUID"]		= this.UUID;
		dicData["REWARD_TYPE"]				= (int)REWARD_TYPE;
		dicData["ACQUIRE_COUNT"]			= ACQUIRE_COUNT;
		dicData["LAST_REWARD_DAY_TICKS"]	= LAST_REWARD_DAY_TICKS;
		dicData["EXPIRE_DAY_TICKS"]			= EXPIRE_DAY_TICKS;
		dicData["PERIOD_KEY"]				= PERIOD_KEY;
		return dicData;
	}
	//-----------------------------------------------------------------------------

	/// <summary>
	/// 저장된 데이터는 우선 이렇게 해제하여 write하도록 한다.
	/// </summary>
	/// <param name="jsonData"></param>
	public static LogInReward_Instance ParseToInstance(string jsonData)
	{
		LogInReward_Instance instance = new LogInReward_Instance();
		instance.Parse(jsonData);
		return instance;
	}
	//-----------------------------------------------------------------------------

	public override bool Parse( string jsonData )
	{
		// Text that does not parse to a JSON object yields null, which makes the overload below
		// return false.
		JSONObject dicData = JSON.Parse(jsonData) as JSONObject;
		return this.Parse(dicData);
	}
	//-----------------------------------------------------------------------------

	public override bool Parse( JSONObject dicData )
	{
		if(null == dicData)
			return false;

		// Values go through the property setters, so the REWARD_TYPE setter reloads the template
		// and a parsed instance always ends up marked modified.
		this.UUID			= JSONDataStruct.GetDataString(dicData, "UUID");
		
		// 출석
		REWARD_TYPE			= (eLogInRewardType)JSONDataStruct.GetDataInt(dicData, "REWARD_TYPE");
		ACQUIRE_COUNT		= JSONDataStruct.GetDataInt(dicData, "ACQUIRE_COUNT");

		LAST_REWARD_DAY_TICKS = JSONDataStruct.GetDataLong(dicData, "LAST_REWARD_DAY_TICKS");
		EXPIRE_DAY_TICKS	= JSONDataStruct.GetDataLong(dicData, "EXPIRE_DAY_TICKS");

		PERIOD_KEY			= JSONDataStruct.GetDataString(dicData, "PERIOD_KEY");
		return true;
	}
	#endregion Parsing
}

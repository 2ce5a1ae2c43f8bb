using System.Collections.Generic;

/// <summary>
/// 길드멤버 세부 정보에 대해 정의합니다.
/// IsModifier() 를 통해 변경상태를 알려줍니다 : 변경상태가 false 라면 : Insert 혹은 변경사항(누락) 체크를 수행해줍니다.
/// SetModifier() 를 통해 변경상태를 알려줍니다 : 변경을 직접 수행하고자 할 경우 호출 필수 * 변경이 필요하다면 set~~ () 함수를 사용하셔야 합니다.
/// </summary>
public class GuildMemberInstanceInfo : BaseData
{
    /// <summary>
    /// 기사단 인스턴스 uuid
    /// </summary>
    private string m_strGuildUUID = string.Empty;

    /// <summary>
    /// 유저 인스턴스 uuid
    /// </summary>
    private string m_strUserUUID = string.Empty;

    /// <summary>
    /// 유저 닉네임
    /// </summary>
    private string m_strNickName = string.Empty;

    /// <summary>
    /// 기사단 랭크
    /// </summary>
    private int m_nGuildRank;

    /// <summary>
    /// 누적 기부 경험치
    /// </summary>
    private float m_fDonationExp;

    /// <summary>
    /// 남은 기부 횟수
    /// </summary>
    private int m_nRemainDonationCount = GuildSettings.DonationMaxCountPerDay;

    /// <summary>
    /// 기사단 탈퇴 사유
    /// </summary>
    private eGuildQuitReason m_eQuitReason;

    /// <summary>
    /// 기사단 탈퇴 시간( 아무 값도 없을 때는 0입니다. )
    /// </summary>
    private long m_lQuitTimeStamp;

    /// <summary>
    /// 기사단 유저 총 성지점수(랭킹용)
    /// </summary>
    private int m_nShrinePoint;

    /// <summary>
    /// 대표 캐릭 정보
    /// </summary>
    public RepresentInstance m_csRepresentInfo = new RepresentInstance();

    private long m_LastAttendance;
    
    /// <summary>
    /// 기사단원에게 가는 알람 정보
    /// </summary>
    public List<GuildMemberAlert> m_alert = new List<GuildMemberAlert>();

    /// <summary>
    /// 변경상태
    /// </summary>
    [System.NonSerialized]
    bool m_bModifier = true;

    /// <summary>
    /// 기사단 개별 성지 리워드 받은 인덱스들
    /// </summary>
    List<int> m_listShrineRewardGet = new List<int>();

    /// <summary>
    /// 객체 정리
    /// </summary>
    public void Destory()
    {
        m_csRepresentInfo = null;
        m_alert.Clear();
        m_listShrineRewardGet.Clear();
    }

    #region Modifier System
    /// <summary>
    /// 데이터 변경상태를 가져옵니다.
    /// </summary>
    /// <returns>true : 변경 중인 상태, false : 삽입 혹은 변경사항 있음</returns>
    public bool IsModifier() { return m_bModifier; }

    /// <summary>
    /// 데이터 변경상태를 설정합니다.
    /// </summary>
    /// <param name="bModifier">변경 여부</param>
    public void SetModifier(bool bModifier)
    {
        m_bModifier = bModifier;
        if( bModifier )
            this.FreshData = true;
    }
    #endregion

    #region 외부 연동

    /// <summary>
    /// 기사단 인스턴스 uuid
    /// </summary>
    public string GUILD_UUID
    {
        get { return this.m_strGuildUUID; }
        set 
        {
            if (value != m_strGuildUUID)
            {
                m_strGuildUUID = value;
                SetModifier(true);
            }                
        }
    }
    /// <summary>
    /// 유저 인스턴스 uuid
    /// </summary>
    public string USER_UUID
    {
        get { return this.m_strUserUUID; }
        set 
        { 
            if (value != m_strUserUUID)
            {
                m_strUserUUID = value;
                SetModifier(true);
            }                
        }
    }

    /// <summary>
    /// 유저 닉네임
    /// </summary>
    public string NICK_NAME
    {
        get { return this.m_strNickName; }
        set
        {
            if (value != m_strNickName)
            {
                m_strNickName = value;
                SetModifier(true);
            }
        }
    }

    /// <summary>
    /// 기사단 랭크 
    /// </summary>
    public int GUILD_RANK
    {
        get { return this.m_nGuildRank; }
        set 
        {
            if (value != m_nGuildRank)
            {
                m_nGuildRank = value;
                SetModifier(true);
            }                
        }
    }

    /// <summary>
    /// 누적 기부 경험치
    /// </summary>
    public float DONATION_EXP
    {
        get { return this.m_fDonationExp; }
        set
        {
            if (value != m_fDonationExp)
            {
                m_fDonationExp = value;
                SetModifier(true);
            }                
        }
    }

    /// <summary>
    /// 남은 기부 횟수
    /// </summary>
    public int REMAIN_DONATION_COUNT
    {
        get { return this.m_nRemainDonationCount; }
        set
        {
            if (value != m_nRemainDonationCount)
            {
                m_nRemainDonationCount = value;
                SetModifier(true);
            }                
        }
    }

    /// <summary>
    /// 기사단 탈퇴 이유
    /// </summary>
    public eGuildQuitReason GUILD_QUIT_REASON
    {
        get { return this.m_eQuitReason; }
        set
        {
            if (value != m_eQuitReason)
            {
                m_eQuitReason = value;
                SetModifier(true);
            }                            
        }
    }

    /// <summary>
    /// 기사단 탈퇴 시간
    /// </summary>
    public long QUIT_TIME_STAMP
    {
        get { return this.m_lQuitTimeStamp; }
        set
        {
            if (value != m_lQuitTimeStamp)
            {
                m_lQuitTimeStamp = value;
                SetModifier(true);
            }
        }
    }

    /// <summary>
    /// 기사단 유저 총 성지점수(랭킹용)
    /// </summary>
    public int SHRINE_POINT
    {
        get { return this.m_nShrinePoint; }
        set
        {
            if (value != m_nShrinePoint)
            {
                m_nShrinePoint = value;
                SetModifier(true);
            }
        }
    }

    public long LAST_ATTENDANCE
    {
        get { return this.m_LastAttendance; }
        set
        {
            if (value != m_LastAttendance)
            {
                m_LastAttendance = value;
                SetModifier(true);
            }
        }
    }

    /// <summary>
    /// 대표 캐릭터 정보
    /// </summary>
    public RepresentInstance REPRESENT_INFO
    {
        get { return this.m_csRepresentInfo; }
        set
        {
            this.m_csRepresentInfo = value;
        }
    }

    /// <summary>
    /// 알람
    /// </summary>
    public List<GuildMemberAlert> ALERT
    {
        get { return m_alert; }
    }
    #endregion


    /// <summary>
    /// Data 파싱 - Parsing Function
    /// </summary>
    /// <param name="jsonData">파싱 할 json 데이터, string.Empty 일 경우 실패를 리턴합니다.</param>
    /// <returns>true: 성공, false: 실패</returns>
    public override bool Parse(string jsonData)
    {
        // 검사
        SimpleJSON.JSONObject dicData = SimpleJSON.JSON.Parse(jsonData) as SimpleJSON.JSONObject;
        // A string that is not a JSON object yields null here, so the overload below returns false
        // without touching any field.
        return Parse(dicData);
    }

    /// <summary>
    /// Data 파싱 - Parsing Function
    /// </summary>
    /// <param name="dicData">파싱 할 json 데이터, string.Empty 일 경우 실패를 리턴합니다.</param>
    /// <returns>true: 성공, false: 실패</returns>
    public override bool Parse(SimpleJSON.JSONObject dicData)
    {
        // 검사
        if (dicData == null)
            return false;

        // 데이터 복사
        this.GUILD_UUID = JSONDataStruct.GetDataString(dicData, "GUILD_UUID");                              // 기사단 인스턴스 uuid
        // Each setter flags the record modified only when the parsed value differs, so re-parsing
        // identical data leaves the modifier state as it was.
        this.USER_UUID = JSONDataStruct.GetDataString(dicData, "USER_UUID");                               // 유저 인스턴스 uuid
        this.GUILD_RANK = JSONDataStruct.GetDataInt(dicData, "RANK");                                      // 기사단 랭크
        // Stored as a whole number; the cast to float loses precision above 2^24, e.g. 16777217
        // reads back as 16777216.
        this.DONATION_EXP = (float)JSONDataStruct.GetDataLong(dicData, "DONATION_EXP");                    // 누적 기부 경험치
        this.REMAIN_DONATION_COUNT = JSONDataStruct.GetDataInt(dicData, "REMAIN_DONATION");                // 일일 기부 가능 횟수
        this.GUILD_QUIT_REASON = (eGuildQuitReason)JSONDataStruct.GetDataInt(dicData, "QUIT_REASON");      // 기사단 탈퇴 사유
        this.QUIT_TIME_STAMP = JSONDataStruct.GetDataLong(dicData, "QUIT_TIME");                           // 기사단 탈퇴 시간
        this.SHRINE_POINT = JSONDataStruct.GetDataInt(dicData, "SHRINE_POINT");                            // 기사단 유저 총 성지점수(랭킹용)
        this.NICK_NAME = JSONDataStruct.GetDataString(dicData, "NICK_NAME");                               // 기사단 유저 닉네임        
        this.LAST_ATTENDANCE = JSONDataStruct.GetDataLong(dicData, "LAST_ATTENDANCE");                     // 출석체크 저장용

        // Alerts are appended, not replaced, so parsing twice into the same instance duplicates
        // them.
        SimpleJSON.JSONArray listAlert = JSONDataStruct.GetDataObject<SimpleJSON.JSONArray>(dicData, "ALERT");   // 기사단 멤버 알림.
        if (listAlert != null)
        {
            foreach (SimpleJSON.JSONObject obj in listAlert)
            {
                GuildMemberAlert add_temp = GuildMemberAlert.ParseToInstance(obj);
                m_alert.Add(add_temp);
            }
        }
        // Reward indices are appended without the duplicate check ObtainShrineReward applies, so a
        // stored list with repeats keeps them.
        SimpleJSON.JSONArray listShrineReward = JSONDataStruct.GetDataObject<SimpleJSON.JSONArray>(dicData, "SHRINE_REWARD");    // 받은 성지 개별 보상.
        if (listShrineReward != null)
        {
            foreach (SimpleJSON.JSONNode index in listShrineReward)
            {
                m_listShrineRewardGet.Add((int)index);
            }
        }

        // Returns true even when every key is missing; absent keys fall to the JSONDataStruct
        // defaults.
        return true;
    }

	/// <summary>
	/// Data 파싱 - Parsing Function
	/// </summary>
	/// <param name="strData">파싱 할 json 데이터, string.Empty 일 경우 Instance 를 생성해서 리턴합니다.</param>
	/// <returns>GuildMemberInfoData: instance</returns>
	public static GuildMemberInstanceInfo ParseToInstance(string strData)
    {
        GuildMemberInstanceInfo csInstance = new GuildMemberInstanceInfo();
        csInstance.Parse(strData);
        return csInstance;
    }

    /// <summary>
    /// Data 파싱 - Parsing Function
    /// </summary>
    /// <param name="dicData">파싱 할 json 데이터, null 일 경우 Instance 를 생성해서 리턴합니다.</param>
    /// <returns>GuildMemberInfoData: instance</returns>
    public static GuildMemberInstanceInfo ParseToInstance(SimpleJSON.JSONObject dicData)
    {
        GuildMemberInstanceInfo csInstance = new GuildMemberInstanceInfo();
        csInstance.Parse(dicData);
        return csInstance;
    }

    /// <summary>
    /// DB에 삽입할 Data로 변경
    /// </summary>
    /// <returns>json string data</returns>
    public override string ToString()
    {
        // GUILD_UUID and REPRESENT_INFO are not written, so a record read back from this string
        // has them only if set elsewhere.
        SimpleJSON.JSONObject dicData = JSONDataStruct.MakeDictionary();

        // 데이터 복사
        dicData["USER_UUID"] = this.USER_UUID;                      // 유저 인스턴스 uuid
        dicData["RANK"] = this.GUILD_RANK;                          // 기사단 랭크
        // Written as a float but read back through GetDataLong in Parse, so any fractional part of
        // donated exp is dropped on reload.
        dicData["DONATION_EXP"] = this.DONATION_EXP;                // 누적 기부 경험치
        dicData["QUIT_REASON"] = (int)this.GUILD_QUIT_REASON;       // 기사단 탈퇴 사유
        dicData["QUIT_TIME"] = this.QUIT_TIME_STAMP;                // 기사단 탈퇴 시간
        dicData["REMAIN_DONATION"] = this.REMAIN_DONATION_COUNT;    // 일일 기부 가능 횟수
        dicData["SHRINE_POINT"] = this.SHRINE_POINT;                // 기사단 유저 총 성지점수(랭킹용)
        dicData["NICK_NAME"] = this.NICK_NAME;                      // 기사단 유저 닉네임
        dicData["LAST_ATTENDANCE"] = this.LAST_ATTENDANCE;          // 출석체크 최종일        

        SimpleJSON.JSONArray listAlert = JSONDataStruct.MakeArray();
        // Empty lists still produce an empty array, so the ALERT and SHRINE_REWARD keys are always
        // present.
        if (m_alert.Count>0)
        {
            foreach (var a in m_alert)
            {
                listAlert.Add(a.ToDictionary());
            }            
        }

        dicData["ALERT"] = listAlert;

        SimpleJSON.JSONArray listShrineReward = JSONDataStruct.MakeArray();
        if (m_listShrineRewardGet.Count > 0)
        {
            for (int i = 0; i < m_listShrineRewardGet.Count; ++i)
            {
                listShrineReward.Add(m_listShrineRewardGet[i]);
            }
        }
        dicData["SHRINE_REWARD"] = listShrineReward;

        string strReturn = dicData.ToString();
        // The string is taken before Dispose so the returned text does not depend on the disposed
        // object.
        dicData.Dispose();
        return strReturn;
    }

    /// <summary>
    /// 멤버 가입 시 셋팅 입니다.
    /// </summary>
    /// <param name="rank">A.E.P.M. 으로 가입시점에 셋팅합니다.</param>
    /// <param name="reason">default: None</param>
    public void InitMemberInfo(eGuildMemberRank rank, eGuildQuitReason reason = eGuildQuitReason.None)
    {
        // 초기화
        GUILD_RANK = (int)rank;
        DONATION_EXP = 0;
        GUILD_QUIT_REASON = eGuildQuitReason.None;
        QUIT_TIME_STAMP = 0;
        REMAIN_DONATION_COUNT = GuildSettings.DonationMaxCountPerDay;
        SHRINE_POINT = 0;
    }

    /// <summary>
    /// 기본 멤버 가입 시 셋팅
    /// </summary>
    public void InitMemberInfo()
    {
        // 초기화
        GUILD_RANK = (int)eGuildMemberRank.TYPE_RANK_4;
        DONATION_EXP = 0;
        GUILD_QUIT_REASON = eGuildQuitReason.None;
        QUIT_TIME_STAMP = 0;
        REMAIN_DONATION_COUNT = GuildSettings.DonationMaxCountPerDay;
        SHRINE_POINT = 0;
    }

    /// <summary>
    /// 해산 시 Leader 인스턴스에 셋팅
    /// </summary>
    public void DisperseInit()
    {
        GUILD_RANK = (int)eGuildMemberRank.TYPE_RANK_4;
        GUILD_QUIT_REASON = eGuildQuitReason.Guild_Disperse;
        DONATION_EXP = 0;
        // Ticks from local time, 100 ns units since 0001-01-01; leaving as banished below stores 0
        // instead.
        QUIT_TIME_STAMP = System.DateTime.Now.Ticks;
        REMAIN_DONATION_COUNT = GuildSettings.DonationMaxCountPerDay;
        SHRINE_POINT = 0;
    }

    /// <summary>
    /// 추방		
    /// </summary>
    public void BanashiInit()
    {
        GUILD_RANK = (int)eGuildMemberRank.TYPE_APPLICATION_BANISH;
        GUILD_QUIT_REASON = eGuildQuitReason.Banished;
        DONATION_EXP = 0;
        // Zero means no quit time, so banishment records no timestamp, unlike quit and disperse.
        QUIT_TIME_STAMP = 0;
        REMAIN_DONATION_COUNT = GuildSettings.DonationMaxCountPerDay;
        SHRINE_POINT = 0;
    }

    /// <summary>
    /// 일반 탈퇴 시 셋팅
    /// </summary>
    public void QuitInit()
    {
        GUILD_RANK = (int)eGuildMemberRank.TYPE_NORMAL_QUIT;
        GUILD_QUIT_REASON = eGuildQuitReason.Normal_Quit;
        DONATION_EXP = 0;
        QUIT_TIME_STAMP = System.DateTime.Now.Ticks;
        REMAIN_DONATION_COUNT = GuildSettings.DonationMaxCountPerDay;
        SHRINE_POINT = 0;
    }

    /// <summary>
    /// 길드가입 시 가입자에 대한 패킷 초기화
    /// </summary>
    /// <param name="userUUID">가입자 UUID</param>
    /// <param name="guildUUID">가입할 길드 UUID</param>
    /// <param name="rank">한번 enum 타입으로 캐스팅 후 다시 int 타입으로 넣어줘야함</param>
    /// <param name="dicRepresent">대표 캐릭터 정보</param>
    public void GuildMemberApplyInit(string userUUID, string guildUUID, eGuildMemberRank rank, SimpleJSON.JSONObject dicRepresent)
    {
        // Any missing argument leaves the record untouched with no error reported.
        if (string.IsNullOrEmpty(userUUID) || string.IsNullOrEmpty(guildUUID) || dicRepresent == null)
            return;

        // Parsed first because NICK_NAME is copied from the represent info at the end.
        this.REPRESENT_INFO.Parse(dicRepresent);

        // Resets to the member rank, which the next lines overwrite with the given rank.
        InitMemberInfo();

        USER_UUID = userUUID;
        GUILD_UUID = guildUUID;
        GUILD_RANK = (int)rank;
        NICK_NAME = this.REPRESENT_INFO.NICKNAME;
    }

	/// <summary>
	/// 성지점수 초기화
	/// </summary>
	public void ShrineInit()
    {
        this.SHRINE_POINT = 0;
    }    

	/// <summary>
	/// 기사단 순위 변경 시 셋팅
	/// </summary>
	/// <param name="eRank">변경될 순위</param>
	/// <param name="eLastRank">이전 순위, result 가 true 일때만 의미가 있습니다.</param>
	/// <returns>true: 성공, false: 실패</returns>
	public bool ChangeRank( eGuildMemberRank eRank, out eGuildMemberRank eLastRank )
    {
        // Read before the write; the result is always true, so eLastRank is always meaningful.
        eLastRank = (eGuildMemberRank)this.m_nGuildRank;
        this.GUILD_RANK = (int)eRank;       // 순위 수정
        return true;
    }

	/// <summary>
	/// 경험치 기부
	/// </summary>
	/// <param name="fExp">기부할 경험치</param>
	/// <returns>누적 기부 경험치</returns>
	public float AddDonationExp( float fExp )
    {
        float total_exp = this.DONATION_EXP;
        // The setter marks the record modified only if fExp is non-zero.
        this.DONATION_EXP = total_exp + fExp;

        return DONATION_EXP;
    }

	#region 기사단 성지 개별지급 보상 받은 경우
	
	/// <summary>
	/// 성지 개별지급 보상 받기
	/// </summary>
	/// <param name="index">지급 리워드 index</param>
	/// <returns>true: 성공, false: 실패</returns>
	public bool ObtainShrineReward( int index )
    {
        // 이미 받은 보상이라면 return false
        if ( m_listShrineRewardGet.Contains( index ) == true )
            return false;

        // 보상 받았다고 리스트에 추가 후 return true
        this.m_listShrineRewardGet.Add( index );
        // Only a newly added index marks the record modified; a repeated claim changes nothing.
        SetModifier( true );
        return true;
    }
    #endregion

    #region 성지관련 초기화
    /// <summary>
    /// 유저정보 초기화
    /// </summary>
    public void InitShrineData()
    {
        SHRINE_POINT = 0; 

        InitShrineRewardList();
    }

    /// <summary>
    /// 개별 성지 리워드 리스트 초기화
    /// </summary>
    public void InitShrineRewardList()
    {
        m_listShrineRewardGet.Clear();
        // Always marks modified, even when the list was already empty.
        SetModifier(true);
    }

    /// <summary>
    /// 길마 노동으로 인한 유저 성지점수 추가
    /// </summary>
    /// <param name="point"></param>
    public void AddShrinePoint(int point)
    {
        SHRINE_POINT += point;
    }
    #endregion

    /// <summary>
    /// 길드마스터 직위해제 시 기능하는 함수. 유저에게 가는 알람을 초기화함
    /// </summary>
    public void AlertClear()
    {
        ALERT.Clear();
        SetModifier(true);
    }

    /// <summary>
    /// 길드원 출석체크.
    /// </summary>
    /// <returns></returns>
    public long AttendanceCheck()
    {
        // Midnight ticks of the local day: one reward per calendar day, e.g. a check at 23:59 and
        // again at 00:01 both pay.
        if (LAST_ATTENDANCE == 0 || LAST_ATTENDANCE < System.DateTime.Now.Date.Ticks)
        {
            // Looks up the guild by user, not by GUILD_UUID; if none is found nothing is updated
            // and the day stays unclaimed.
            GuildInstanceInfo ginfo = BaseManager<GuildManager>.Instance.GetGuildInfoByUserID(USER_UUID);
            if (ginfo == null)
            {
                return 0;
            }
            float bonus = BaseManager<GuildManager>.Instance.GetGuildSkillValue(ginfo, eGuildSkillLineType.TYPE_GUILD_EXP_BONUS);
            // Skill value is a percent, e.g. base 100 with bonus 20 gives 100 * 1.2 = 120.
            float gain = GuildSettings.ExpGainByAttendance * (1 + (bonus * 0.01f));
            ginfo.AddGuildExp(gain);
            AddDonationExp(gain);
            // Attendance also refills today's donation count to the daily maximum.
            REMAIN_DONATION_COUNT = GuildSettings.DonationMaxCountPerDay;
            LAST_ATTENDANCE = System.DateTime.Now.Date.Ticks;
            // The gain is truncated for the return value, e.g. 120.6 returns 120, while the full
            // float was added.
            return (long)gain;
        }
        return 0;
    }

    /// <summary>
    /// Appends to whatever ObtainedIdx already holds; it does not clear it first.
    /// </summary>
    public void MakeIndivisualShrinePacket(DetailGuildPacketSTOC packet)
    {
        foreach (var a in m_listShrineRewardGet)
        {
            packet.shrineData.ObtainedIdx.Add(a);
        }
    }

    /// <summary>
    /// 유저 기사단 정보 초기 로딩 시 보낼 데이터 제조.
    /// </summary>
    /// <returns>기사단 멤버 정보 패킷</returns>
    public GuildMeberPacketSTOC MakeGuildMemberInfoPacket()
    {
        GuildMeberPacketSTOC userGuildInfoMsg = new GuildMeberPacketSTOC();
        userGuildInfoMsg.DonateExp = this.DONATION_EXP;
        userGuildInfoMsg.Rank = (eGuildMemberRank)this.GUILD_RANK;
        userGuildInfoMsg.RemainedDonationCount = this.REMAIN_DONATION_COUNT;
        userGuildInfoMsg.userUUID = this.USER_UUID;
        userGuildInfoMsg.Reason = this.GUILD_QUIT_REASON;
        userGuildInfoMsg.nickName = this.NICK_NAME;
        // Hands the live objects to the packet; later changes to this record show in it until it
        // is sent.
        userGuildInfoMsg.RepresentInfo = this.REPRESENT_INFO;
        userGuildInfoMsg.ShrinePoint = this.SHRINE_POINT;
        userGuildInfoMsg.alertList = this.ALERT;
        switch ((eGuildMemberRank)this.GUILD_RANK)
        {
            case eGuildMemberRank.TYPE_APPLICATION:

                userGuildInfoMsg.MemberType = eGuildMemberType.Applicant;

                break;
            case eGuildMemberRank.TYPE_NONE:

                userGuildInfoMsg.MemberType = eGuildMemberType.None;

                break;

            // Every other rank, including banned and quit ones, is reported as Member.
            default:

                userGuildInfoMsg.MemberType = eGuildMemberType.Member;

                break;
        }

        return userGuildInfoMsg;
    }
}

/*
 * Holds one user's part in an emergence raid: the user id, the raid UUID, accumulated damage and
 * the represent info, with JSON conversion both ways and two ranking comparisons. The USER_UUID,
 * EMERGENCE_ID and TOTAL_DAMAGE setters raise the modifier flag only when the value actually
 * changes, and raising it also sets the inherited FreshData. Parse assigns through those setters,
 * so loading data that differs from the current values marks the object as modified.
 */
using SimpleJSON;

public class EmergenceJoinMember : BaseData
{
    #region [작업내용] 맴버 변수
    private string m_strUserUUID        = string.Empty;
    private string m_emergenceUUID      = string.Empty;
    private int m_nTotalDamage          = 0;
    private bool m_bModifier            = false;
    /// <summary>
    /// Starts as a default instance so ToDictionary and Parse have an object to use before SetUser
    /// replaces it.
    /// </summary>
    private RepresentInstance m_RepresenctInstance = new RepresentInstance();
    #endregion

    #region [작업내용] 생성자 소멸자
    /// <summary>
    /// 생성자
    /// </summary>
    public EmergenceJoinMember()
    {

    }
    #endregion

    #region [작업내용] 함수
    public RepresentInstance GetRepresentInstance()
    {
        return m_RepresenctInstance;
    }

    /// <summary>
    /// 수정된 값이 존재하는지
    /// </summary>
    public void SetModifier(bool bModifier)
    {
        m_bModifier = bModifier;

        // Clearing the flag leaves FreshData untouched; only setting it to true changes FreshData.
        if (bModifier == true)
        {
            FreshData = true;
        }
    }
    #endregion

    #region [작업내용] 프로퍼티
    /// <summary>
    /// 플레이어 UUID
    /// </summary>
    public string USER_UUID
    {
        get { return m_strUserUUID; }
        set
        {
            if (m_strUserUUID != value)
            {
                m_strUserUUID = value;
                this.SetModifier(true);
            }
        }
    }
    /// <summary>
    /// 고유키
    /// </summary>
    public string EMERGENCE_ID
    {
        get { return m_emergenceUUID; }
        set
        {
            if (m_emergenceUUID != value)
            {
                m_emergenceUUID = value;
                this.SetModifier(true);
            }
        }
    }
    /// <summary>
    /// 누적 데미지
    /// </summary>
    public int TOTAL_DAMAGE
    {
        get { return m_nTotalDamage; }
        set
        {
            if (m_nTotalDamage != value)
            {
                m_nTotalDamage = value;
                this.SetModifier(true);
            }
        }
    }
    #endregion

    #region [작업내용] 정보 셋처리 
    /// <summary>
    /// 데이터 셋
    /// </summary>
    public void SetUser(string emergenceUUID, string playerUUID, RepresentInstance representInfo)
    {
        this.EMERGENCE_ID               = emergenceUUID;
        this.USER_UUID                  = playerUUID;
        // The represent info is assigned directly, not through SetModifier, so this part of the
        // change does not raise the flag.
        this.m_RepresenctInstance       = representInfo;
    }
    #endregion
    #region [작업내용] 파일 생성
    /// <summary>
    /// 파일 생성
    /// </summary>
    public override JSONObject ToDictionary()
    {
        JSONObject data = JSONDataStruct.MakeDictionary();

        // The raid id is written under UUID, the same key Parse reads it back from.
        data["UUID"]                    = new JSONString(this.EMERGENCE_ID);
        data["USER_UUID"]               = new JSONString(this.m_strUserUUID);
        data["TOTAL_DAMAGE"]            = new JSONNumber(this.m_nTotalDamage);
        data["REPRESENT_INFO"]          = this.m_RepresenctInstance.ToDictionary();

        return data;
    }

    /// <summary>
    /// 스트링으로 출력하기
    /// </summary>
    public override string ToString()
    {
        JSONObject data = ToDictionary();
        // The string is produced before Dispose releases the dictionary.
        string strResult = data.ToString();

        data.Dispose();

        return strResult;
    }
    #endregion

    #region [작업내용] 파입 파싱
    /// <summary>
    /// 파일 생성 패킷 해석 
    /// </summary>
    public override bool Parse(JSONObject dicData)
    {
        if (null == dicData)
            return false;

        this.USER_UUID                  = JSONDataStruct.GetDataString(dicData, "USER_UUID");
        this.EMERGENCE_ID               = JSONDataStruct.GetDataString(dicData, "UUID");
        this.TOTAL_DAMAGE               = JSONDataStruct.GetDataInt(dicData, "TOTAL_DAMAGE");

        JSONObject reprentInfo             = JSONDataStruct.GetDataObject<JSONObject>(dicData, "REPRESENT_INFO");
        if (reprentInfo != null)
        {
            // REPRESENT_INFO is parsed into the existing instance when present; when absent, the
            // previous represent info is kept.
            this.m_RepresenctInstance.Parse(reprentInfo);
        }

        return true;
    }
    #endregion

    #region [작업내용] 스트링 형 데이터로 생성
    /// <summary>
    /// 스트링 형식 데이터로 파싱 
    /// </summary>
    public static EmergenceJoinMember ParseToInstance(string strData)
    {
        if (string.IsNullOrEmpty((strData)))
            return null;

        EmergenceJoinMember data = new EmergenceJoinMember();

        // If parsing fails the new instance is discarded and null is returned.
        if (false == data.Parse(strData))
            return null;

        return data;
    }

    /// <summary>
    /// JSON 데이터로 파싱 
    /// </summary>
    public static EmergenceJoinMember ParseToInstance(JSONObject dicData)
    {
        // Casting to object forces a reference null check, bypassing any == operator the JSON type
        // overloads.
        if (null == (object)dicData)
            return null;

        EmergenceJoinMember data = new EmergenceJoinMember();

        if (false == data.Parse(dicData))
            return null;

        return data;
    }
    #endregion

    #region [작업내용] 기여도로 순위 비교 처리 
    /// <summary>
    /// 기여도를 통한 순위 비교
    /// </summary>
    public static int CompareRanking(EmergenceJoinMember x, EmergenceJoinMember y)
    {
        // Null members and those with zero or negative damage rank last: x at 0 and y at 100
        // returns 1, putting y first.
        if (x == null || x.TOTAL_DAMAGE <= 0)
        {
            if (y == null || y.TOTAL_DAMAGE <= 0)
                return 0;

            return 1;
        }

        if (y == null || y.TOTAL_DAMAGE <= 0)
            return -1;

        // The operands are reversed so higher damage sorts first: x at 500 and y at 300 gives
        // 300.CompareTo(500) = -1, placing x ahead.
        return y.TOTAL_DAMAGE.CompareTo(x.TOTAL_DAMAGE);
    }

    /// <summary>
    /// 기여도를 비교한다.
    /// 오름차 순을 위해서 정렬이 처리 되어있다.
    /// </summary>
    public int CompareTo(EmergenceJoinMember other)
    {
        // This instance sorts after a null other; otherwise order follows TOTAL_DAMAGE, so 100
        // against 200 gives -1.
        if (other == null)
            return 1;

        int result = this.TOTAL_DAMAGE.CompareTo(other.TOTAL_DAMAGE);

        if (result == 0)
            return other.TOTAL_DAMAGE.CompareTo(this.TOTAL_DAMAGE);

        return result;
    }
    #endregion
}

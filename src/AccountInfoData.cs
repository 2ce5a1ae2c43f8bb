/*
 * Holds one account's login and profile state (player ID, access token, language, market, country,
 * nickname and database index) and converts it to and from a SimpleJSON object. The setters and
 * the SetLanguage/SetCountry helpers change a field only when the new value differs, then call
 * SetModifier(true), which also raises the base class's FreshData flag. ToDictionary writes the
 * fields under fixed keys. Parse reads the same keys back through those setters, so a successful
 * parse marks the object modified. ParseToInstance wraps construction and Parse in one call.
 */
using System;
using System.Globalization;
using SimpleJSON;
using UnityEngine;


/// <summary>
/// 계정정보
/// </summary>
[System.Serializable]
public class AccountInfoData : BaseData
{
    #region ::: Member Field :::
    /// <summary>
    /// 계정의 고유 ID
    /// </summary>
    [SerializeField]
    private string m_strPlayerId = string.Empty;

    /// <summary>
    /// 토큰
    /// </summary>
    [SerializeField]
    private string m_strAccessToken = string.Empty;

    /// <summary>
    /// 토큰 만료 시간
    /// </summary>
    [SerializeField]
    private long m_lAccessTokenExpiretTime;

    /// <summary>
    /// 언어
    /// </summary>
    [SerializeField]
    private CultureInfo m_language;

    /// <summary>
    /// 마켓
    /// </summary>
    [SerializeField]
    private eAccountMarketType m_eMarket;

    /// <summary>
    /// 국가
    /// </summary>
    [SerializeField]
    private RegionInfo m_country;

    /// <summary>
    /// 닉네임
    /// </summary>
    [SerializeField]
    private string m_strNickName = string.Empty;

    /// <summary>
    /// 연결하면 전달할DB 번호
    /// </summary>
    [SerializeField]
    private int m_iDatabaseIndex;

    /// <summary>
    /// 수정되었는지 여부
    /// </summary>
    [NonSerialized]
    private bool m_bModifier = false;

    /// <summary>
    /// 길드 서버 접속 여부
    /// </summary>
    [NonSerialized]
    private bool m_bLoginGuildServer = false;

    /// <summary>
    /// 게임서버 접속시 게임페이지의 DB 다운로드를 다시 받을 것인지 여부
    /// </summary>
    [NonSerialized]
    private bool m_bReloadDB = false;
    #endregion

    #region ::: Constructor :::
    /// <summary>
    /// Clear raises FreshData through SetModifier(true). The following SetModifier(false) resets
    /// only m_bModifier, because SetModifier never lowers FreshData.
    /// </summary>
    public AccountInfoData()
    {
        Clear();
        SetModifier(false);
    }
    #endregion

    #region ::: Property :::
    /// <summary>
    /// 플레이어 PK
    /// </summary>
    public string PlayerId
    {
        get
        {
            return m_strPlayerId;
        }
        set
        {
            // Equals is called on the stored string, so assigning the same value is a no-op and
            // records no modification; the other setters follow the same pattern.
            if (m_strPlayerId.Equals(value) == false)
            {
                m_strPlayerId = value;
                SetModifier(true);
            }
        }
    }

    /// <summary>
    /// 엑세스 토큰
    /// </summary>
    public string AccessToken
    {
        get
        {
            return m_strAccessToken;
        }
        set
        {
            if (m_strAccessToken.Equals(value) == false)
            {
                m_strAccessToken = value;
                SetModifier(true);
            }
        }
    }

    /// <summary>
    /// 언어
    /// </summary>
    public CultureInfo Language
    {
        get
        {
            return m_language;
        }
    }

    /// <summary>
    /// 마켓
    /// </summary>
    public eAccountMarketType Market
    {
        get
        {
            return m_eMarket;
        }
        set
        {
            if (m_eMarket != value)
            {
                m_eMarket = value;
                SetModifier(true);
            }
        }
    }

    /// <summary>
    /// 국가
    /// </summary>
    public RegionInfo Country
    {
        get
        {
            return m_country;
        }
    }

    /// <summary>
    /// 닉네임
    /// </summary>
    public string NickName
    {
        get
        {
            return m_strNickName;
        }
        set
        {
            if (m_strNickName.Equals(value) == false)
            {
                m_strNickName = value;
                SetModifier(true);
            }
        }
    }

    /// <summary>
    /// 연결하면 전달할DB 번호
    /// </summary>
    public int DatabaseIndex
    {
        get
        {
            return m_iDatabaseIndex;
        }
        set
        {
            if (value != m_iDatabaseIndex)
            {
                m_iDatabaseIndex = value;
                SetModifier(true);
            }
        }
    }

    /// <summary>
    /// 길드 서버 접속 여부
    /// </summary>
    public bool ConnectGuildServer
    {
        get { return m_bLoginGuildServer; }
    }

    /// <summary>
    /// 게임서버 접속시 게임페이지의 DB 다운로드를 다시 받을 것인지 여부
    /// </summary>
    public bool ReloadDB
    {
        get { return m_bReloadDB; }
        // Set directly, unlike the other setters, so changing it neither marks the object modified
        // nor raises FreshData. The field is NonSerialized for Unity, yet ToDictionary still
        // writes it and Parse still reads it.
        set { m_bReloadDB = value; }
    }
    #endregion

    #region ::: Public Method :::
    /// <summary>
    /// 길드 서버 접속
    /// </summary>
    public void CheckLoginGuildServer()
    {
        // Only ever set to true, and Clear leaves it alone, so once set it stays true for the
        // object's lifetime.
        m_bLoginGuildServer = true;
    }

    /// <summary>
    /// 수정여부 플래그 설정
    /// </summary>
    /// <param name="bModifier">수정여부</param>
    public void SetModifier(bool bModifier)
    {
        m_bModifier = bModifier;

        // FreshData is raised on true but untouched on false, so clearing the modified flag never
        // hides an earlier change from the base class.
        if (bModifier)
        {
            FreshData = true;
        }
    }

    /// <summary>
    /// 언어 설정
    /// </summary>
    /// <param name="strLang">언어</param>
    /// <returns>설정 성공여부</returns>
    public bool SetLanguage(string strLang)
    {
        if (string.IsNullOrEmpty(strLang))
        {
            return false;
        }

        // Compares against the two-letter code. With an en-US culture (code "en"),
        // SetLanguage("en") returns true without replacing it, while SetLanguage("en-US") rebuilds
        // the culture because "en" differs from "en-US".
        if ((m_language == null) ||
            (m_language != null && m_language.TwoLetterISOLanguageName.Equals(strLang) == false))
        {
            try
            {
                // GetCultureInfo throws CultureNotFoundException for an unknown name; the catch
                // returns false and keeps the previous language.
                m_language = CultureInfo.GetCultureInfo(strLang);

                SetModifier(true);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // Reached when the code already matches: reports success without marking anything
        // modified.
        return true;
    }

    /// <summary>
    /// 국가 설정
    /// </summary>
    /// <param name="strCountry">국가</param>
    /// <returns>설정 성공여부</returns>
    public bool SetCountry(string strCountry)
    {
        if (string.IsNullOrEmpty(strCountry))
        {
            return false;
        }

        // TwoLetterISORegionName is upper case, so SetCountry("kr") on a KR region never matches
        // and rebuilds the region and marks the object modified on every call, whereas "KR" is a
        // no-op.
        if ((m_country == null) ||
            (m_country != null && m_country.TwoLetterISORegionName.Equals(strCountry) == false))
        {
            try
            {
                // RegionInfo throws ArgumentException for a name it does not recognise; the catch
                // then returns false and keeps the old region.
                m_country = new RegionInfo(strCountry);

                SetModifier(true);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 정보를 초기화 한다.
    /// </summary>
    public void Clear()
    {
        m_strPlayerId = string.Empty;
        m_strAccessToken = string.Empty;
        m_lAccessTokenExpiretTime = 0;

        m_language = null;
        m_eMarket = eAccountMarketType.None;
        m_country = null;

        m_strNickName = string.Empty;

        // Counts the reset as a change. m_iDatabaseIndex and the three NonSerialized flags keep
        // their current values.
        SetModifier(true);
    }
    #endregion

    #region ::: BaseData 구현 :::

    public override string ToString()
    {
        // Serialises the ToDictionary result and disposes the temporary JSONObject once its text
        // has been taken.
        JSONObject dicJsonData = ToDictionary();
        string strEncrypt = dicJsonData.ToString();
        dicJsonData.Dispose();
        return strEncrypt;
    }

    public override JSONObject ToDictionary()
    {
        JSONObject dicData = JSONDataStruct.MakeDictionary();

        dicData["PlayerId"] = PlayerId;
        dicData["AccessToken"] = AccessToken;

        // Lang, Market and Country are written only when set, and Parse checks ContainsKey before
        // reading them, so an unset value stays null or None after a round trip. For example, a ko
        // culture is written as "Lang":"ko".
        if (Language != null)
        {
            dicData["Lang"] = Language.TwoLetterISOLanguageName;
        }

        if (Market != eAccountMarketType.None)
        {
            // Written as the enum member name, which Parse reads back with a case-insensitive
            // Enum.Parse.
            dicData["Market"] = Market.ToString();
        }

        if (Country != null)
        {
            dicData["Country"] = Country.TwoLetterISORegionName;
        }

        dicData["NickName"] = NickName;

        dicData["DatabaseIndex"] = DatabaseIndex;

        dicData["ReloadDB"] = ReloadDB;

        return dicData;
    }

    /// <summary>
    /// 파싱하기
    /// </summary>
    /// <param name="dicData">진짜 데이터</param>
    /// <returns>파싱 성공 여부</returns>
    public override bool Parse(JSONObject dicData)
    {
        // Null or empty input returns false before any field is touched.
        if (null == dicData || dicData.Count == 0)
        {
            return false;
        }

        // These two assignments run before the try block, so a later failure still leaves the new
        // PlayerId and AccessToken applied.
        PlayerId = JSONDataStruct.GetDataString(dicData, "PlayerId");
        AccessToken = JSONDataStruct.GetDataString(dicData, "AccessToken");

        try
        {
            // SetLanguage and SetCountry catch their own exceptions, and their false result is
            // ignored here, so a bad Lang or Country value is skipped without failing the parse.
            if (JSONDataStruct.ContainsKey(dicData, "Lang"))
            {
                SetLanguage(JSONDataStruct.GetDataString(dicData, "Lang"));
            }

            if (JSONDataStruct.ContainsKey(dicData, "Market"))
            {
                // Enum.Parse throws on a name that is not a member of eAccountMarketType. The
                // catch then returns false, which skips Country, NickName, DatabaseIndex and
                // ReloadDB.
                Market = (eAccountMarketType)Enum.Parse(typeof(eAccountMarketType), JSONDataStruct.GetDataString(dicData, "Market"), true);
            }

            if (JSONDataStruct.ContainsKey(dicData, "Country"))
            {
                SetCountry(JSONDataStruct.GetDataString(dicData, "Country"));
            }
        }
        catch (Exception)
        {
            return false;
        }

        NickName = JSONDataStruct.GetDataString(dicData, "NickName");

        DatabaseIndex = JSONDataStruct.GetDataInt(dicData, "DatabaseIndex");

        ReloadDB = JSONDataStruct.GetDataBool(dicData, "ReloadDB");

        return true;
    }

    /// <summary>
    /// json의 데이터 타입을 파싱하여 인스턴스 생성
    /// </summary>
    /// <param name="strData">json 문자열</param>
    /// <returns>생성된 인스턴스</returns>
    public static AccountInfoData ParseToInstance(string strData)
    {
        AccountInfoData infoData = new AccountInfoData();
        // Parse's result is discarded, so an instance is returned even when parsing fails. It
        // holds whatever fields were applied before the failure.
        infoData.Parse(strData);

        return infoData;
    }

    /// <summary>
    /// json의 데이터 타입을 파싱하여 인스턴스 생성
    /// </summary>
    /// <param name="dicData">json 데이터</param>
    /// <returns>생성된 인스턴스</returns>
    public static AccountInfoData ParseToInstance(JSONObject dicData)
    {
        AccountInfoData infoData = new AccountInfoData();
        infoData.Parse(dicData);

        return infoData;
    }
    #endregion
}

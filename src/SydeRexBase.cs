using MiniJSON;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Base for every game-server API request. Subclasses give the API name and body; this class builds
/// headers, URL and POST body. Instances are handed back to the API manager on Dispose or Release.
/// </summary>
public abstract class SydeRexBase : IDisposable
{    
    #region Static Variable
    //--------------------------------------------------------------
    public static bool ConfigLoaded { get; private set; }

    /// <summary>
    /// 캐릭터 템플릿정보에서 다국어 처리된 캐릭터의 이름을 가져옵니다.
    /// </summary>
    /// <param name="characterTemplate">캐릭터테이블 템플릿을 통해 생성되는 참조 데이터</param>
    /// <returns>다국어 처리된 캐릭터 이름</returns>
    public static string GetCharacterName(CharacterTemplateData characterTemplate)
    {
        if (characterTemplate == null)
            return null;

        return BaseManager<StringTable>.Instance.GetString(
            BaseManager<CharacterManager>.Instance.GetCharacterInfo(characterTemplate, eCharacterInfoDataType.NAME));
    }

    /// <summary>
    /// 아이템의 템플릿을 이용해 아이템 이름 얻기
    /// </summary>
    /// <param name="itemTemplate">아이템 템플릿</param>
    public static string GetItemName(BaseItemTemplate itemTemplate)
    {
        if (itemTemplate == null)
            return null;

        return BaseManager<StringTable>.Instance
               .GetString(BaseManager<ItemManager>.Instance.GetItemInfo(itemTemplate, eItemInfoDataType.NAME));
    }
    //--------------------------------------------------------------
    #endregion

#region Variable
//--------------------------------------------------------------
    //KakaoGameServerType으로 Parsing된 값
    public readonly static KakaoGameServerType ServerType;

    // KakaoGame appId 값
    public readonly static string AppId;
    // KakaoGame appSecret 값
    public readonly static string AppSecret;
    // KakaoGame adminKey 값
    public readonly static string AdminKey;
    // 점검용 서버 주소
    public readonly static string Alpha_url;
    // 개발용 샌드박스 서버 주소
    public readonly static string Sandbox_url;
    // QA 서버 주소
    public readonly static string QA_url;
    // 실제 카카오게임서버 주소
    public readonly static string Real_url;
    // 카카오게임서버 API 호출 나머지 주소
    public readonly static string ServiceString;
    // Batch용 카카오게임서버 API호출 나머지 주소
    public readonly static string BatchString;
    // 카카오게임서버 API버전 주소
    public readonly static string Version;
    // Header의 Content-Type값
    public readonly static string ContentType;
    // Header의 Authorization값
    public readonly static string Authorization;

    // Batch요청이 가능한 API 이름들
    static private readonly string[] BatchableAPIName =
    {
        "log/writeResourceLog",
        "log/writeActionLog",
        "log/writeItemLog",
        "log/writeRoundLog",
        "leaderboard/v4/accumulateScore",
        "leaderboard/v4/reportScore",
        "push/online/send",
        "push/smart/send"
    };
    private const string AuthorizationPrefix = "KakaoAK";
//------------------------------------------------------------------
    #endregion
    static SydeRexBase()
    {
        // Static config is read once per app domain. Any failure leaves ConfigLoaded false, so
        // callers should check it before building requests.
        var json = new JSONDataStruct();
        if (!json.LoadJSONFile("KAKAO_GAME_INFO"))
            return;

        var root = json.RootNode as SimpleJSON.JSONObject;
        if (root == null)
            return;

        try
        {
            // Keys other than the three special cases are matched by name to public static fields,
            // ignoring case, so a config key such as "real_url" fills Real_url.
            foreach (var node in root)
            {
                //값이 없으면 넘어감
                string value = node.Value;
                // Empty values are skipped, so the field keeps its default (null, or the first
                // enum value for ServerType).
                if (string.IsNullOrEmpty(value))
                    continue;

                switch (node.Key)
                {
                    case "ServerType":
                        // An unknown server type name throws here. The catch below then stops
                        // loading and leaves ConfigLoaded false, and later keys are never read.
                        ServerType = (KakaoGameServerType)Enum.Parse(typeof(KakaoGameServerType), value, true);
                        break;

                    case "AdminKey":
                        AdminKey = node.Value;
                        // Authorization is built from AdminKey, for example "KakaoAK abc" for
                        // AdminKey "abc". If AdminKey is missing from the file, Authorization
                        // stays null.
                        Authorization = string.Concat(AuthorizationPrefix, " ", AdminKey);
                        break;

                    case "Content-Type":
                        ContentType = node.Value;
                        break;

                    default:
                        // Readonly statics can only be set from here via reflection. A key with no
                        // matching field is silently ignored.
                        var field = typeof(SydeRexBase).GetField(node.Key, BindingFlags.Static | BindingFlags.Public | BindingFlags.IgnoreCase | BindingFlags.SetField);
                        if (field != null)
                            field.SetValue(null, (string)node.Value);
                        break;
                }
            }
        }
        catch (Exception)
        {
            return;
        }
        // Reached only when every key was processed without an exception.
        ConfigLoaded = true;
    }

    public SydeRexBase(bool usePlayerId = false, bool useZat = false)
    {
        UsePlayerId = usePlayerId;
        UseZat = useZat;
        PlayerId = string.Empty;
        Zat = string.Empty;
    }

    //Request를 위한 Header Data
    protected Dictionary<string, string> m_headerDic = new Dictionary<string, string>();
    //Request를 위한 Body Data
    protected Dictionary<string, object> m_bodyDic = new Dictionary<string, object>();
    //요청에 대한 처리 결과 데이터를 값는 변수
    protected KGResponseBase m_response;

    private bool m_isBatchRequest;
    public bool IsBatchRequest
    {
        get { return m_isBatchRequest; }
        set
        {
            //Batch전용 메소드를 호출할 떼만 Batch요청임을 알려 줌
            if (value)
            {
                // Batch mode sticks only for API names in BatchableAPIName. For any other request,
                // setting true leaves it false, so GetURL uses ServiceString.
                if (BatchableAPIName.Contains(GetAPIName()))
                    m_isBatchRequest = true;
                else
                {
                    m_isBatchRequest = false;
                }
            }
            else
                m_isBatchRequest = value;
        }
    }
    public string APIName { get { return this.GetAPIName(); } }

    //Header playerId값
    public string PlayerId { get; protected set; }

    //Header zat값 (accessToken)
    public string Zat { get; protected set; }
    //Header에 playerId를 추가할지 여부
    public readonly bool UsePlayerId;
    //Header에 zat을 추가할지 여부
    public readonly bool UseZat;

    #region Virtual Methods
    //API 프로토콜 이름 필요시 오버라이드 해서 사용
    protected virtual string GetAPIName()
    {
        return string.Empty;
    }
    #endregion
    #region Methods
    //자동으로 Dispose체크할때 사용됨 (using구문)
    public void Dispose()
    {
        Release();
    }
    public void Release()
    {
        // Returns this instance to the manager's pool, so the caller must not use it after
        // Dispose.
        BaseManager<KakaoGame_OpenAPIManager>.Instance.ReleaseRequest<SydeRexBase>(this);
    }
    /// <summary>
    /// 초기화 메소드, 상속 받는 클래스에서 오버라이딩 해서 필드를 초기화 한다.
    /// 변수 초기화 or 각 필드에 맞는 템플릿 데이터 등을 찾아서 초기화 해 주는 용도로 사용
    /// </summary>
    virtual public void Clear()
    {
        //헤더 & 바디 초기화
        m_headerDic.Clear();
        m_bodyDic.Clear();

        PlayerId = string.Empty;
        Zat = string.Empty;
        // Resetting the batch flag matters because the pooled object may be reused for a request
        // that must not go to the batch path.
        IsBatchRequest = false;

        //Response는 Clear만 호출
        if (m_response != null)
            m_response.Clear();
    }
    /// <summary>
    /// 헤더의 정보를 설정한다.
    /// </summary>
    protected void SetHeaders()
    {
        // Headers are rebuilt on every MakePostRequest. Without this Clear, the Dictionary.Add
        // calls below would throw on duplicate keys.
        m_headerDic.Clear();
        SetBaseHeaders();
        SetAdditionHeaders();
    }
    /// <summary>
    /// 기본(항상 필요한) 헤더의 값을 설정한다
    /// </summary>
    private void SetBaseHeaders()
    {
        //Content-Type
        m_headerDic.Add("Content-Type", ContentType);

        //appId
        m_headerDic.Add(KakaoGameRequestHeader.appId.ToString(), AppId);

        //appSecret
        m_headerDic.Add(KakaoGameRequestHeader.appSecret.ToString(), AppSecret);

        //AdminKey 값으로 만들어진 Authorization
        m_headerDic.Add(KakaoGameRequestHeader.Authorization.ToString(), Authorization);
    }

    /// <summary>
    /// 선택적으로 추가할 수 있는 헤더 값을 설정한다.
    /// </summary>
    private void SetAdditionHeaders()
    {
        // PlayerId and Zat are sent as-is, even when empty, if the subclass enabled them.
        if (UsePlayerId)
            m_headerDic.Add(KakaoGameRequestHeader.playerId.ToString(), PlayerId);
        if (UseZat)
            m_headerDic.Add(KakaoGameRequestHeader.zat.ToString(), Zat);
    }
    /// <summary>
    /// body Dictionary에 데이터 추가
    /// </summary>
    protected bool AddBody(string name, object value)
    {
        //값이 유효하지 않으면 실패
        if (string.IsNullOrEmpty(name) || value == null)
        {
            return false;
        }

        // Indexer assignment overwrites an existing key, which lets SetNextBucketFrom and
        // SetNextPageKey replace the paging value.
        m_bodyDic[name] = value;
        return true;
    }
    /// <summary>
    /// url 주소 얻기
    /// </summary>
    private string GetURL()
    {
        string URL = string.Empty;

        switch (ServerType)
        {
            //점검서버 주소
            case KakaoGameServerType.Alpha:
                URL = Alpha_url;
                break;

            //샌드박스 서버 주소
            case KakaoGameServerType.Sandbox:
                URL = Sandbox_url;
                break;

            //QA 서버 주소
            case KakaoGameServerType.QA:
                URL = QA_url;
                break;

            //실제 카카오게임 서버 주소
            case KakaoGameServerType.Real:
                URL = Real_url;
                break;

            default:
                // An unknown server type yields an empty URL, not an exception.
                return string.Empty;
        }
        // URL = host + (BatchString or ServiceString) + Version + API name, concatenated with no
        // separators added, so the config values must carry their own slashes.
        return URL + ((IsBatchRequest) ? BatchString : ServiceString) + Version + this.GetAPIName();
    }
    /// <summary>
    /// body Dictionary를 Json으로 변환하고 바이트배열로 변환
    /// </summary>
    private byte[] GetPostData()
    {
        var reqJson = Json.Serialize(m_bodyDic);
        // The JSON is encoded as UTF-8 for the upload.
        var datas = Encoding.UTF8.GetBytes(reqJson);

        //Unity는 멀티바이트 처리하지 못함
        return datas;
    }
    #endregion
    #region Request
    /// <summary>
    /// 미리 정해진 규칙으로 현재 상속받아 구체화된 API 객체에 대한 POST 요청을 생성한다.
    /// </summary>
    public UnityWebRequest MakePostRequest()
    {
        //헤더 셋팅
        SetHeaders();

        // The URL is resolved after SetHeaders, using the current IsBatchRequest value.
        UnityWebRequest request = new UnityWebRequest(GetURL(), "POST");
        //공통 해더 추가
        foreach (var header in m_headerDic)
        {
            request.SetRequestHeader(header.Key, header.Value);
        }
        //Body값 입력
        UploadHandlerRaw bodyHandler = new UploadHandlerRaw(GetPostData());
        request.uploadHandler = bodyHandler;

        //응답결과 처리(Json)
        request.downloadHandler = new DownloadHandlerBuffer();

        //MakePostRequest()호출한 곳에서 request.Dispose()호출 필요
        return request;
    }
    /// <summary>
    /// 응답 객체
    /// </summary>
    /// <returns></returns>
    public KGResponseBase GetResponse()
    {
        return this.m_response;
    }
    #endregion
}

/*
 * Holds one friend-list entry (owner, friend nickname, relation type and a time value) and
 * converts it to and from SimpleJSON objects. Each setter for the four serialized fields raises
 * MODIFIER, which sets the base FreshData flag. As a result, parsing a record also marks it
 * modified. The represent data stays out of serialization: it is filled from a nested "REPRESENT"
 * object when parsing and stripped again by ToString.
 */
using UnityEngine;

/***************************************************************************
 * @brief  친구 정보
 ***************************************************************************/
public class FriendInstanceData : BaseData {
    [SerializeField] private eFriendInstanceType m_FriendType = eFriendInstanceType.NONE;
    [SerializeField] private string m_strOwnerNickName = string.Empty;
    [SerializeField] private string m_strFriendNickName = string.Empty;
    [SerializeField] private long m_lNextOperateValidTime = 0;


    /// <summary>
    /// Kept out of serialization, so it only exists after Parse or an explicit assignment.
    /// </summary>
    [System.NonSerialized] private RepresentInstance m_representInstance = null;

    /// <summary>
    /// Not marked SerializeField, so the modified state is not saved with the serialized fields and
    /// starts false.
    /// </summary>
    private bool m_bModifier = false;

    //--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//
    public FriendInstanceData() {

    }
    //--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//
    //--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//
    // get & set 함수들.
    //--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//

    /// <summary>
    /// 타입 정보
    /// </summary>
    public eFriendInstanceType FRIEND_INSTANCE_TYPE {
        get {
            return m_FriendType;
        }
        set {
            m_FriendType = value;
            // Marks the entry modified on every assignment, even when the value is unchanged.
            MODIFIER = true;
        }
    }
    /// <summary>
    /// 소유자
    /// </summary>
    public string OWNER_NICK_NAME {
        get {
            return m_strOwnerNickName;
        }
        set {
            m_strOwnerNickName = value;
            MODIFIER = true;
        }
    }
    /// <summary>
    /// 친구
    /// </summary>
    public string FRIEND_NICK_NAME {
        get {
            return m_strFriendNickName;
        }
        set {
            m_strFriendNickName = value;
            MODIFIER = true;
        }
    }
    /// <summary>
    /// 유지 시간
    /// </summary>
    public long VALID_TIME {
        get {
            return m_lNextOperateValidTime;
        }
        set {
            m_lNextOperateValidTime = value;
            MODIFIER = true;
        }
    }
    /// <summary>
    /// 변경사항이 있는지 체크.
    /// </summary>
    public bool MODIFIER {
        get {
            return m_bModifier;
        }
        set {
            m_bModifier = value;
            // Only a true value reaches FreshData; clearing MODIFIER leaves FreshData as it was.
            if (m_bModifier) {
                base.FreshData = true;
            }
        }
    }

    /// <summary>
    /// 보여줄 내용.
    /// </summary>
    public RepresentInstance REPRESENT_INSTANCE {
        get {
            return m_representInstance;
        }
        set {
            // Unlike the other setters, this does not raise MODIFIER, so changing only the
            // represent data does not mark the entry modified.
            m_representInstance = value;
        }
    }
    //--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//
    //--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//
    // 다른 함수들
    //--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//
    /// <summary>
    /// Json 데이터 전환.
    /// </summary>
    /// <param name="dicData"></param>
    /// <returns></returns>
    public static FriendInstanceData ParseToInstance(SimpleJSON.JSONObject dicData) {
        // Null input yields null rather than an empty instance.
        if (null == dicData) {
            return null;
        }

        FriendInstanceData newInstanceData = new FriendInstanceData();
        // Parse assigns through the setters, so a freshly parsed instance already has MODIFIER
        // set.
        newInstanceData.Parse(dicData);
        return newInstanceData;
    }
    /// <summary>
    /// string to Json 전환.
    /// </summary>
    /// <param name="strData"></param>
    /// <returns></returns>
    public static FriendInstanceData ParseToInstance(string strData) {
        if (string.IsNullOrEmpty(strData)) {
            return null;
        }

        // The as cast gives null when the text is valid JSON but not an object, and the overload
        // above then returns null.
        SimpleJSON.JSONObject dicData = SimpleJSON.JSON.Parse(strData) as SimpleJSON.JSONObject;
        FriendInstanceData newInstanceData = ParseToInstance(dicData);
        if (null != dicData) {
            dicData.Dispose();
        }
        return newInstanceData;
    }

    public override bool Parse(SimpleJSON.JSONObject dicData) {
        UUID = JSONDataStruct.GetDataString(dicData, "UUID");
        // The "USER_UUID" key feeds the owner nickname; ToDictionary writes it back under the same
        // key.
        OWNER_NICK_NAME = JSONDataStruct.GetDataString(dicData, "USER_UUID");
        FRIEND_NICK_NAME = JSONDataStruct.GetDataString(dicData, "NICKNAME");
        FRIEND_INSTANCE_TYPE = (eFriendInstanceType)JSONDataStruct.GetDataInt(dicData, "FRIEND_TYPE");
        VALID_TIME = JSONDataStruct.GetDataLong(dicData, "VALID_TIME");

        SimpleJSON.JSONObject dicRepresentData = JSONDataStruct.GetDataObject<SimpleJSON.JSONObject>(dicData, "REPRESENT");
        // When "REPRESENT" is absent, any represent data already held is kept, which matters when
        // an existing entry is parsed again.
        if (null != dicRepresentData) {
            RepresentInstance representData = RepresentInstance.ParseToInstance(dicRepresentData);
            REPRESENT_INSTANCE = representData;
        }

        return true;
    }
    public override string ToString() {
        SimpleJSON.JSONObject dicData = this.ToDictionary();
        //@ 대표정보는 별도로 가져오는 부분들이 많기 때문에 삭제.
        if (dicData.ContainsKey("REPRESENT")) {
            // Removed before stringifying, so the text form never carries represent data.
            dicData.Remove("REPRESENT");
        }
        string strResult = dicData.ToString();
        dicData.Dispose();
        return strResult;
    }

    /// <summary>
    /// Uses the same keys Parse reads, so the five fields round-trip. The returned object belongs
    /// to the caller, as ToString shows by disposing it.
    /// </summary>
    public override SimpleJSON.JSONObject ToDictionary() {
        SimpleJSON.JSONObject dicResult = JSONDataStruct.MakeDictionary();
        dicResult.Add("UUID", UUID);
        dicResult.Add("USER_UUID", OWNER_NICK_NAME);
        dicResult.Add("NICKNAME", FRIEND_NICK_NAME);
        dicResult.Add("FRIEND_TYPE", (int)FRIEND_INSTANCE_TYPE);
        dicResult.Add("VALID_TIME", VALID_TIME);

        if (REPRESENT_INSTANCE != null) {
            dicResult.Add("REPRESENT", REPRESENT_INSTANCE.ToDictionary());
        }
        return dicResult;
    }
}

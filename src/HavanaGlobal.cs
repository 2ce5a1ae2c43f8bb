/*
 * Static helpers shared across the game: tuning constants, conversion of loosely typed values
 * (boxed numbers, strings, SimpleJSON nodes) into typed values with zero or empty defaults, MD5
 * hex digests, id generation, and small math, text and Unity helpers. Each dictionary getter looks
 * up a key and passes the found object to the object overload of the same name, so each type has
 * one conversion rule. Shader property IDs and animator hashes are memoized in static dictionaries
 * that persist for the life of the process. The Korean final-consonant checks here are what
 * HavanaString uses to pick particles.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using SimpleJSON;

public class HavanaGlobal
{
    public const int nAP_TID = 203;
    public const int KEI_TREE_INDEX = 1;
    public const int IRENE_TREE_INDEX = 101;
    public const int LEAH_TREE_INDEX = 201;
    public const int MASTER_2_ORDER_START_RANK = 4;
    public const int CHARACTER_MAX_LEVEL = 50;

    public const string APPSFLYER_REG_EVENT_FB = "Facebook";
    public const string APPSFLYER_REG_EVENT_GOOGLE = "Google";
    public const string APPSFLYER_REG_EVENT_GUEST = "Guest";

    public const string CDN_ADDRESS = "http://cdn.example/";
    public const string CRC_TXT = "";
    public const string DATA_JSON = "";
    public const string SAVEDATA = "";
    public const string UNITY_PLAYER = "com.unity3d.player.UnityPlayer";
    public const string CURRENTACTIVITY = "currentActivity";
    public const string GETAPPLICATIONINFO = "getApplicationInfo";
    public const string NATIVELIBRARYDIR = "nativeLibraryDir";
    public const string LIBUNITY = "libunity.so";
    public const string JAR_FILE = "jar:file://";
    public const string CLASSES_DEX = "classes.dex";
    public const string ASSEMBLY_PATH = "assets/bin/Data/Managed/";
    public const string ASSEMBLY_DLL = "Assembly-CSharp.dll";

    public static string EFFECT_ROOT = "Effect_Root";
    public static string BONE_ROOT = "Bone_Root";
    public static string SPLINE = "Bip001 Spine2";
    public static string SPLINE_1 = "Bip001 Spine1";
    public static int ATTACK_VAULE_MAIN_SKILL_WEIGHT = 200;
    public static int EPISODE_COUNT = 8;
    public static int OnLineRewardCount = 6;
    public static string ANIMATION_CAMERA_1 = "Camera001";
    public static string ANIMATION_CAMERA_2 = "Camera002";
    public static string ANIMATION_CAMERA_3 = "Camera003";
    public static string HAVANA_TARGET_POSITON = "Havana_Target";
    public static int MAIN_CHARACTER_MAX_COUNT = 3;
    public static int SUB_CHARACTER_MAX_COUNT = 6;
    public static int CORPS_MEMBER_MAX_COUNT = 4;
    public static int ATTACK_SUB_CHARACTER_MAX_COUNT = 2;
    public static int SUPPORT_SUB_CHARACTER_MAX_COUNT = 1;
    public static int PVP_TOWER_MAX_COUNT = 2;
    public static float RADIUS_OFFSET = 0.5f;
    public static bool SERVER_MODE = false;
    public static bool SERVER_READY = false;
    public static float GAME_SPEED_WEIGHT = 1f;
    public static float GAME_SPEED_NORMAL = 1f;
    public static string HAVANA_SUFFIX = "_2";
    /// <summary>
    /// Sixty seconds expressed in DateTime ticks of 100 ns each, i.e. 600,000,000, for comparison
    /// against tick differences.
    /// </summary>
    public static long UI_REFRESH_IGNORE_TIME = TimeSpan.FromSeconds(60).Ticks;

    /// <summary>
    /// Speed multiplier for fast play, read from the game settings on every access; an empty stored
    /// value gives the default of 2.
    /// </summary>
    public static float GAME_SPEED_DOUBLE
    {
        get
        {
            float fDefaultSpeed = 2.0f;

            string strData = BaseManager<GameSetting>.Instance.GetGameData(eSettingData.GAME_SPEED);
            if (string.IsNullOrEmpty(strData))
            {
                return fDefaultSpeed;
            }

            float fValue = fDefaultSpeed;
            try
            {
                // Parsed with the invariant culture, so the decimal mark is always a dot; a failure
                // falls back to 2.
                fValue = System.Convert.ToSingle(strData, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (System.Exception)
            {
                return fDefaultSpeed;
            }

            return fValue;
        }
    }

    /// <summary>
    /// Appends HAVANA_SUFFIX to a key, e.g. "ABC" becomes "ABC_2" while the writable static suffix
    /// keeps its initial value.
    /// </summary>
    public static string GetHavanaDescKey(string prefix)
    {
        return prefix + HAVANA_SUFFIX;
    }
    public static string GetSize(double byteCount)
    {
        int nSequence = 0;
        // Divides by 1024 until the value drops below 1024 or the last unit (TB) is reached. 1536
        // ends as 1.5 with index 1 and prints "1.5 KB", "0.##" drops trailing zeros so 2048 prints
        // "2 KB", and values past the TB range stay in TB.
        for (; byteCount >= 1024 && nSequence < sizes.Length - 1; nSequence++, byteCount /= 1024)
        { }

        string strResult = string.Format("{0:0.##} {1}", byteCount, sizes[nSequence]);
        return strResult;
    }
    /// <summary>
    /// Hashes the text's bytes in the platform default encoding, so for non-ASCII text the digest
    /// can differ from one computed on UTF-8 bytes.
    /// </summary>
    public static string CalculateStringMD5(string strData)
    {
        byte[] hashSource = System.Text.Encoding.Default.GetBytes(strData);
        if(hashSource == null)
        {
            return string.Empty; 
        }

        return CalculateByteMD5(hashSource);
    }
    /// <summary>
    /// Returns the 16-byte MD5 digest as 32 lowercase hex characters, with BitConverter's dashes
    /// removed.
    /// </summary>
    public static string CalculateByteMD5(Byte[] arrData)
    {
        using (System.Security.Cryptography.MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(arrData);
            return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
        }
    }
    /// <summary>
    /// Streams the file through MD5 rather than loading it whole; a missing file throws from
    /// File.OpenRead.
    /// </summary>
    public static string CalculateFileMD5(string filename)
    {
        using (System.Security.Cryptography.MD5 md5 = MD5.Create())
        {
            using (var stream = File.OpenRead(filename))
            {
                var hash = md5.ComputeHash(stream);
                return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
            }
        }
    }
    /// <summary>
    /// A null node or a missing key (tag None) gives an empty string instead of the result of the
    /// JSON cast.
    /// </summary>
    public static string GetString(JSONNode nodeData, string strKey)
    {
        if (nodeData == null) return string.Empty;
        if (nodeData[strKey].Tag == JSONNodeType.None) return string.Empty;
        return (string)nodeData[strKey];
    }

    #region shader, animation property cache

    /// <summary>
    /// Memo of Shader.PropertyToID results keyed by property name, filled on first request and
    /// never cleared.
    /// </summary>
    private static Dictionary<string, int> s_dicShaderPropertyID = new Dictionary<string, int>();
    /// <summary>
    /// An empty name returns 0 without touching the cache; otherwise the first call computes the ID
    /// and later calls read it from the dictionary.
    /// </summary>
    public static int GetShaderPropertyID(string strPropertyName)
    {
        if (string.IsNullOrEmpty(strPropertyName)) return 0;
        if (null == s_dicShaderPropertyID)
        {
            s_dicShaderPropertyID = new Dictionary<string, int>();
        }

        if (!s_dicShaderPropertyID.ContainsKey(strPropertyName))
        {
            s_dicShaderPropertyID.Add(strPropertyName, Shader.PropertyToID(strPropertyName));
        }

        return s_dicShaderPropertyID[strPropertyName];
    }

    private static Dictionary<string, int> s_dicAnimatorStringToHash = new Dictionary<string, int>();
    /// <summary>
    /// Same memo pattern as GetShaderPropertyID, applied to Animator.StringToHash.
    /// </summary>
    public static int GetAnimatorStringToHash(string name)
    {
        if (string.IsNullOrEmpty(name)) return 0;
        if (null == s_dicAnimatorStringToHash)
        {
            s_dicAnimatorStringToHash = new Dictionary<string, int>();
        }

        if (!s_dicAnimatorStringToHash.ContainsKey(name))
        {
            s_dicAnimatorStringToHash.Add(name, Animator.StringToHash(name));
        }

        return s_dicAnimatorStringToHash[name];
    }

    #endregion
    /// <summary>
    /// Unit labels for GetSize, indexed by how many times the value was divided by 1024.
    /// </summary>
    static string[] sizes = { "B", "KB", "MB", "GB", "TB" };

    public static void ReAllocShader(GameObject objectData)
    {
    }

    /// <summary>
    /// Depth-first walk that appends every Renderer on the transform and on all its descendants to
    /// the caller's list. The list is neither cleared nor allocated here, and a null transform adds
    /// nothing.
    /// </summary>
    public static void SearchRenderer(Transform form, List<Renderer> listRenderer)
    {
        if (form != null)
        {            
            Renderer[] arrRenderer = form.GetComponents<Renderer>();

            for(int i =0; i < arrRenderer.Length; i++)
            {
                listRenderer.Add(arrRenderer[i]);
            }
            
            foreach (Transform childForm in form)
            {
                SearchRenderer(childForm, listRenderer);
            }
        }
    }

    public static void ReAllocShaderScene()
    {
    }

    /// <summary>
    /// Takes the first eight bytes of a fresh GUID as a long, so the value may be negative.
    /// </summary>
    public static long GenerateLongID()
    {
        byte[] arrByte = Guid.NewGuid().ToByteArray();
        return BitConverter.ToInt64(arrByte, 0);
    }

    /// <summary>
    /// Multiplies each GUID byte plus one into a long, subtracts the current local time in ticks
    /// and formats the result as lowercase hex.
    /// </summary>
    public static string GenerateID()
    {
        long i = 1;
        byte[] arrByte = Guid.NewGuid().ToByteArray();
        for (int j = 0; j < arrByte.Length; j++)
        {
            i *= ((int)arrByte[j] + 1);
        }

        return string.Format("{0:x}", i - DateTime.Now.Ticks);
    }

    /// <summary>
    /// The dictionary getters share one rule. A null dictionary or an absent key yields the type's
    /// default (null, 0, empty, Vector3.zero or false), and a present value goes through the object
    /// overload of the same name.
    /// </summary>
    public static System.Collections.IList GetList(Dictionary<string, object> dicData, string strDataName)
    {
        if (null == dicData) return null;
        if (false == dicData.ContainsKey(strDataName)) return null;
        return dicData[strDataName] as System.Collections.IList;
    }
    public static Dictionary<string, object> GetDictionary(Dictionary<string, object> dicData, string strDataName)
    {
        if (null == dicData) return null;
        if (false == dicData.ContainsKey(strDataName)) return null;
        return dicData[strDataName] as Dictionary<string, object>;
    }
    public static int GetInteger(Dictionary<string, object> dicData, string strDataName)
    {
        if (null == dicData) return 0;
        if (false == dicData.ContainsKey(strDataName)) return 0;
        return GetInteger(dicData[strDataName]);
    }
    public static long GetLong(Dictionary<string, object> dicData, string strDataName)
    {
        if (null == dicData) return 0;
        if (false == dicData.ContainsKey(strDataName)) return 0;
        return GetLong(dicData[strDataName]);
    }
    public static string GetString(Dictionary<string, object> dicData, string strDataName)
    {
        if (null == dicData) return string.Empty;
        if (false == dicData.ContainsKey(strDataName)) return string.Empty;
        return GetString(dicData[strDataName]);
    }
    public static float GetFloat(Dictionary<string, object> dicData, string strDataName)
    {
        if (null == dicData) return 0;
        if (false == dicData.ContainsKey(strDataName)) return 0;
        return GetFloat(dicData[strDataName]);
    }
    public static double GetDouble(Dictionary<string, object> dicData, string strDataName)
    {
        if (null == dicData) return 0;
        if (false == dicData.ContainsKey(strDataName)) return 0;
        return GetDouble(dicData[strDataName]);
    }
    public static Vector3 GetVector3(Dictionary<string, object> dicData, string strDataName)
    {
        if (null == dicData) return Vector3.zero;
        if (false == dicData.ContainsKey(strDataName)) return Vector3.zero;
        return GetVector3(dicData[strDataName]);
    }
    public static bool GetBool(Dictionary<string, object> dicData, string strDataName)
    {
        if (null == dicData) return false;
        if (false == dicData.ContainsKey(strDataName)) return false;
        return GetBool(dicData[strDataName]);
    }

    /// <summary>
    /// Converts JSON nodes, boxed numbers and numeric strings to int; any other type gives 0.
    /// </summary>
    public static int GetInteger(object dataValue)
    {
        if (dataValue is JSONNode)
            return (int)(dataValue as JSONNode);

        // Boxed types are matched exactly, so a boxed short or decimal falls through to 0. Long
        // and floating values go through Convert, which throws OverflowException outside the int
        // range and rounds halves to even, e.g. 2.5 gives 2 and 3.5 gives 4.
        if (dataValue is int)
            return (int)dataValue;
        else if (dataValue is long)
            return System.Convert.ToInt32((long)dataValue);
        else if (dataValue is string)
        {
            int nValue = 0;
            // A string that is not a whole number, such as "1.5", leaves nValue at 0.
            Int32.TryParse(dataValue as string, out nValue);
            return nValue;
        }
        else if (dataValue is float)
            return System.Convert.ToInt32((float)dataValue);
        else if (dataValue is double)
            return Convert.ToInt32((double)dataValue);

        return 0;
    }
    public static long GetLong(object dataValue)
    {
        if (dataValue is JSONNode)
            return (long)(dataValue as JSONNode);

        // Same order of checks as GetInteger but widened to long; floating values are rounded by
        // Convert in the same half-to-even way.
        if (dataValue is long)
            return (long)dataValue;
        else if (dataValue is int)
            return System.Convert.ToInt64((int)dataValue);
        else if (dataValue is string)
        {
            long nValue = 0;

            Int64.TryParse(dataValue as string, out nValue);
            return nValue;
        }
        else if (dataValue is float)
            return System.Convert.ToInt64((float)dataValue);
        else if (dataValue is double)
            return Convert.ToInt64((double)dataValue);
        else if (dataValue is JSONLong)
        {
            JSONLong jsonData = dataValue as JSONLong;
            long nValue = jsonData.AsLong;
            return nValue;
        }

        return 0;
    }
    /// <summary>
    /// Unlike the numeric getters this one has no JSONNode branch, so a node yields an empty
    /// string; numbers are formatted with the current culture.
    /// </summary>
    public static string GetString(object dataValue)
    {
        if (dataValue is string)
            return dataValue as string;
        else if (dataValue is long)
            return ((long)dataValue).ToString();
        else if (dataValue is int)
            return ((int)dataValue).ToString();
        else if (dataValue is float)
            return ((float)dataValue).ToString();
        else if (dataValue is double)
            return ((double)dataValue).ToString();

        return string.Empty;
    }
    public static float GetFloat(object dataValue)
    {
        if (dataValue is JSONNode)
            return (float)(dataValue as JSONNode);

        if (dataValue is float)
            return (float)dataValue;
        else if (dataValue is double)
            return System.Convert.ToSingle((double)dataValue);
        else if (dataValue is long)
            return System.Convert.ToSingle((long)dataValue);
        else if (dataValue is int)
            return System.Convert.ToSingle((int)dataValue);
        else if (dataValue is string)
        {
            float fValue = 0;
            // Single.TryParse uses the current culture, so where the decimal mark is a comma "1.5"
            // can fail and give 0.
            Single.TryParse(dataValue as string, out fValue);
            return fValue;
        }

        return 0;
    }
    public static double GetDouble(object dataValue)
    {
        if (dataValue is JSONNode)
            return (double)(dataValue as JSONNode);

        if (dataValue is double)
            return (double)dataValue;
        else if (dataValue is float)
            return System.Convert.ToDouble((float)dataValue);
        else if (dataValue is int)
            return System.Convert.ToDouble((int)dataValue);
        else if (dataValue is string)
        {
            double dbValue = 0;
            Double.TryParse(dataValue as string, out dbValue);
            return dbValue;
        }
        else if (dataValue is long)
            return System.Convert.ToDouble((long)dataValue);

        return 0;
    }
    /// <summary>
    /// Only strings are read. The first and last characters are dropped as brackets and the rest is
    /// split on commas, so "(1,2.5,-3)" gives (1, 2.5, -3). The string needs at least two
    /// characters and two commas inside, and a piece that fails to parse becomes 0.
    /// </summary>
    public static Vector3 GetVector3(object dataValue)
    {
        if (false == (dataValue is string))
            return Vector3.zero;
        else
        {
            string strValue = dataValue as string;

            // '(x,y,z)"
            string[] arrStr = strValue.Substring(1, strValue.Length - 2).Split(',');

            float fx = 0, fy = 0, fz = 0;
            Single.TryParse(arrStr[0], out fx);
            Single.TryParse(arrStr[1], out fy);
            Single.TryParse(arrStr[2], out fz);

            return new Vector3(fx, fy, fz);
        }
    }
    /// <summary>
    /// Only a boxed bool counts, so a string such as "true" gives false.
    /// </summary>
    public static bool GetBool(object dataValue)
    {
        if (dataValue is bool)
            return (bool)dataValue;
        return false;
    }

    /// <summary>
    /// Non-object nodes, including arrays, give an empty string. Objects are serialized to text and
    /// parsed again with MiniJSON before formatting.
    /// </summary>
    public static string JsonToString(JSONNode jnode)
    {
        if (null == jnode || !(jnode is JSONObject))
        {
            return string.Empty;
        }

        return JsonToString(((JSONObject)jnode).ToString());
    }
    public static string JsonToString(JSONObject jClass)
    {
        if (null == jClass)
        {
            return string.Empty;
        }

        return JsonToString(jClass.ToString());
    }
    /// <summary>
    /// If MiniJSON does not yield an object dictionary, the result is an empty string.
    /// </summary>
    public static string JsonToString(string strData)
    {
        Dictionary<string, object> dicData = MiniJSON.Json.Deserialize(strData) as Dictionary<string, object>;

        return JsonToString(dicData);
    }
    /// <summary>
    /// Pretty-prints a parsed object into one shared StringBuilder with four spaces per depth
    /// level. Only the outermost call, at depth 0, returns the text; nested calls return null and
    /// contribute only through sb.
    /// </summary>
    public static string JsonToString(Dictionary<string, object> jsonObject, StringBuilder sb = null, int depth = 0)
    {
        if (null == jsonObject)
            return string.Empty;

        if (null == sb)
            sb = new StringBuilder();

        sb.Append(' ', depth * 4);
        sb.AppendLine("{");
        ++depth;

        foreach (KeyValuePair<string, object> data in jsonObject)
        {
            sb.Append(' ', depth * 4);
            sb.Append(data.Key + " : ");

            if (data.Value is Dictionary<string, object>)
            {
                sb.AppendLine();
                // A nested object starts on the next line, and its braces sit at the key's own
                // indentation because depth has already been incremented.
                JsonToString(data.Value as Dictionary<string, object>, sb, depth);
            }
            else if (data.Value is List<object>)
            {
                sb.AppendLine("[");
                foreach (object element in data.Value as List<object>)
                {
                    if (element is Dictionary<string, object>)
                        JsonToString(element as Dictionary<string, object>, sb, depth + 1);
                    else
                    {
                        sb.Append(' ', (depth + 1) * 4);
                        sb.AppendLine(element.ToString() + ", ");
                    }
                }
                sb.Append(' ', depth * 4);
                sb.AppendLine("]");
            }
            else
            {
                sb.AppendLine(data.Value.ToString());
            }
        }
        --depth;

        sb.Append(' ', depth * 4);
        sb.AppendLine("}");

        // By now depth is back to the value the caller passed in, so only a call that started at 0
        // returns the buffer.
        if (depth == 0)
            return sb.ToString();

        return null;
    }

    /// [STAP]에서 [영어]가 맞는가? (소문자) ( a ~ z )
    public static bool IsChar_English_Lower(char _c)
    {
        if (_c >= 'a' && _c <= 'z')
            return true;

        return false;
    }
    /// [STAP]에서 [영어]가 맞는가? (대문자) ( A ~ Z )
    public static bool IsChar_English_Upper(char _c)
    {
        if (_c >= 'A' && _c <= 'Z')
            return true;

        return false;
    }
    /// [STAP]에서 [숫자]가 맞는가? ( 0 ~ 9 )
    public static bool IsChar_Number(char _c)
    {
        if (_c >= '0' && _c <= '9')
            return true;

        return false;
    }
    /// [STAP]에서 [조합형 한글]인가? ( 가 ~ 힣 )
    public static bool IsChar_Korean_Full(char _c)
    {
        // 0xAC00 to 0xD7A3 is the Unicode block of precomposed Hangul syllables.
        if (_c >= 0xAC00 && _c <= 0xD7A3)
            return true;

        return false;
    }
    /// [STAP]에서 [단독형 한글]인가? ( 12593 ~ 12686 )
    public static bool IsChar_Korean_Piece(char _c)
    {
        // This range is the Unicode Hangul Compatibility Jamo block.
        if (_c >= 0x3131 && _c <= 0x318E)
            return true;

        return false;
    }
    /// <summary>
    /// 태국어 인지 확인
    /// </summary>
    public static bool IsChar_Thai(char _c)
    {
        // 0x0E00 to 0x0E7F is the Unicode Thai block.
        if (_c >= 0x0E00 && _c <= 0x0E7F)
            return true;

        return false;
    }

    /*
     * 주어진 두 float 수를 아래 소수자리 까지 비교하여 크기를 판단한다.
     * Example)
     * digitUnderPoint == 2인 경우, 5.86857 == 5.86891 // true
     */
    public static int CompareFloat(float a, float b, int digitUnderPoint = 0)
    {
        // 1. 원하는 소수점을 살리기위해 강제 계산.
        float floatA = a;
        float floatB = b;

        // Scales both values by 10 for each requested digit; float precision limits how many
        // digits this can meaningfully keep.
        for (int i = 0; i < digitUnderPoint; ++i)
        {
            floatA *= 10;
            floatB *= 10;
        }

        // 2. 내림 처리.
        // 내림 결과가 같다면 0을 리턴한다.
        int intA = Mathf.FloorToInt(floatA);
        int intB = Mathf.FloorToInt(floatB);

        int compFloor = intA - intB;

        if (compFloor == 0)
            return compFloor;

        // 3. 반올림 처리.
        // 내림 결과가 다르면 반올림끼리 비교해서 그 차이를 리턴한다.
        int roundedIntA = Mathf.RoundToInt(floatA);
        int roundedIntB = Mathf.RoundToInt(floatB);

        // When the floors differ, the rounded values decide. For example, 1.96 and 2.04 with one
        // digit scale to 19.6 and 20.4 and floor to 19 and 20, but both round to 20, so the result
        // is 0. The return value is a difference rather than only a sign, so callers should
        // compare it with 0.
        int compRound = roundedIntA - roundedIntB;

        return compRound;
    }

    /// <summary>
    /// OFF rounds to the nearest integer with halves going to the even one (Mathf.RoundToInt), e.g.
    /// 2.5 gives 2. An enum value outside the three cases gives 0.
    /// </summary>
    public static int RoundToInt(float _value, eRoundingType roundType = eRoundingType.OFF)
    {
        switch (roundType)
        {
            case eRoundingType.UP:
                return Mathf.CeilToInt(_value);
            case eRoundingType.DOWN:
                return Mathf.FloorToInt(_value);
            case eRoundingType.OFF:
                return Mathf.RoundToInt(_value);
        }

        return 0;
    }

    /// <summary>The pieces of strData between separators, trimmed; empty pieces are dropped, so empty text gives an empty list.</summary>
    public static List<string> SplitString(string strData, char separator)
    {
        List<string> listData = new List<string>();
        if (string.IsNullOrEmpty(strData))
            return listData;

        foreach (string strPiece in strData.Split(separator))
        {
            string strValue = strPiece.Trim();
            if (strValue.Length > 0)
                listData.Add(strValue);
        }
        return listData;
    }

    //본 메서드는 제네릭을 사용한다. 
    public static bool IsList_NullOrEmpty<T>(List<T> list)
    {
        // #IsNull
        if (null == list)
            return true;

        // #IsEmpty
        if (list.Count == 0)
            return true;

        // #NotNoEmpty
        return false;
    }

    public static bool IsNullOrEmpty<T>(ICollection<T> _src)
    {
        // #IsNull
        if (null == _src)
            return true;

        // #IsEmpty
        if (_src.Count == 0)
            return true;

        // #NotNoEmpty
        return false;
    }

    /// <summary>
    ///  한글 문자 중 [받침 유/무] 체크
    /// _korean_Char : 비교할 한글.
    /// null 인경우 대상 글자가 아님.
    /// true 인 경우 [받침 O] // 한, 를 //조사'을' '를' '이' '가'
    /// false인 경우 [받침 X] // 하, 라 //조사 '을' '를' '이' '가'
    /// </summary>
    public static bool? IsBatChim(char _korean_Char)
    {
        // Characters outside the syllable block, including Latin letters and loose jamo, give null
        // so that callers can leave the text unchanged.
        if (false == IsChar_Korean_Full(_korean_Char))
            return null;

        // Each Hangul syllable is 0xAC00 plus (initial*21 + vowel)*28 + final, where a final of 0
        // means no closing consonant. So 가 (offset 0) gives false and 각 (offset 1) gives true.
        if ((_korean_Char - 0xAC00) % 28 == 0)
            return false;

        return true;
    }
    /// <summary>
    ///  한글 문자열의 마지막 글자 [받침 유/무] 체크
    /// _korean_str : 비교할 한글.
    /// null 인경우 대상 글자가 아님.
    /// true 인 경우 [받침 O] // 한, 를 //조사'을' '를' '이' '가'
    /// false인 경우 [받침 X] // 하, 라 //조사 '을' '를' '이' '가'
    /// </summary>
    public static bool? IsEndBatchim(string _korean_str)
    {
        // Null or empty text gives null; otherwise only the last character decides.
        if (null == _korean_str || _korean_str.Length < 1)
            return null;

        char endChar = _korean_str[_korean_str.Length - 1];

        return IsBatChim(endChar);
    }

    /// <summary>
    /// PlayerPrefs에서 값을 읽어들이는 메서드
    /// key : 이름  // bool 값으로 해당값 return
    /// </summary>
    public static bool GetBoolPlayerPrefs(string key)
    {
        // key 이름으로 세이브된 값을 불러옵니다.
        string strValue = PlayerPrefs.GetString(key);

        // A missing key reads as an empty string and gives false. A stored value other than True
        // or False (in any case) makes Convert.ToBoolean throw FormatException.
        if (strValue == string.Empty)
            return false;

        //문자열을 불로언으로 변환..
        return System.Convert.ToBoolean(strValue);
    }

    /// <summary>
    /// PlayerPrefs에서 값을 저장시키는 메서드
    /// key : 저장할값 이름, 공백이 있으면 안됨..
    /// value : 저장할값. bool
    /// </summary>
    // bool 을 "True" 또는 "False" 로 변환하여 저장
    public static void SetBoolPlayerPrefs(string key, bool value)
    {
        // key 이름으로 문자열 값을 저장
        PlayerPrefs.SetString(key, value.ToString());
    }

    /// <summary>
    /// from에서 to까지의 각도를 (기준) (Vector3.up)으로
    /// 결과로는 *음수 없이 0~360도* 로 리턴한다. 
    /// </summary>
    public static float CountAngle(Vector3 from, Vector3 to)
    {
        // Vector3.Angle gives the unsigned 0 to 180 angle between the full vectors, while the side
        // is judged on their XZ projections.
        float angle = Vector3.Angle(from, to);

        int dir = GetAngleDir(new Vector3(from.x, 0, from.z),
                                new Vector3(to.x, 0, to.z),
                              Vector3.up);
        // Turning the other way mirrors the angle. From (0,0,1) to (1,0,0) the cross product
        // points up, giving 90, while to (-1,0,0) it points down, giving 360 - 90 = 270. A
        // mirrored 0 would become 360 and is wrapped back to 0.
        if (dir == -1)
        {
            angle = 360.0f - angle;

            if (angle > 359.9999f)
                angle -= 360.0f;

            return angle;
        }

        return angle;
    }
    /// upVector 기준으로 to가 from의 어느 쪽인지 1, -1, 0으로 리턴한다.
    public static int GetAngleDir(Vector3 from, Vector3 to, Vector3 upVector)
    {
        // The sign of the cross product along upVector tells the side, and parallel or opposite
        // vectors give 0.
        Vector3 cross = Vector3.Cross(from, to);
        var dot = Vector3.Dot(cross, upVector);

        if (dot > 0.0f)
            return 1;
        else if (dot < 0.0f)
            return -1;
        else
            return 0;
    }

    /// <summary>
    /// Only knight, archer and mage map to a restriction; any other class gives null.
    /// </summary>
    public static eItemRestrictCategory? ConvertClassRestrict(eCharacterClass classType)
    {
        switch (classType)
        {
            case eCharacterClass.E_CHARACTER_CLASS_KNIGHT: return eItemRestrictCategory.ONLY_KEI;
            case eCharacterClass.E_CHARACTER_CLASS_ARCHER: return eItemRestrictCategory.ONLY_IRENE;
            case eCharacterClass.E_CHARACTER_CLASS_MAGE: return eItemRestrictCategory.ONLY_LEAH;
        }

        return null;
    }

    public static eItemRestrictCategory? ConvertClassCustomeRestrict(eCharacterClass classType)
    {
        switch (classType)
        {
            case eCharacterClass.E_CHARACTER_CLASS_KNIGHT: return eItemRestrictCategory.COSTUME_ONLY_KEI;
            case eCharacterClass.E_CHARACTER_CLASS_ARCHER: return eItemRestrictCategory.COSTUME_ONLY_IRENE;
            case eCharacterClass.E_CHARACTER_CLASS_MAGE: return eItemRestrictCategory.COSTUME_ONLY_LEAH;
        }

        return null;
    }

    /// <summary>
    /// Only sub characters map to ONLY_MASTER; every other category gives null.
    /// </summary>
    public static eItemRestrictCategory? IsMasterRestric(eCharacterCategory category)
    {
        if (category == eCharacterCategory.E_CHARACTER_CATEGORY_SUB)
            return eItemRestrictCategory.ONLY_MASTER;
        
        return null;
    }

    /// <summary>
    /// Produces "tid|count", e.g. 203 and 5 give "203|5". A TID of 0 or less gives an empty string,
    /// which DeserializePackageItemData rejects.
    /// </summary>
    public static string SerializePackageItemData(int itemTID, int itemCount)
    {
        if (0 >= itemTID)
            return string.Empty;

        return itemTID + "|" + itemCount;
    }

    public static bool DeserializePackageItemData(string itemDataString, out int nTID, out int nCount)
    {
        nTID = 0;
        nCount = 0;

        if (string.IsNullOrEmpty(itemDataString))
            return false;

        string[] arrString = itemDataString.Split('|');
        // Exactly one separator is required. Both parts go through GetInteger, so a non-numeric
        // part becomes 0 while the method still returns true.
        if (arrString.Length != 2)
            return false;

        nTID = HavanaGlobal.GetInteger(arrString[0]);
        nCount = HavanaGlobal.GetInteger(arrString[1]);

        return true;
    }

    /// --------------------------------------------------------------------
    /// Scene Unload에 대한 부분을 델리게이트로 제공하지 않는다.
    /// --------------------------------------------------------------------
    public static void AddOnScnenLoadFunc(UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.LoadSceneMode> onSceneLoad)
    {
        // Adding the same handler twice makes it run twice per load, and each
        // DeleteOnScnenLoadFunc call removes one registration.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += onSceneLoad;
    }
    public static void DeleteOnScnenLoadFunc(UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.LoadSceneMode> onSceneLoad)
    {
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= onSceneLoad;
    }
    
    public static string GetObjectOriginalName(string name)
    {
        // Keeps the text before the first '(' or space, so Unity's "Enemy(Clone)" and "Enemy (1)"
        // both become "Enemy".
        var splitStr = name.Split('(', ' ');
        if (null != splitStr && splitStr.Length >= 1)
            return splitStr[0];

        return name;
    }
}

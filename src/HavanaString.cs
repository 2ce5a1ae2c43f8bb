/*
 * Builds localized text from the shared StringTable: prefixed lookup keys, frequently used strings
 * by enum, Korean nouns with the right particle, and a relative last-connected text. For
 * particles, it asks HavanaGlobal.IsEndBatchim whether the noun's last syllable has a closing
 * consonant, then appends one of two particle strings for the role; these are fetched once and
 * kept in a static array. All lookups go through BaseManager<StringTable>.Instance, so the table
 * must be loaded first.
 */
using UnityEngine;
using System;

public static class HavanaString
{
    public const string StrPrefix = "STRING_KEY_";
    const string StrKeyNoun = "STRING_NOUN_";

    public const string Subject_PostPositionKeyword = "_SUBJ_BATCHIM";
    public const string Object_PostPositionKeyword = "_OBJ_BATCHIM";
    
    /// <summary>
    /// Cache of particle strings indexed by the eKoreanPostPositionType value; it has four slots,
    /// so that enum's values must lie in 0..3.
    /// </summary>
    private static string[] ArrCachedKoreanPostPosition = new string[4];

    /// <summary>
    /// A null or empty key gives an empty string rather than the bare prefix.
    /// </summary>
    public static string GetStringKey(string srcKey)
    {
        if (string.IsNullOrEmpty(srcKey))
            return string.Empty;

        return StringUtils.Append(StrPrefix, srcKey);
    }

    /// <summary>
    /// 자주 쓰이는 문자열(ex. 획득, 레어도, 확률)들을 enume형태로 바로 가져옵니다.
    /// </summary>
    public static string GetCommonString(eHavanaStringKey enumKey)
    {
        return BaseManager<StringTable>.Instance.GetString(enumKey.ToString());
    }

    /// <summary>
    /// 캐싱된 한국어 조사를 제공합니다.
    /// </summary>
    public static string GetKoreanPostPosition(eKoreanPostPositionType givenType)
    {
        // The lookup key is the noun prefix plus the enum name. A null result is not cached and is
        // looked up again on the next call.
        if (null == ArrCachedKoreanPostPosition[(int)givenType])
        {
            string givenResult = BaseManager<StringTable>.Instance.GetString(StringUtils.Append(StrKeyNoun, givenType.ToString()));
            ArrCachedKoreanPostPosition[(int)givenType] = givenResult;
        }

        return ArrCachedKoreanPostPosition[(int)givenType];
    }
  
    // #명사 뒤에 '을/를/이/가' 와 같은 조사를 붙여 제공합니다.
    public static string AutoAddKoreanPostPosition(string strFindKeyword, string targetArgument)
    {
        // The keyword's suffix picks the role. One ending in _SUBJ_BATCHIM adds the subject
        // particle, one ending in _OBJ_BATCHIM adds the object particle, and anything else leaves
        // the text as it is.
        if (string.IsNullOrEmpty(strFindKeyword))
            return targetArgument;

        // Text whose last character is not a Hangul syllable is returned without any particle.
        bool? endBacthingFlag = HavanaGlobal.IsEndBatchim(targetArgument);
        if (false == endBacthingFlag.HasValue)
            return targetArgument;

        // #'명사' 를 '주어'로 변환.
        if (strFindKeyword.EndsWith(Subject_PostPositionKeyword))
        {
            return AddSubjectivePostPosition(targetArgument);
        }

        // #'명사' 를 '목적어'로 변환.
        if(strFindKeyword.EndsWith(Object_PostPositionKeyword))
        {
            return AdObjectivePostPosition(targetArgument);
        }

        return targetArgument;
    }
    public static string AddSubjectivePostPosition(string targetKoreanString)
    {
        bool? endBachingFlag = HavanaGlobal.IsEndBatchim(targetKoreanString);
        if (false == endBachingFlag.HasValue)
            return targetKoreanString;

        // SUBJ_1 is used after a closing consonant and SUBJ_2 after a vowel;
        // AdObjectivePostPosition pairs OBJ_1 and OBJ_2 the same way.
        if (endBachingFlag.Value == true)
        {
            string post = GetKoreanPostPosition(eKoreanPostPositionType.SUBJ_1);

            return StringUtils.Append(targetKoreanString, post);
        }
        else
        {
            string post = GetKoreanPostPosition(eKoreanPostPositionType.SUBJ_2);

            return StringUtils.Append(targetKoreanString, post);
        }
    }
    public static string AdObjectivePostPosition(string targetKoreanString)
    {
        bool? endBachingFlag = HavanaGlobal.IsEndBatchim(targetKoreanString);
        if (false == endBachingFlag.HasValue)
            return targetKoreanString;

        if (endBachingFlag.Value == true)
        {
            string post = GetKoreanPostPosition(eKoreanPostPositionType.OBJ_1);

            return StringUtils.Append(targetKoreanString, post);
        }
        else
        {
            string post = GetKoreanPostPosition(eKoreanPostPositionType.OBJ_2);

            return StringUtils.Append(targetKoreanString, post);
        }
    }

    /// <summary>
    /// 받은 시간을 기준으로 현재 시간과의 차이를 계산해 문자열로 불러옴
    /// EX) 1분 미만, OO분전, OO시간전, OO일전....
    /// </summary>
    public static string GetLastConnectString(DateTime lastLoginTime)
    {
        // Uses local time, so lastLoginTime must be local too; a future time gives a negative span
        // and therefore the under-a-minute text.
        DateTime _nowTime = DateTime.Now;
        TimeSpan _timeDiff = _nowTime - lastLoginTime;

        //#Total 초 확인.
        double _second = _timeDiff.TotalSeconds;

        // #1분 미만
        if (_second < (int)eTimeValue.SECONDS_OF_ONE_MIN)
        {
            return BaseManager<StringTable>.Instance.GetString(eConnectTimeString.STRING_DISCONNECT_UNDER_A_MINUTE.ToString());
        }
        // #1시간 미만
        else if (_second < (int)eTimeValue.SECONDS_OF_ONE_HOUR)
        {
            // Rounding can reach the next bucket's value, e.g. a 59.6-minute gap shows 60.
            int _minute = Mathf.RoundToInt((float)_timeDiff.TotalMinutes);

            return string.Format(BaseManager<StringTable>.Instance.GetString(eConnectTimeString.STRING_DISCONNECT_UNDER_AN_HOUR.ToString()), _minute);
        }
        // #하루 미만
        else if (_second < (int)eTimeValue.SECONDS_OF_ONE_DAY)
        {
            // Mathf.RoundToInt sends halves to even, so a gap of 2.5 hours shows 2 and one of 3.5
            // hours shows 4.
            int _hour = Mathf.RoundToInt((float)_timeDiff.TotalHours);

            return string.Format(BaseManager<StringTable>.Instance.GetString(eConnectTimeString.STRING_DISCONNECT_UNDER_A_DAY.ToString()), _hour);
        }
        // #30일(기획 요청에 의해 30일로 한정하고, 월 단위는 없앰)
        else
        {
            int _day = Mathf.RoundToInt((float)_timeDiff.TotalDays);
            // Days are capped at 30, so any longer gap shows 30.
            _day = Mathf.Min(30, _day);

            return string.Format(BaseManager<StringTable>.Instance.GetString(eConnectTimeString.STRING_DISCONNECT_DAYS.ToString()), _day);
        }
    }    
}

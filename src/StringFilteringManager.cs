/*
 * Filters and validates user text against word lists loaded from a data file, and holds a
 * per-language string record. Init registers LoadJsonToFile as the loader callback, which sends
 * each top-level JSON key to a loader that fills one of two word-list dictionaries or builds the
 * regex of separator characters. SetNation picks which list index the checks read.
 * FilteringSwearWordString masks matches from the chat lists, while IsVaildSwearWordString only
 * reports matches from the general lists and feeds the nickname checks. The loaders must have run
 * before any check, because the checks look up the dictionaries by key.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;

/// <summary>
/// Plain value pair of a chat sender and message content, set together by the constructor.
/// </summary>
public struct SavedChat
{
    public string sender;
    public string content;

    public SavedChat(string _sender, string _content)
    {
        sender = _sender;
        content = _content;
    }
}
public class StringFilteringManager : BaseManager<StringFilteringManager>
{
    /// <summary>
    /// Word lists for the general checks, keyed by selector values 0 and 1; each list holds
    /// lowercase words sorted longest first.
    /// </summary>
    Dictionary<eSwearWordString, List<string>> m_dicStringFiltering = new Dictionary<eSwearWordString, List<string>>();
    /// <summary>
    /// Same shape as the general lists, but read only by chat masking.
    /// </summary>
    Dictionary<eSwearWordString, List<string>> m_dicStringChatFiltering = new Dictionary<eSwearWordString, List<string>>();
    /// <summary>
    /// Selects which list both checks read; until SetNation is called it holds the enum's default
    /// value 0.
    /// </summary>
    eSwearWordString m_eSwearWordString;
    /// <summary>
    /// Regex alternation of characters to ignore when a word is split by them; built by
    /// LoadSwearWordExceptionString.
    /// </summary>
    string m_ExceptionSweardWord = string.Empty;
    /// <summary>
    /// A single UTF-16 char, so masking a word keeps the text length unchanged, which the
    /// reinsertion step in FilteringSwearWordString relies on.
    /// </summary>
    string m_SweardWordChange = "♡";
    public StringFilteringManager()
    {
    }

    public override void Init()
    {
        LoadDataFile("STRING_FILTERING_TEMPLATE", LoadJsonToFile, eLoadDataPriority.NORMAL);
    }
    private void LoadJsonToFile(SimpleJSON.JSONNode root)
    {
        SimpleJSON.JSONObject jsonData = root as SimpleJSON.JSONObject;

        if (jsonData == null)
        {
            return;
        }

        // A key that doesn't name an eStringFilteringTemplate value makes Enum.Parse throw and is
        // skipped; null values are skipped too, and parsed keys without a case fall to default.
        foreach (var kv in jsonData)
        {
            if (kv.Value == null)
            {
                continue;
            }

            eStringFilteringTemplate eTemplateType;
            try
            {
                eTemplateType = (eStringFilteringTemplate)Enum.Parse(typeof(eStringFilteringTemplate), kv.Key);
                
            }
            catch
            {
                eTemplateType = eStringFilteringTemplate.MAX;
                continue;
            }

            switch (eTemplateType)
            {
                case eStringFilteringTemplate.SWEAR_WORD_STRING:
                    LoadSwearWordString(kv.Value);
                    break;

                case eStringFilteringTemplate.SWEAR_WORLD_EXCEPTION_STRING:
                    LoadSwearWordExceptionString(kv.Value);
                    break;
                case eStringFilteringTemplate.SWEAR_WORD_STRING_FOR_CHAT:
                    LoadSwearWord_ForChat_String(kv.Value);
                    break;

                    
                default:
                    break;
            }
        }
    }

    public void LoadSwearWord_ForChat_String(SimpleJSON.JSONNode dicRootValue)
    {
        // Clearing first lets a reload replace the lists; the loop then creates exactly the two
        // lists for selector values 0 and 1, so Add can't hit a duplicate key.
        m_dicStringChatFiltering.Clear();
        for (int i = 0; i < 2; ++i)
        {
            List<string> list = new List<string>();
            m_dicStringChatFiltering.Add((eSwearWordString)i, list);
        }

        SimpleJSON.JSONArray dicValue = dicRootValue as SimpleJSON.JSONArray;
        foreach (SimpleJSON.JSONNode data in dicValue)
        {

            // Each array element may carry a word in either language column; an empty column adds
            // nothing.
            for (int i = 0; i < 2; ++i)
            {
                string chatSweardString = string.Empty;
                chatSweardString = JSONDataStruct.GetDataString(data, (eSwearWordString)i);
                if (!string.IsNullOrEmpty(chatSweardString))
                {
                    m_dicStringChatFiltering[(eSwearWordString)i].Add(chatSweardString.ToLower());
                }
            }
        }

        // Longest first, so a longer word is masked before a shorter word inside it; if "ab" ran
        // first, "abcd" would become "♡♡cd" and no longer match "abcd".
        for (int i = 0; i < 2; ++i)
        {
            m_dicStringChatFiltering[(eSwearWordString)i].Sort(CompareToLegth);
        }
    }
    public void LoadSwearWordString(SimpleJSON.JSONNode didcRootValue)
    {
        // Same steps as the chat loader, filling the general lists instead.
        m_dicStringFiltering.Clear();
        for (int i = 0; i < 2; ++i)
        {
            List<string> list = new List<string>();
            m_dicStringFiltering.Add((eSwearWordString)i, list);
        }

        SimpleJSON.JSONArray dicValue = didcRootValue as SimpleJSON.JSONArray;
        foreach (SimpleJSON.JSONNode data in dicValue)
        {
            
            for (int i = 0; i < 2; ++i)
            {
                string sweardString = string.Empty;
                sweardString = JSONDataStruct.GetDataString(data, (eSwearWordString)i);
                if (!string.IsNullOrEmpty(sweardString))
                {
                    m_dicStringFiltering[(eSwearWordString)i].Add(sweardString.ToLower());
                }
            }
        }

        for (int i = 0; i < 2; ++i)
        {
            m_dicStringFiltering[(eSwearWordString)i].Sort(CompareToLegth);
        }
    }

    public void LoadSwearWordExceptionString(SimpleJSON.JSONNode didcRootValue)
    {
        // Restarts the pattern with an escaped space, so spaces are always ignored and each reload
        // starts fresh.
        m_ExceptionSweardWord = ("(\\ )");
        SimpleJSON.JSONArray dicValue = didcRootValue as SimpleJSON.JSONArray;
        foreach (SimpleJSON.JSONNode data in dicValue)
        {
            string sweardExceptionString = string.Empty;
            sweardExceptionString = JSONDataStruct.GetDataString(data, eSwearWordExceptionString.EXCEPTION);
            if (!string.IsNullOrEmpty(sweardExceptionString))
            {
                // A backslash is put before each entry, so a single punctuation entry matches
                // literally: entries "." and "*" give (\ )|(\.)|(\*).
                m_ExceptionSweardWord += string.Format("|(\\{0})",sweardExceptionString);
            }
        }
    }
    public string FilteringSwearWordString(string context)
    {
        // Throws KeyNotFoundException if the chat lists aren't loaded or the selector is neither 0
        // nor 1.
        List<string> swearWord = m_dicStringChatFiltering[m_eSwearWordString];

        int changeCount = 0;
        for(int i = 0, iCnt = swearWord.Count; i < iCnt; ++i)
        {
            if (string.IsNullOrEmpty(swearWord[i]) == true)
            {
                continue;
            }
            // First pass: each occurrence, in any case, is cut out and replaced by the mask
            // repeated to the word's length, then the search restarts on the changed text until no
            // match remains.
            int index = context.ToLower().IndexOf(swearWord[i], StringComparison.OrdinalIgnoreCase);
            while (index >= 0) // 변경된 문자열 한번 더 체크
            {
                ++changeCount;
                context = context.Remove(index, swearWord[i].Length);
                string changeString = string.Empty;
                for (int j = 0; j < swearWord[i].Length; ++j)
                {
                    changeString = StringUtils.Append(changeString, m_SweardWordChange); //필터링단어 길이만큼 변경단어가 삽입됨.
                }
                context = context.Insert(index, changeString);
                index = context.ToLower().IndexOf(swearWord[i], StringComparison.OrdinalIgnoreCase);
            }
        }

        changeCount = 0;  
        // Second pass runs on the text with spaces and exception characters removed, catching
        // words split by them, such as "b a d" read as "bad".
        Regex MultifilterRegex = new Regex(m_ExceptionSweardWord);
        // Removing characters shrinks the text, so indexes in this copy don't line up with context
        // until the reinsertion below.
        string MultiFiltering = MultifilterRegex.Replace(context, string.Empty);

		for (int i = 0, iCnt = swearWord.Count; i < iCnt; ++i)
        {
            if (string.IsNullOrEmpty(swearWord[i]) == true)
            {
                continue;
            }

            int index = MultiFiltering.ToLower().IndexOf(swearWord[i], StringComparison.OrdinalIgnoreCase);
            while (index >= 0) // 변경된 문자열 한번 더 체크
            {
                ++changeCount;

                MultiFiltering = MultiFiltering.Remove(index, swearWord[i].Length);
                string changeString = string.Empty;
                for (int j = 0; j < swearWord[i].Length; ++j)
                {
                    changeString = StringUtils.Append(changeString, m_SweardWordChange);
                }
                MultiFiltering = MultiFiltering.Insert(index, changeString);
                index = MultiFiltering.ToLower().IndexOf(swearWord[i], StringComparison.OrdinalIgnoreCase);
            }
        }
        
        // Matches come from the first-pass text in ascending order, and masking kept lengths, so
        // inserting each removed piece at its original index restores the layout: "♡♡♡" gets
        // spaces at 1 and 3, giving "♡ ♡ ♡".
        MatchCollection mathmember = MultifilterRegex.Matches(context);
        foreach (Match single in mathmember)
        {
            MultiFiltering = MultiFiltering.Insert(single.Index, single.Value);
        }

        context = MultiFiltering;

        return context;
    }
    /// <summary>
    /// Returns true when the text contains a word from the general list, either as written or with
    /// exception characters removed; it stops at the first hit.
    /// </summary>
    public bool IsVaildSwearWordString(string context)
    {
        List<string> swearWord = m_dicStringFiltering[m_eSwearWordString];
        for (int i = 0, iCnt = swearWord.Count; i < iCnt; ++i)
        {
            if (string.IsNullOrEmpty(swearWord[i]) == true)
            {
                continue;
            }

            int index = context.ToLower().IndexOf(swearWord[i], StringComparison.OrdinalIgnoreCase);
            if (index >= 0)
            {
                return true;
            }
        }

        Regex MultifilterRegex = new Regex(m_ExceptionSweardWord);
        string MultiFiltering = MultifilterRegex.Replace(context, string.Empty);

		for (int i = 0, iCnt = swearWord.Count; i < iCnt; ++i)
        {
            if (string.IsNullOrEmpty(swearWord[i]) == true)
            {
                continue;
            }

            int index = MultiFiltering.ToLower().IndexOf(swearWord[i], StringComparison.OrdinalIgnoreCase);
            if (index >= 0)
            {
                return true;
            }
        }

        return false;
    }
    public void SetNation(eSwearWordString eswearwordstring)
    {
        m_eSwearWordString = eswearwordstring;
    }
    /// <summary>
    /// Negated length comparison, so sorting puts longer strings first: "abc" against "ab" gives 1
    /// * -1 = -1.
    /// </summary>
    private int CompareToLegth(string data1, string data2)
    {
        return data1.Length.CompareTo(data2.Length) * -1;
    }

    #region ValidationString
    /// <summary>
    /// Accepts a character while typing: English letters, digits and both HavanaGlobal Korean
    /// checks, including pieces, but not Thai.
    /// </summary>
    public bool Check_Validation_making_char(char _c)
    {
        if (HavanaGlobal.IsChar_English_Lower(_c) == true)	return true;
        if (HavanaGlobal.IsChar_English_Upper(_c) == true)	return true;
        if (HavanaGlobal.IsChar_Number(_c) == true)	return true;
        if (HavanaGlobal.IsChar_Korean_Full(_c) == true)	return true;
        if (HavanaGlobal.IsChar_Korean_Piece(_c) == true)	return true;

		return false;
    }

    /// <summary>
    /// Accepts a character of a finished nickname: Thai is added and the Korean piece check
    /// dropped, so this check and the typing check differ in both directions.
    /// </summary>
    public bool Check_Validation_wrote_char(char _c)
    {
        if (HavanaGlobal.IsChar_English_Lower(_c) == true)	return true;
        if (HavanaGlobal.IsChar_English_Upper(_c) == true)	return true;
        if (HavanaGlobal.IsChar_Number(_c) == true)	return true;
        if (HavanaGlobal.IsChar_Korean_Full(_c) == true)	return true;

        // Thai
        if (HavanaGlobal.IsChar_Thai(_c) == true)	return true;

		return false;

    }

    // 태국어 글자수를 얻어옴
    public int GetThaiCount(string _text)
    {
        // Counts every char except non-spacing marks, so a letter followed by two combining marks
        // counts as 1.
        int iCount = 0;
        for (int i = 0, iCnt = _text.Length; i < iCnt; i++)
        {
            //태국어의 경우 성조가 문자로 인식되므로 유니코드로 체크하여 Count
            if (char.GetUnicodeCategory(_text[i]) != System.Globalization.UnicodeCategory.NonSpacingMark)
            {
                iCount += 1;
            }
        }
        return iCount;
    }
    /// <summary>
    /// Rejects empty text, a mark-free count outside 4 to 12, any char failing the
    /// written-character check, and text holding a listed word, checked in that order.
    /// </summary>
    public bool Check_Validation_NicknameString(string _text)
    {
        if (string.IsNullOrEmpty(_text) == true)
            return false;

        int iCount = GetThaiCount(_text);

        // Uses the mark-free count, so a Thai name with tone marks may be longer than 12 chars and
        // still pass.
        if (iCount < 4 || iCount > 12)
        {
            return false;
        }

        char c;
        for (int i = 0; i < _text.Length; ++i)
        {
            c = _text[i];
            if (Check_Validation_wrote_char(c) == false)
                return false;
        }

        if (IsVaildSwearWordString(_text))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Later assignments override earlier ones. Traced: valid "abcd" returns null; "ab" returns an
    /// empty string; a valid name whose last char fails the typing check, such as one ending in
    /// Thai, returns the whole input; input over 12 raw chars returns its first 12.
    /// </summary>
    public string DynamicNicknameInputModify(string inputText)
    {
        int nLength = inputText.Length;
        string sRet = null;

        if (nLength <= 0)
            return sRet;

        char c = inputText[nLength - 1];
        if (Check_Validation_making_char(c) == false)
            sRet = inputText.Substring(0, nLength);

        if (Check_Validation_NicknameString(inputText.Substring(0, nLength)) == false)
            sRet = string.Empty;

        // Uses raw Length rather than the mark-free count, and overrides both earlier results.
        if(inputText.Length > 12)
        {
            sRet = inputText.Substring(0, 12);
            nLength--;
        }
        return sRet;
    }
    #endregion
}

public class StringData : BaseTemplateData<eHavanaStringType>
{
    public string STRING_KEY = string.Empty;
    /// <summary>
    /// Reads one string per language, using each enum name as the JSON key.
    /// </summary>
    public StringData(SimpleJSON.JSONNode node, string strKey)
    {
        STRING_KEY = strKey;
        AddString(eHavanaStringType.KOR, JSONDataStruct.GetDataString(node, eHavanaStringType.KOR.ToString()));
        AddString(eHavanaStringType.ENG, JSONDataStruct.GetDataString(node, eHavanaStringType.ENG.ToString()));
        AddString(eHavanaStringType.THAI, JSONDataStruct.GetDataString(node, eHavanaStringType.THAI.ToString()));
    }

    public StringData()
    {
       
    }

    /// <summary>
    /// Fills a language only while it has no value, matching the key case-sensitively; any other
    /// key does nothing, and an ArgumentException from AddString is caught and ignored.
    /// </summary>
    public void SetString(string key, string value)
    {
        switch(key)
        {
            case "KOR":
                if(string.IsNullOrEmpty(GetString(eHavanaStringType.KOR)))
                {
                    try
                    {
                        AddString(eHavanaStringType.KOR, value);
                    }
                    catch(ArgumentException)
                    { }
                }
                break;
            case "ENG":
                if (string.IsNullOrEmpty(GetString(eHavanaStringType.ENG)))
                {
                    try
                    {
                        AddString(eHavanaStringType.ENG, value);
                    }
                    catch (ArgumentException)
                    { }
                }
                break;
            case "THAI":
                if (string.IsNullOrEmpty(GetString(eHavanaStringType.THAI)))
                {
                    try
                    {
                        AddString(eHavanaStringType.THAI, value);
                    }
                    catch (ArgumentException)
                    { }
                }
                break;
            default:
                break;
        }
    }
}

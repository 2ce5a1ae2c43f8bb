/*
 * Holds lottery templates loaded from the LOTTERY_TEMPLATE data file and smith templates arranged
 * in a row/column grid, with lookups for both. Init registers LoadLotteryTemplate as the loader.
 * LoadSmithTemplate reads a file by name on its own and is not called from Init. Lottery templates
 * are keyed by their JSON key. Smith templates are keyed by one int packed from row and column by
 * _MakeKey, which the loader and GetSmithTemplate both use so that their keys match.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using System;

/// <summary>
/// A lottery entry holds its key, integer conditions parsed from strings, a package id and count,
/// and a perfect-summon value.
/// </summary>
public class LotteryTemplate : BaseData
{
	private string						m_Key		= string.Empty;
	private List<int>					m_listCondition = new List<int>();
	private int							m_nCostID;
	private int							m_nCostCount;
	private string						m_PackageID = string.Empty;
	private int							m_PackageCount;
	private int							m_nPerfect;

	public string KEY
	{
		get { return m_Key; }
		set { m_Key = value; }
	}

	/// <summary>
	/// This is a read-only reference; the loader appends to the list directly instead of replacing
	/// it.
	/// </summary>
	public List<int> LIST_CONDITION
	{
		get { return m_listCondition; }
	}

	public string PACKAGE_ID
	{
		get { return m_PackageID; }
		set { m_PackageID = value; }
	}

	public int PACKAGE_COUNT
	{
		get { return m_PackageCount; }
		set { m_PackageCount = value; }
	}

    public int SUMMON_PERFECT
    {
        get { return m_nPerfect; }
        set { m_nPerfect = value; }
    }
}

/// <summary>
/// One cell of the smith grid holds a type, a position, the lottery id it points to, a title, a
/// text, and comment strings. COMMENT stays null until it is assigned.
/// </summary>
public class SmithTemplate
{
    private int m_Type;
    private string m_strMainTitle = string.Empty;
    private string m_strMainText = string.Empty;
    private int m_nRow;
    private int m_nColumn;
    private string m_LotteryID = string.Empty;
    private List<string> m_arrComment;

    public int TYPE
    {
        get { return m_Type; }
        set { m_Type = value; }
    }
    public int ROW
    {
        get { return m_nRow; }
        set { m_nRow = value; }
    }
    public int COLUMN
    {
        get { return m_nColumn; }
        set { m_nColumn = value; }
    }
    public string LOTTERY_ID
    {
        get { return m_LotteryID; }
        set { m_LotteryID = value; }
    }
    public string MAIN_TITLE
    {
        get { return m_strMainTitle; }
        set { m_strMainTitle = value; }
    }
    public string MAIN_TEXT
    {
        get { return m_strMainText; }
        set { m_strMainText = value; }
    }
    public List<string> COMMENT
    {
        get { return m_arrComment; }
        set { m_arrComment = value; }
    }
}

public class LotteryTemplateManager : BaseManager<LotteryTemplateManager> 
{
	Dictionary< string, LotteryTemplate >		m_dicLotteryData = new Dictionary<string,LotteryTemplate>();
	Dictionary<int, SmithTemplate> m_dicSmithData = new Dictionary<int, SmithTemplate>();

    public override void Init()
	{
		LoadDataFile("LOTTERY_TEMPLATE", new DataFileLoaderFunc(LoadLotteryTemplate), eLoadDataPriority.NORMAL);
    }

    private void LoadSmithTemplate(string strFileName)
    {
        JSONDataStruct jsonData = new JSONDataStruct();
        jsonData.LoadJSONFile(strFileName);

        if (jsonData.IsValidRootNode() == false)
            return;

        // Each root child is expected to be an array of cell objects, and every element becomes
        // one SmithTemplate.
        foreach (JSONNode Node in jsonData.RootNode.Children)
        {
            if (Node == null)
                continue;

            JSONArray objectList = Node as JSONArray;
            foreach (JSONNode child in objectList)
            {
                int type = JSONDataStruct.GetDataInt(child, eSmithTemplateProperty.TYPE);
                int row = JSONDataStruct.GetDataInt(child, eSmithTemplateProperty.ROW);
                int column = JSONDataStruct.GetDataInt(child, eSmithTemplateProperty.COLUMN);
                string lotteryId = JSONDataStruct.GetDataString(child, eSmithTemplateProperty.LOTTERY_ID.ToString("F"));
                string title = JSONDataStruct.GetDataString(child, eSmithTemplateProperty.TITLE.ToString("F"));
                string text = JSONDataStruct.GetDataString(child, eSmithTemplateProperty.TEXT.ToString("F"));
                List<string> comments = new List<string>();
                JSONDataStruct.GetDataArrayString(child, eSmithTemplateProperty.COMMENT.ToString("F"), ref comments);
                SmithTemplate smith = new SmithTemplate();
                smith.TYPE = type;
                smith.ROW = row;
                smith.COLUMN = column;
                smith.LOTTERY_ID = lotteryId;
                smith.MAIN_TITLE = title;
                smith.MAIN_TEXT = text;
                smith.COMMENT = comments;

                // Dictionary.Add throws on a repeated row/column pair, so each cell may appear
                // only once in the file.
                m_dicSmithData.Add(_MakeKey(row, column), smith);
            }
        }
    }

    private void LoadLotteryTemplate(JSONNode root)
    {
        if (root == null)
            return;

        // Each root child is an object whose keys are lottery ids; children that are not objects
        // are skipped.
        foreach (JSONNode Node in root.Children)
        {
            if (Node == null)
                continue;

            JSONObject jsonObject = Node as JSONObject;
            if (jsonObject == null)
                continue;

            foreach (KeyValuePair<string, JSONNode> kvPair in jsonObject)
            {
                JSONNode child = kvPair.Value;
                LotteryTemplate lotteryTemplate = new LotteryTemplate();

                List<string> listString = new List<string>();
                JSONDataStruct.GetDataArrayString(child, eLotteryTemplateProperty.CONDITION.ToString("F"), ref listString);
                string strPackageID = JSONDataStruct.GetDataString(child, eLotteryTemplateProperty.PACKAGE_ID.ToString("F"));
                int nPackageCount = JSONDataStruct.GetDataInt(child, eLotteryTemplateProperty.PACKAGE_COUNT.ToString("F"));
                int nPerfectGet = JSONDataStruct.GetDataInt(child, eLotteryTemplateProperty.SUMMON_PERFECT.ToString("F"));

                lotteryTemplate.KEY = kvPair.Key;
                lotteryTemplate.PACKAGE_ID = strPackageID;
                lotteryTemplate.PACKAGE_COUNT = nPackageCount;
                lotteryTemplate.SUMMON_PERFECT = nPerfectGet;

                // Condition values arrive as strings. Convert.ToInt32 throws FormatException on
                // non-numeric text, so every entry must be an integer literal.
                foreach (string textValue in listString)
                {
                    int nValue = Convert.ToInt32(textValue);
                    lotteryTemplate.LIST_CONDITION.Add(nValue);
                }

                // A lottery key repeated across children makes Add throw, so keys must be unique
                // across the whole file.
                m_dicLotteryData.Add(kvPair.Key, lotteryTemplate);
            }
        }
    }

    /// <summary>
    /// Returns null for a null or empty key as well as for an unknown one.
    /// </summary>
    public LotteryTemplate GetLotteryTemplate(string lotteryKey)
	{
		LotteryTemplate lotteryTemplate = null;

        if (string.IsNullOrEmpty(lotteryKey) == false)
            m_dicLotteryData.TryGetValue(lotteryKey, out lotteryTemplate);

		return lotteryTemplate;
    }

    public SmithTemplate GetSmithTemplate(int nRow, int nColumn)
    {
        int nKey = _MakeKey(nRow, nColumn);
        SmithTemplate smith = null;
        m_dicSmithData.TryGetValue(nKey, out smith);

        return smith;
    }

    /// <summary>
    /// Shifts the row left by 8 bits and ORs in the column. For example, row 2 and column 3 give
    /// 512 | 3 = 515. Keys stay distinct only while the column is within 0..255; a larger or
    /// negative column spills into the row bits.
    /// </summary>
    private int _MakeKey(int nRow, int nColumn)
    {
        return (nRow << 8) | nColumn;
    }
}

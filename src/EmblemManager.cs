/*
 * Loads the emblem table and sorts its entries into two lookups keyed by template ID, one for
 * icons and one for outlines. Init runs base initialisation and then requests the EMBLEM_TABLE
 * data file. That file's callback fills the dictionaries. A lookup made before the callback has
 * filled them finds nothing and returns null.
 */
using System.Collections.Generic;
using SimpleJSON;

public class EmblemManager : BaseManager<EmblemManager>
{
    #region ::: Member Field :::
    private Dictionary<int, EmblemTemplateData> m_DicEmblemIconByTemplateID = new Dictionary<int, EmblemTemplateData>();
    private Dictionary<int, EmblemTemplateData> m_DicEmblemOutlineByTemplateID = new Dictionary<int, EmblemTemplateData>();
    #endregion


    // constructor
    //////////////////////////////////////////////////////////////
    /// <summary>
    /// 생성자
    /// </summary>
    public EmblemManager() : base()
    {

    }

    // public function
    //////////////////////////////////////////////////////////////
    /// <summary>
    /// 초기화
    /// </summary>
    public override void Init()
    {
        base.Init();

        LoadEmblemData();
    }

    /// <summary>
    /// 엠블렘 데이터 로드
    /// </summary>
    public void LoadEmblemData()
    {
        LoadDataFile("EMBLEM_TABLE", _OnLoadEmblemData, eLoadDataPriority.NORMAL);
    }
    private void _OnLoadEmblemData(JSONNode root)
    {
        JSONObject dataRoot = root as JSONObject;
        if (dataRoot == null)
            return;

        #region Emblem
        // The root is expected to be an object of groups, each holding an array of entries. Group
        // names are ignored, and a group whose value is not an array is skipped.
        foreach (var groupNode in dataRoot)
        {
            JSONArray dataNodes = groupNode.Value as JSONArray;
            if (dataNodes != null)
            {
                foreach (JSONNode node in dataNodes)
                {
                    EmblemTemplateData emblem = new EmblemTemplateData(node);

                    switch (emblem.DataType)
                    {
                        // NONE entries and any enum value without a named case are dropped.
                        case eEmblemDataType.NONE:
                            break;
                        case eEmblemDataType.ICON:
                            // Indexer assignment means a later entry with the same TemplateID
                            // replaces an earlier one instead of throwing. The dictionaries are
                            // never cleared, so calling LoadEmblemData again overwrites matching
                            // IDs and keeps the rest.
                            m_DicEmblemIconByTemplateID[emblem.TemplateID] = emblem;
                            break;
                        case eEmblemDataType.OUTLINE:
                            m_DicEmblemOutlineByTemplateID[emblem.TemplateID] = emblem;
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        #endregion
    }

    public Dictionary<int, EmblemTemplateData> EmblemIconDict
    {
        // Returns the stored dictionary itself, so changes made by callers affect later lookups.
        get { return m_DicEmblemIconByTemplateID; }
    }

    public Dictionary<int, EmblemTemplateData> EmblemOutlineDict
    {
        get { return m_DicEmblemOutlineByTemplateID; }
    }

    public EmblemTemplateData GetEmblemIconData(int iTemplateID)
    {
        EmblemTemplateData result = null;

        if( m_DicEmblemIconByTemplateID.TryGetValue(iTemplateID, out result) == false)
            return null;

        return result;
    }

    public EmblemTemplateData GetEmblemOutlineData(int iTemplateID)
    {
        EmblemTemplateData result = null;

        if (m_DicEmblemOutlineByTemplateID.TryGetValue(iTemplateID, out result) == false)
            return null;

        return result;
    }
}

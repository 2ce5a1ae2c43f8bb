/*
 * Loads booster definitions from the BOOSTER_TEMPLATE data file into two keyed tables, one for
 * effect rules and one for UI text. It also builds runtime booster records that serialize to and
 * from JSON. Init queues the data load and, outside server mode, starts a coroutine that loads the
 * icon prefab and creates a spawn pool for it, with LOAD_COUNT raised before the coroutine and
 * lowered on both exits. BoosterInstanceData finds its template through the manager's lookup, so
 * templates must be loaded before a record's template is read. The icon methods read the local
 * user's booster list and spawn one pooled icon per booster whose AddTime is nonzero.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using uLink;
using PathologicalGames;

/// <summary>
/// Effect rules for one booster entry, filled by _LoadBoosterTemplate from one JSON child; Key is
/// the child's name and is also its lookup key.
/// </summary>
public class BoosterTemplate
{

    public string Key = string.Empty;
    /// <summary>
    /// CreateBoosterITem casts this number to eBoosterEffectType and stores the name, so a number
    /// that eBoosterEffectType does not define is stored as its digits.
    /// </summary>
    private int nBoosterType = -1;
    private float fBoosterEffect = 0.0f;
    /// <summary>
    /// Filled from the BOOSTER_STAGE_TYPE array; the loader replaces the whole list rather than
    /// appending to it.
    /// </summary>
    private List<int> listBoosterStageType = new List<int>();
    private int nBoosterTime = 0;
    /// <summary>
    /// Grouping number compared by CheckOverLapEffect; records whose templates have an equal
    /// CATEGORY are compared by effect there.
    /// </summary>
    private int nCategory = 0;

    public int BoosterType { get { return nBoosterType; } set { nBoosterType = value; } }
    public float BoosterEffect { get { return fBoosterEffect; } set { fBoosterEffect = value; } }
    public List<int> ListBoosterStageType { get { return listBoosterStageType; } set { listBoosterStageType = value; } }
    public int BoosterTime { get { return nBoosterTime; } set { nBoosterTime = value; } }
    public int CATEGORY { get { return nCategory; } set { nCategory = value; } }
}

/// <summary>
/// UI text keys for one booster entry, loaded by _LoadBoosterUITemplate and read with
/// GetBoosterUITemplate; all four strings start empty.
/// </summary>
public class BoosterUITemplate
{

    public string Key = string.Empty;
    private string strBooster_Change_Popup_Title = string.Empty;
    private string strBooster_Change_Popup_Tootip = string.Empty;
    private string strBooster_Lobby_Icon = string.Empty;
    private string strBooster_Popup_ToolTip = string.Empty;
    public string BOOSTER_CHANGE_POPUP_TITLE { get { return strBooster_Change_Popup_Title; } set { strBooster_Change_Popup_Title = value; } }
    public string BOOSTER_CHANGE_POPUP_TOOLTIP { get { return strBooster_Change_Popup_Tootip; } set { strBooster_Change_Popup_Tootip = value; } }
    public string LOBBY_ICON { get { return strBooster_Lobby_Icon; } set { strBooster_Lobby_Icon = value; } }
    public string BOOSTER_POPUP_TOOLTIP { get { return strBooster_Popup_ToolTip; } set { strBooster_Popup_ToolTip = value; } }

}
public class BoosterManager : BaseManager<BoosterManager>
{
    public const string strItemEffect = "BOOSTER_EFFECT_ITEM";
    public const string strExpEffect = "BOOSTER_EFFECT_EXP";
    

    /// <summary>
    /// Used both as the prefab asset name in the bundle and as the name of the spawn pool created
    /// for it.
    /// </summary>
    const string strboosterIconName = "Pf_BoosterIcon";

    /// <summary>
    /// Stays null on the server and until _MakeIcon finishes with a usable prefab; Set_BoosterIcon
    /// and GetBoosterIcon return early while it is null.
    /// </summary>
    SpawnPool m_BoosterSpawnpool = null;
    /// <summary>
    /// Prefab component whose object is the spawn source for every icon.
    /// </summary>
    UI_BoosterIcon_Eventhandler m_BoosterIcon = null;

    private Dictionary<string, BoosterTemplate> m_dicBoosterTemplate = new Dictionary<string, BoosterTemplate>();
    private Dictionary<string, BoosterUITemplate> m_dicBoosterUITemplate = new Dictionary<string, BoosterUITemplate>();
    /// <summary>
    /// Read by CheckOverLapEffect; exposed through DicBoosterInstanceData, whose setter replaces
    /// the whole dictionary.
    /// </summary>
    private Dictionary<string, BoosterInstanceData> m_dicBoosterInstanceData = new Dictionary<string, BoosterInstanceData>();

    public Dictionary<string, BoosterInstanceData> DicBoosterInstanceData
    {
        get { return m_dicBoosterInstanceData; }
        set { m_dicBoosterInstanceData = value; }
    }

    /// <summary>
    /// The template load is queued at normal priority with LoadBoosterTemplate as its callback; the
    /// icon prefab is loaded only on clients, and LOAD_COUNT is raised before the coroutine starts
    /// so the pending load is counted even before its first step.
    /// </summary>
    public override void Init()
    {        
        LoadDataFile("BOOSTER_TEMPLATE", LoadBoosterTemplate, eLoadDataPriority.NORMAL);
        if(!HavanaGlobal.SERVER_MODE)
        {
            LOAD_COUNT++;
            StartCoroutine(_MakeIcon());
        }
    }

    private IEnumerator _MakeIcon()
    {
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync("prefab_etc", strboosterIconName, typeof(GameObject));
        if (request == null)
        {
            // Returning early here lowers LOAD_COUNT first, so load tracking does not wait.
            LOAD_COUNT--;
            yield break;
        }

        // Polls at each frame end until the bundle request finishes; LOAD_COUNT stays raised for
        // as long as this wait lasts.
        while(request.IsDone() == false)
        {
            yield return new WaitForEndOfFrame();
        }

        GameObject loadObject = request.GetAsset<GameObject>();
        if (loadObject != null)
        {
            UI_BoosterIcon_Eventhandler icon = loadObject.GetComponent<UI_BoosterIcon_Eventhandler>();
            // The pool is created only once, on the first load that yields the icon component; it
            // survives scene loads and is registered in CLEAN_TARGET.
            if (m_BoosterSpawnpool == null && icon != null)
            {
                m_BoosterSpawnpool = PoolManager.Pools.Create(strboosterIconName);
                m_BoosterSpawnpool.dontDestroyOnLoad = true;

                CLEAN_TARGET.Add(m_BoosterSpawnpool.gameObject);

                PrefabPool pool = new PrefabPool(icon.transform);
                pool.limitFIFO = true;
                m_BoosterSpawnpool.CreatePrefabPool(pool);
            }
            
            if(icon != null)
            {
                m_BoosterIcon = icon;
            }
        }

        // Reached whether or not a usable prefab was found, so the bundle is released and
        // LOAD_COUNT lowered on every path past the null request.
        AssetBundleManager.UnloadAssetBundle("prefab_etc");
        LOAD_COUNT--;
        yield return null;
    }

    /// <summary>
    /// Dispatches each top-level JSON section by its name. A name that does not parse as an
    /// eBoosterKey makes Enum.Parse throw, and that section is skipped. Sections other than
    /// BOOSTER_TEMPLATE and BOOSTER_UI_TEMPLATE are ignored, and a root that is not a JSON object
    /// loads nothing.
    /// </summary>
    private void LoadBoosterTemplate(SimpleJSON.JSONNode root)
    {
        SimpleJSON.JSONObject rootNode = root as SimpleJSON.JSONObject;
        if (rootNode == null)
        {
            return;
        }

        foreach (KeyValuePair<string, SimpleJSON.JSONNode> datas in rootNode)
        {
            if (string.IsNullOrEmpty(datas.Key) == true)
            {
                continue;
            }

            eBoosterKey _eKey;
            try
            {
                _eKey = (eBoosterKey)System.Enum.Parse(typeof(eBoosterKey), datas.Key);
            }
            catch (Exception )
            {
                continue;
            }

            // A section whose value is not a JSON object gives null here.
            SimpleJSON.JSONObject classNode = datas.Value as SimpleJSON.JSONObject;

            switch (_eKey)
            {
                case eBoosterKey.BOOSTER_TEMPLATE:
                    {
                        _LoadBoosterTemplate(classNode);
                    }
                    break;
                case eBoosterKey.BOOSTER_UI_TEMPLATE:
                    {
                        _LoadBoosterUITemplate(classNode);
                    }
                    break;
            }
        }
    }

    private void _LoadBoosterTemplate(SimpleJSON.JSONObject classNode)
    {
        if (classNode == null)
        {
            return;
        }

        // Each child becomes one template keyed by its JSON name; Dictionary.Add throws on a key
        // already present, so a repeated name stops the loop at that entry.
        foreach (KeyValuePair<string, SimpleJSON.JSONNode> data in classNode)
        {
            BoosterTemplate temp = new BoosterTemplate();

            temp.Key = data.Key;
            temp.BoosterType = JSONDataStruct.GetDataInt(data.Value, eBoosterTemplateProperty.TYPE);
            temp.BoosterEffect = JSONDataStruct.GetDataFloat(data.Value, eBoosterTemplateProperty.BOOSTER_EFFECT);
            List<int> list_int = new List<int>();
            // The stage array is read into a fresh list per template, so no two loaded templates
            // share a list.
            JSONDataStruct.GetDataArrayInt(data.Value, eBoosterTemplateProperty.BOOSTER_STAGE_TYPE.ToString(), ref list_int, false);
            temp.ListBoosterStageType = list_int;
            temp.BoosterTime = JSONDataStruct.GetDataInt(data.Value, eBoosterTemplateProperty.BOOSTER_EFFECT_TIME);
            temp.CATEGORY = JSONDataStruct.GetDataInt(data.Value, eBoosterTemplateProperty.CATEGORY);
            m_dicBoosterTemplate.Add(data.Key, temp);
        }
    }

    /// <summary>
    /// Same pattern as _LoadBoosterTemplate for the UI text, with the same duplicate-key behavior
    /// from Dictionary.Add.
    /// </summary>
    private void _LoadBoosterUITemplate(SimpleJSON.JSONObject classNode)
    {
        foreach (KeyValuePair<string, SimpleJSON.JSONNode> data in classNode)
        {
            BoosterUITemplate temp = new BoosterUITemplate();

            temp.Key = data.Key;
            temp.BOOSTER_CHANGE_POPUP_TITLE = JSONDataStruct.GetDataString(data.Value, eBoosterUITemplateProperty.BOOSTER_CHANGE_POPUP_TITLE);
            temp.BOOSTER_CHANGE_POPUP_TOOLTIP = JSONDataStruct.GetDataString(data.Value, eBoosterUITemplateProperty.BOOSTER_CHANGE_POPUP_TOOLTIP);
            temp.LOBBY_ICON = JSONDataStruct.GetDataString(data.Value, eBoosterUITemplateProperty.LOBBY_ICON);
            temp.BOOSTER_POPUP_TOOLTIP = JSONDataStruct.GetDataString(data.Value, eBoosterUITemplateProperty.BOOSTER_POPUP_TOOLTIP);
            m_dicBoosterUITemplate.Add(data.Key, temp);
        }
    }

    /// <summary>
    /// Null or empty IDs return null before the lookup, because Dictionary throws on a null key; an
    /// unknown ID also gives null through TryGetValue.
    /// </summary>
    public BoosterTemplate GetBoosterTemplate(string strID)
    {
        if (string.IsNullOrEmpty(strID) == true)
        {
            return null;
        }
        BoosterTemplate temp = null;
        m_dicBoosterTemplate.TryGetValue(strID, out temp);
        return temp;
    }

    /// <summary>
    /// Same lookup rules as GetBoosterTemplate, against the UI table.
    /// </summary>
    public BoosterUITemplate GetBoosterUITemplate(string strTID)
    {
        if (string.IsNullOrEmpty(strTID) == true)
        {
            return null;
        }
        BoosterUITemplate temp = null;
        m_dicBoosterUITemplate.TryGetValue(strTID, out temp);
        return temp;
    }

    /// <summary>
    /// Builds a new record for a known template and returns null for an unknown ID or an empty Key.
    /// Setting BoosterTemplateID in the initializer also caches the template and marks the record
    /// modified. StartTime and AddTime stay 0.
    /// </summary>
    public BoosterInstanceData CreateBoosterITem(string strBoosterTemplateID)
    {
        BoosterTemplate _template = BaseManager<BoosterManager>.Instance.GetBoosterTemplate(strBoosterTemplateID);
        if (_template == null)
        {
            return null;
        }

        if (string.IsNullOrEmpty(_template.Key) == true)
        {
            return null;
        }

        return new BoosterInstanceData
        {
            BoosterTemplateID = _template.Key,
            BoosterType = ((eBoosterEffectType)_template.BoosterType).ToString()
        }; 
    }

    /// <summary>
    /// Returns true when any record in the manager's own instance dictionary shares the template's
    /// category but has a different BoosterEffect, compared as exact floats. Example: a stored
    /// record with category 2 and effect 1.5 against a template with category 2 and effect 2.0
    /// gives true; with effect 1.5 it gives false. Records of other categories, records without a
    /// template and unknown template IDs give false.
    /// </summary>
    public bool CheckOverLapEffect(string strTemplateID)
    {
        BoosterTemplate template = GetBoosterTemplate(strTemplateID);
        if (template == null)
        {
            return false;
        }
        foreach (KeyValuePair<string, BoosterInstanceData> kvp in m_dicBoosterInstanceData)
        {
            if (kvp.Value == null)
            {
                continue;
            }

            if (kvp.Value.BoosterTemplate == null)
            {
                continue;
            }

            if (kvp.Value.BoosterTemplate.CATEGORY == template.CATEGORY)
            {
                if (kvp.Value.BoosterTemplate.BoosterEffect != template.BoosterEffect) // 배율이 다르거나
                {
                    return true;
                }
            }
        }

        return false;
    }
    /// <summary>
    /// Rebuilds the icon row from scratch. Every icon is despawned first so repeated calls do not
    /// stack icons, then one icon is spawned per local-user booster with a nonzero AddTime. Does
    /// nothing without a grid or before the pool exists.
    /// </summary>
    public void Set_BoosterIcon(ScrollGridView _Grid)
    {
        if (_Grid == null)
        {
            return;
        }

        if(m_BoosterSpawnpool == null)
        {
            return;
        }

        AllDespawnData();

        foreach (KeyValuePair<string, BoosterInstanceData> kvp in BaseManager<UserManager>.Instance.GetSelf().Booster_Instance_manager.DicBooster)
        {
            if (kvp.Value == null)
            {
                continue;
            }

            if (kvp.Value.AddTime == 0)
            {
                continue;
            }

            var _Icon = GetBoosterIcon(_Grid);
            if (_Icon == null)
            {
                continue;
            }

            _Icon.SetBoosterIcon(kvp.Value.StartTime, kvp.Value.AddTime, kvp.Value.BoosterTemplate.BoosterType);
            // The grid is repositioned after each spawned icon so its layout includes the new
            // child.
            _Grid.Reposition();

        }
    }

    /// <summary>
    /// Spawns one pooled copy of the icon prefab under the grid at the local origin; scale is reset
    /// to one on each spawn so a reused instance starts at unit scale.
    /// </summary>
    public UI_BoosterIcon_Eventhandler GetBoosterIcon(ScrollGridView _Grid)
    {
        if (m_BoosterSpawnpool == null)
        {
            return null;
        }

        Transform _Transform = null;
        _Transform = m_BoosterSpawnpool.Spawn(m_BoosterIcon.SelfObject, Vector3.zero, Quaternion.identity, _Grid.transform);
        _Transform.transform.localScale = Vector3.one;

        UI_BoosterIcon_Eventhandler temp = _Transform.GetComponent<UI_BoosterIcon_Eventhandler>();
        return temp;
    }


    /// <summary>
    /// Despawns every icon the pool holds; does nothing before the pool exists.
    /// </summary>
    public void AllDespawnData()
    {
        if (m_BoosterSpawnpool != null)
            m_BoosterSpawnpool.DespawnAll(m_BoosterSpawnpool.transform);

    }

    /// <summary>
    /// True as soon as one non-null booster of the local user has a nonzero AddTime, the same
    /// filter Set_BoosterIcon uses to choose icons; false for an empty list.
    /// </summary>
    public bool IsValidBooster()
    {
        foreach (KeyValuePair<string, BoosterInstanceData> kvp in BaseManager<UserManager>.Instance.GetSelf().Booster_Instance_manager.DicBooster)
        {
            if (kvp.Value == null)
            {
                continue;
            }

            if (kvp.Value.AddTime == 0)
            {
                continue;
            }

            return true;
        }
        return false;
    }
}
/// <summary>
/// Runtime record of one owned booster: template ID, type name and two times, written and read with
/// the keys UUID, TEMPLATE_ID, START_TIME, ADD_TIME and BOOST_TYPE.
/// </summary>
[Serializable()]
public class BoosterInstanceData : BaseData
{
    /// <summary>
    /// Cached template, excluded from serialization and looked up again from m_strBoosterTemplateID
    /// on demand.
    /// </summary>
    [NonSerialized()]
    private BoosterTemplate m_BoosterTemplate = null;

    [UnityEngine.SerializeField]
    private string m_strBoosterTemplateID = string.Empty;
    [UnityEngine.SerializeField]
    private string m_strBoosterType = string.Empty;
    [UnityEngine.SerializeField]
    private long m_lStartTime = 0L;
    [UnityEngine.SerializeField]
    private long m_lAddTime = 0L;

    /// <summary>
    /// Raised by each setter that changes a value and cleared only through SetModifier(false).
    /// </summary>
    [System.NonSerialized]
    private bool m_bModifier = false;

    public BoosterInstanceData()
    {

    }
    /// <summary>
    /// Drops only the cached template, so the next BoosterTemplate read looks it up again.
    /// </summary>
    public override void ClearData()
    {
        m_BoosterTemplate = null;
    }

    /// <summary>
    /// Each setter here compares first and marks the record modified only on a real change, so
    /// writing the same value back leaves the flag alone.
    /// </summary>
    public override string UUID { get { return m_UUID; }
        set
        {
            if(m_UUID != value)
            {
                m_UUID = value;
                SetModifier(true);
            }
        }
    }

    public long StartTime { get { return m_lStartTime; } 
        set
        {
            if(m_lStartTime != value)
            {
                m_lStartTime = value;
                SetModifier(true);
            }
        }
    }

    public long AddTime { get { return m_lAddTime; }
        set
        {
            if(m_lAddTime != value)
            {
                m_lAddTime = value;
                SetModifier(true);
            }
        }
    }

    public string BoosterTemplateID
    {
        get { return m_strBoosterTemplateID; }
        set
        {
            if(m_strBoosterTemplateID != value)
            {
                m_strBoosterTemplateID = value;
                // The cache is refreshed along with the ID; an unknown ID leaves it null until the
                // getter retries.
                m_BoosterTemplate = BaseManager<BoosterManager>.Instance.GetBoosterTemplate(m_strBoosterTemplateID);
                SetModifier(true);
            }
        }
    }

    public string BoosterType
    {
        get { return m_strBoosterType; }
        set
        {
            if(m_strBoosterType != value)
            {
                m_strBoosterType = value;
                SetModifier(true);
            }
        }
    }

    /// <summary>
    /// The getter retries the lookup while the cache is null, so a record parsed before templates
    /// loaded resolves later. The setter routes through BoosterTemplateID, so null clears the ID to
    /// empty.
    /// </summary>
    public BoosterTemplate BoosterTemplate
    {
        get
        {
            if (m_BoosterTemplate == null)
            {
                m_BoosterTemplate = BaseManager<BoosterManager>.Instance.GetBoosterTemplate(m_strBoosterTemplateID);
            }

            return m_BoosterTemplate;
        }
        set
        {
            if(value == null)
            {
                BoosterTemplateID = string.Empty;
            }
            else
            {
                BoosterTemplateID = value.Key;
            }
        }
    }


    /// <summary>
    /// Passing true also raises FreshData from BaseData; passing false clears only the local flag
    /// and leaves FreshData unchanged.
    /// </summary>
    public void SetModifier(bool bModifier)
    {
        m_bModifier = bModifier;
        if (bModifier)
        { 
            FreshData = true; 
        } 
    }

    public bool IsModifier()
    {
        return m_bModifier;
    }

    public override string ToString()
    {
        // The temporary JSON object is disposed once its text is taken.
        SimpleJSON.JSONObject dicChangeData = ToDictionary();
        string strData = dicChangeData.ToString();
        dicChangeData.Dispose();

        return strData;
    }

    /// <summary>
    /// These keys must match the ones read by Parse(JSONObject) for a round trip.
    /// </summary>
    public override SimpleJSON.JSONObject ToDictionary()
    {
        SimpleJSON.JSONObject dicData = JSONDataStruct.MakeDictionary();
        dicData["UUID"] = UUID;
        dicData["TEMPLATE_ID"] = BoosterTemplateID;
        dicData["START_TIME"] = StartTime;
        dicData["ADD_TIME"] = AddTime;
        dicData["BOOST_TYPE"] = BoosterType;
        return dicData;
    }

    /// <summary>
    /// Text that does not parse to a JSON object yields null and makes Parse return false; a parsed
    /// object is disposed after its values are copied.
    /// </summary>
    public override bool Parse(string jsonData)
    {
        SimpleJSON.JSONObject dicData = SimpleJSON.JSON.Parse(jsonData) as SimpleJSON.JSONObject;
        bool bResult = Parse(dicData);
        if(dicData != null)
        {
            dicData.Dispose();
        }

        return bResult;
    }
    /// <summary>
    /// Assigns through the property setters, so each field that differs from its current value
    /// marks the record modified, and TEMPLATE_ID refreshes the cached template.
    /// </summary>
    public override bool Parse(SimpleJSON.JSONObject dicData)
    {
        if (dicData == null)
            return false;

        UUID = JSONDataStruct.GetDataString(dicData, "UUID");
        BoosterTemplateID = JSONDataStruct.GetDataString(dicData, "TEMPLATE_ID");
        StartTime = JSONDataStruct.GetDataLong(dicData, "START_TIME");
        AddTime = JSONDataStruct.GetDataLong(dicData, "ADD_TIME");
        BoosterType = JSONDataStruct.GetDataString(dicData, "BOOST_TYPE");
        return true;
    }

    /// <summary>
    /// Returns a new record in every case; a parse failure is not reported, and the record then
    /// keeps its default fields.
    /// </summary>
    public static BoosterInstanceData ParseToInstance(string strData)
    {
        BoosterInstanceData instanceData = new BoosterInstanceData();
        instanceData.Parse(strData);
        return instanceData;
    }

    public static BoosterInstanceData ParseToInstance(SimpleJSON.JSONObject dicData)
    {
        BoosterInstanceData instanceData = new BoosterInstanceData();
        instanceData.Parse(dicData);
        return instanceData;
    }
}

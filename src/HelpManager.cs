/*
 * Loads the HELP_PAGE_DATA JSON into a two-level lookup and opens the help popup on the right
 * page. HelpManager.Init registers _LoadHelpDataFile, which builds one HelpContentsData per
 * top-level key. Each of those stores one stHelpSubContentsData per nested key, holding its
 * texture name, tooltip title and tooltip list. HelpButton_EventHandler asks UIManager to show the
 * help popup and, once the popup object arrives in the callback, picks the main or sub page from
 * the HelpContent selection it carries. Lookups by enum go through the enum's ToString name, so
 * enum member names must match the JSON keys.
 */
using UnityEngine;

public class HelpButton_EventHandler : CacheObject {

	[SerializeField]
	private Ui_Help_Page_EventHandler m_MainPageEventhandler;
	/// <summary>
	/// Serialized selection handed to the popup; SelectedSubKey decides between the main page and a
	/// sub page.
	/// </summary>
	public HelpContentslist HelpContent = new HelpContentslist();

	public Ui_Help_Page_EventHandler Help_Main_EventHandler {
		get { return m_MainPageEventhandler; }
		set { m_MainPageEventhandler = value; }
	}
	

	public void OnClickHelpPage() {
		// The popup is shown through UIManager, and _OpenHelpPage runs as the callback with the
		// created UI object and the empty parameter array.
		BaseManager<UIManager>.Instance.ShowIngameUI(eUIName.Pf_Ui_Popup_Total_Help_Page, _OpenHelpPage , new object[0]);
	}

	private void _OpenHelpPage(GameObject uiObject, object[] paramData) {
		if (uiObject == null) {
			return;
		}

		Ui_Help_Page_EventHandler pageEventhandler = uiObject.GetComponent<Ui_Help_Page_EventHandler>();
		if (pageEventhandler != null) {
			// Both 0 and the HelpSubContentsKey.Count value mean no sub entry is picked, so the
			// main page is shown; any other key opens the sub page with the whole HelpContent.
			if (HelpContent.SelectedSubKey == HelpSubContentsKey.Count || HelpContent.SelectedSubKey == 0) {
				pageEventhandler.SetMainHelpPage();
			}
			else {
				pageEventhandler.SetHelpSubPage(HelpContent);
			}
			
		}
	}

	/// <summary>
	/// Uses the page handler assigned in the inspector or through Help_Main_EventHandler instead of
	/// opening a new popup, and does nothing when none is set.
	/// </summary>
	public void OnClickMainHelpPage() {
		if (m_MainPageEventhandler == null)
			return;

		m_MainPageEventhandler.SetHelpSubPage(HelpContent);
	}
}

[System.Serializable]
public class HelpContentslist {
	public HelpContentsKey HelpContentsKey;
	public HelpSubContentsKey SelectedSubKey;
}

/// <summary>
/// One top-level help entry: ConTentsKey holds its JSON key, and the dictionary maps each nested
/// key to its data.
/// </summary>
public class HelpContentsData {
	public string ConTentsKey = string.Empty;
	private System.Collections.Generic.Dictionary<string, stHelpSubContentsData> m_dicSubContentsData = new System.Collections.Generic.Dictionary<string, stHelpSubContentsData>();

	public System.Collections.Generic.Dictionary<string, stHelpSubContentsData> DicSubContentsData {
		get { return m_dicSubContentsData; }
	}

	public void addSubContentsData(string strKey , SimpleJSON.JSONNode nodeData) {
		string SubContentsKey = strKey;

		// Only the first data seen for a key is kept; later calls with the same key are ignored.
		if (!m_dicSubContentsData.ContainsKey(SubContentsKey)) {
			stHelpSubContentsData SubContentsData = new stHelpSubContentsData();
			SubContentsData.strKey = strKey;
			SubContentsData.strTextureName = JSONDataStruct.GetDataString(nodeData, eHelpTemplateProperty.TextureName);
			SubContentsData.strToolTie_Title = JSONDataStruct.GetDataString(nodeData, eHelpTemplateProperty.Tooltip_Title);
			// ListTooltip is passed by its enum name, while the two lines above pass the enum
			// value itself.
			SubContentsData.listToolTip = JSONDataStruct.GetDataArrayString(nodeData, eHelpTemplateProperty.ListTooltip.ToString());
			m_dicSubContentsData.Add(SubContentsKey, SubContentsData);
		}
	}
	/// <summary> 버튼 하위 타입의 카운트를 전달합니다. </summary>
	public int GetSubHelpContentsCount() {
		return m_dicSubContentsData.Count;
	}

	public stHelpSubContentsData GetSubHelpContentsData(System.Enum eSubContentsName) {
		return GetSubHelpContentsData(eSubContentsName.ToString());
	}

	public stHelpSubContentsData GetSubHelpContentsData(string strSubContentsName) {
		// A missing key yields a freshly constructed default entry rather than null, so callers
		// can read its fields without a null check but cannot take the result as proof that the
		// key exists.
		stHelpSubContentsData SubContentsData = new stHelpSubContentsData();
		if (m_dicSubContentsData.ContainsKey(strSubContentsName)) {
			SubContentsData = m_dicSubContentsData[strSubContentsName];
		}

		return SubContentsData;
	}


	/// <summary>
	/// Returns string.Empty for an unknown key; GetToolTipTitle follows the same pattern.
	/// </summary>
	public string GetTextureName(string strSubcontentsName) {
		string TextureName = string.Empty;

		if (m_dicSubContentsData.ContainsKey(strSubcontentsName)) {
			TextureName = m_dicSubContentsData[strSubcontentsName].strTextureName;
		}

		return TextureName;

	}
	public string GetToolTipTitle(string strSubcontentsName) {
		string TextureName = string.Empty;

		if (m_dicSubContentsData.ContainsKey(strSubcontentsName)) {
			TextureName = m_dicSubContentsData[strSubcontentsName].strToolTie_Title;
		}

		return TextureName;
	}

	/// <summary>
	/// GetToolTip1 to GetToolTip5 read list positions 0 to 4, so for a known key the stored tooltip
	/// list must hold that many entries; an unknown key gives string.Empty.
	/// </summary>
	public string GetToolTip1(string strSubcontentsName) {
		string TextureName = string.Empty;

		if (m_dicSubContentsData.ContainsKey(strSubcontentsName)) {
			TextureName = m_dicSubContentsData[strSubcontentsName].listToolTip[0];
		}

		return TextureName;
	}
	public string GetToolTip2(string strSubcontentsName) {
		string TextureName = string.Empty;

		if (m_dicSubContentsData.ContainsKey(strSubcontentsName)) {
			TextureName = m_dicSubContentsData[strSubcontentsName].listToolTip[1];
		}

		return TextureName;
	}
	public string GetToolTip3(string strSubcontentsName) {
		string TextureName = string.Empty;

		if (m_dicSubContentsData.ContainsKey(strSubcontentsName)) {
			TextureName = m_dicSubContentsData[strSubcontentsName].listToolTip[2];
		}

		return TextureName;
	}
	public string GetToolTip4(string strSubcontentsName) {
		string TextureName = string.Empty;

		if (m_dicSubContentsData.ContainsKey(strSubcontentsName)) {
			TextureName = m_dicSubContentsData[strSubcontentsName].listToolTip[3];
		}

		return TextureName;
	}
	public string GetToolTip5(string strSubcontentsName) {
		string TextureName = string.Empty;

		if (m_dicSubContentsData.ContainsKey(strSubcontentsName)) {
			TextureName = m_dicSubContentsData[strSubcontentsName].listToolTip[4];
		}

		return TextureName;
	}
}

public class HelpManager : BaseManager<HelpManager> {
	private System.Collections.Generic.Dictionary<string, HelpContentsData> m_dicContentsData = new System.Collections.Generic.Dictionary<string, HelpContentsData>();
	public override void Init() {
		// Loading is requested here and the dictionary is filled only in _LoadHelpDataFile, so
		// until that callback runs every getter sees no data and GetMainHelpContentsCount returns
		// 0.
		LoadDataFile("HELP_PAGE_DATA", _LoadHelpDataFile, eLoadDataPriority.NORMAL);
	}

	private void _LoadHelpDataFile(SimpleJSON.JSONNode root) {
		if (root == null) {
			return;
		}

		SimpleJSON.JSONObject rootNode = root as SimpleJSON.JSONObject;
		if (rootNode == null) {
			return;
		}

		// Clearing first makes a reload replace the previous data instead of merging with it.
		m_dicContentsData.Clear();

		foreach (System.Collections.Generic.KeyValuePair<string, SimpleJSON.JSONNode> it in rootNode) {
			// Entries with an empty key are skipped and never stored.
			if (string.IsNullOrEmpty(it.Key)) {
				continue;
			}

			HelpContentsData contentsData = new HelpContentsData();
			contentsData.ConTentsKey = it.Key;

			SimpleJSON.JSONObject node = it.Value as SimpleJSON.JSONObject;
			
			// Each nested key becomes one sub entry; for example, a top-level key A whose object
			// holds keys B and C gives ConTentsKey A with two sub entries.
			foreach (System.Collections.Generic.KeyValuePair<string, SimpleJSON.JSONNode> itSub in node) {
				contentsData.addSubContentsData(itSub.Key,itSub.Value);
			}

			if (!m_dicContentsData.ContainsKey(it.Key)) {
				m_dicContentsData.Add(it.Key, contentsData);
			}
		}
	}

	public int GetMainHelpContentsCount() {
		return m_dicContentsData.Count;
	}

	/// <summary>
	/// Returns 0 for an unknown contents name, the same as for a known entry with no sub data.
	/// </summary>
	public int GetSubHelpContentsCount(string ContentsName) {

		if (m_dicContentsData.ContainsKey(ContentsName)) {
			return m_dicContentsData[ContentsName].GetSubHelpContentsCount();
		}
		return 0;
		
	}

	public HelpContentsData GetHelpContentsData(System.Enum eContentsName) {
		return GetHelpContentsData(eContentsName.ToString());
	}

	/// <summary>
	/// Unlike the sub-entry lookup, this returns null for an unknown name, so callers must check
	/// the result.
	/// </summary>
	public HelpContentsData GetHelpContentsData(string strContentsName) {
		HelpContentsData ContentsData = null;

		if (m_dicContentsData.ContainsKey(strContentsName)) {
			ContentsData = m_dicContentsData[strContentsName];
		}

		return ContentsData;
	}
}

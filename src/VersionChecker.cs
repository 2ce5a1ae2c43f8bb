using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// Checks the client's asset version against the list the CDN serves and downloads the asset
/// bundles that are new or changed. The CDN holds VERSION_FILE:
///   &lt;version value="1.0.3"&gt; &lt;bundle name="bgm" ver="4" size="120345"/&gt; ... &lt;/version&gt;
/// and each bundle under its name. Downloaded bundles are kept in the cache folder with the list
/// they came from, so the next start only fetches what changed since.
/// </summary>
public class VersionChecker : BaseManager<VersionChecker>
{
    public const string VERSION_FILE = "version.xml";

    private class BundleInfo
    {
        public string name;
        public int ver;
        public long size;
    }

    private string m_strBaseURL = string.Empty;
    private string m_strCurVersion = null;
    private string m_strServerVersion = null;
    private string m_strServerList = null;
    private List<BundleInfo> m_listNeedDown = new List<BundleInfo>();

    private double m_dNeedSize = 0;
    private double m_dDownloadedSize = 0;

    public eVCstate AssetState { get; private set; } = eVCstate.APP_STARTED;

    /// <summary>Called when the CDN cannot be reached (the version list does not load).</summary>
    public Action CDN_CONNECT_FAIL_CALLBACK { get; set; }

    /// <summary>Bundles still to download.</summary>
    public int NEED_DOWNLOAD
    {
        get { return m_listNeedDown.Count; }
    }

    /// <summary>Bytes to download in all.</summary>
    public double NEED_SIZE
    {
        get { return m_dNeedSize; }
    }

    /// <summary>Bytes downloaded so far.</summary>
    public double DOWNLOADED_SIZE
    {
        get { return m_dDownloadedSize; }
    }

    public string NEED_SIZE_MB
    {
        get { return ToMB(m_dNeedSize); }
    }

    public string DOWN_SIZE_MB
    {
        get { return ToMB(m_dDownloadedSize); }
    }

    public string BASE_URL
    {
        get { return m_strBaseURL; }
    }

    private static string CACHE_FOLDER
    {
        get { return Path.Combine(Application.persistentDataPath, "AssetBundles"); }
    }

    private static string ToMB(double bytes)
    {
        return string.Format("{0:F1}MB", bytes / 1048576d);
    }

    public void SetBaseURL(string url)
    {
        m_strBaseURL = string.IsNullOrEmpty(url) ? string.Empty : (url.EndsWith("/") ? url : url + "/");
    }

    /// <summary>The version of the assets the client holds (the app's version before any check).</summary>
    public string GetCurVerString()
    {
        if (string.IsNullOrEmpty(m_strCurVersion))
        {
            m_strCurVersion = ReadVersion(LoadLocalList(), null) ?? Application.version;
        }
        return m_strCurVersion;
    }

    /// <summary>Loads the CDN's version list and finds the bundles that the cache lacks or holds in an older version.</summary>
    public IEnumerator CheckVersion(string cdnAddress)
    {
        if (!string.IsNullOrEmpty(cdnAddress))
        {
            SetBaseURL(cdnAddress);
        }

        AssetState = eVCstate.TRY_LOAD_SERVER_XML;
        m_listNeedDown.Clear();
        m_dNeedSize = 0;
        m_dDownloadedSize = 0;

        WWW www = new WWW(m_strBaseURL + VERSION_FILE);
        yield return www;

        List<BundleInfo> serverList = new List<BundleInfo>();
        string serverVersion = string.IsNullOrEmpty(www.error) ? ReadVersion(www.text, serverList) : null;

        if (serverVersion == null)
        {
            AssetState = eVCstate.FAIL_LOAD_SERVER_XML;
            Debug.LogError("VersionChecker : version list not loaded from " + m_strBaseURL + VERSION_FILE + " " + www.error);

            if (CDN_CONNECT_FAIL_CALLBACK != null)
            {
                CDN_CONNECT_FAIL_CALLBACK();
            }
            yield break;
        }

        m_strServerVersion = serverVersion;
        m_strServerList = www.text;

        List<BundleInfo> localList = new List<BundleInfo>();
        ReadVersion(LoadLocalList(), localList);

        for (int i = 0; i < serverList.Count; ++i)
        {
            BundleInfo local = localList.Find(x => x.name == serverList[i].name);

            if (local == null || local.ver != serverList[i].ver || !File.Exists(Path.Combine(CACHE_FOLDER, serverList[i].name)))
            {
                m_listNeedDown.Add(serverList[i]);
                m_dNeedSize += serverList[i].size;
            }
        }

        AssetState = eVCstate.FINISH_LOAD_SERVER_XML;
    }

    /// <summary>Downloads the bundles CheckVersion found, one after another, into the cache folder.</summary>
    public IEnumerator LoadAssets(Action onFinish)
    {
        AssetState = eVCstate.ASSET_DOWNLOADING;
        Directory.CreateDirectory(CACHE_FOLDER);

        while (m_listNeedDown.Count > 0)
        {
            BundleInfo bundle = m_listNeedDown[0];

            WWW www = new WWW(m_strBaseURL + bundle.name);
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                AssetState = eVCstate.ASSET_DOWN_FAILED;
                Debug.LogError("VersionChecker : download failed " + bundle.name + " " + www.error);
                yield break;
            }

            byte[] data = www.bytes;
            File.WriteAllBytes(Path.Combine(CACHE_FOLDER, bundle.name), data);

            m_dDownloadedSize += data.Length;
            m_listNeedDown.RemoveAt(0);
        }

        OnFinishDownAsset();

        if (onFinish != null)
        {
            onFinish();
        }
    }

    /// <summary>Every bundle is up to date: the CDN's list becomes the client's.</summary>
    public void OnFinishDownAsset()
    {
        if (m_strServerList != null)
        {
            Directory.CreateDirectory(CACHE_FOLDER);
            File.WriteAllText(Path.Combine(CACHE_FOLDER, VERSION_FILE), m_strServerList);
            m_strCurVersion = m_strServerVersion;
        }
    }

    private static string LoadLocalList()
    {
        string path = Path.Combine(CACHE_FOLDER, VERSION_FILE);
        return File.Exists(path) ? File.ReadAllText(path) : null;
    }

    /// <summary>The version a list names (null when the text is no version list); its bundles go to list.</summary>
    private static string ReadVersion(string xml, List<BundleInfo> list)
    {
        if (string.IsNullOrEmpty(xml))
        {
            return null;
        }

        XmlDocument doc = new XmlDocument();
        try
        {
            doc.LoadXml(xml);
        }
        catch (XmlException)
        {
            return null;
        }

        XmlElement root = doc.DocumentElement;
        if (root == null || root.Name != "version")
        {
            return null;
        }

        if (list != null)
        {
            foreach (XmlNode node in root.SelectNodes("bundle"))
            {
                XmlElement e = (XmlElement)node;
                BundleInfo info = new BundleInfo();
                info.name = e.GetAttribute("name");
                int.TryParse(e.GetAttribute("ver"), out info.ver);
                long.TryParse(e.GetAttribute("size"), out info.size);
                list.Add(info);
            }
        }

        return root.GetAttribute("value");
    }
}

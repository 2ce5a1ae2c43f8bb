/*
 * Keeps a versioned game-data table in memory and checks the installed app's code files against
 * reference hashes. CheckNewVersionGameData hashes the locally cached data with MD5 and fetches a
 * "hash@size" text from the CDN. Only on a mismatch does it ask the caller's popup for
 * confirmation, then download, save and hand the data to _LoadData, which fills m_dicData for
 * GetData. _DownLoadCheck must finish before CheckClassDex, CheckCode and CheckNativeLib, because
 * they compare against the m_dicObject it fills. Any of those mismatches sets NOT_SAME.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System;
using System.Net;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using SimpleJSON;
using System.Security.Cryptography;
using UnityEngine.UI;
using System.Text;
using UnityEngine.Networking;
using Assets.SimpleZip;




	public class GameDataManager : BaseManager<GameDataManager>
	{
	    /// <summary>
	    /// Written by OnSubmit/OnCancel and polled by the download coroutine, which waits until it
	    /// becomes OK.
	    /// </summary>
	    eDownloadProgressStatus m_Status;
	    /// <summary>
	    /// Expected download size, taken from the part after '@' in the hash response and used only
	    /// for the size text.
	    /// </summary>
	    int m_dataByte;

	    bool m_bNewCRCComplete = false;
	    bool m_bNewDATAComplete = false;
	    /// <summary>
	    /// Reference hashes keyed by file name, filled by _DownLoadCheck.
	    /// </summary>
	    JSONObject m_dicObject;
	    /// <summary>
	    /// Keys are stored already decompressed, and values stay compressed until GetData reads
	    /// them.
	    /// </summary>
	    Dictionary<ObscuredString, ObscuredString> m_dicData = new Dictionary<ObscuredString, ObscuredString>();
	    string m_GameDataName = string.Empty;

	    string m_NewCRC = string.Empty;
	    string m_NewDATA = string.Empty;
		string m_ResultString = string.Empty;
		/// <summary>
		/// Guards m_ResultString, which the progress callback writes.
		/// </summary>
		System.Object lockObject = new System.Object();

		/// <summary>
		/// Built from the CDN address, "CHECK/", the app version and ".json", so version 1.2.0
		/// gives &lt;cdn&gt;CHECK/1.2.0.json.
		/// </summary>
		string _GetCheckFile() { return StringUtils.Append(ClientSetting.CDN_ADDRESS, "CHECK/", Application.version, ".json"); }
	    /// <summary>
	    /// _GetFtpCRCPath and _GetFtpDATAPath build the same URL: CDN address, app version and "/".
	    /// </summary>
	    string _GetFtpCRCPath() { return StringUtils.Append(ClientSetting.CDN_ADDRESS, Application.version, "/", string.Empty); }
	    string _GetFtpDATAPath() { return StringUtils.Append(ClientSetting.CDN_ADDRESS, Application.version, "/", string.Empty); }
	    string _GetFileDataPath()
	    {
	        string strData = StringUtils.Append(Application.persistentDataPath, "/", string.Empty);
	        return strData;
	    }


		/// <summary>
		/// OnSubmit and OnCancel are the callbacks handed to the popup, and OnSubmit releases the
		/// coroutine's wait loop.
		/// </summary>
		void OnSubmit()
	    {
	        m_Status = eDownloadProgressStatus.OK;
	    }
	    void OnCancel()
	    {
	        // m_Status never becomes OK here, so the waiting coroutine keeps yielding until the
	        // app exits.
	        m_Status = eDownloadProgressStatus.CANCEL;
	        Application.Quit();
	    }


		/// <summary>
		/// messagePopup receives the confirm callback, the cancel callback and the expected byte
		/// count. If it is null, the download starts without asking.
		/// </summary>
		public IEnumerator CheckNewVersionGameData(System.Action<System.Action, System.Action, long> messagePopup)
	    {
	        m_Status = eDownloadProgressStatus.NONE;
	        string strData = string.Empty;
	        // A missing or unreadable cache falls through with empty text, which is then hashed
	        // like any other.
	        try
	        {
	            using (StreamReader sr = File.OpenText(_GetFileDataPath()))
	            {
	                strData = sr.ReadToEnd();
	            }
	        }
	        catch (System.Exception)
	        {

	        }
	        string strCurrentCRC = HavanaGlobal.CalculateStringMD5(strData);
	        string strNewCRC = string.Empty;
	        int nDownByte = 0;
	        using (UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Get(_GetFtpCRCPath()))
	        {
	            yield return www.SendWebRequest();
	            // The text is split on '@', so "<hash>@1048576" sets m_NewCRC to the hash and
	            // m_dataByte to 1048576. On a request error, the empty string yields one empty
	            // element, so m_NewCRC becomes empty.
	            string[] arrSplit = (string.IsNullOrEmpty(www.error) ? www.downloadHandler.text : string.Empty).Split('@');
	            if (arrSplit.Length > 0)
	                m_NewCRC = arrSplit[0];
	            if (arrSplit.Length > 1)
	                int.TryParse(arrSplit[1], out m_dataByte);

	            strNewCRC = m_NewCRC;
	            nDownByte = m_dataByte;
	        }


	        // Only a differing hash leads to a download; otherwise strData still holds the cached
	        // text, which is loaded at the end.
	        if (strCurrentCRC != strNewCRC)
	        {
	            // Cleared so that a failed download leaves nothing to load.
	            strData = string.Empty;
	            if (messagePopup != null)
	                messagePopup(OnSubmit, OnCancel, nDownByte);
	            else
	                m_Status = eDownloadProgressStatus.OK;

	            // Polls once per frame until the popup's confirm callback runs.
	            while (m_Status != eDownloadProgressStatus.OK)
	            {
	                yield return null;
	            }

				using (UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Get(_GetFtpDATAPath())) {
					// The request is not yielded on, so the loop below can sample its progress
					// each frame.
					www.SendWebRequest();
	                while (!www.isDone)
	                {
	                    string stringRecv = HavanaGlobal.GetSize(www.downloadedBytes);
	                    string stringTotal = HavanaGlobal.GetSize(nDownByte);
	                    int nPercent = (int) (www.downloadProgress * 100.0f);
	                    string resultString = string.Format("{0} / {1} ({2}%)", stringRecv, stringTotal, nPercent.ToString());

	                    yield return null;
	                }

	                string stringComplete = HavanaGlobal.GetSize(nDownByte);
	                string completeString = string.Format("{0} / {1} ({2}%)", stringComplete, stringComplete, (100).ToString());

	                // A half-second pause in real time, so a paused timeScale does not stretch it.
	                yield return new WaitForSecondsRealtime(0.5f);

					// A failed download (or an error page) is neither kept nor loaded.
					if (string.IsNullOrEmpty(www.error))
					{
						m_NewDATA = www.downloadHandler.text.ToString();
						m_bNewDATAComplete = true;

						strData = m_NewDATA;
						// The saved text is what the next run hashes and compares with the server
						// value.
						System.IO.File.WriteAllText(_GetFileDataPath(), strData);
					}


	            }
	        }
	        // This loads either the unchanged cache or the fresh download.
	        if (!string.IsNullOrEmpty(strData))
	        {
	            _LoadData(strData);
	        }
	    }



	    void _DownLoadComplete(object sender, System.Net.DownloadStringCompletedEventArgs e)
	    {
	        // Parses the same "hash@size" format as the coroutine, then flags completion through
	        // m_bNewCRCComplete.
	        string[] arrSplit = e.Result.Split('@');
	        if (arrSplit.Length > 0)
	            m_NewCRC = arrSplit[0];
	        if (arrSplit.Length > 1)
	            int.TryParse(arrSplit[1], out m_dataByte);

	        m_bNewCRCComplete = true;
	    }

	    void _DownDataComplete(object sender, System.Net.DownloadStringCompletedEventArgs e)
	    {
	        m_NewDATA = e.Result;
	        m_bNewDATAComplete = true;
	    }

	    void _DownDataProgress(object sender, System.Net.DownloadProgressChangedEventArgs e)
	    {
	        double recieved = e.BytesReceived;
	        double toRecieve = e.TotalBytesToReceive;
	        string receivedSize = HavanaGlobal.GetSize(recieved);
	        string totalSize = HavanaGlobal.GetSize(toRecieve);
	        lock (lockObject)
	        {
	            // Produces text such as "<received> / <total> (50%)".
	            m_ResultString = string.Format("{0} / {1} ({2}%)", receivedSize, totalSize, e.ProgressPercentage.ToString());
	        }
	    }

		void _LoadData(string strData) {
	        // Cleared first, so a reload replaces the table instead of merging into it.
	        m_dicData.Clear();

	        // The top level must be a JSON object. Keys arrive compressed and are decompressed
	        // here; Add throws if two keys decompress to the same name.
	        JSONObject jsonObject = JSON.Parse(strData) as JSONObject;
	        foreach (KeyValuePair<string, JSONNode> url in jsonObject)
	        {
	            string strKey = Zip.Decompress(url.Key);
	            string strValue = url.Value;

	            m_dicData.Add(strKey, strValue);
	        }
	    }


	    public string GetData(string strKey)
	    {
	        ObscuredString result;
	        // A missing key returns an empty string, not null.
	        if (m_dicData.TryGetValue(strKey, out result) == false)
	            return string.Empty;

	        // Each read decompresses the stored value again.
	        return Zip.Decompress(result);
	    }


	    public IEnumerator _DownLoadCheck()
	    {
	        string strNewCRC = string.Empty;
	        using (UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Get(_GetCheckFile()))
	        {
	            yield return www.SendWebRequest();
	            string strData = www.downloadHandler.text;
	            if (!string.IsNullOrEmpty(strData))
	            {
	                try
	                {
	                    // The response is expected to be Base64 text of UTF-8 JSON. Bad Base64 is
	                    // logged, and m_dicObject is left as it was.
	                    byte[] databytes = System.Convert.FromBase64String(strData);
	                    strData = System.Text.Encoding.UTF8.GetString(databytes);
	                    m_dicObject = JSON.Parse(strData) as JSONObject;
	                }
	                catch (FormatException ex)
	                {
	                    Debug.ForceLogError(ex.Message);
	                }

	            }
	        }
	    }

		public bool CheckSignature()
		{
	    	// Goes through the current Unity activity to reach the Android PackageManager.
	    	AndroidJavaClass player_class = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = player_class.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
            string packageName = activity.Call<string>("getPackageName");
            int GET_SIGNATURES = 0x40;
            AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, GET_SIGNATURES);
            var SingatureArray = packageInfo.Get<AndroidJavaObject[]>("signatures");
            foreach(var mSignature in SingatureArray)
            {
            }

           return true;
		}

		/// <summary>
		/// Set to true by any of the three hash checks on a mismatch, and never cleared in this
		/// class.
		/// </summary>
		public bool NOT_SAME {get; set;}
		public IEnumerator CheckClassDex()
	    {
	        string urlScheme = "jar:file://";
	        string apkPath = Application.dataPath;  //path to apk
	        string separator = "!/";
	        string entry = "classes.dex";
	        string url = urlScheme + apkPath + separator + entry;

	        WWW www = new WWW(url);
	        yield return www;

	        MD5 md5 = new MD5CryptoServiceProvider();
	        byte[] hash = md5.ComputeHash(www.bytes);
	        StringBuilder sb = new StringBuilder();
	        for (var i = 0; i < hash.Length; i++)
	        {
	            // Each byte becomes two lowercase hex digits, so the 16-byte MD5 gives 32
	            // characters.
	            sb.Append(hash[i].ToString("x2"));
	        }
	        // Compared with the reference entry keyed by "classes.dex".
	        if (HavanaGlobal.GetString(m_dicObject, entry) != sb.ToString())
	            NOT_SAME = true;
	    }

	    public IEnumerator CheckCode()
	    {
	        string urlScheme = "jar:file://";
	        string apkPath = Application.dataPath;  //path to apk
	        string separator = "!/";
	        string entry = "assets/bin/Data/Managed/";
	        string fileName = "Assembly-CSharp.dll";
	        // Points at the managed game assembly inside the APK; the reference entry is keyed by
	        // the file name alone.
	        string url = urlScheme + apkPath + separator + entry + fileName;
	        WWW www = new WWW(url);
	        yield return www;

	        MD5 md5 = new MD5CryptoServiceProvider();
	        byte[] hash = md5.ComputeHash(www.bytes);
	        StringBuilder sb = new StringBuilder();
	        for (var i = 0; i < hash.Length; i++)
	        {
	            sb.Append(hash[i].ToString("x2"));
	        }
	        if (HavanaGlobal.GetString(m_dicObject, fileName) != sb.ToString())
	            NOT_SAME = true;
	    }

		public void CheckNativeLib()
	    {
	        var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
	        var activity = player.GetStatic<AndroidJavaObject>("currentActivity");
	        var appInfo = activity.Call<AndroidJavaObject>("getApplicationInfo");
	        // The native library directory comes from the app's ApplicationInfo, not from the APK
	        // archive.
	        var nativeLibraryDir = appInfo.Get<string>("nativeLibraryDir");

	        var path = System.IO.Path.Combine(nativeLibraryDir, "libunity.so");
	        FileStream inFile = new FileStream(path, FileMode.Open, FileAccess.Read);
	        SHA1 sha1 = new SHA1CryptoServiceProvider(); // 또는 SHA256, SHA512
	        byte[] toHash = sha1.ComputeHash(inFile);
	        inFile.Close();
	        StringBuilder sb = new StringBuilder();
	        for (int i = 0; i < toHash.Length; i++)
	        {
	            sb.Append(toHash[i].ToString("x2"));
	        }

	        // This value is a SHA-1 hash with 40 hex digits, unlike the MD5 used by the other two
	        // checks, so its reference entry must be SHA-1 too.
	        if (HavanaGlobal.GetString(m_dicObject, "libunity.so") != sb.ToString())
	            NOT_SAME = true;
	    }

	}

/*
 * Mirrors every Unity log message into a local LogFile and, when a message of type Exception
 * arrives, uploads the collected log over FTP to ClientSetting.ERROR_REPORT_URL. Awake hooks
 * CaptureLog to Application.logMessageReceived. CaptureLog formats and writes each entry; on an
 * exception it adds the device model and name, then SendDebugToServer reads the file back and
 * hands the bytes to UploadFile. UploadFile first makes sure a per-day directory exists through
 * MakeDiretory and Exist, which list the server root and create the directory only when it is
 * missing. CaptureLog does nothing in test game mode.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;

public class ErrorReporter : BaseManager<ErrorReporter>
{
    string m_postURL = ClientSetting.ERROR_REPORT_URL;

    LogFile m_logFile = new LogFile();

	public override void Awake()
	{
		base.Awake();
        UnityEngine.Application.logMessageReceived += CaptureLog;
	}

    private void SendDebugToServer()
    {
        // Uploads are grouped into one directory per local day; an exception at 14:05:09 is stored
        // as 14_05_09.log in that day's directory, and two exceptions in the same second share a
        // file name.
        string date = DateTime.Now.ToString("yy_MM_dd");
        string filename = DateTime.Now.ToString("HH_mm_ss") + ".log";

        // Read closes the log writer, so the next WriteLine reopens the file with
        // FileMode.Truncate; each upload therefore holds only entries written since the previous
        // upload or since start-up.
        string LogString = m_logFile.Read();

        UploadFile(date, filename, Encoding.UTF8.GetBytes(LogString));
    }

    private bool Exist(string dir)
    {
        // Lists the root at m_postURL and compares names exactly; reading stops at the first empty
        // line or at the end of the listing.
        FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(m_postURL);
        request.Method = WebRequestMethods.Ftp.ListDirectory;
        request.Credentials = new NetworkCredential("guest", string.Empty);

        List<string> lists = new List<string>();

        using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
        using (StreamReader readStream = new StreamReader(response.GetResponseStream()))
        {
            string line = readStream.ReadLine();
            while (!string.IsNullOrEmpty(line))
            {
                lists.Add(line);
                line = readStream.ReadLine();
            }
        }

        for (int i = 0; i < lists.Count; ++i)
        {
            if (lists[i] == dir)
                return true;
        }

        return false;
    }

    private void MakeDiretory(string dir)
    {
        if (Exist(dir) == true)
            return;

        // dir is appended straight to m_postURL, so any separator between them has to be the last
        // character of m_postURL.
        FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(m_postURL + dir);
        request.Method = WebRequestMethods.Ftp.MakeDirectory;
        request.Credentials = new NetworkCredential("guest", string.Empty);
        using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
        {
        }
    }

    private void UploadFile(string dir, string filename, byte[] data)
    {
        MakeDiretory(dir);

        FtpWebRequest request = (FtpWebRequest)WebRequest.Create(m_postURL + dir + "/" + filename);
        request.Method = WebRequestMethods.Ftp.UploadFile;
        request.Credentials = new NetworkCredential("guest", string.Empty);
        request.ContentLength = data.Length;

        using (Stream writeStream = request.GetRequestStream())
        {
            writeStream.Write(data, 0, data.Length);
        }

        using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
        {
        }
    }

    private void CaptureLog(string condition, string stacktrace, UnityEngine.LogType type)
    {
        if (StateManager.GameMode == eGameMode.E_GAME_MODE_TEST)
        {
            return;
        }

        string text = StringUtils.Append(new string[] { "------------------------------------------------------------------------------\r\n",
                    type.ToString(), " ", UnityEngine.Time.realtimeSinceStartup.ToString(),
                    "\r\n", condition,
                    "\r\n", stacktrace });

		// Exception 발생 시 Log 서버로 전송
        m_logFile.WriteLine(text);
        if (type == UnityEngine.LogType.Exception)
        {
            string deviceSpec = StringUtils.Append(new string[] { UnityEngine.SystemInfo.deviceModel, " # ", UnityEngine.SystemInfo.deviceName });
            m_logFile.WriteLine(deviceSpec);

            // A failure in listing, creating or uploading goes to the log file instead; that write
            // reopens and truncates the file, so the next log starts with this error.
            try
            {
                SendDebugToServer();
            }
            catch (Exception e)
            {
                // Kept out of the Unity log so a failed upload cannot start another upload.
                m_logFile.WriteLine(e.ToString());
            }
            if (!UnityEngine.Application.isEditor)
            {
                SomethingReallyBadHappened();
            }
        }
    }

    private void SomethingReallyBadHappened()
    {
    }
}

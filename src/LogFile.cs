/*
 * Appends text lines to a log file under Application.persistentDataPath/Log and reads the whole
 * file back on demand. WriteLine opens the file lazily, truncating it and flushing after every
 * line. Read and Dispose close it, so the next write starts the file empty again.
 */
using System;
using System.IO;
public class LogFile : IDisposable
{
    public string LogFileName { get; set; }

    public bool IsOpen { get; private set; }

    private string m_directory = null;
    private string m_logPath = null;
    private FileStream m_logFileStream = null;
    private StreamWriter m_logWriter = null;

    public LogFile()
    {
    }

    public void WriteLine(string msg)
    {
        if (null == m_logWriter)
            OpenLogFileStream();

        m_logWriter.WriteLine(msg);
    }

    public string Read()
    {
        CloseLogFileStream();
        using (StreamReader sr = File.OpenText(m_logPath))
        {
            if (null != sr)
            {
                return sr.ReadToEnd();
            }
        }
        return "failed read log file.";
    }

    public void Dispose()
    {
        CloseLogFileStream();
    }

    private void CloseLogFileStream()
    {
        if (null != m_logWriter)
        {
            m_logWriter.Close();
            m_logWriter = null;
        }
        if (null != m_logFileStream)
        {
            m_logFileStream.Close();
            m_logFileStream = null;
        }
        IsOpen = false;
    }

    private void OpenLogFileStream()
    {
        m_directory = UnityEngine.Application.persistentDataPath + "/Log";
        // In server mode the file name comes from LogFileName, which has to be set before the
        // first write; otherwise the fixed name log.txt is used.
        if (!HavanaGlobal.SERVER_MODE)
        {
            m_logPath = UnityEngine.Application.persistentDataPath + "/Log/log.txt";
        }
        else
        {
            m_logPath = UnityEngine.Application.persistentDataPath + "/Log/" + LogFileName + ".txt";
        }

        CloseLogFileStream();

        if (false == Directory.Exists(m_directory))
        {
            Directory.CreateDirectory(m_directory);
        }

        if (false == File.Exists(m_logPath))
        {
            using (FileStream fs = new FileStream(m_logPath, FileMode.CreateNew)) { }
        }

        // FileMode.Truncate requires an existing file, hence the creation step above; every open
        // discards the earlier content.
        m_logFileStream = new FileStream(m_logPath, FileMode.Truncate);
        m_logWriter = new StreamWriter(m_logFileStream);
        // Each line reaches the file at once, so a later Read sees everything written so far.
        m_logWriter.AutoFlush = true;
        IsOpen = true;
    }
}

/*
 * Writes Unity log messages to a file on disk named after a date. Initialize sets the name parts,
 * opens the file and subscribes to Application.logMessageReceivedThreaded, so messages can arrive
 * from any thread. One lock guards opening, daily rotation and writing. Messages below
 * ServerInfoManager.AffectedLogLevel are dropped unless ForceWrite is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Server_LogFile : Singleton<Server_LogFile>
{
	private bool m_useTimeStamp = false;

	private DateTime m_currentDate;

	private FileStream m_logFileStream;
	private StreamWriter m_logWriter;

	readonly string m_timeStampLogFormat = "{0} [{1}] {2}";
	readonly string m_nonTimeStampLogFormat = "[{1}] {2}";
	readonly string m_stackTraceLogFormat = "\n{3}";

	private string m_directory = string.Empty;
	private string m_fileNamePrefix = string.Empty;
	private string m_dateFormat = string.Empty;
	private string m_fileNamePostFix = string.Empty;

	private object m_logWriterLock = new object();

	/// <summary>
	/// Private, because Singleton refuses types with a public constructor.
	/// </summary>
	private Server_LogFile()
	{
		string path = Directory.GetCurrentDirectory();
		// The default folder is Log under the working directory.
		m_directory = Path.Combine(path, "Log") + Path.DirectorySeparatorChar;
	}

	public string LogDirectory
	{
		get
		{
			if (m_directory == null)
				return string.Empty;
			else
				return m_directory;
		}

		set
		{
			m_directory = value;
		}
	}

	public string FileNamePrefix
	{
		get
		{
			if (m_fileNamePrefix == null)
				return string.Empty;
			else
				return m_fileNamePrefix;
		}

		set
		{
			m_fileNamePrefix = value;
		}
	}

	public string DateFormat
	{
		get
		{
			return m_dateFormat;
		}

		set
		{
			try
			{
				// The format is checked by applying it once; an invalid one stores null, and the
				// plain DateTime format is used instead.
				DateTime.Now.ToString(value);
				m_dateFormat = value;
			}
			catch (Exception ex)
			{
				m_dateFormat = null;
			}
		}
	}

	public string FileNamePostfix
	{
		get
		{
			if (m_fileNamePostFix == null)
				return string.Empty;
			else
				return m_fileNamePostFix;
		}

		set
		{
			m_fileNamePostFix = value;
		}
	}

	public string CurrentDateString
	{
		get
		{
			if (string.IsNullOrEmpty(m_dateFormat))
				return m_currentDate.ToString();

			try
			{
				return m_currentDate.ToString(m_dateFormat);
			}
			catch (Exception ex)
			{
				return m_currentDate.ToString();
			}
		}
	}

	public bool UseTimeStamp
	{
		get
		{
			return m_useTimeStamp;
		}

		set
		{
			m_useTimeStamp = value;
		}
	}

	public bool IsOpen
	{
		get; private set;
	}

	public bool ForceWrite
	{
		get; set;
	}

	public void Initialize(string fileNamePrefix, string dateFormat, string fileNamePostFix, bool useTimeStamp)
	{
		FileNamePrefix = fileNamePrefix;
		DateFormat = dateFormat;
		FileNamePostfix = fileNamePostFix;
		UseTimeStamp = useTimeStamp;
		m_currentDate = DateTime.Now.Date;

		// File을 Open 하고, write Log가 Init 중에 불리지 않도록 Lock.
		lock (m_logWriterLock)
		{
			// Opening under the lock keeps a write from another thread from reaching a writer that
			// is half set up.
			OpenLogFileStream();
		}

		// UI 쓰레드를 사용하면, 동시에 실행하는 로그에 의해 Log 저장 실패가 발생 할 수 있겠다.
		Application.logMessageReceivedThreaded += Application_logMessageReceivedThreaded;
	}

	/// <summary>
	/// Unsubscribes before closing, so no new message arrives for a closed writer.
	/// </summary>
	protected override bool DestroyInstance()
	{
		Application.logMessageReceivedThreaded -= Application_logMessageReceivedThreaded;

		lock (m_logWriterLock)
		{
			CloseLogFileStream(true);
		}

		return true;
	}

	/// <summary>
	/// Opens the file lazily if it was closed. When the day changes, the next write opens a new
	/// file named from the current time.
	/// </summary>
	public void WriteLine(string message)
	{
		// 여러 쓰레드에서 불릴 수 있으므로 Writer는 Lock을 걸어준다.
		lock (m_logWriterLock)
		{
			// 파일이 닫힌 상태면 열어준다.
			if (IsOpen == false)
			{
				OpenLogFileStream();
			}
			// 날짜가 지났으면 로그 파일을 닫고, 새로운 날짜의 로그를 작성한다.
			else if (DateTime.Now.Date != m_currentDate)
			{
				m_currentDate = DateTime.Now.Date;
				OpenLogFileStream();
			}

			m_logWriter.WriteLine(message);
			m_logWriter.Flush();
		}
	}

	public void WriteLine(LogType type, string condition, string stackTrace = "")
	{
		if (false == ForceWrite)
		{
			// Warning drops Log; Error drops Log and Warning; Exception also drops Error. Types
			// not listed, such as Assert, always pass.
			switch (ServerInfoManager.AffectedLogLevel)
			{
				case ServerInfoManager.eServerLogLevel.Log:
					break; // Write 가능
				case ServerInfoManager.eServerLogLevel.Warning:
					if (type == LogType.Log)
						return; // Write 불가
					break;
				case ServerInfoManager.eServerLogLevel.Error:
					if (type == LogType.Log || type == LogType.Warning)
						return; // Write 불가
					break;
				case ServerInfoManager.eServerLogLevel.Exception:
					if (type == LogType.Log || type == LogType.Warning || type == LogType.Error)
						return; // Write 불가
					break;
				default:
					break;
			}
		}

		string message;
		switch (type)
		{
			case LogType.Log:
			case LogType.Warning:
				// 경고와 로그에는 Stack Trace가 없기 때문에 뛰어준다.
				message = string.Format(UseTimeStamp ? m_timeStampLogFormat : m_nonTimeStampLogFormat, DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.ffff"), type, condition);
				break;
			default:
				// With no timestamp, the format skips {0}, e.g. "[Error] message" followed by a
				// newline and the stack trace.
				message = string.Format((UseTimeStamp ? m_timeStampLogFormat : m_nonTimeStampLogFormat) + m_stackTraceLogFormat, DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.ffff"), type, condition, stackTrace);
				break;
		}

		// 최종 탄생한 로그를 기록한다.
		WriteLine(message);
	}

	/// <summary>
	/// Creates the folder if missing, then appends to the file when it already exists.
	/// </summary>
	private void OpenLogFileStream()
	{
		if (Directory.Exists(LogDirectory) == false)
		{
			Directory.CreateDirectory(LogDirectory);
		}

		string path = LogDirectory + FileNamePrefix + DateTime.Now.ToString(DateFormat) + FileNamePostfix;

		FileStream logFileStream = null;
		if (File.Exists(path) == false)
		{
			// 파일이 없으면 파일을 생성한다.
			logFileStream = new FileStream(path, FileMode.Create);
		}
		else
		{
			// 파일이 있으면 이어쓰기 한다.
			logFileStream = new FileStream(path, FileMode.Append);
		}

		StreamWriter logWriter = new StreamWriter(logFileStream);

		// 파일 스트림을 생성한 다음에, 이전 파일 스트림을 종료 해야 Write 하지 못하는 현상이 일어나지 않는다.
		CloseLogFileStream();

		m_logFileStream = logFileStream;
		m_logWriter = logWriter;

		IsOpen = true;
	}

	private void CloseLogFileStream(bool revertConsole = false)
	{
		if (m_logWriter != null)
		{
			m_logWriter.Close();
			m_logWriter = null;
		}

		if (m_logFileStream != null)
		{
			m_logFileStream.Close();
			m_logFileStream = null;
		}

		IsOpen = false;
	}

	/// <summary>
	/// Runs on whatever thread logged the message; the lock in WriteLine serializes it.
	/// </summary>
	private void Application_logMessageReceivedThreaded(string condition, string stackTrace, LogType type)
	{
		WriteLine(type, condition, stackTrace);
	}
}

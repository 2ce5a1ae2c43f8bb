/*
 * An in-game debug console built on Unity UI. It captures Unity log messages and explicit AddLog
 * calls, tags and colours each one, and keeps it per log type so the visible text can be rebuilt
 * for any filter. Start must find the panel, input field and text objects first, because the
 * display methods read those references. Update keeps the log callback registered and watches the
 * toggle key and device shake. Typed commands are split on a space and sent to functions
 * registered by name, and ConsoleLogFile appends lines to a text file under the persistent data
 * path and reads it back.
 */
namespace ConsoleWindow
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;

    public class ConsoleWindow : MonoBehaviour
    {
        #region [Inpsector에서 설정 가능한 Option]
        [Header("Start Setting")]
        public bool m_useDebugLog = true;
        /// <summary>
        /// Initial filter: All shows every type, and any other value shows only entries of that
        /// type.
        /// </summary>
        public ConsoleLogType m_consoleLogType = ConsoleLogType.All;

        [Header("On/Off Setting")]
        public KeyCode m_toggleKey = KeyCode.BackQuote;
        public bool m_shakeToOpen = true;
        /// <summary>
        /// Compared against the squared magnitude of Input.acceleration, so the default 3 means an
        /// acceleration magnitude of about 1.73.
        /// </summary>
        public float m_shakeAcceleration = 3f;

        [Header("Option Setting")]
        public int m_minFontSize = 20;
        public int m_maxFontSize = 50;
        /// <summary>
        /// Step added by ScalingText: with the range 20 to 50 and step 10, a size of 20 goes to 30,
        /// 40, 50, then 60 exceeds the maximum and wraps back to 20.
        /// </summary>
        public int m_variationFontSize = 10;
        public float m_minalpha = 0.1f;
        public float m_maxAlpha = 1f;
        /// <summary>
        /// Step subtracted by ChangeAlpha: from 1 with step 0.2 and minimum 0.1, alpha goes to
        /// about 0.8, 0.6, 0.4, 0.2, then drops below 0.1 and wraps back to 1.
        /// </summary>
        public float m_variationAlpha = 0.2f;
        /// <summary>
        /// Character budget for the on-screen text; WriteConsole empties the text when a new entry
        /// would push it past this.
        /// </summary>
        public int m_writingFileSize = 16384;
        #endregion

        /// <summary>
        /// Last alpha applied by ChangeAlpha; starts at 1 regardless of the images' own alpha.
        /// </summary>
        private float m_alpha = 1f;
        private bool m_wasShaking = false;

        /// <summary>
        /// The first five members follow the order of UnityEngine.LogType, so HandleLog can cast
        /// between the two directly; Etc and All have no Unity counterpart.
        /// </summary>
        public enum ConsoleLogType
        {
            Error,
            Assert,
            Warning,
            Log,
            Exception,
            Etc,
            /// <summary>
            /// Filter value only: AddLog ignores it and beginColor has no tag for it.
            /// </summary>
            All
        }

        public enum ScalingType
        {
            Full,
            Left, Right,
            Top, Bottom
        }

        /// <summary>
        /// Receives the single parameter token, or an empty string; Command does not use the
        /// returned bool.
        /// </summary>
        public delegate bool consoleFunction(string commandString);
        private Dictionary<string, consoleFunction> m_consoleFunctions = new Dictionary<string, consoleFunction>();

        /// <summary>
        /// Every formatted entry ever logged, grouped by type. Keys enumerate in enum order, so
        /// replaying All shows all errors, then asserts and so on, not arrival order.
        /// </summary>
        private MultiSortedDictionary<ConsoleLogType, string> m_Logs = new MultiSortedDictionary<ConsoleLogType, string>();

        public ScalingType m_scalingType;
        private GameObject m_consolePanel;
        private InputField m_inputField;

        private Text m_outContent;
        private Text m_logTypeText;
        private static readonly string m_commandSpliter = " ";
        private static readonly string endColor = "</color>";
        /// <summary>
        /// Any type that reaches AddLog or HandleLog needs an entry here, or the dictionary lookup
        /// throws KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<ConsoleLogType, string> beginColor = new Dictionary<ConsoleLogType, string>()
        {
            {ConsoleLogType.Assert,     "<color=teal>"},
            {ConsoleLogType.Error,      "<color=red>"},
            {ConsoleLogType.Exception,  "<color=magenta>"},
            {ConsoleLogType.Log,        "<color=navy>"},
            {ConsoleLogType.Warning,    "<color=yellow>"},
            {ConsoleLogType.Etc,        "<color=black>"}
        };//채팅창 글자색 설정

        public void InitializeConsoleFunction()
        {
        }

        /// <summary>
        /// Looks up each child by name anywhere below this transform, and Util.Assert throws if one
        /// is not found. These references must be set before SetScalingConsole and ChangeLogType
        /// run, since both read them.
        /// </summary>
        void Start()
        {
            Util.Assert(null != (m_consolePanel = Util.Search(transform, "ConsolePanel").gameObject), "Not found ConsolePanel");
            Util.Assert(null != (m_inputField = Util.Search(transform, "InputField").gameObject.GetComponent<InputField>()), "Not found InputField");
            Util.Assert(null != (m_outContent = Util.Search(transform, "ScrollContent").gameObject.GetComponent<Text>()), "Not found ScrollContent");
            Util.Assert(null != (m_logTypeText = Util.Search(transform, "LogTypeText").gameObject.GetComponent<Text>()), "Not found LogTypeText");

            InitializeConsoleFunction();
            SetScalingConsole(m_scalingType);

            ChangeLogType(m_consoleLogType);
        }

        void Update()
        {
            if (m_useDebugLog)
            {
                // Registers HandleLog again on every frame while the flag is set, so turning it on
                // at runtime starts capture from the next frame.
                AddReceivedHandle();
            }
            ProcessToggle();
        }

        private void OnDestroy()
        {
        }

        /// <summary>
        /// Application.RegisterLogCallback is obsolete, which is why warning 0612 is suppressed
        /// around the call.
        /// </summary>
        void AddReceivedHandle()
        {
#pragma warning disable 0612
            Application.RegisterLogCallback(HandleLog);//Log 메시지 callback 함수 연결
#pragma warning restore 0612
        }

        void RemoveReceivedHandle()
        {
#pragma warning disable 0612
            Application.RegisterLogCallback(null);//Log 메시지 callback 함수 연결 해제
#pragma warning restore 0612
        }

        void ProcessToggle()
        {
            if (Input.GetKeyDown(m_toggleKey))
            {
                Toggle();
            }

            if (m_shakeToOpen)
            {
                // Checked every frame, but a shake that lasts several frames toggles only once,
                // when it starts.
                bool shaking = Input.acceleration.sqrMagnitude > m_shakeAcceleration;
                if (shaking && !m_wasShaking)
                    Toggle();
                m_wasShaking = shaking;
            }
        }

        public void SetActive(bool value)
        {
            if (null != m_consolePanel)
            {
                m_consolePanel.SetActive(value);
            }
        }

        void Toggle()
        {
            // Reads m_consolePanel without a null check, so it depends on Start having found the
            // panel.
            SetActive(!m_consolePanel.activeInHierarchy);
        }

        void Clear()
        {
            if (null != m_outContent)
            {
                m_outContent.text = string.Empty;
            }
        }

        /// <summary>
        /// Stores the entry under its type whatever the current filter, so a later filter change
        /// can still show it, but writes it to the screen only when the filter is All or matches.
        /// </summary>
        public void AddLog(string message, ConsoleLogType type = ConsoleLogType.Etc)
        {
            if (ConsoleLogType.All == type)
                return;

            // Example: AddLog("hi") builds "<color=black>[Etc] hi</color>" followed by a newline.
            string log = $"{beginColor[type]}[{type.ToString()}] {message}{endColor}\n";
            m_Logs.Add(type, log);
            if (ConsoleLogType.All == m_consoleLogType || type == m_consoleLogType)
            {
                WriteConsole(log);
            }
        }

        /// <summary>
        /// The stack trace is dropped. The Unity type is cast to ConsoleLogType through the
        /// matching member order, and the entry is then stored and shown under the same rule as
        /// AddLog.
        /// </summary>
        void HandleLog(string message, string stackTrace, LogType type)
        {
            string log = $"{beginColor[(ConsoleLogType)type]}[{type.ToString()}] {message}{endColor}\n";
            m_Logs.Add((ConsoleLogType)type, log);

            if (ConsoleLogType.All == m_consoleLogType || (ConsoleLogType)type == m_consoleLogType)
            {
                WriteConsole(log);
            }
        }

        /// <summary>
        /// Never trims part of the text: when the budget would be exceeded, the whole text is
        /// emptied.
        /// </summary>
        void WriteConsole(string message)
        {
            if (null == m_outContent)
                return;

            // An entry larger than the whole budget is replaced by a short notice sent through
            // AddLog. The notice fits, so the recursion stops after one level, and it only shows
            // when the filter is Etc or All.
            if (m_writingFileSize < message.Length)
            {
                m_outContent.text = string.Empty;
                AddLog("message is too big", ConsoleLogType.Etc);
                return;
            }

            // Example with the default 16384: existing text of 16000 characters plus a
            // 500-character entry gives 16500, so the old text is dropped and the screen restarts
            // with this entry.
            if (m_writingFileSize < message.Length + m_outContent.text.Length)
            {
                m_outContent.text = string.Empty;
            }

            m_outContent.text += message;
        }

        /// <summary>
        /// Cycles Full, Left, Right, Top, Bottom and back to Full through Extensions.Next, then
        /// applies the new layout.
        /// </summary>
        void ScalingConsole()
        {
            m_scalingType = m_scalingType.Next();
            SetScalingConsole(m_scalingType);
        }

        /// <summary>
        /// Only anchorMax and the panel's position are set. The half-screen layouts use 0.5 on one
        /// anchor axis and centre the panel at the quarter or three-quarter point; on a 1920x1080
        /// screen, Right puts the centre at (1440, 540).
        /// </summary>
        void SetScalingConsole(ScalingType scalingType)
        {
            if (null != m_consolePanel)
            {
                RectTransform rect = m_consolePanel.GetComponent<RectTransform>();

                if (null != rect)
                {
                    switch(scalingType)
                    {
                        case ScalingType.Full:
                            rect.anchorMax =  new Vector2(1f,1f);
                            rect.position = new Vector2(Screen.width / 2f, Screen.height / 2f);
                            break;
                        case ScalingType.Left:
                            rect.anchorMax =  new Vector2(0.5f, 1f);
                            rect.position = new Vector2(Screen.width / 4f, Screen.height / 2f);
                            break;
                        case ScalingType.Right:
                            rect.anchorMax =  new Vector2(0.5f, 1f);
                            rect.position = new Vector2(Screen.width / 4f * 3f, Screen.height / 2f);
                            break;
                        case ScalingType.Top:
                            rect.anchorMax =  new Vector2(1f, 0.5f);
                            rect.position = new Vector2(Screen.width / 2f, Screen.height / 4f * 3f);
                            break;
                        case ScalingType.Bottom:
                            rect.anchorMax =  new Vector2(1f, 0.5f);
                            rect.position = new Vector2(Screen.width / 2f, Screen.height / 4f);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// A negative step can drop the size below the minimum, in which case it wraps to the
        /// maximum instead.
        /// </summary>
        void ScalingText()
        {
            if (null != m_outContent)
            {
                m_outContent.fontSize += m_variationFontSize;

                if (m_outContent.fontSize > m_maxFontSize)
                {
                    m_outContent.fontSize = m_minFontSize;
                }

                if (m_outContent.fontSize < m_minFontSize)
                {
                    m_outContent.fontSize = m_maxFontSize;
                }
            }
        }

        /// <summary>
        /// Applies the new alpha to every active Image below this object and keeps each image's
        /// RGB. Because of float rounding, the step after about 0.2 goes below the minimum and
        /// wraps to 1.
        /// </summary>
        void ChangeAlpha()
        {
            float val =  m_alpha - m_variationAlpha;
            if(val < m_minalpha)
                val = m_maxAlpha;

            if(val > m_maxAlpha)
                val = m_minalpha;

            m_alpha = val;

            Image[] images = GetComponentsInChildren<Image>();
            for (int i = 0; i < images.Length; i++)
            {
                Image image = images[i];
                image.color = new Color(image.color.r, image.color.g, image.color.b, val);
            }
        }

        /// <summary>
        /// Advances the filter with wraparound, so All goes to Error, then clears the screen and
        /// replays the stored entries the same way ChangeLogType does.
        /// </summary>
        void ChangeLogTypeNext()
        {
            m_consoleLogType = m_consoleLogType.Next();
            Clear();

            if (m_logTypeText != null)
            {
                m_logTypeText.text = "[" + m_consoleLogType.ToString() + "]";
            }

            // Replays every list in key order; if the total exceeds the budget, WriteConsole
            // empties the text midway and only the later entries remain.
            if (ConsoleLogType.All == m_consoleLogType)
            {
                foreach (KeyValuePair<ConsoleLogType, List<string>> pair in m_Logs)
                {
                    foreach (string content in pair.Value)
                    {
                        WriteConsole(content);
                    }
                }
            }
            else
            {
                // For a type never logged, the indexer inserts an empty list, so nothing is
                // written.
                foreach (string content in m_Logs[m_consoleLogType])
                {
                    WriteConsole(content);
                }
            }
        }

        /// <summary>
        /// Sets the filter directly, clears the screen, updates the label and replays the stored
        /// entries of the chosen type.
        /// </summary>
        void ChangeLogType(ConsoleLogType type)
        {
            m_consoleLogType = type;
            Clear();

            if (m_logTypeText != null)
            {
                m_logTypeText.text = "[" + m_consoleLogType.ToString() + "]";
            }

            if (m_consoleLogType == ConsoleLogType.All)
            {
                foreach (KeyValuePair<ConsoleLogType, List<string>> pair in m_Logs)
                {
                    foreach (string content in pair.Value)
                    {
                        WriteConsole(content);
                    }
                }
            }
            else
            {
                foreach (string content in m_Logs[m_consoleLogType])
                {
                    WriteConsole(content);
                }
            }
        }

        /// <summary>
        /// Reads the input field itself rather than inputString, ignores empty input, and clears
        /// the field before dispatching.
        /// </summary>
        public void CommandEnter(string inputString)
        {
            string s;
            if (0 == m_inputField.text.Length)
            {
                return;
            }

            s = m_inputField.text;
            m_inputField.text = string.Empty;

            Command(s);
        }

        /// <summary>
        /// The first token names the function, the second is its parameter, and any further tokens
        /// are dropped. Example: "speed 5 fast" calls "speed" with "5", while "speed  5" with two
        /// spaces splits into speed, an empty string and 5, so the parameter is empty.
        /// </summary>
        bool Command(string commandString)
        {
            string[] list = Regex.Split(commandString,m_commandSpliter);

            if(1 > list.Length)
                return false;

            // An unknown name returns false without writing anything.
            if(!m_consoleFunctions.ContainsKey(list[0]))
            {
                return false;
            }

            string param = string.Empty;
            if(2 <= list.Length)
                param = list[1];

            m_consoleFunctions[list[0]].Invoke(param); 

            return true;
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the name is already registered.
        /// </summary>
        public void AddConsoleFunction(string type, consoleFunction function)
        {
            m_consoleFunctions.Add(type, function);
        }


    }

    /// <summary>
    /// Appends to persistentDataPath/Log/log_console.txt. The stream opens on the first WriteLine,
    /// Read closes it before reading, and the next WriteLine reopens it in append mode.
    /// </summary>
    public class ConsoleLogFile : IDisposable
    {
        private string m_directory;
        private string m_logPath;
        private FileStream m_logFileStream;
        private StreamWriter m_logWriter;

        public void WriteLine(string msg)
        {
            if (null == m_logWriter)
            {
                OpenLogFileStream();
            }

            m_logWriter.WriteLine(msg);
        }

        public string Read()
        {
            // Releases the write handle before the file is opened for reading.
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

        /// <summary>
        /// Closes the writer before its stream and nulls both, so repeated calls do nothing
        /// further.
        /// </summary>
        void CloseLogFileStream()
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
        }

        /// <summary>
        /// Creates the directory and an empty file if missing, then opens an appending writer with
        /// AutoFlush so each line reaches the file at once.
        /// </summary>
        void OpenLogFileStream()
        {
            m_directory = Application.persistentDataPath + "/Log";
            m_logPath = Application.persistentDataPath + "/Log/log_console.txt";
            CloseLogFileStream();

            if (!Directory.Exists(m_directory))
            {
                Directory.CreateDirectory(m_directory);
            }

            if (!File.Exists(m_logPath))
            {
                using (FileStream fs = new FileStream(m_logPath, FileMode.Create))
                {
                    //여기서는 굳이 뭘 할 필요가 없다.
                }
            }

            m_logFileStream = new FileStream(m_logPath, FileMode.Append);
            m_logWriter = new StreamWriter(m_logFileStream);
            m_logWriter.AutoFlush = true;
        }
    }
}

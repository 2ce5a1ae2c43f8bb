/* 파일 설명.
 *  - 용도   : 매니저들을 관리한다. 데이터 파일(테이블) 로드를 쓰레드/코루틴으로 나누어 처리한다.
*/

using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// The manager of the managers. It keeps every live BaseManager for the application-wide steps
/// (Pause, ApplicationReset) and loads the data files that managers ask for in LoadDataFile.
///
/// Data files: before StartLoadingThread (and after ClearThreadData) a file is loaded at once on
/// the caller's thread. Between the two, files wait in a queue by priority; loading threads
/// (MultiThread mode) or a coroutine (Coroutine mode) parse them, and the parsed roots are handed
/// to their DataFileLoaderFunc on the main thread, in ManagerManager's Update.
/// </summary>
public class ManagerManager : BaseManager<ManagerManager>
{
    // =========================================================================
    #region Managers
    private static List<IManagerEntity> s_listManager = new List<IManagerEntity>();

    /// <summary>Called in Pause (the in-game pause screen sets it).</summary>
    public static Action onPauseMethod = null;

    public static void AddManager(IManagerEntity manager)
    {
        if (manager == null || s_listManager.Contains(manager))
            return;

        s_listManager.Add(manager);
    }

    /// <summary>The managers that are alive now (a destroyed one leaves the list).</summary>
    private static List<IManagerEntity> _GetLiveManagers()
    {
        s_listManager.RemoveAll(manager => (manager as UnityEngine.Object) == null);
        return new List<IManagerEntity>(s_listManager);
    }

    /// <summary>The application goes to the background: the pause screen, then every manager's OnPauseManager.</summary>
    public static void Pause()
    {
        if (onPauseMethod != null)
            onPauseMethod();

        foreach (IManagerEntity manager in _GetLiveManagers())
            manager.PauseManager();
    }

    /// <summary>The application is back from the background: the managers' updates run again.</summary>
    public static void Release()
    {
        foreach (IManagerEntity manager in _GetLiveManagers())
            manager.ReleaseManager();
    }

    /// <summary>Blinds the client to input (true) or lets it see input again (false): NGUI's events are ignored while blinded.</summary>
    public static void Blind(bool bBlind)
    {
        UICamera.ignoreAllEvents = bBlind;
    }

    /// <summary>
    /// The client starts over: every manager cleans up (OnCleanManager), and those whose data is
    /// VOLATILE reset it (OnResetManager); STABLE data is kept. A pause ends with it. Then the
    /// title comes, ready as the first one is once the loading is done (DataLoader), where the
    /// loading got behind the package check (DataLoader.s_Loader): else the client stays where its
    /// start stopped.
    /// </summary>
    public static void ApplicationReset()
    {
        List<IManagerEntity> listManager = _GetLiveManagers();

        foreach (IManagerEntity manager in listManager)
            manager.CleanManager();

        foreach (IManagerEntity manager in listManager)
        {
            if (manager.ResetType == eManagerResetType.VOLATILE)
                manager.ResetManager();

            manager.ReleaseManager();
        }

        if (DataLoader.s_Loader == null)
            return;

        // The state the reset came in (a stage, the shop, ...) may have the title neither as parent nor as child: the
        // title is made its child, so that the change ends it (EndState) as any other change does.
        StateManager stateManager = BaseManager<StateManager>.Instance;
        stateManager.RegisterChild(stateManager.GetCurrentStateType(), eStateType.E_STATE_TYPE_TITLE);
        stateManager.ChangeState(eStateType.E_STATE_TYPE_TITLE);
        Instance.StartCoroutine(_ReadyNewTitle());
    }

    private static IEnumerator _ReadyNewTitle()
    {
        // The title that was shown (if any) goes at the end of this frame.
        do yield return null; while (MainTitle_EventHandler.instance == null);
        MainTitle_EventHandler.instance.ReadyToStart();
    }

    public void AwakeDisalbeNavUI()
    {
        new Havana.DisableSystemUI().DisableNavUI();
    }
    #endregion

    // =========================================================================
    #region Safe Area
    /// <summary>The part of the screen clear of notches and rounded corners, in viewport units.</summary>
    private Rect m_rectSafeArea = new Rect(0f, 0f, 1f, 1f);

    /// <summary>Reads the device's safe area.</summary>
    public void InitSafeArea()
    {
        Rect safeArea = Screen.safeArea;
        if (Screen.width <= 0 || Screen.height <= 0)
            return;

        m_rectSafeArea = new Rect(safeArea.x / Screen.width, safeArea.y / Screen.height,
                                  safeArea.width / Screen.width, safeArea.height / Screen.height);
    }

    /// <summary>Fits every camera's view into the safe area.</summary>
    public void ApplySafeArea()
    {
        foreach (Camera cam in Camera.allCameras)
        {
            cam.rect = m_rectSafeArea;
        }
    }
    #endregion

    // =========================================================================
    #region Data File Load
    private static eDataLoadMode s_eDataLoadMode = eDataLoadMode.MultiThread;

    public static eDataLoadMode DATA_LOAD_MODE
    {
        get { return s_eDataLoadMode; }
        set { s_eDataLoadMode = value; }
    }

    private static readonly object s_lock = new object();
    // One queue per priority, HIGH first; NONE goes last.
    private static List<Queue<DataLoadThreadData>> s_listWaitQueue = _MakeWaitQueues();
    private static Queue<KeyValuePair<DataLoadThreadData, JSONNode>> s_parsedQueue = new Queue<KeyValuePair<DataLoadThreadData, JSONNode>>();
    private static List<Thread> s_listThread = new List<Thread>();
    private static bool s_bLoadingStarted = false;
    private static int s_nLoadGeneration = 0;
    private static int s_nRunningCount = 0;

    private static List<Queue<DataLoadThreadData>> _MakeWaitQueues()
    {
        List<Queue<DataLoadThreadData>> listQueue = new List<Queue<DataLoadThreadData>>();
        foreach (eLoadDataPriority priority in Enum.GetValues(typeof(eLoadDataPriority)))
            listQueue.Add(new Queue<DataLoadThreadData>());
        return listQueue;
    }

    /// <summary>
    /// Loads the data file strFileName (a table loaded by JSONDataStruct.LoadTextAssets) and calls
    /// completeFunc with its root. startFunc runs at once, endFunc after completeFunc.
    /// </summary>
    public static void LoadDataFile(eLoadDataPriority loadDataPriority, string strFileName, DataFileLoaderFunc completeFunc, Action startFunc = null, Action endFunc = null)
    {
        if (startFunc != null)
            startFunc();

        DataLoadThreadData threadData = new DataLoadThreadData();
        threadData.m_name = strFileName;
        threadData.m_CompleteFunc = completeFunc;
        threadData.m_EndFunc = endFunc;

        TextAsset textAsset = JSONDataStruct.GetTextAsset(strFileName);
        if (textAsset == null)
            Debug.LogError("ManagerManager.LoadDataFile : no data file " + strFileName);
        else
            threadData.m_Text = textAsset.text;

        lock (s_lock)
        {
            if (s_bLoadingStarted)
            {
                s_listWaitQueue[(int)loadDataPriority].Enqueue(threadData);
                ++s_nRunningCount;
                Monitor.PulseAll(s_lock);
                return;
            }
        }

        _Complete(threadData, JSON.Parse(threadData.m_Text));
    }

    /// <summary>
    /// From now on data files are loaded by nThreadCount threads (MultiThread mode) or by one
    /// coroutine (Coroutine mode).
    /// </summary>
    public static void StartLoadingThread(int nThreadCount)
    {
        ManagerManager manager = Instance;

        int nGeneration;
        lock (s_lock)
        {
            if (s_bLoadingStarted)
                return;

            s_bLoadingStarted = true;
            nGeneration = ++s_nLoadGeneration;
        }

        if (DATA_LOAD_MODE == eDataLoadMode.Coroutine)
        {
            if (manager != null)
                manager.StartCoroutine(_LoadCoroutine(nGeneration));
            return;
        }

        for (int i = 0; i < Math.Max(1, nThreadCount); ++i)
        {
            Thread thread = new Thread(() => _LoadThread(nGeneration));
            thread.IsBackground = true;
            thread.Name = "DataLoadThread" + i;
            s_listThread.Add(thread);
            thread.Start();
        }
    }

    /// <summary>Files waiting, being parsed or waiting for their DataFileLoaderFunc.</summary>
    public static int GetCoroutineRunningCount()
    {
        lock (s_lock)
        {
            return s_nRunningCount;
        }
    }

    public static bool IsLoadingProcessEnd()
    {
        return GetCoroutineRunningCount() <= 0;
    }

    /// <summary>Stops the loading threads and drops the files still waiting; later loads run at once again.</summary>
    public static void ClearThreadData()
    {
        lock (s_lock)
        {
            s_bLoadingStarted = false;
            ++s_nLoadGeneration;
            foreach (Queue<DataLoadThreadData> queue in s_listWaitQueue)
                queue.Clear();
            s_parsedQueue.Clear();
            s_nRunningCount = 0;
            Monitor.PulseAll(s_lock);
        }
        s_listThread.Clear();
    }

    private static DataLoadThreadData _TakeWaiting()
    {
        foreach (Queue<DataLoadThreadData> queue in s_listWaitQueue)
        {
            if (queue.Count > 0)
                return queue.Dequeue();
        }
        return null;
    }

    private static void _LoadThread(int nGeneration)
    {
        while (true)
        {
            DataLoadThreadData threadData = null;
            lock (s_lock)
            {
                while (nGeneration == s_nLoadGeneration && (threadData = _TakeWaiting()) == null)
                    Monitor.Wait(s_lock);

                if (nGeneration != s_nLoadGeneration)
                    return;
            }

            JSONNode root = JSON.Parse(threadData.m_Text);

            lock (s_lock)
            {
                if (nGeneration != s_nLoadGeneration)
                    return;
                s_parsedQueue.Enqueue(new KeyValuePair<DataLoadThreadData, JSONNode>(threadData, root));
            }
        }
    }

    private static IEnumerator _LoadCoroutine(int nGeneration)
    {
        while (true)
        {
            DataLoadThreadData threadData = null;
            lock (s_lock)
            {
                if (nGeneration != s_nLoadGeneration)
                    yield break;
                threadData = _TakeWaiting();
            }

            if (threadData != null)
            {
                JSONNode root = JSON.Parse(threadData.m_Text);
                lock (s_lock)
                {
                    if (nGeneration != s_nLoadGeneration)
                        yield break;
                    s_parsedQueue.Enqueue(new KeyValuePair<DataLoadThreadData, JSONNode>(threadData, root));
                }
            }
            yield return null;
        }
    }

    /// <summary>Hands the parsed files to their DataFileLoaderFunc, on the main thread.</summary>
    private void Update()
    {
        while (true)
        {
            KeyValuePair<DataLoadThreadData, JSONNode> parsed;
            lock (s_lock)
            {
                if (s_parsedQueue.Count == 0)
                    break;
                parsed = s_parsedQueue.Dequeue();
            }

            try
            {
                _Complete(parsed.Key, parsed.Value);
            }
            finally
            {
                lock (s_lock)
                {
                    if (s_nRunningCount > 0)
                        --s_nRunningCount;
                }
            }
        }
    }

    private static void _Complete(DataLoadThreadData threadData, JSONNode root)
    {
        try
        {
            if (threadData.m_CompleteFunc != null)
                threadData.m_CompleteFunc(root);
        }
        catch (Exception e)
        {
            Debug.LogError("ManagerManager.LoadDataFile : " + threadData.m_name + " failed");
            Debug.LogException(e);
        }

        if (threadData.m_EndFunc != null)
            threadData.m_EndFunc();
    }
    #endregion
}

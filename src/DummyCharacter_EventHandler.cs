/*
 * Builds and swaps the lobby preview character for a chosen tree index. UpdateDummyCharacter only
 * records the index and closes the UI gate. The next LateUpdate starts _UpdateDummyCharacter,
 * which loads the matching TroopView prefab from the ui_data bundle, creates the character from
 * TroopManager's instance data, puts it inside the view and reopens the gate. m_bRunUpdate marks a
 * rebuild from LateUpdate until the coroutine ends, and processingFlag marks the coroutine as
 * running; each exit path of the coroutine clears both and reopens the gate. The handler registers
 * itself with TroopManager on Awake and OnEnable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DummyCharacter_EventHandler : MonoBehaviour
{
    private MonoBehaviour m_callTarget;

    /// <summary>
    /// Tree index of the latest request; LateUpdate passes it to the coroutine, so the last request
    /// made before that LateUpdate wins.
    /// </summary>
    private int m_nSelectTreeIndex = 0;
    private int m_nPrevSelectTreeIndex = 0;
    /// <summary>
    /// True from the moment LateUpdate starts a rebuild until the coroutine finishes or aborts;
    /// while it is set, new requests and Update are ignored.
    /// </summary>
    private bool m_bRunUpdate = false;

    private HaObject m_objDummyCharacter;
    private CharacterInstanceData m_CharacterInstanceData;
    private string m_callMethod = string.Empty;
    private List<int> m_listUpdate = new List<int>();
    private GameObject m_TroopView;

    private float m_fElapsedTime = 0;
    /// <summary>
    /// Bounds for the random social delay drawn at the end of each rebuild, here a value between 4
    /// and 5 seconds.
    /// </summary>
    private float m_fSocialMinTime = 4.0f;
    private float m_fSocialMaxTime = 5.0f;
    private float m_fSocialTime = 0.0f;
    private bool m_bChangeData = false;
    
    private eMasterViewAniPatternState m_eAniState = eMasterViewAniPatternState.IDLE;

    void Awake()
    {
        BaseManager<TroopManager>.Instance.DUMMY_CHAR = this;
    }
    void OnEnable()
    {
        BaseManager<TroopManager>.Instance.DUMMY_CHAR = this;

        // Unity stops coroutines when the object is disabled, and OnDisable clears processingFlag,
        // so a rebuild that was cut off restarts here with the same index.
        if (processingFlag == false && m_bRunUpdate)
        {
            StartCoroutine(_UpdateDummyCharacter(m_nSelectTreeIndex));
        }
    }

    void OnDisable()
    {
        Debug.ForceLogError("dummy handler disabled");
        processingFlag = false;
    }

    void OnDestroy()
    {
        Debug.ForceLogError("dummy handler destroy");
    }

    void LateUpdate()
    {
        // Starts at most one rebuild, and only when a request is pending and neither the coroutine
        // nor a flagged rebuild is running.
        if (processingFlag == true || m_bRunUpdate || !m_bChangeData)
            return;
        
        m_bRunUpdate = true;
        m_bChangeData = false;

        StartCoroutine(_UpdateDummyCharacter(m_nSelectTreeIndex));
    }

    void Update()
	{
        if (m_bRunUpdate)
            return;

        // Elapsed time grows only while a character with an animator exists and no rebuild runs; a
        // finished rebuild resets it to zero.
        if (m_objDummyCharacter == null || m_objDummyCharacter.CharacterAnimator == null)
            return;

        m_fElapsedTime += Time.smoothDeltaTime;
        switch (m_eAniState)
        {
            case eMasterViewAniPatternState.IDLE:
                break;

            case eMasterViewAniPatternState.SOCIAL:
                break;

            case eMasterViewAniPatternState.TOUCH:
                break;
        }
	}

    public GameCharacter GetDummyCharacter()
    {
        GameCharacter rv = null;

        if (m_objDummyCharacter == null)
            return rv;

        rv = m_objDummyCharacter.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;
        return rv;
    }

    public int GetListUpdateCount()
    {
        if (m_listUpdate == null)
            return 0;

        return m_listUpdate.Count;
    }

    public void UpdateDummyCharacter(int nTreeIndex)
	{
        if (m_bRunUpdate)
            return;

        m_bChangeData = true;

        m_nSelectTreeIndex = nTreeIndex;

        // Closes the UI gate for this owner; the coroutine reopens it on success and on every
        // failure path.
        UIGateKeeper.Close(this);
    }

    /// <summary>
    /// True only while _UpdateDummyCharacter runs, so LateUpdate and OnEnable cannot start a second
    /// copy.
    /// </summary>
    bool processingFlag = false;

    private IEnumerator _UpdateDummyCharacter(int nTreeIndex)
    {
        processingFlag = true;
        string prefabName = "TroopView_" + nTreeIndex.ToString();

        // 프리팹 로드
        UnityEngine.Object objectPrefab = null;
        AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync("ui_data", prefabName, typeof(GameObject));
        // A null operation aborts at once and leaves the current character untouched.
        if (operation == null)
        {
            m_bRunUpdate = false;
            UIGateKeeper.Open(this);

            processingFlag = false;
            yield break;
        }

        while (!operation.IsDone())
        {
            yield return new WaitForEndOfFrame();
        }

        objectPrefab = operation.GetAsset<GameObject>();
        if (objectPrefab == null)
        {
            m_bRunUpdate = false;
            UIGateKeeper.Open(this);
            processingFlag = false;
            yield break;
        }

        // The view is turned 180 degrees around Y and parented with worldPositionStays false, so
        // it sits at the master position's local origin.
        GameObject troopViewObject = Instantiate(objectPrefab, Vector3.zero, Quaternion.AngleAxis(180f, Vector3.up)) as GameObject;
        AssetBundleManager.UnloadAssetBundle("ui_data");
        
        troopViewObject.transform.localPosition = Vector3.zero;
        troopViewObject.transform.SetParent(LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER.MASTER_POSITION, false);

        TroopView_EventHandler troopViewEventHandler = troopViewObject.GetComponent<TroopView_EventHandler>();
        // A prefab without TroopView_EventHandler is destroyed and the rebuild aborts, leaving the
        // previous character in place.
        if(troopViewEventHandler == null)
        {
            Destroy(troopViewObject);
            m_bRunUpdate = false;
            UIGateKeeper.Open(this);
            processingFlag = false;
            yield break;
        }

        // The previous character is only hidden here; ClearTroopViewDic destroys it once the new
        // one is ready.
        if (m_objDummyCharacter != null)
            m_objDummyCharacter.SelfObject.SetActive(false);

        m_CharacterInstanceData = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA;
        if (m_CharacterInstanceData == null)
        {
            m_bRunUpdate = false;
            UIGateKeeper.Open(this);
            processingFlag = false;
            yield break;
        }

        HaObjectResult rv_result = BaseManager<HaObjectManager>.Instance.MakeCharacter(
                                                                                m_CharacterInstanceData, 
                                                                                eHavanaTeamType.E_TEAM_PLAYER, 
                                                                                Vector3.zero, 
                                                                                Quaternion.identity, 
                                                                                eAIType.E_AI_TYPE_DEFAULT, false);

        // Polls each frame until MakeCharacter fills m_Data; the loop has no timeout.
        while (rv_result.m_Data == null)
        {
            yield return new WaitForEndOfFrame();
        }

        ClearTroopViewDic();

        m_TroopView         = troopViewObject;
        m_objDummyCharacter = rv_result.m_Data;

        m_objDummyCharacter.SelfTransform.position = Vector3.zero;
        m_objDummyCharacter.SelfTransform.SetParent(troopViewEventHandler.SelfTransform, false);
        troopViewEventHandler.ChangeCharacterCamera();
        
        m_objDummyCharacter.SelfObject.AddComponent<TroopRotator>();

        if (m_objDummyCharacter.AI != null)
        {
            m_objDummyCharacter.AI.LockMove = true;
        }

        // Calls the method registered through UpdateDummyCharacterComplete with SendMessage;
        // nothing is sent if the target or the method name is missing.
        if (m_callTarget != null && String.IsNullOrEmpty(m_callMethod) == false)
        {
            m_callTarget.SendMessage(m_callMethod);
        }

        yield return BaseManager<StateManager>.Instance.RefreshSubCharacter();
        
        m_nPrevSelectTreeIndex = nTreeIndex;

        m_bRunUpdate = false;

        m_fElapsedTime = 0.0f;
        // Restarts the idle timer with a fresh social delay, for example 4.37 from Random.Range(4,
        // 5).
        m_fSocialTime = UnityEngine.Random.Range(m_fSocialMinTime, m_fSocialMaxTime);
        m_eAniState = eMasterViewAniPatternState.IDLE;

        m_objDummyCharacter.SelfTransform.localPosition = Vector3.zero;
        System.GC.Collect();
        UIGateKeeper.Open(this);
        processingFlag = false;
    }

	public virtual void UpdateDummyCharacterComplete(MonoBehaviour callTarget, string method)
    {
        // The registration is kept, so the method is called after every later successful rebuild.
        m_callTarget = callTarget;
        m_callMethod = method;
    }

    public void ClearTroopViewDic()
    {
        if(m_objDummyCharacter != null)
        {
            Destroy(m_objDummyCharacter);
            m_objDummyCharacter = null;
        }

        if(m_TroopView != null)
        {
            Destroy(m_TroopView);
            m_TroopView = null;
        }
    }

    public bool IsUpdating()
    {
        return m_bRunUpdate;
    }

    public bool StartTouchMotion()
    {
        if (m_objDummyCharacter == null)
            return false;

        if (m_objDummyCharacter.CharacterAnimator == null)
            return false;

        // Queues a social AI action only when animator layer 0 is not already in a state tagged
        // SOCIAL; the method still returns true then, and returns false only when there is no
        // character or animator.
        if(m_objDummyCharacter.CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsTag("SOCIAL") == false)
        {
            stGetCustomData temp = new stGetCustomData();
            temp.Temp_Object1 = eSocialType.E_SOCIAL_TYPE_NORMAL;
            temp.Temp_Int1 = 1201;
            temp.Temp_Object2 = null;
            m_objDummyCharacter.AI.AddNextAI(eAIStatus.E_AI_STATUS_SOCIAL, temp);
        }

        return true;
    }
}

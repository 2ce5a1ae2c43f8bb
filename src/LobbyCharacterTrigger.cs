/*
 * Places lobby characters on scene anchor transforms and drives the main character's
 * idle-to-social animation cycle. AddCharacter registers the main character under
 * m_CharacterPosition and caches the Animator parameter hashes. AddMasterCharacter and
 * ChangeMasterCharacter keep the other characters in a dictionary keyed by TreeIndex, each
 * parented to a slot of m_arrBatchMasterPosition with its own instantiated shadow. Update reads
 * the main character's LobbyState integer each frame and moves it on using a random timer.
 * OnClickCharacter sends a tap either to an Animator-driven reaction for the main character or to
 * an AI social action for the others. MoveTetailView and ReSetCharacterPos move the main character
 * between its slot and m_DetailPosition, hiding or showing the slot objects to match.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class LobbyCharacterTrigger : CacheObject
{
    /// <summary>
    /// Per-character record: the character object, the anchor it is parented to, its Animator, and
    /// a social timer pair in which m_fElapsedTime counts up toward m_fSocialTime in seconds of
    /// Time.smoothDeltaTime.
    /// </summary>
    public class LobbyCharacterData
    {
        public HaObject m_Character;
        public Transform m_Transform;
        public Animator m_Animator;
        public CharacterRotator m_CharacterRotator;
        public float m_fSocialTime;
        public float m_fElapsedTime;
    }
    /// <summary>
    /// Set in Awake, so it points at the most recently awakened instance and other code can reach
    /// the lobby trigger without holding a reference.
    /// </summary>
    static public LobbyCharacterTrigger LOBBY_CHARACTER_TRIGGER = null;
    [SerializeField] private int m_nAnimationIndex;
    [SerializeField] private Transform m_CharacterPosition;
    /// <summary>
    /// Slot anchors for master characters; the index passed to AddMasterCharacter picks one, and
    /// SetCharacterRepos fills them in order.
    /// </summary>
    [SerializeField] private Transform[] m_arrBatchMasterPosition = null;
    [SerializeField] private Transform m_MasterPosition = null;
    [SerializeField] private Transform m_DetailPosition = null;
    [SerializeField] private GameObject m_PrefabShadowObject = null;

    [SerializeField] private GameObject m_triggerMasterDetailCamera = null;
    /// <summary>
    /// Bounds in seconds for the random wait between idle and social. Random.Range with floats can
    /// return either bound, so with the defaults the wait lies in [3, 5].
    /// </summary>
    [SerializeField] private float m_MinTime = 3;
    [SerializeField] private float m_MaxTime = 5;

    /// <summary>
    /// Last applied camera type; ChangeMasterDetailCamera compares against it to skip repeated
    /// requests.
    /// </summary>
    private eLobbyMasterCameType m_eMasterCamType = eLobbyMasterCameType.E_LOBBY_MASTER_DEFAULT_CAM;

    private UI_Lobby_Stage_EventHandler m_LobbyStageEventHandler = null;

    private LobbyCharacterData m_MainCharacterData = null;

    /// <summary>
    /// Master characters keyed by HaObject.TreeIndex, so adding a character whose index is already
    /// present reuses and overwrites that entry.
    /// </summary>
    Dictionary<int, LobbyCharacterData> m_dicMasterCharacterData = new Dictionary<int, LobbyCharacterData>();


    private int nStateID;
    private int nSocialID;

    private bool m_bEnableUpdate = true;

    private bool m_bChange = false;


    private bool m_bCharacterchange = false;
    private Transform LastPos;

    public Transform MASTER_POSITION
    {
        get
        {
            return m_MasterPosition;
        }
    }
    public GameObject SHADOW_PREFAB
    {
        get
        {
            return m_PrefabShadowObject;
        }
    }

    /// <summary>
    /// Returns null when no master is registered for the index, since TryGetValue leaves the out
    /// value at its default.
    /// </summary>
    public LobbyCharacterData GetMasterCharacter(int nTreeIndex)
    {
        LobbyCharacterData data = null;
        m_dicMasterCharacterData.TryGetValue(nTreeIndex, out data);
        return data;
    
    }

    void OnEnable()
    {
        if (m_LobbyStageEventHandler == null)
        {
            // GetComponentInParent searches this object and its ancestors. The handler is looked
            // up once and kept, and ReSetCharacterPos skips the camera reset if none was found.
            m_LobbyStageEventHandler = SelfObject.GetComponentInParent<UI_Lobby_Stage_EventHandler>();
        }
    }


    /// <summary>
    /// 외형 변경
    /// </summary>
    public bool ChangeMasterCharacter(HaObject masterCharacter)
    {
        // Only an index already registered by AddMasterCharacter can be replaced, because the slot
        // transform comes from the existing entry; otherwise false is returned and nothing
        // changes.
        LobbyCharacterData data = null;
        m_dicMasterCharacterData.TryGetValue(masterCharacter.TreeIndex, out data);

        if (data == null)
        {
            return false;
        }

        if (data.m_Character != null)
        {
            // Destroying the GameObject removes the character together with its shadow, and the
            // removal is deferred to the end of the frame.
            Destroy(data.m_Character.SelfObject);
        }

        // The entry keeps its slot transform and social time; only the character, Animator and
        // elapsed time are replaced.
        data.m_Character = masterCharacter;
        data.m_Animator = masterCharacter.GetComponent<Animator>();
        data.m_fElapsedTime = 0;

        // The shadow copy is parented under the character with worldPositionStays false, so the
        // prefab's local offset is kept relative to the character.
        GameObject shadow = (GameObject)Instantiate(m_PrefabShadowObject);
        if (shadow != null)
        {
            HavanaGlobal.ReAllocShader(shadow);
            shadow.transform.SetParent(data.m_Character.SelfTransform, false);
        }

        data.m_Character.SelfTransform.SetParent(data.m_Transform, false);
        data.m_Character.SelfObject.AddComponent<TroopRotator>();
        return true;

    }

    /// <summary>
    /// 로컬
    /// </summary>
    public bool AddMasterCharacter(HaObject masterCharacter, int nMasterIndex)
    {
        // Checks that the slot exists: with three slots, index 2 passes and index 3 returns false
        // before anything is registered.
        if (m_arrBatchMasterPosition == null || m_arrBatchMasterPosition.Length <= nMasterIndex)
        {
            return false;
        }

        if (masterCharacter == null)
        {
            return false;
        }
        LobbyCharacterData data = null;
        m_dicMasterCharacterData.TryGetValue(masterCharacter.TreeIndex, out data);

        if (data == null)
        {
            // A new entry is created only for an unseen TreeIndex. An existing entry is
            // overwritten field by field, which moves a re-added character to the new slot.
            data = new LobbyCharacterData();

        }
        data.m_Character = masterCharacter;
        data.m_Transform = m_arrBatchMasterPosition[nMasterIndex];
        data.m_Animator = masterCharacter.GetComponent<Animator>();
        // Each master draws its own first wait between m_MinTime and m_MaxTime.
        data.m_fSocialTime = UnityEngine.Random.Range(m_MinTime, m_MaxTime);
        data.m_fElapsedTime = 0;

        if (m_dicMasterCharacterData.ContainsKey(masterCharacter.TreeIndex))
        {
            m_dicMasterCharacterData[masterCharacter.TreeIndex] = data;
        }
        else
        {
            m_dicMasterCharacterData.Add(masterCharacter.TreeIndex, data);
        }




        GameObject shadow = (GameObject)Instantiate(m_PrefabShadowObject);
        if (shadow != null)
        {
            HavanaGlobal.ReAllocShader(shadow);
            shadow.transform.SetParent(data.m_Character.SelfTransform, false);
        }

        // Parenting with worldPositionStays false and then zeroing localPosition puts the
        // character exactly on the slot's origin.
        data.m_Character.SelfTransform.SetParent(data.m_Transform, false);
        data.m_Character.SelfTransform.localPosition = Vector3.zero;
        data.m_Character.SelfObject.AddComponent<TroopRotator>();
        return true;
    }

    /// <summary>
    /// 메인
    /// </summary>
    public bool AddCharacter(HaObject character)
    {
        // Each call builds a fresh record and replaces m_MainCharacterData, dropping the previous
        // main record from this field.
        LobbyCharacterData data = new LobbyCharacterData();

        data.m_Character = character;
        data.m_Transform = m_CharacterPosition;
        data.m_Animator = character.GetComponent<Animator>();
        data.m_fSocialTime = UnityEngine.Random.Range(m_MinTime, m_MaxTime);
        data.m_fElapsedTime = 0;


        GameObject shadow = (GameObject)Instantiate(m_PrefabShadowObject);
        if (shadow != null)
        {
            HavanaGlobal.ReAllocShader(shadow);
            shadow.transform.SetParent(data.m_Character.SelfTransform, false);
        }

        data.m_Character.SelfTransform.SetParent(m_CharacterPosition, false);
        data.m_Character.SelfTransform.localPosition = Vector3.zero;
        // The main character gets a CharacterRotator, while masters get a TroopRotator.
        data.m_Character.SelfObject.AddComponent<CharacterRotator>();

        m_MainCharacterData = data;

        // UpdateCharacter reads these hashes. It does nothing until this method has run, because
        // m_MainCharacterData stays null until then.
        nStateID = Animator.StringToHash("LobbyState");
        nSocialID = Animator.StringToHash("LobbySocial");
        return true;
    }




    public int AMIMATIONINDEX
    {
        get
        {
            return m_nAnimationIndex;
        }
    }

    public bool CHARACTERCHANGE
    {
        set
        {
            m_bCharacterchange = value;
        }
        get
        {
            return m_bCharacterchange;
        }
    }



    /// <summary>
    /// Hides the main slot and every non-null master slot, which hides any character parented
    /// beneath them, and clears m_bEnableUpdate.
    /// </summary>
    public void DisableObject()
    {
        if (m_CharacterPosition != null)
        {
            m_CharacterPosition.gameObject.SetActive(false);
        }

        if (m_arrBatchMasterPosition != null)
        {
            for (int i = 0; i < m_arrBatchMasterPosition.Length; ++i)
            {
                if (m_arrBatchMasterPosition[i] == null)
                    continue;

                m_arrBatchMasterPosition[i].gameObject.SetActive(false);
            }
        }
        m_bEnableUpdate = false;

    }

    /// <summary>
    /// Reverses DisableObject by reactivating the same slot objects and setting m_bEnableUpdate
    /// again.
    /// </summary>
    public void EnableObject()
    {
        if (m_CharacterPosition != null)
        {
            m_CharacterPosition.gameObject.SetActive(true);
        }

        if (m_arrBatchMasterPosition != null)
        {
            for (int i = 0; i < m_arrBatchMasterPosition.Length; ++i)
            {
                if (m_arrBatchMasterPosition[i] == null)
                    continue;

                m_arrBatchMasterPosition[i].gameObject.SetActive(true);
            }
        }

        m_bEnableUpdate = true;
    }

    void Awake()
    {
        LOBBY_CHARACTER_TRIGGER = this;
    }

    public void CharacterChange()
    {
        m_bChange = false;
    }



    void Update()
    {
        UpdateCharacter();
    }

    /// <summary>
    /// Runs a small state machine on the main character's Animator. The current LobbyState integer
    /// selects the branch, and each branch writes the next LobbyState and LobbySocial values for
    /// the controller to act on in later frames.
    /// </summary>
    public void UpdateCharacter()
    {
        if (m_MainCharacterData != null)
        {
            var lobbyCharacterData = m_MainCharacterData;

            var animator = lobbyCharacterData.m_Animator;
            // Returns early while there is no Animator or it does not yet report itself
            // initialized, so parameters are only read from a ready Animator.
            if (animator == null || animator.isInitialized == false)
            {
                return;
            }

            var state_id = animator.GetInteger(nStateID);
            var groups_id = animator.GetInteger(nSocialID);
            // State info from layer 2 is read here but used only by the SOCIAL branch, to see
            // whether the social clip has finished.
            var clipInfo = animator.GetCurrentAnimatorStateInfo(2);

            switch ((eLobbyPatternState)state_id)
            {


                case eLobbyPatternState.NONE:
                    // Requests LobbyState 1 with LobbySocial 0, despawns any DeadTime effects left
                    // on the character, and draws a new wait.
                    animator.SetInteger("LobbyState", 1);
                    animator.SetInteger("LobbySocial", 0);

                    if (lobbyCharacterData.m_Character != null)
                    {
                        // DeadTime components anywhere under the character are despawned so that
                        // no effect lingers into the new cycle.
                        var customTimeEffects = lobbyCharacterData.m_Character.GetComponentsInChildren<DeadTime>();
                        if (customTimeEffects != null)
                        {
                            for (int i = 0; i < customTimeEffects.Length; i++)
                            {
                                if (customTimeEffects[i] == null) continue;
                                customTimeEffects[i].DespawnEffect();
                            }
                        }
                    }

                    lobbyCharacterData.m_fSocialTime = UnityEngine.Random.Range(m_MinTime, m_MaxTime);
                    break;

                case eLobbyPatternState.IDLE:
                    {
                        // Example: with m_fSocialTime drawn as 4.0 and frames of about 0.0167 s,
                        // the threshold is reached after roughly 240 frames. LobbyState 2 with
                        // LobbySocial 1 is then requested and both timers are zeroed.
                        lobbyCharacterData.m_fElapsedTime += Time.smoothDeltaTime;
                        if (lobbyCharacterData.m_fElapsedTime >= lobbyCharacterData.m_fSocialTime)
                        {
                            animator.SetInteger("LobbyState", 2);
                            animator.SetInteger("LobbySocial", 1);
                            lobbyCharacterData.m_fSocialTime = 0;
                            lobbyCharacterData.m_fElapsedTime = 0;
                        }
                    }
                    break;

                case eLobbyPatternState.SOCIAL:
                    // ToString("F") yields the enum member name, so the clip must carry the tag
                    // SOCIAL. A normalizedTime of 1.0 means the clip has played through once; the
                    // idle values are then restored and a new wait is drawn.
                    if (clipInfo.IsTag(eLobbyPatternState.SOCIAL.ToString("F")) && clipInfo.normalizedTime >= 1.0f)
                    {
                        animator.SetInteger("LobbyState", 1);
                        animator.SetInteger("LobbySocial", 0);
                        lobbyCharacterData.m_fSocialTime = UnityEngine.Random.Range(m_MinTime, m_MaxTime);
                    }

                    break;
            }
        }
    }

    public void Init(int nTreeIndex)
    {


    }

    /// <summary>
    /// True when the index matches the main character or the first active HaObject found under
    /// m_DetailPosition; m_MainCharacterData must already be set.
    /// </summary>
    public bool CheckMainCharacter(int _Index)
    {
        bool bResult = false;


        //방어코드
        if (_Index == m_MainCharacterData.m_Character.TreeIndex || (m_DetailPosition.gameObject.GetComponentInChildren<HaObject>() != null && _Index == m_DetailPosition.GetComponentInChildren<HaObject>().TreeIndex))
        {
            return true;
        }

        return bResult;

    }

    /// <summary>
    /// Reacts to a tap through Animator values only, by requesting LobbyState 2 with LobbySocial 2
    /// and resetting the rotator when one is present.
    /// </summary>
    private void _MainCharacterClickEvent(LobbyCharacterData data)
    {
        int nState = 0;
        int social = 0;

        Animator animator = data.m_Animator;
        if (animator != null)
        {
            nState = animator.GetInteger("LobbyState");
            social = animator.GetInteger("LobbySocial");
        }

        switch ((eLobbyPatternState)nState)
        {
            case eLobbyPatternState.IDLE:
                if (data.m_CharacterRotator != null)
                {
                    data.m_CharacterRotator.Reset();
                    data.m_CharacterRotator.InitRotator();
                }

                if (animator != null)
                {
                    animator.SetInteger("LobbyState", 2);
                    animator.SetInteger("LobbySocial", 2);
                }
                break;
            case eLobbyPatternState.SOCIAL:
                // While LobbySocial is already 2, further taps are ignored so a running tap
                // reaction is not restarted. A timed social (LobbySocial 1) is interrupted instead
                // and its timer is reset.
                if (social != 2)
                {
                    if (data.m_CharacterRotator != null)
                    {
                        data.m_CharacterRotator.Reset();
                        data.m_CharacterRotator.InitRotator();
                    }

                    if (animator != null)
                    {
                        animator.SetInteger("LobbyState", 2);
                        animator.SetInteger("LobbySocial", 2);
                    }

                    data.m_fSocialTime = UnityEngine.Random.Range(m_MinTime, m_MaxTime);
                    data.m_fElapsedTime = 0;
                }
                break;
        }
    }

    /// <summary>
    /// Non-main characters react through their AI rather than through Animator parameters.
    /// </summary>
    private void _SubCharacterClickEvent(LobbyCharacterData data)
    {
        if (data == null)
        {
            return;
        }

        HaObject haObject = data.m_Character;

        if (haObject == null)
        {
            return;
        }


        if (haObject != null && haObject.CharacterAnimator != null)
        {
            AnimatorStateInfo stateInfo = haObject.CharacterAnimator.GetCurrentAnimatorStateInfo(0);



            // A character already in a state tagged SOCIAL on layer 0 ignores the tap, so repeated
            // taps do not stack social actions.
            if (stateInfo.IsTag("SOCIAL"))
            {
                return;
            }

            // The AI keeps the handle of its running _CoroutineAI, so that run is stopped before
            // a new one starts.
            if (haObject.AI.m_CoroutineAI != null)
            {
                haObject.AI.StopCoroutine(haObject.AI.m_CoroutineAI);
            }
            haObject.AI.m_CoroutineAI = haObject.AI.StartCoroutine(haObject.AI._CoroutineAI());



            // Queues a social AI status for the restarted AI loop; the payload carries a normal
            // social type, a fixed integer and a null object.
            stGetCustomData data1;
            data1 = new stGetCustomData();
            data1.Temp_Object1 = eSocialType.E_SOCIAL_TYPE_NORMAL;
            data1.Temp_Int1 = 1201;
            data1.Temp_Object2 = null;
            haObject.AI.AddNextAI(eAIStatus.E_AI_STATUS_SOCIAL, data1);
        }



    }


    /// <summary>
    /// Falls back to the main record when the index is not a registered master, so an unknown index
    /// counts as a tap on the main character. IsMain on the instance data, not the lookup, decides
    /// which handler runs.
    /// </summary>
    public void OnClickCharacter(int nTreeindex)
    {
        LobbyCharacterData data = m_MainCharacterData;

        if (m_dicMasterCharacterData.ContainsKey(nTreeindex))
        {
            m_dicMasterCharacterData.TryGetValue(nTreeindex, out data);
        }

        if (data == null || data.m_Character == null)
        {
            return;
        }
        if (data.m_Character.InstanceData == null)
        {
            return;
        }
        if (data.m_Character.InstanceData.IsMain == true)
        {
            _MainCharacterClickEvent(data);
        }
        else
        {
            _SubCharacterClickEvent(data);
        }


    }


    private void OnReceivedCharacterChange(object objectData)
    {
        int mainTreeIndex = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;

        LobbyCharacterData changeTarget = m_MainCharacterData;

        if (changeTarget != null)
        {
            HaObject oldMainObject = changeTarget.m_Character;
            Transform oldMainData = changeTarget.m_Transform;

            Transform changeMainTransform = m_MainCharacterData.m_Transform;
            HaObject changeCharacter = m_MainCharacterData.m_Character;

            // Reparenting with worldPositionStays false keeps the old local rotation, so forward
            // is then set explicitly from each target transform.
            oldMainObject.SelfTransform.SetParent(changeMainTransform, false);
            changeCharacter.SelfTransform.SetParent(oldMainData, false);

            oldMainObject.SelfTransform.forward = changeMainTransform.forward;
            changeCharacter.SelfTransform.forward = oldMainData.forward;

            oldMainObject.SelfObject.GetComponent<CharacterRotator>().InitRotator();
            changeCharacter.SelfObject.GetComponent<CharacterRotator>().InitRotator();


            Transform temp = changeTarget.m_Transform;
            changeTarget.m_Transform = changeMainTransform;
            m_MainCharacterData.m_Transform = temp;
            m_MainCharacterData = changeTarget;

            // The top menu is refreshed after the transforms are reassigned, so it reads the
            // updated main character data.
            UI_TopMenu_EventHandler.TOP_MENU_EVENT.Refresh();
            UI_TopMenu_EventHandler.TOP_MENU_EVENT.RefreshMainCharacterInfo();
        }
    }



    public void ReSetCharacterPos()
    {
        // Unity's == reports a destroyed component as null, so a call that arrives after this
        // object has been destroyed returns here.
        if (this == null)
        {
            return;
        }


        if (m_DetailPosition == null)
        {
            return;
        }


        // Returns the main character from the detail view to its stored slot, restores the default
        // camera, and re-shows the slots hidden by MoveTetailView.
        m_MainCharacterData.m_Character.SelfTransform.SetParent(m_MainCharacterData.m_Transform, false);

        if (m_LobbyStageEventHandler != null)
        {
            m_LobbyStageEventHandler.ChangeDefaultCamera();
        }
        m_MainCharacterData.m_Character.SelfTransform.localPosition = Vector3.zero;

        EnableObject();

    }


    public void MoveTetailView(int mainTreeIndex)
    {
        if (m_DetailPosition == null)
        {
            return;
        }

        // The main character is moved under m_DetailPosition before the slots are hidden. Because
        // it is no longer a child of m_CharacterPosition, DisableObject does not hide it.
        m_MainCharacterData.m_Character.SelfTransform.SetParent(m_DetailPosition, false);
        m_MainCharacterData.m_Character.SelfTransform.localPosition = Vector3.zero;

        DisableObject();
    }

    public int GetMainCharacterTreeIndex()
    {
        // Returns 0 when the main record has no character; m_MainCharacterData itself must already
        // be set.
        HaObject mainCharacter = m_MainCharacterData.m_Character;

        if (mainCharacter != null)
        {
            return mainCharacter.TreeIndex;
        }
        return 0;
    }


    /// <summary>
    /// Instantiates a camera trigger under m_MasterPosition for the requested type. A request for
    /// the current type is ignored unless bForceChange is true.
    /// </summary>
    public void ChangeMasterDetailCamera(eLobbyMasterCameType eType, bool bForceChange = false, GameObject CustomCameraTrigger = null)
    {
        if (m_eMasterCamType == eType && bForceChange == false)
        {
            return;
        }

        // The type is stored before the null checks, so a missing prefab still records the type
        // and a later identical request is skipped unless forced.
        m_eMasterCamType = eType;

        switch (m_eMasterCamType)
        {
            case eLobbyMasterCameType.E_LOBBY_MASTER_DEFAULT_CAM:
                {
                    if (m_triggerMasterDetailCamera == null)
                    {
                        return;
                    }
                    GameObject go = (GameObject)Instantiate(m_triggerMasterDetailCamera);


                    if (go != null)
                    {
                        go.transform.SetParent(m_MasterPosition, false);
                    }
                }
                break;
            case eLobbyMasterCameType.E_LOBBY_MASTER_CUSTOM_CAM:
                {
                    if (CustomCameraTrigger == null)
                    {
                        return;
                    }

                    GameObject go = (GameObject)Instantiate(CustomCameraTrigger);

                    if (go != null)
                    {
                        go.transform.SetParent(m_MasterPosition, false);
                    }


                }
                break;
        }


    }

    public void LogCharacterPos()
    {

        // Dumps each master's TreeIndex, active flag, and slot and character positions in world
        // and local space, plus each SkinnedMeshRenderer's name and enabled flag, through
        // ForceLogError. Entries without a character are skipped.
        foreach (var pair in m_dicMasterCharacterData)
        {
            if (pair.Value == null)
            {
                continue;
            }

            if (pair.Value.m_Character == null)
            {
                continue;
            }

            Debug.ForceLogError("ViewLog=====================================");
            Debug.ForceLogError("ViewLog TreeIndex: " + pair.Value.m_Character.TreeIndex);
            Debug.ForceLogError("ViewLog IsActive: " + pair.Value.m_Character.SelfObject.activeSelf);
            Debug.ForceLogError("ViewLog Goal Pos: " + pair.Value.m_Transform.position);
            Debug.ForceLogError("ViewLog Goal Pos(localPos): " + pair.Value.m_Transform.localPosition);
            Debug.ForceLogError("ViewLog Character Pos: " + pair.Value.m_Character.SelfTransform.position);
            Debug.ForceLogError("ViewLog Character Pos (localPos): " + pair.Value.m_Character.SelfTransform.localPosition);

            SkinnedMeshRenderer[] renderer = pair.Value.m_Character.GetComponentsInChildren<SkinnedMeshRenderer>();

            if (renderer != null)
            {
                Debug.ForceLogError("renderer========================");
                for (int i = 0; i < renderer.Length; i++)
                {
                    if (renderer[i] == null)
                    {
                        continue;
                    }

                    Debug.ForceLogError(renderer[i].name);
                    Debug.ForceLogError(renderer[i].enabled);
                }
            }
        }


    }
    public void SetCharacterRepos()
    {


        // Puts the main character back on m_CharacterPosition, then packs the non-main masters
        // into consecutive slots in the order the dictionary enumerates them.
        if (m_MainCharacterData != null && m_MainCharacterData.m_Character != null && m_MainCharacterData.m_Character.SelfTransform != null && m_CharacterPosition != null)
        {
            m_MainCharacterData.m_Character.SelfTransform.SetParent(m_CharacterPosition, false);
            m_MainCharacterData.m_Character.SelfTransform.localPosition = Vector3.zero;
        }
        // nChildIndex advances only for placed characters: entries A (main), B and C put B in slot
        // 0 and C in slot 1. Once it reaches the slot count, the remaining entries are logged and
        // skipped.
        int nChildIndex = 0;
        foreach (var pair in m_dicMasterCharacterData)
        {
            if (pair.Value == null)
            {
                continue;
            }

            if (pair.Value.m_Character == null)
            {
                continue;
            }

            if (pair.Value.m_Character.InstanceData == null)
            {
                continue;
            }

            if (pair.Value.m_Character.InstanceData.IsMain == true)
            {
                continue;
            }

            if (m_arrBatchMasterPosition == null)
            {
                Debug.ForceLogError("m_arrBatchMasterPosition is null");
                continue;
            }
            if (m_arrBatchMasterPosition.Length <= nChildIndex)
            {
                Debug.ForceLogError("m_arrBatchMasterPosition Error");
                continue;
            }

            if (m_arrBatchMasterPosition[nChildIndex] == null)
            {
                Debug.ForceLogError("m_arrBatchMasterPosition in position null Error");
            }

            pair.Value.m_Character.SelfTransform.SetParent(m_arrBatchMasterPosition[nChildIndex], false);
            pair.Value.m_Character.SelfTransform.localPosition = Vector3.zero;

            nChildIndex++;
        }




    }

}

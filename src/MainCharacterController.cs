/*
 * Drives the main character, which is read from CharacterManager on every access. It switches the
 * AI's auto mode from joystick input, turns joystick direction into moves or stops, and queues
 * move orders. It also draws pooled path marker effects toward the last destination. MoveTo,
 * SetDragPath and SetTargetDragPath store that destination in m_prevPosition and select a path
 * type. The path-effect builders then lay markers either straight to it (drag mode) or along a
 * NavMesh path. The markers are kept in two lists and returned through their DeadTime component.
 * Start must run before any NavMesh path is calculated, because it creates m_Path.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.AI;

public class MainCharacterController : BaseManager<MainCharacterController>
{
    /// <summary>
    /// MoveTo and SetDragPath select MOVE_PATH; SetTargetDragPath selects TARGET_PATH.
    /// </summary>
    public enum ePathType
    {
        MOVE_PATH,
        TARGET_PATH,
    }
    ePathType m_ePathTYpe;

    //Effect
    [SerializeField]
    private GameObject m_prefabPathEffect = null;
    /// <summary>
    /// The point prefabs mark the first, destination-end marker; the plain prefabs fill the rest of
    /// each line.
    /// </summary>
    [SerializeField]
    private GameObject m_prefabPathPointEffect = null;

    //Targeteffect
    [SerializeField]
    private GameObject m_prefabTargetPathEffect = null;
    [SerializeField]
    private GameObject m_prefabTargetPathPointEffect = null;

    /// <summary>
    /// Set by StopMove; nothing here resets it.
    /// </summary>
    public bool m_bStopMove = false;
    #region accessor
    public GameObject PREFAB_PATH_EFFECT {get {return m_prefabPathEffect;}}
    public GameObject PREFAB_PATH_POINT_EFFECT { get { return m_prefabPathPointEffect; } }

    public GameObject PREFAB_TARGET_PATH_EFFECT { get { return m_prefabTargetPathEffect; } }
    public GameObject PREFAB_TARGET_PATH_POINT_EFFECT { get { return m_prefabTargetPathPointEffect; } }

    #endregion
    #region Method
    public override void Init()
    {
    }

    /// <summary>
    /// Allocates the path buffer reused by every CalculatePath call in _UpdatePathEffect.
    /// </summary>
    void Start()
    {   
        m_Path = new NavMeshPath();
    }

    bool m_bPressJoystick = false;
    Vector3 m_prevDir = Vector3.zero;
    public bool PressJoystick
    {
        get { return m_bPressJoystick; }
        set
        {
            // The stored AUTO option is overwritten with 1, so the joystick-switching branch below
            // is the one taken.
            int nAutoOption = CryptedPlayerPref.GetInt("AUTO");
            nAutoOption = 1;

            // 수동 / 자동 (Joystick에 따라) 전환되는 경우
            if (nAutoOption == 1)
            {
                // The press state is stored only in this branch. Pressing sets
                // E_AI_AUTO_ENABLE_JOYSTICK and releasing sets E_AI_AUTO_ENABLE. Without AI custom
                // data, only the flag changes.
                m_bPressJoystick = value;

                // value가 false면 자동 전투, true 면 수동 전투
                if (value == false)
                {
                    // 자동 On
                    BaseAI mainCharacterAI = Character.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as BaseAI;
                    if (mainCharacterAI != null)
                    {
                        mainCharacterAI.SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
                    }
                }

                else
                {
                    // 수동 On
                    BaseAI mainCharacterAI = Character.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as BaseAI;
                    if (mainCharacterAI != null)
                    {
                        mainCharacterAI.SetAuto(eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK);
                    }
                }
            }
            // 항상 수동 / 항상 자동인 경우
            else
            {
                // 수동 On
                if (value == true)
                {
                    // Here pressing sets joystick control, but releasing sets E_AI_AUTO_DISABLE
                    // instead of enabling auto.
                    BaseAI mainCharacterAI = Character.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as BaseAI;
                    if (mainCharacterAI != null)
                    {
                        mainCharacterAI.SetAuto(eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK);
                    }
                }
                // 자동 On
                else
                {
                    BaseAI mainCharacterAI = Character.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as BaseAI;
                    if (mainCharacterAI != null)
                    {
                        mainCharacterAI.SetAuto(eAIAutoType.E_AI_AUTO_DISABLE);
                    }
                }
            }
        }
    }

    #region AI_Control
    public Vector3 m_Dir = Vector3.zero;
    /// <summary>
    /// Maps 2D stick input onto the ground plane: the input y goes to z, and y is forced to 0. For
    /// example, (0.5, 0.8) becomes (0.5, 0, 0.8). A zero result calls StopMove.
    /// </summary>
    public Vector3 Dir
    {
        get { return m_Dir; }
        set
        {
            m_Dir.x = value.x;
            m_Dir.y = 0f;
            m_Dir.z = value.y;

            if (m_Dir == Vector3.zero)
            {
                StopMove();
            }
        }
    }

    Vector3 m_prevPosition = Vector3.zero;
    /// <summary>
    /// Evaluated on each access, so it can turn null whenever the manager's main character changes.
    /// </summary>
    public HaObject Character { get { return CharacterManager.Instance.MainCharacter; } }
    /// <summary>
    /// Returns false when the stage is cleared or there is no character or AI. Otherwise it queues
    /// a move to terrainPos, records that point for path drawing and enables PathDraw.
    /// </summary>
    public bool MoveTo(Vector3 terrainPos)
    {
        if (UserManager.Instance.PlayStageInfo.m_bStageClear)
            return false;

        if (Character == null)
            return false;

        if (Character != null && Character.AI != null)
        {
            // Zeroes the AI's direction before the new move is queued.
            Character.AI.Direction = Vector3.zero;
            // Clears pending AI steps, passing the move status, before the fresh move is added.
            Character.AI.ClearNextAI(eAIStatus.E_AI_STATUS_MOVE);

            stGetCustomData data = new stGetCustomData();
            data.Temp_Object1 = terrainPos;
            data.Temp_Bool1 = false;
            data.Temp_Object2 = null;
            data.Temp_Object3 = eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK;
            data.Temp_Bool2 = true;
            Character.AI.AddNextAI(eAIStatus.E_AI_STATUS_MOVE, data);

            m_ePathTYpe = ePathType.MOVE_PATH;
            // Path Draw ( 조이스틱 했을 때의 Path Draw )
            m_prevPosition = terrainPos;
            PathDraw = true;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns early when the stage is cleared or the character has no AI, so the flag is untouched
    /// in those cases.
    /// </summary>
    public void StopMove()
    {
        if (UserManager.Instance.PlayStageInfo.m_bStageClear)
            return;

        if (Character == null || Character.AI == null)
            return;

        // Queues a move to the character's own position, so the pending destination is where it
        // stands. StopDestination runs after that.
        MoveTo(Character.SelfTransform.position);
        m_bStopMove = true;

        Character.AI.StopDestination(true);
    }
    #endregion

    #region PathDraw
    // Path Draw
    bool m_bPathDraw = true;
    /// <summary>
    /// Starts true. When false, _UpdatePathEffect and _UpdateTargetPathEffect clear every marker.
    /// </summary>
    public bool PathDraw
    {
        get { return m_bPathDraw; }
        set { m_bPathDraw = value; }
    }

    bool m_bDragMode = false;
    /// <summary>
    /// When true, markers form a straight preview line to m_prevPosition instead of following the
    /// NavMesh path.
    /// </summary>
    public bool DragMode
    {
        get { return m_bDragMode; }
        set { m_bDragMode = value; }
    }

    /// <summary>
    /// Markers along NavMesh paths; the target builder also adds to this list.
    /// </summary>
    List<GameObject> m_listPathEffect = new List<GameObject>();
    /// <summary>
    /// Straight preview markers from both the move and target previews, so either clear routine
    /// empties both kinds.
    /// </summary>
    List<GameObject> m_listDragPathEffect = new List<GameObject>();  //Path Draw Effect
    NavMeshPath m_Path = null;
    /// <summary>
    /// Advanced with unscaled time, so the 0.2 second throttle in _UpdatePathEffect still runs when
    /// timeScale is 0.
    /// </summary>
    float m_fElapsedTime = 0f;

    public void ChangeDefaultPathType()
    {
        m_ePathTYpe      = ePathType.MOVE_PATH;
    }

    /// <summary>
    /// Skipped entirely while m_PauseUpdate is set.
    /// </summary>
    void Update()
    {
        if (m_PauseUpdate)
            return;

        switch (m_ePathTYpe)
        {
            case ePathType.MOVE_PATH:
                {
                }
                break;
            case ePathType.TARGET_PATH:
                {
                }
                break;
        }
    }

    /// <summary>
    /// Records the drag destination and forces the move-path preview with drawing on.
    /// </summary>
    public void SetDragPath(Vector3 _Dragpos)
    {
        m_ePathTYpe = ePathType.MOVE_PATH;
        PathDraw = true;
        m_prevPosition        =_Dragpos;
    }

    /// <summary>
    /// Rebuilds the move-path markers at most every 0.2 seconds. It returns early without any timer
    /// change when there is no character, AI or move component, or when drawing is off.
    /// </summary>
    void _UpdatePathEffect()
    {
        if (Character == null || Character.AI == null || Character.MOVE_COMPONENT == null)
            return;

        if (!PathDraw)
        {
            _ClearPathEffect();
            _ClearDragPathEffect();
            return;
        }

        // The timer resets only at the end, so an early return below retries on the next call
        // instead of waiting another 0.2 seconds.
        m_fElapsedTime += Time.unscaledDeltaTime;
        if (m_fElapsedTime < 0.2f)
            return;

        if (m_bDragMode)
        {
            _ClearPathEffect();
            _ClearDragPathEffect();
            _MakePreviewPathEffect();
        }
        else
        {
            _ClearDragPathEffect();

            // NavMesh markers are shown only under joystick auto mode; any other auto type clears
            // them.
            if (Character.AI.m_autoType == eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK)
            {
                NavMeshMove navMove = Character.MOVE_COMPONENT as NavMeshMove;
                if (navMove == null)
                    return;

                // CalculatePath needs the agent to be placed on the NavMesh.
                if (!navMove.NAV_MESH_AGENT.isOnNavMesh)
                    return;

                // When no path is found, the previous markers stay as they are.
                if (navMove.NAV_MESH_AGENT.CalculatePath(m_prevPosition, m_Path))
                {
                    _ClearPathEffect();
                    _MakePathEffect(m_Path.corners);
                }
            }
            else
            {
                _ClearPathEffect();
            }
        }

        m_fElapsedTime = 0f;
    }

    /// <summary>
    /// Lays markers every 0.5 units from the destination back toward the character, with no NavMesh
    /// check.
    /// </summary>
    void _MakePreviewPathEffect()
    {
        if (m_prefabPathEffect == null || m_prefabPathPointEffect == null)
            return;

        Vector3 dir = m_prevPosition - Character.SelfTransform.position;
        float length = dir.magnitude;
        dir.Normalize();

        // Two markers per unit of distance, truncated. For example, 3 units gives i = 0..5;
        // skipping 1 and 2 leaves markers at 0, 1.5, 2 and 2.5 units from the destination.
        int count = (int)(length * 2f);

        bool first = true;
        for (int i = 0; i < count; i++)
        {
            // Leaves a gap next to the destination point marker.
            if (i > 0 && i < 3)
                continue;

            GameObject requestEffect = null;
            if (first)
            {
                requestEffect = EffectPoolManager.Instance.GetEffect(m_prefabPathPointEffect, Vector3.zero, Quaternion.identity, false);
                first = false;
            }
            else
            {
                requestEffect = EffectPoolManager.Instance.GetEffect(m_prefabPathEffect, Vector3.zero, Quaternion.identity, false);
            }

            // An empty pool ends the line early; markers already placed stay in the list and are
            // cleared later.
            if (requestEffect == null)
                return;

            // dir points from the character to the destination, so subtracting moves each marker
            // back toward the character.
            Vector3 position = m_prevPosition - dir * 0.5f * (float)i;
            position.y += 0.2f;
            requestEffect.transform.position = position;

            // Each marker faces back toward the character.
            requestEffect.transform.forward = dir * -1f;

            m_listDragPathEffect.Add(requestEffect);
        }
    }

    /// <summary>
    /// Walks the corners from the last (the destination) back to the first. Each segment gets
    /// markers every 0.5 units, starting at its later corner. Fewer than two corners produce no
    /// markers.
    /// </summary>
    void _MakePathEffect(Vector3[] corners)
    {
        if (m_prefabPathEffect == null || m_prefabPathPointEffect == null)
            return;

        bool first = true;
        for (int cornerIndex = corners.Length - 1; cornerIndex > 0; cornerIndex--)
        {
            Vector3 dir = corners[cornerIndex] - corners[cornerIndex - 1];
            float length = dir.magnitude;
            dir.Normalize();

            // Truncated, so a 1.7 unit segment gets 3 markers, at 0, 0.5 and 1.0 units from its
            // later corner; a segment under 0.5 units gets none.
            int _count = (int)(length / 0.5f);
            for (int i = 0; i < _count; i++)
            {
                // 처음 한곳에 두개의 이펙트가 겹쳐서 보이길래 length 가 0.5 넘으면 야매 예외처리함.
                if (cornerIndex == corners.Length - 1 && i == 1)
                    continue;

                GameObject requestEffect = null;
                if (first)
                {
                    requestEffect = EffectPoolManager.Instance.GetEffect(m_prefabPathPointEffect, Vector3.zero, Quaternion.identity, false);
                    first = false;
                }
                else
                {
                    requestEffect = EffectPoolManager.Instance.GetEffect(m_prefabPathEffect, Vector3.zero, Quaternion.identity, false);
                }

                // Stops the whole path on pool exhaustion, leaving earlier markers tracked.
                if (requestEffect == null)
                    return;

                Vector3 position = corners[cornerIndex] - dir * 0.5f * (float)i;
                position.y += 0.2f;
                requestEffect.transform.position = position;

                requestEffect.transform.forward = dir * -1f;

                m_listPathEffect.Add(requestEffect);
            }
        }
    }

    /// <summary>
    /// Entries that are null or have no DeadTime are skipped, but the list is still emptied, so
    /// those objects stop being tracked.
    /// </summary>
    void _ClearDragPathEffect()
    {
        if (m_listDragPathEffect.Count == 0)
            return;

        for (int i = 0; i < m_listDragPathEffect.Count; i++)
        {
            GameObject requestEffect = m_listDragPathEffect[i];
            if (requestEffect == null)
                continue;

            DeadTime deadTime = requestEffect.GetComponent<DeadTime>();
            if (deadTime == null)
                continue;

            deadTime.DespawnEffect();
        }

        // Emptied after despawning, so the next rebuild starts from an empty list.
        m_listDragPathEffect.Clear();
    }

    void _ClearPathEffect()
    {
        if (m_listPathEffect.Count == 0)
            return;

        for (int i = 0; i < m_listPathEffect.Count; i++)
        {
            GameObject requestEffect = m_listPathEffect[i];
            if (requestEffect == null)
                continue;

            DeadTime deadTime = requestEffect.GetComponent<DeadTime>();
            if (deadTime == null)
                continue;

            deadTime.DespawnEffect();
        }

        m_listPathEffect.Clear();
    }
    #endregion

    #region TargetPath
    /// <summary>
    /// Chooses the target or default tint in _SetTargetPathEffectColor.
    /// </summary>
    bool m_IsTarget = false;
    /// <summary>
    /// Records the destination and tint choice, switches to TARGET_PATH and enables drawing.
    /// </summary>
    public void SetTargetDragPath(Vector3 _Dragpos, bool isTarget)
    {
        m_IsTarget = isTarget;
        m_ePathTYpe = ePathType.TARGET_PATH;
        PathDraw = true;
        m_prevPosition = _Dragpos;
    }

    /// <summary>
    /// Has no time throttle: in drag mode it clears and rebuilds the preview on every call. Outside
    /// drag mode it only clears.
    /// </summary>
    void _UpdateTargetPathEffect()
    {
        if (Character == null || Character.AI == null || Character.MOVE_COMPONENT == null)
            return;

        if (!PathDraw)
        {
            _ClearTargetDragPathEffect();
            _ClearDragPathEffect();
            _ClearPathEffect();
            return;
        }

        // All three clears run first, so move-path markers never remain alongside the target
        // preview.
        if (m_bDragMode)
        {
            _ClearTargetDragPathEffect();
            _ClearDragPathEffect();
            _ClearPathEffect();
            _MakePreviewTargetPathEffect();
        }
        else
        {
            _ClearDragPathEffect();
            _ClearPathEffect();
            _ClearTargetDragPathEffect();
        }
    }

    /// <summary>
    /// Same geometry as _MakePreviewPathEffect, using the target prefabs. Each marker is tinted and
    /// moved to the SkillArea layer before being placed.
    /// </summary>
    void _MakePreviewTargetPathEffect()
    {
        if (m_prefabTargetPathPointEffect == null || m_prefabTargetPathEffect == null)
            return;

        Vector3 dir = m_prevPosition - Character.SelfTransform.position;
        float length = dir.magnitude;
        dir.Normalize();
        
        int count = (int)(length * 2f);

        bool first = true;
        for (int i = 0; i < count; i++)
        {
            if (i > 0 && i < 3)
                continue;

            GameObject requestEffect = null;
            if (first)
            {
                requestEffect = EffectPoolManager.Instance.GetEffect(m_prefabTargetPathPointEffect, Vector3.zero, Quaternion.identity, false);
                if (requestEffect == null)
                    return;
                // A null effect has already returned above, so tinting and layer changes only
                // touch real objects.
                _SetTargetPathEffectColor(requestEffect);
                requestEffect.layer = LayerMask.NameToLayer("SkillArea");
                first = false;
            }
            else
            {
                requestEffect = EffectPoolManager.Instance.GetEffect(m_prefabTargetPathEffect, Vector3.zero, Quaternion.identity, false);
                if (requestEffect == null)
                    return;
                _SetTargetPathEffectColor(requestEffect);
                requestEffect.layer = LayerMask.NameToLayer("SkillArea");
            }

            if (requestEffect == null)
                return;

            Vector3 position = m_prevPosition - dir * 0.5f * (float)i;
            position.y += 0.2f;
            requestEffect.transform.position = position;

            requestEffect.transform.forward = dir * -1f;
            
            m_listDragPathEffect.Add(requestEffect);
        }
    }

    /// <summary>
    /// Leaves the effect unchanged unless it has a Renderer, a TargetPathPointEffectColor and a
    /// material with a _TintColor property.
    /// </summary>
    void _SetTargetPathEffectColor(GameObject targetEffectObject)
    {
        Renderer tempRenderer = targetEffectObject.GetComponent<Renderer>();
        if (tempRenderer == null)
            return;

        TargetPathPointEffectColor tempTargetColor = targetEffectObject.GetComponent<TargetPathPointEffectColor>();
        if (tempTargetColor == null)
            return;

        int hashTintColor = HavanaGlobal.GetShaderPropertyID("_TintColor");
        if (tempRenderer.material.HasProperty(hashTintColor) == false)
            return;

        // Renderer.material gives this renderer its own material instance, so the tint does not
        // spread to other users of the shared material.
        tempRenderer.material.SetColor(hashTintColor, m_IsTarget ? tempTargetColor.TARGET_COLOR_TINT : tempTargetColor.DEFAULT_COLOR_TINT);
    }

    /// <summary>
    /// Same corner walk as _MakePathEffect, but with no skip on the final segment and no tint.
    /// </summary>
    void _MakeTargetPathEffect(Vector3[] corners)
    {
        if (m_prefabTargetPathPointEffect == null || m_prefabTargetPathEffect == null)
            return;

        bool first = true;
        for (int cornerIndex = corners.Length - 1; cornerIndex > 0; cornerIndex--)
        {
            Vector3 dir = corners[cornerIndex] - corners[cornerIndex - 1];
            float length = dir.magnitude;
            dir.Normalize();

            int _count = (int)(length / 0.5f);
            for (int i = 0; i < _count; i++)
            {
                GameObject requestEffect = null;
                if (first)
                {
                    requestEffect = EffectPoolManager.Instance.GetEffect(m_prefabTargetPathPointEffect, Vector3.zero, Quaternion.identity, false);
                    first = false;
                }
                else
                {
                    requestEffect = EffectPoolManager.Instance.GetEffect(m_prefabTargetPathEffect, Vector3.zero, Quaternion.identity, false);
                }

                if (requestEffect == null)
                    return;

                Vector3 position = corners[cornerIndex] - dir * 0.5f * (float)i;
                position.y += 0.2f;
                requestEffect.transform.position = position;

                requestEffect.transform.forward = dir * -1f;

                m_listPathEffect.Add(requestEffect);
            }
        }
    }

    /// <summary>
    /// Works on the same list as _ClearDragPathEffect, so it also removes plain move previews.
    /// </summary>
    void _ClearTargetDragPathEffect()
    {
        if (m_listDragPathEffect.Count == 0)
            return;

        for (int i = 0; i < m_listDragPathEffect.Count; i++)
        {
            GameObject requestEffect = m_listDragPathEffect[i];
            if (requestEffect == null)
                continue;

            DeadTime deadTime = requestEffect.GetComponent<DeadTime>();
            if (deadTime == null)
                continue;

            deadTime.DespawnEffect();
        }

        m_listDragPathEffect.Clear();
    }

    /// <summary>
    /// Works on the same list as _ClearPathEffect.
    /// </summary>
    void _ClearTargetPathEffect()
    {
        if (m_listPathEffect.Count == 0)
            return;

        for (int i = 0; i < m_listPathEffect.Count; i++)
        {
            GameObject requestEffect = m_listPathEffect[i];
            if (requestEffect == null)
                continue;

            DeadTime deadTime = requestEffect.GetComponent<DeadTime>();
            if (deadTime == null)
                continue;

            deadTime.DespawnEffect();
        }

        m_listPathEffect.Clear();
    }
    #endregion
    #endregion //Method
}

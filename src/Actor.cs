/*
 * Drives a per-object effect over a randomly chosen lifetime. Each frame it turns elapsed time
 * into a 0..1 fraction and evaluates per-axis random curves to set position, rotation, scale,
 * movement toward attraction targets, vertex color and mesh UVs. Every ActorCurveData keeps a min
 * and a max curve, and CreateRandCurve builds a third curve whose keys are picked between them;
 * only that random curve is evaluated. After each enable, the first Update regenerates the curves
 * and calls Init, which captures the current transform as the base the curve offsets apply to.
 * When the lifetime runs out or an attraction target is hit, _LoopCheck restarts the cycle
 * according to the loop type, or the object is handed to its Spawner or destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Selects what _LoopCheck does when the lifetime ends; only E_ACTOR_LOOP_NONE lets Update go on to
/// remove the object.
/// </summary>
public enum eActorLoopType : byte
{
    E_ACTOR_LOOP_NONE,                  //루프 하지 않고 사라진다.
    E_ACTOR_LOOP_RESET_SAVE_VALUE,      //루프시에 초기 값으로 돌와와서 반긴다.
    E_ACTOR_LOOP_RESET_RAND_VALUE,      //루프시에 랜덤 값을 매번 바꾸되 초기 위치로 돌아와서 반복한다.
    E_ACTOR_LOOP_CONTINUE_SAVE_VALUE,   //루프시에 초기 값을 계속해서 더해준다.
    E_ACTOR_LOOP_CONTINUE_RAND_VALUE,   //루프시에 초기 값에서 랜덤한 값은 계속해서 더해준다.
    E_ACTOR_LOOP_MAX
}

/// <summary>
/// Used in _UpdateScaleCurveValue, where a target axis copies its source axis only while the source
/// axis's curve is on.
/// </summary>
public enum eActorScaleAxisSameValue
{
    E_ACTOR_AXIS_SAME_NONE,     //모든 값은 x,y,z 개별값
    E_ACTOR_AXIS_SAME_XY,       //x,y 동일
    E_ACTOR_AXIS_SAME_XZ,       //x,z 동일
    E_ACTOR_AXIS_SAME_YZ,       //y,z 동일
    E_ACTOR_AXIS_SAME_XYZ,      //x,y,z 전부 동일
    E_ACTOR_AXIS_SAME_MAX
}

public class Actor : CacheObject
{
    /// <summary>
    /// One animatable channel: when m_bOn is set, its value at a time fraction is m_RandCurve
    /// evaluated there times m_fMultiple.
    /// </summary>
    [Serializable]
    public class ActorCurveData
    {
        [SerializeField]
        public bool m_bOn = false;
        [SerializeField]
        public float m_fMultiple;
        [SerializeField]
        public AnimationCurve m_MinCurve;
        [SerializeField]
        public AnimationCurve m_MaxCurve;
        [SerializeField]
        public AnimationCurve m_RandCurve = new AnimationCurve();

        /// <summary>
        /// Min and max are the same linear 0 to 1 line, so the generated random curve is that same
        /// line.
        /// </summary>
        public ActorCurveData()
        {
            m_MinCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(1.0f, 1.0f));
            m_MaxCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(1.0f, 1.0f));
        }

        /// <summary>
        /// Used for the scale channels: keys of (0,1) and (1,1) on both curves give a flat
        /// multiplier of 1.
        /// </summary>
        public ActorCurveData(float multiple, Keyframe minFirstKey, Keyframe minSecKey, Keyframe maxFirstKey, Keyframe maxSecKey)
        {
            m_fMultiple = multiple;
            m_MinCurve = new AnimationCurve(new Keyframe[] { minFirstKey, minSecKey });
            m_MaxCurve = new AnimationCurve(new Keyframe[] { maxFirstKey, maxSecKey });
        }

        /// <summary>
        /// Pairs min and max keys by index, so the max curve needs at least as many keys as the min
        /// curve. Each new key uses the min key's time, with value and tangents drawn uniformly
        /// between the two keys. For example, min value 0 and max value 2 give a value somewhere in
        /// [0, 2].
        /// </summary>
        public void CreateRandCurve()
        {
            Keyframe[] minCurveKeyFrames = m_MinCurve.keys;
            Keyframe[] maxCurveKeyFrames = m_MaxCurve.keys;

            // The key count is read once before the loop because each RemoveKey(0) shortens the
            // curve.
            if (m_RandCurve.length > 0)
            {
                int length = m_RandCurve.length;
                for (int i = 0; i < length; ++i)
                    m_RandCurve.RemoveKey(0);
            }

            for (int i = 0; i < minCurveKeyFrames.Length; ++i)
            {
                Keyframe Key = new Keyframe(
                    minCurveKeyFrames[i].time,
                    UnityEngine.Random.Range(minCurveKeyFrames[i].value, maxCurveKeyFrames[i].value),
                    UnityEngine.Random.Range(minCurveKeyFrames[i].inTangent, maxCurveKeyFrames[i].inTangent),
                    UnityEngine.Random.Range(minCurveKeyFrames[i].outTangent, maxCurveKeyFrames[i].outTangent)
                    );
                m_RandCurve.AddKey(Key);
            }
        }
    }

    /// <summary>
    /// Holds the U and V offset channels for one UV set. m_listUV holds the base UVs read from the
    /// mesh at runtime, which the curve offsets are added to.
    /// </summary>
    [Serializable]
    public struct stUVCurveValue
    {
        [SerializeField]
        public ActorCurveData m_U_CurveData;
        [SerializeField]
        public eActorUVLoopType m_U_LoopType;
        [SerializeField]
        public ActorCurveData m_V_CurveData;
        [SerializeField]
        public eActorUVLoopType m_V_LoopType;
        [NonSerialized]
        public List<Vector2> m_listUV;
    }

    /// <summary>
    /// Each call to CreateRandomData picks a new lifetime in [m_MinLifeTime, m_MaxLifeTime].
    /// </summary>
    [SerializeField]
    private float m_MinLifeTime = 1.0f;
    [SerializeField]
    private float m_MaxLifeTime = 2.0f;
    /// <summary>
    /// When the lifetime ends and no loop applies, the object is removed instead of keeping its
    /// last pose.
    /// </summary>
    [SerializeField]
    private bool m_bAutoDelete;
    /// <summary>
    /// A hit on an attraction target ends the life early, and this flag also forces removal at the
    /// end of the life.
    /// </summary>
    [SerializeField]
    private bool m_bCollAfterDestroy;
    /// <summary>
    /// Trigger hits before this many seconds of elapsed time are ignored.
    /// </summary>
    [SerializeField]
    private float m_fIgnoreCollisionDestroyTime;
    [SerializeField]
    private eActorLoopType m_eLoopType;
    [SerializeField]
    Gradient m_ColorGradient = new Gradient();
    /// <summary>
    /// The three Save flags record the local transform in OnEnable and put it back in OnDisable.
    /// </summary>
    [SerializeField]
    private bool m_bLocalPositionSave;
    [SerializeField]
    private bool m_bLocalRotationSave;
    [SerializeField]
    private bool m_bLocalScaleSave;
    [SerializeField]
    private bool m_bColorChange;

    /// <summary>
    /// Points the forward axis along each frame's movement.
    /// </summary>
    [SerializeField]
    private bool m_bRotationForward;

    /// <summary>
    /// When true, the position curve is an absolute offset from the base position; when false, it
    /// is a velocity added each frame.
    /// </summary>
    [SerializeField]
    private bool m_bTruePosition;

    [SerializeField]
    private ActorCurveData m_PositionXValue = new ActorCurveData();
    [SerializeField]
    private ActorCurveData m_PositionYValue = new ActorCurveData();
    [SerializeField]
    private ActorCurveData m_PositionZValue = new ActorCurveData();

    [SerializeField]
    private ActorCurveData m_RotationXValue = new ActorCurveData();
    [SerializeField]
    private ActorCurveData m_RotationYValue = new ActorCurveData();
    [SerializeField]
    private ActorCurveData m_RotationZValue = new ActorCurveData();

    [SerializeField]
    private ActorCurveData m_ScaleXValue = new ActorCurveData(1.0f, new Keyframe(0.0f, 1.0f), new Keyframe(1.0f, 1.0f), new Keyframe(0.0f, 1.0f), new Keyframe(1.0f, 1.0f));
    [SerializeField]
    private ActorCurveData m_ScaleYValue = new ActorCurveData(1.0f, new Keyframe(0.0f, 1.0f), new Keyframe(1.0f, 1.0f), new Keyframe(0.0f, 1.0f), new Keyframe(1.0f, 1.0f));
    [SerializeField]
    private ActorCurveData m_ScaleZValue = new ActorCurveData(1.0f, new Keyframe(0.0f, 1.0f), new Keyframe(1.0f, 1.0f), new Keyframe(0.0f, 1.0f), new Keyframe(1.0f, 1.0f));
    [SerializeField]
    private eActorScaleAxisSameValue m_eAxisSameValue;

    /// <summary>
    /// The curve value times m_fMultiple is the speed, in units per second, toward the attraction
    /// target.
    /// </summary>
    [SerializeField]
    private ActorCurveData m_AttractionValue = new ActorCurveData();

    ////////////////////UV 커브 값///////////////////////
    [SerializeField]
    private bool m_b_UVSelfLooping = true;
    /// <summary>
    /// Entry i drives mesh UV channel i through Mesh.GetUVs and SetUVs, so four entries cover
    /// channels 0 to 3.
    /// </summary>
    [SerializeField]
    private stUVCurveValue[] m_arrUVValue = new stUVCurveValue[4];

    //Actor
    private float m_fLifeTime = -1.0f;
    /// <summary>
    /// Base transform captured in Init; position offsets, rotation and scale multipliers all apply
    /// to these values.
    /// </summary>
    private Vector3 m_PrevPosition = Vector3.zero;
    private Quaternion m_PrevRotation = Quaternion.identity;
    private Vector3 m_PrevScale = Vector3.one;

    /// <summary>
    /// The axes are captured once in Init, so position offsets follow the starting orientation and
    /// not the curve-driven rotation.
    /// </summary>
    private Vector3 m_vecUp = Vector3.up;
    private Vector3 m_vecRight = Vector3.right;
    private Vector3 m_vecForward = Vector3.forward;

    private MeshFilter m_MeshFilter;
    /// <summary>
    /// Mesh whose colors and UVs are written to. It comes from MeshFilter.mesh, which gives a
    /// per-object copy, or from a copy assigned to a skinned renderer.
    /// </summary>
    private Mesh m_Mesh;

    private Renderer m_Renderer;

    /// <summary>
    /// Set in OnTriggerEnter and cleared by Init and _Reset.
    /// </summary>
    private bool m_bCollision;
    private Transform m_AttactionObject;
    private Transform m_AttactionObject_2;


    private float m_fElapsedTime;

    private Vector3 m_vecPrevLocalPosition = Vector3.zero;
    private Quaternion m_quaPrevLocalRotation = Quaternion.identity;
    private Vector3 m_vecPrevLocalScale = Vector3.one;

    /// <summary>
    /// Set in OnEnable so that the next Update regenerates the random data and calls Init.
    /// </summary>
    private bool m_bStart;

    //UV
    private List<Vector2> listUVData = new List<Vector2>();

    //외부 init에서 받음.
    public Transform AttractionObject { get { return m_AttactionObject; } set { m_AttactionObject = value; } }
    public Transform AttractionObject_2 { get { return m_AttactionObject_2; } set { m_AttactionObject_2 = value; } }

    //NGUI 기준 보간을 위한 Percentage
    public float AttractionPercentage { get; set; }
    /// <summary>
    /// When set, removal goes through the Spawner instead of Destroy.
    /// </summary>
    public Spawner SPAWNER { get; set; }

    public float LifeTime { get { return m_fLifeTime; } set { m_fLifeTime = value; } }
    public bool isLoop { get { return (m_eLoopType == eActorLoopType.E_ACTOR_LOOP_NONE) ? false : true; } }
    /// <summary>
    /// Looks up the Renderer lazily. The getter returns null when there is no Renderer, and the
    /// setter then does nothing.
    /// </summary>
    public Material SharedMaterial {
        get {
            if (m_Renderer == null) m_Renderer = SelfObject.GetComponent<Renderer>();
            if (m_Renderer == null) return null;
            return m_Renderer.sharedMaterial;
        }
        set {
            if (m_Renderer == null) m_Renderer = SelfObject.GetComponent<Renderer>();
            if (m_Renderer != null) m_Renderer.sharedMaterial = value;
        }
    }

    /// <summary>
    /// Finds the mesh to edit, reads the base UVs of every channel, and builds the first set of
    /// random curves.
    /// </summary>
    void Awake()
    {
        m_MeshFilter = SelfObject.GetComponent(typeof(MeshFilter)) as MeshFilter;
        if (m_MeshFilter != null && m_MeshFilter.mesh != null)
        {
            m_Mesh = m_MeshFilter.mesh;
        }
        SkinnedMeshRenderer skin = SelfObject.GetComponent<SkinnedMeshRenderer>();
        if (skin != null)
        {
            // If a MeshFilter mesh was found, that copy is given to the skinned renderer;
            // otherwise its shared mesh is copied so the shared asset is not changed.
            if(m_Mesh == null) m_Mesh = Instantiate(skin.sharedMesh) as Mesh;
            skin.sharedMesh = m_Mesh;
        }

        // Reading UVs needs a CPU-readable mesh, so a non-readable mesh keeps no base UVs.
        if (m_Mesh != null && m_Mesh.isReadable == true)
        {
            for (int i = 0; i < m_arrUVValue.Length; ++i)
            {
                if (m_arrUVValue[i].m_listUV == null) m_arrUVValue[i].m_listUV = new List<Vector2>();
                m_Mesh.GetUVs(i, m_arrUVValue[i].m_listUV);
            }
        }

        m_fLifeTime = UnityEngine.Random.Range(m_MinLifeTime, m_MaxLifeTime);

        CreateRandomData(true);
    }

    /// <summary>
    /// Only records state and raises m_bStart; the transform is captured later by Init, on the
    /// first Update.
    /// </summary>
    void OnEnable()
    {
        m_bStart = true;

        if (m_bLocalPositionSave == true) m_vecPrevLocalPosition = SelfTransform.localPosition;
        if (m_bLocalRotationSave == true) m_quaPrevLocalRotation = SelfTransform.localRotation;
        if (m_bLocalScaleSave == true) m_vecPrevLocalScale = SelfTransform.localScale;
    }

    void OnDisable()
    {
        if (m_bLocalPositionSave == true) SelfTransform.localPosition = m_vecPrevLocalPosition;
        if (m_bLocalRotationSave == true) SelfTransform.localRotation = m_quaPrevLocalRotation;
        if (m_bLocalScaleSave == true) SelfTransform.localScale = m_vecPrevLocalScale;

    }

    /// <summary>
    /// Captures the current world transform and axes as the new base, then evaluates every curve at
    /// time 0. Because the CONTINUE loop types call this at the end of a cycle, the next cycle
    /// starts from wherever the last one ended.
    /// </summary>
    public void Init()
    {
        m_PrevPosition = SelfTransform.position;
        m_PrevRotation = SelfTransform.rotation;
        m_PrevScale = SelfTransform.localScale;

        m_vecUp = SelfTransform.up;
        m_vecRight = SelfTransform.right;
        m_vecForward = SelfTransform.forward;

        //UV 강제.
        if (m_b_UVSelfLooping == false && m_Mesh != null && m_Mesh.isReadable == true)
        {
            for (int i = 0; i < m_arrUVValue.Length; ++i)
            {
                if (m_arrUVValue[i].m_listUV == null) m_arrUVValue[i].m_listUV = new List<Vector2>();
                m_Mesh.GetUVs(i, m_arrUVValue[i].m_listUV);
            }
            _UpdateUVValue(0.0f);
        }

        _UpdatePositionCurveValue(0.0f);
        _UpdateRotationCurveValue(0.0f);
        _UpdateScaleCurveValue(0.0f);
        _UpdateColorValue(0.0f);

        m_fElapsedTime = 0.0f;
        m_bCollision = false;
    }

    /// <summary>
    /// Regenerates every random curve and the lifetime. Passing false leaves the UV curves as they
    /// are.
    /// </summary>
    private void CreateRandomData(bool bUVValueCreate = true)
    {
        m_PositionXValue.CreateRandCurve();
        m_PositionYValue.CreateRandCurve();
        m_PositionZValue.CreateRandCurve();

        m_RotationXValue.CreateRandCurve();
        m_RotationYValue.CreateRandCurve();
        m_RotationZValue.CreateRandCurve();

        m_ScaleXValue.CreateRandCurve();
        m_ScaleYValue.CreateRandCurve();
        m_ScaleZValue.CreateRandCurve();

        m_AttractionValue.CreateRandCurve();

        if (bUVValueCreate == true)
        {
            for (int i = 0; i < m_arrUVValue.Length; ++i)
            {
                m_arrUVValue[i].m_U_CurveData.CreateRandCurve();
                m_arrUVValue[i].m_V_CurveData.CreateRandCurve();
            }
        }

        m_fLifeTime = UnityEngine.Random.Range(m_MinLifeTime, m_MaxLifeTime);
    }

    /// <summary>
    /// Returns to the base captured by the last Init without capturing a new one, so the RESET loop
    /// types replay from the same starting point each time.
    /// </summary>
    private void _Reset()
    {
        SelfTransform.position = m_PrevPosition;
        SelfTransform.rotation = m_PrevRotation;
        SelfTransform.localScale = m_PrevScale; //transform.localScale도 리셋 해줌 마지막에 할당된 localScale 보장을 위해 m_prevScale에 대입해준다.

        m_fElapsedTime = 0.0f;
        m_bCollision = false;

        _UpdatePositionCurveValue(0.0f);
        _UpdateRotationCurveValue(0.0f);
        _UpdateScaleCurveValue(0.0f);
        _UpdateColorValue(0.0f);
        _UpdateUVValue(0.0f);
    }

    /// <summary>
    /// Checks for the end of life first, then evaluates every channel at elapsed/lifetime. With a
    /// lifetime of 1.5 and an elapsed time of 0.75, the curves are read at 0.5.
    /// </summary>
    void Update()
    {
        if (m_bStart == true)
        {
            m_bStart = false;
            CreateRandomData(true);
            Init();
        }

        bool bDestroy = false;
        m_fElapsedTime += Time.smoothDeltaTime;
        // For example, with a lifetime of 1.5, an elapsed time of 1.6 enters the end-of-life path.
        if (m_fElapsedTime > m_fLifeTime) bDestroy = true;
        if (m_bCollAfterDestroy == true && m_bCollision == true) bDestroy = true;
        if (bDestroy == true)
        {
            // A looping actor restarts here and skips this frame's curve update.
            if (_LoopCheck() == true) return;

            // With neither flag set, the object keeps its last pose, and because elapsed time
            // keeps growing, this branch runs again every frame.
            if (m_bAutoDelete == true || m_bCollAfterDestroy == true)
            {
                if (SPAWNER != null)
                {
                    SPAWNER.RemoveActor(SelfObject);
                }
                else
                {
                    Destroy(SelfObject);
                }
            }
            return;
        }

        float fTimeValue = m_fElapsedTime / m_fLifeTime;
        if (fTimeValue > 1) fTimeValue = 1.0f;

        //방향 전환시
        Vector3 vecOrigin = SelfTransform.position;

        _UpdatePositionCurveValue(fTimeValue);
        _UpdateRotationCurveValue(fTimeValue);
        _UpdateScaleCurveValue(fTimeValue);
        _UpdateAtrractionCurveValue(fTimeValue);
        _UpdateColorValue(fTimeValue);
        _UpdateUVValue(fTimeValue);

        if (m_bRotationForward == true)
        {
            Vector3 vecMoveDir = SelfTransform.position - vecOrigin;
            // A zero vector cannot be normalized into a direction, so the facing is left
            // unchanged.
            if (vecMoveDir != Vector3.zero)
            {
                SelfTransform.forward = vecMoveDir.normalized;
            }
        }
    }

    /// <summary>
    /// Each enabled axis gives curve value times multiple along the captured right, up or forward
    /// axis; disabled axes give 0. For example, an X value of 0.5 with multiple 2 and right (1,0,0)
    /// gives an offset of (1,0,0). That offset is either placed onto the base position or moved by
    /// per second.
    /// </summary>
    private void _UpdatePositionCurveValue(float fTimeValue)
    {
        if (m_PositionXValue.m_bOn == false && m_PositionYValue.m_bOn == false && m_PositionZValue.m_bOn == false) return;

        float fRandX = m_PositionXValue.m_bOn == true ? m_PositionXValue.m_RandCurve.Evaluate(fTimeValue) * m_PositionXValue.m_fMultiple : 0.0f;
        float fRandY = m_PositionYValue.m_bOn == true ? m_PositionYValue.m_RandCurve.Evaluate(fTimeValue) * m_PositionYValue.m_fMultiple : 0.0f;
        float fRandZ = m_PositionZValue.m_bOn == true ? m_PositionZValue.m_RandCurve.Evaluate(fTimeValue) * m_PositionZValue.m_fMultiple : 0.0f;

        Vector3 vecMoveX = m_vecRight * fRandX;
        Vector3 vecMoveY = m_vecUp * fRandY;
        Vector3 vecMoveZ = m_vecForward * fRandZ;

        //궁핑 해결 방법
        Vector3 vecResult = vecMoveZ + vecMoveY + vecMoveX;

        if (m_bTruePosition == true) SelfTransform.position = m_PrevPosition + vecResult; //궁핑해결(Time이 엄청 빠르게 흐르면 방향이 습득되는 위치에서만 갱신되는 case가 있음. )
        else SelfTransform.position += vecResult * Time.smoothDeltaTime;
    }

    /// <summary>
    /// Curve values are Euler angles in degrees, applied after the base rotation, so they turn the
    /// object about its starting local axes.
    /// </summary>
    private void _UpdateRotationCurveValue(float fTimeValue)
    {
        if (m_RotationXValue.m_bOn == false && m_RotationYValue.m_bOn == false && m_RotationZValue.m_bOn == false) return;

        float fRandX = m_RotationXValue.m_bOn == true ? m_RotationXValue.m_RandCurve.Evaluate(fTimeValue) * m_RotationXValue.m_fMultiple : 0.0f;
        float fRandY = m_RotationYValue.m_bOn == true ? m_RotationYValue.m_RandCurve.Evaluate(fTimeValue) * m_RotationYValue.m_fMultiple : 0.0f;
        float fRandZ = m_RotationZValue.m_bOn == true ? m_RotationZValue.m_RandCurve.Evaluate(fTimeValue) * m_RotationZValue.m_fMultiple : 0.0f;

        Quaternion rotAdd = m_PrevRotation * Quaternion.Euler(fRandX, fRandY, fRandZ);
        SelfTransform.rotation = rotAdd;
    }

    /// <summary>
    /// Enabled axes multiply the base scale, and disabled axes use 1. For example, a base scale of
    /// 2 with an X curve value of 0.5 and multiple 1 gives an X scale of 1.
    /// </summary>
    private void _UpdateScaleCurveValue(float fTimeValue)
    {
        if (m_ScaleXValue.m_bOn == false && m_ScaleYValue.m_bOn == false && m_ScaleZValue.m_bOn == false) return;

        float fRandX = m_ScaleXValue.m_bOn == true ? m_ScaleXValue.m_RandCurve.Evaluate(fTimeValue) * m_ScaleXValue.m_fMultiple : 1.0f;
        float fRandY = m_ScaleYValue.m_bOn == true ? m_ScaleYValue.m_RandCurve.Evaluate(fTimeValue) * m_ScaleYValue.m_fMultiple : 1.0f;
        float fRandZ = m_ScaleZValue.m_bOn == true ? m_ScaleZValue.m_RandCurve.Evaluate(fTimeValue) * m_ScaleZValue.m_fMultiple : 1.0f;

        //Axis 강제 연결 판별
        switch (m_eAxisSameValue)
        {
            case eActorScaleAxisSameValue.E_ACTOR_AXIS_SAME_NONE: break;
            case eActorScaleAxisSameValue.E_ACTOR_AXIS_SAME_XY:
                if (m_ScaleXValue.m_bOn == true)
                    fRandY = fRandX;
                break;
            case eActorScaleAxisSameValue.E_ACTOR_AXIS_SAME_XZ:
                if (m_ScaleXValue.m_bOn == true)
                    fRandZ = fRandX;
                break;
            case eActorScaleAxisSameValue.E_ACTOR_AXIS_SAME_YZ:
                if (m_ScaleYValue.m_bOn == true)
                    fRandZ = fRandY;
                break;
            case eActorScaleAxisSameValue.E_ACTOR_AXIS_SAME_XYZ:
                if (m_ScaleXValue.m_bOn == true)
                    fRandY = fRandX;
                if (m_ScaleXValue.m_bOn == true)
                    fRandZ = fRandX;
                else if (m_ScaleYValue.m_bOn == true)
                    fRandZ = fRandY;
                break;
        }

        Vector3 vec = Vector3.zero;
        vec.x = m_PrevScale.x * fRandX;
        vec.y = m_PrevScale.y * fRandY;
        vec.z = m_PrevScale.z * fRandZ;
        SelfTransform.localScale = vec;
    }

    /// <summary>
    /// The target is the first object alone, a blend of both by AttractionPercentage, or the second
    /// alone; with neither, nothing moves. MoveTowards stops at the target and does not pass it.
    /// </summary>
    private void _UpdateAtrractionCurveValue(float fTimeValue)
    {
        if (m_AttractionValue.m_bOn == false) return;

        Vector3 vecAttactionPos = Vector3.zero;

        if (m_AttactionObject != null)
        {
            vecAttactionPos = m_AttactionObject.position;

            if(m_AttactionObject_2 != null)
                vecAttactionPos = Vector3.Lerp(m_AttactionObject.position, m_AttactionObject_2.position, AttractionPercentage);
        }
        else
        {
            if (m_AttactionObject_2 != null)
            {
                vecAttactionPos = m_AttactionObject_2.position;
            }
            else    return;
        }

        float fTime = m_AttractionValue.m_RandCurve.Evaluate(fTimeValue) * m_AttractionValue.m_fMultiple * Time.smoothDeltaTime; //궁핑 해결(Time이 엄청 빠르게 흐르면 방향이 습득되는 위치에서만 갱신되는 case가 있음. )
        SelfTransform.position = Vector3.MoveTowards(SelfTransform.position, vecAttactionPos, fTime);
    }

    /// <summary>
    /// Writes the gradient color at this time fraction, alpha included, to every vertex of the
    /// mesh.
    /// </summary>
    private void _UpdateColorValue(float fTimeValue)
    {
        if (m_Mesh == null || m_bColorChange == false || m_Mesh.isReadable == false) return;

        //색상 보간
        Color changeColor = m_ColorGradient.Evaluate(fTimeValue);

        Mesh mesh = m_Mesh;
        Color[] colors = mesh.colors;
        //mesh에서 색상 값이 없을 경우.vertices의 정점 갯수 만큼 할당
        if (mesh.colors.Length == 0)
        {
            Vector3[] vertices = mesh.vertices;
            colors = new Color[vertices.Length];
        }

        for (int i = 0; i < colors.Length; ++i)
            colors[i] = changeColor;

        mesh.colors = colors;

        m_Mesh = mesh;
    }

    /// <summary>
    /// For each channel, the curve offsets are added to the base UVs in m_listUV and written back
    /// to the mesh. Channels with both curves off are left as the mesh has them. For example, a
    /// base U of 0.25 plus a curve value of 0.5 times a multiple of 0.5 gives a U of 0.5.
    /// </summary>
    private void _UpdateUVValue(float fTimeValue)
    {
        if (m_Mesh == null) return;
        if (m_Mesh.isReadable == false) return;

        //UV 커브 변화

        for (int i = 0; i < m_arrUVValue.Length; ++i)
        {
            if (m_arrUVValue[i].m_U_CurveData.m_bOn == false && m_arrUVValue[i].m_V_CurveData.m_bOn == false) continue;

            listUVData.Clear();

            for (int j = 0; j < m_arrUVValue[i].m_listUV.Count; ++j)
            {
                float fDataU = m_arrUVValue[i].m_listUV[j].x;
                float fDataV = m_arrUVValue[i].m_listUV[j].y;

                if (m_arrUVValue[i].m_U_CurveData.m_bOn == true)
                {
                    float fRandU = m_arrUVValue[i].m_U_CurveData.m_RandCurve.Evaluate(fTimeValue) * m_arrUVValue[i].m_U_CurveData.m_fMultiple;
                    fDataU += fRandU;
                }

                if (m_arrUVValue[i].m_V_CurveData.m_bOn == true)
                {
                    float fRandV = m_arrUVValue[i].m_V_CurveData.m_RandCurve.Evaluate(fTimeValue) * m_arrUVValue[i].m_V_CurveData.m_fMultiple;
                    fDataV += fRandV;
                }

                listUVData.Add(new Vector2(fDataU, fDataV));
            }
            m_Mesh.SetUVs(i, listUVData);
        }
    }

    /// <summary>
    /// Returns false only for E_ACTOR_LOOP_NONE. The RESET types go back to the saved base, while
    /// the CONTINUE types call Init to take the current transform as the new base. The RAND types
    /// redraw the curves and lifetime, but the UV curves only when UV self-looping is off.
    /// </summary>
    private bool _LoopCheck()
    {
        switch (m_eLoopType)
        {
            case eActorLoopType.E_ACTOR_LOOP_NONE: return false;

            case eActorLoopType.E_ACTOR_LOOP_RESET_SAVE_VALUE:
                _Reset();
                break;
            case eActorLoopType.E_ACTOR_LOOP_RESET_RAND_VALUE:
                _Reset();
                CreateRandomData(!m_b_UVSelfLooping);
                break;
            case eActorLoopType.E_ACTOR_LOOP_CONTINUE_SAVE_VALUE:
                Init();
                break;
            case eActorLoopType.E_ACTOR_LOOP_CONTINUE_RAND_VALUE:
                CreateRandomData(!m_b_UVSelfLooping);
                Init();
                break;
        }

        if (m_b_UVSelfLooping == true) _UVLoopCheck();

        return true;
    }

    /// <summary>
    /// Applies each UV channel's own loop type after a cycle. NONE turns the curve off for good and
    /// keeps the current UVs as the base. Loop types ordered at or after CONTINUE_SAVE_VALUE copy
    /// the current mesh UVs into the base so offsets build up. RESET types keep the original base.
    /// RAND types also redraw their curve. Finally, time 0 is applied.
    /// </summary>
    private bool _UVLoopCheck()
    {
        if (m_b_UVSelfLooping == false) return false;
        if (m_Mesh == null || m_Mesh.isReadable == false) return false;

        listUVData.Clear();
        for (int i = 0; i < m_arrUVValue.Length; ++i)
        {
            bool bUCheck = false;
            bool    bVCheck = false;
            // GetUVs replaces the list's contents with the current mesh UVs, which still include
            // the last offsets.
            m_Mesh.GetUVs(i, listUVData);
            if (m_arrUVValue[i].m_U_LoopType == eActorUVLoopType.E_ACTOR_UV_LOOP_NONE)
            {
                m_arrUVValue[i].m_U_CurveData.m_bOn = false;
                bUCheck = true;
            }
            if (m_arrUVValue[i].m_V_LoopType == eActorUVLoopType.E_ACTOR_UV_LOOP_NONE)
            {
                m_arrUVValue[i].m_V_CurveData.m_bOn = false;
                bVCheck = true;
            }

            if (m_arrUVValue[i].m_U_LoopType >= eActorUVLoopType.E_ACTOR_UV_LOOP_CONTINUE_SAVE_VALUE)
            {
                bUCheck = true;
            }
            if (m_arrUVValue[i].m_V_LoopType >= eActorUVLoopType.E_ACTOR_UV_LOOP_CONTINUE_SAVE_VALUE)
            {
                bVCheck = true;
            }

            if (bUCheck == true || bVCheck == true)
            {
                for (int j = 0; j < m_arrUVValue[i].m_listUV.Count; ++j)
                {
                    Vector2 vec = m_arrUVValue[i].m_listUV[j];
                    if (bUCheck == true) vec.x = listUVData[j].x;
                    if (bVCheck == true) vec.y = listUVData[j].y;

                    //리스트에 갱신시켜준다.
                    m_arrUVValue[i].m_listUV[j] = vec;
                }
            }

            //RandValue 체크
            if (m_arrUVValue[i].m_U_LoopType == eActorUVLoopType.E_ACTOR_UV_LOOP_RESET_RAND_VALUE ||
                m_arrUVValue[i].m_U_LoopType == eActorUVLoopType.E_ACTOR_UV_LOOP_CONTINUE_RAND_VALUE)
            {
                m_arrUVValue[i].m_U_CurveData.CreateRandCurve();
            }
            if (m_arrUVValue[i].m_V_LoopType == eActorUVLoopType.E_ACTOR_UV_LOOP_RESET_RAND_VALUE ||
                m_arrUVValue[i].m_V_LoopType == eActorUVLoopType.E_ACTOR_UV_LOOP_CONTINUE_RAND_VALUE)
            {
                m_arrUVValue[i].m_V_CurveData.CreateRandCurve();
            }

        }

        _UpdateUVValue(0.0f);
        return true;
    }

    /// <summary>
    /// Flags a collision only when the collider belongs to one of the attraction targets and the
    /// ignore window has passed. The flag stays set until Init or _Reset, and Update acts on it
    /// only when m_bCollAfterDestroy is set.
    /// </summary>
    void OnTriggerEnter(Collider collider)
    {
        if (m_fElapsedTime < m_fIgnoreCollisionDestroyTime) return;
        if (collider == null || m_bCollision == true) return;

        if (AttractionObject == null && AttractionObject_2 == null) return;

        if (AttractionObject != null)
            if (collider.gameObject == AttractionObject.gameObject) m_bCollision = true;

        if (AttractionObject_2 != null)
            if (collider.gameObject == AttractionObject_2.gameObject) m_bCollision = true;
    }

}

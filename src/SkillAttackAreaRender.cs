/*
 * Builds a ground indicator for a skill's attack area and highlights the characters it covers.
 * Make turns RangeType and the two RangeData values into a nine-slice rectangular frame mesh or a
 * circular fan mesh, then reads the owner's team and tints the indicator. RangeType, the range
 * data, Owner and ParentAngle must be set before Make runs. OnTriggerEnter and OnTriggerExit keep
 * m_listCollision filled with characters whose team matches the destination type. Each Update
 * re-tests those characters with _TargetCheck, switches their material and layer, and gathers the
 * hits in m_listCollisionInArea. Disable undoes the highlighting, and Update with _CheckAiStatus
 * despawns the indicator through SelfDestroy when the owner or its AI is gone, the owner is in a
 * DOT state, or the owner's skill or social state selects this skill.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class SkillAttackAreaRender : BaseObject
{
    public static float RANGEOVER = 10.0f;
    /// <summary>
    /// Mesh buffers that are reallocated on every Make call, by _MakeRectangleBottom or by
    /// _MakeCircle depending on the shape.
    /// </summary>
    private Mesh m_mesh;
    private Vector3[] m_vertices;
    private Vector2[] m_uv;
    private int[] m_triangles;

    [SerializeField]
    eSkillTemplateRangeType m_RangeType = eSkillTemplateRangeType.E_RANGE_TYPE_NONE;

    [SerializeField]
    float m_fRangeData1 = 0;

    [SerializeField]
    float m_fRangeData2 = 0;

    [SerializeField]
    Material m_rectMaterial = null;

    [SerializeField]
    Material m_sphereMaterail = null;

    [SerializeField]
    Material m_bossSkillsphereMaterail = null;

    /// <summary>
    /// Decides which teams OnTriggerEnter and OnTriggerExit track. Destination types other than the
    /// ally and enemy cases add nobody.
    /// </summary>
    eSkillTemplateDestType m_destType = eSkillTemplateDestType.E_DEST_TYPE_SELF;
    /// <summary>
    /// Compared with the selected skill's SkillDataIndex in _CheckAiStatus to decide when the
    /// indicator removes itself.
    /// </summary>
    int m_nSkillIndex = 0;
    GameCharacter m_Owner;
    /// <summary>
    /// Cached main renderer, filled lazily by AreaRender.
    /// </summary>
    Renderer m_AreaRender;

    [Header("[Rectangle]")]
    [SerializeField]
    GameObject m_RectangleTopObject = null;

    [SerializeField]
    Transform m_RectangleTopTransfrom = null;

    [SerializeField]
    Renderer m_RectangleTopRenderer = null;

    [Header("[Circle]")]
    [SerializeField]
    GameObject m_CirCleOutLineObject = null;

    [SerializeField]
    Transform m_CircleOutLineRightTransform = null;

    [SerializeField]
    Transform m_CircleOutLineLeftTransform = null;

    [SerializeField]
    Renderer m_SphereRightOutLineRenderer = null;

    [SerializeField]
    Renderer m_SphereLeftOutLineRenderer = null;

    /// <summary>
    /// Shader color property that _SetAreaSkillColor writes on the main renderer and on the three
    /// child renderers.
    /// </summary>
    string m_MaterialProperty = "_TintColor";

    /// <summary>
    /// World point that _TargetCheck measures circle angles from. OnDisable resets it to zero only
    /// on the non-auto path with a player-side owner.
    /// </summary>
    Vector3 OriginPos = Vector3.zero;

    /// <summary>
    /// Characters currently inside the trigger whose team matches m_destType.
    /// _AddSelectedCollisionBaseObject keeps them free of duplicates.
    /// </summary>
    List<BaseObject> m_listCollision = new List<BaseObject>();
    /// <summary>
    /// Characters that passed _TargetCheck in Update. Update appends each of them on every frame it
    /// passes, and only Disable empties the list, after using it to restore their colors.
    /// </summary>
    List<BaseObject> m_listCollisionInArea = new List<BaseObject>();
    /// <summary>
    /// Overwritten in Make from the owner's parent. A monster team turns off the owner highlight,
    /// the sub camera and the per-frame target coloring.
    /// </summary>
    eHavanaTeamType m_OwnerTeamType = eHavanaTeamType.E_TEAM_ENEMY_PLAYER;

    [SerializeField]
    Color m_MoveColor = Color.white;

    [SerializeField]
    Color m_EnemyColor = Color.white;

    [SerializeField]
    Color m_AllyColor = Color.white;

    [SerializeField]
    Color m_BossSkillColor = Color.white;

    /// <summary>
    /// Thickness of the rectangle frame's border strips, in local units.
    /// </summary>
    float width = 0.5f;

    /// <summary>
    /// Share of the texture that each frame corner uses on each axis: 0.125, one eighth.
    /// </summary>
    float uvvalue = 0.125f;

    public eSkillTemplateDestType DestType
    {
        set { m_destType = value; }
        get { return m_destType; }
    }

    /// <summary>
    /// Only the Y component is used: it is added to every rim vertex's rotation in _MakeCircle.
    /// </summary>
    public Vector3 ParentAngle { get; set; }

    public Vector3 ORIGINPOS
    {
        set { OriginPos = value; }
        get { return OriginPos; }
    }

    public eSkillTemplateRangeType RangeType
    {
        set { m_RangeType = value; }
        get { return m_RangeType; }
    }

    public int SkillIndex
    {
        set { m_nSkillIndex = value; }
        get { return m_nSkillIndex; }
    }

    public GameCharacter Owner
    {
        set { m_Owner = value; }
        get { return m_Owner; }
    }

    public Renderer AreaRender 
    {
        set { m_AreaRender = value; }
        get
        { 
            if( null == m_AreaRender ) m_AreaRender = GetComponent<Renderer>();
            return m_AreaRender;
        }
    }

    public float RangeData_1
    {
        set { m_fRangeData1 = value; }
        get { return m_fRangeData1; }
    }

    public float RangeData_2
    {
        set { m_fRangeData2 = value; }
        get { return m_fRangeData2; }
    }

    /// <summary>
    /// When true, Update colors targets even in auto mode. OnEnable and OnDisable both reset it to
    /// false.
    /// </summary>
    public bool bRendMove { get; set; }

    /// <summary>
    /// Builds the geometry first, then reads the owner's team and renames the object, then tints.
    /// The tint step runs only in play mode, so editor previews keep their material colors.
    /// </summary>
    public void Make()
    { 
        switch( RangeType )
        {
            // NONE builds nothing, so the previous mesh and child objects stay as they were.
            case eSkillTemplateRangeType.E_RANGE_TYPE_NONE: { }break;
            case eSkillTemplateRangeType.E_RANGE_TYPE_SELF_CIRCLE:
            case eSkillTemplateRangeType.E_RANGE_TYPE_TARGET_CIRCLE:
                {
                    _MakeCircle();
                } break;

            case eSkillTemplateRangeType.E_RANGE_TYPE_RECTANGLE:
            case eSkillTemplateRangeType.E_RANGE_TYPE_AUTO_RECTANGLE:
            case eSkillTemplateRangeType.E_RANGE_TYPE_SELF_RECTANGLE:
                {
                    _MakeRectangle();
                }break;
        }

        if( null != Owner )
        {
            // If the owner's parent is not a HaObject, the team type keeps its earlier value,
            // which starts as enemy player.
            HaObject ownerParent = Owner.Parent as HaObject;
            if( null != ownerParent )
            {
                m_OwnerTeamType      = ownerParent.TeamType;
                this.gameObject.name = StringUtils.Append(ownerParent.name, " - Skill AttackRenderer");
            }
        }

        if (Application.isPlaying)
        {
            _AreaSkillColorCondition();
        }
    }

    /// <summary>
    /// Boss and elite owners get m_BossSkillColor. All other owners, and a missing owner, get
    /// m_MoveColor.
    /// </summary>
    void _AreaSkillColorCondition()
    {
        if( null != Owner )
        {
            if (Owner.GradeType == eCharacterGrade.E_CHARACTER_GRADE_BOSS || Owner.GradeType == eCharacterGrade.E_CHARACTER_GRADE_ELITE)
            {
                _SetAreaSkillColor(m_BossSkillColor);
                return;
            }
        }

        _AreaSkillMoveColor();
    }

    void _MakeRectangle()
    {
        // Shows the solid top object and hides the circle outlines, so that only the rectangle
        // pieces remain visible.
        m_RectangleTopObject.SetActive( true );
        m_CirCleOutLineObject.SetActive( false );

        _MakeRectangleTop();
        _MakeRectangleBottom();
    }

    void _MakeRectangleTop()
    { 
        // Places the top object halfway along the length and scales it to width by length. This
        // matches the frame mesh, which runs from z = 0 to z = RangeData_2.
        m_RectangleTopTransfrom.localPosition = new Vector3(0.0f, 0.0f, RangeData_2 / 2.0f);
        m_RectangleTopTransfrom.localScale    = new Vector3(RangeData_1, 1.0f, RangeData_2);
    }

    /// <summary>
    /// Builds a nine-slice frame from 16 vertices, which are the corners of four width-by-width
    /// corner squares. The 54 indices make 18 triangles, that is, 9 quads: 4 corners, 4 edge strips
    /// and a centre. The layout expects both extents to be at least 2 × width (1.0); below that the
    /// inner vertices pass the outer ones.
    /// </summary>
    void _MakeRectangleBottom()
    { 
        float x      = RangeData_1;
        float y      = RangeData_2;

        m_vertices   = new Vector3[16];
        m_uv         = new Vector2[16];
        m_triangles  = new int[54];

        m_mesh = new Mesh();
        GetComponent<MeshFilter>().mesh = m_mesh;
        m_mesh.name = "SkillAttackArea";
        
        m_uv[0].Set(0.5f, 0.5f );

        // Only x and y of pos feed the vertices. Every quad lies 0.15 above the local ground, is
        // centred on x = 0 and runs from z = 0 to z = y.
        Vector3 pos = new Vector3(0.0f, 0.15f, y / 2);

        // For example, with x = 4, y = 10 and width 0.5, vertex 0 is (-2, 0.15, 0), vertex 2 is
        // (-1.5, 0.15, 0.5) and vertex 10 is (2, 0.15, 10).
        m_vertices[0] = new Vector3(pos.x - x / 2.0f,     pos.y, 0.0f);
        m_vertices[1] = new Vector3(pos.x - x / 2.0f,     pos.y, width);
        m_vertices[2] = new Vector3(pos.x - x / 2.0f + width, pos.y, width);
        m_vertices[3] = new Vector3(pos.x - x / 2.0f + width, pos.y, 0.0f);
        m_vertices[4] = new Vector3(pos.x - x / 2.0f,     pos.y, y - width);
        m_vertices[5] = new Vector3(pos.x - x / 2.0f,     pos.y, y);
        m_vertices[6] = new Vector3(pos.x - x / 2.0f + width, pos.y, y);
        m_vertices[7] = new Vector3(pos.x - x / 2.0f + width, pos.y, y - width);
        m_vertices[8] = new Vector3(pos.x + x / 2.0f - width, pos.y, y - width);
        m_vertices[9] = new Vector3(pos.x + x / 2.0f - width, pos.y, y);
        m_vertices[10] = new Vector3(pos.x + x / 2.0f, pos.y, y);
        m_vertices[11] = new Vector3(pos.x + x / 2.0f, pos.y, y - width);
        m_vertices[12] = new Vector3(pos.x + x / 2.0f - width, pos.y, 0.0f);
        m_vertices[13] = new Vector3(pos.x + x / 2.0f - width, pos.y, width);
        m_vertices[14] = new Vector3(pos.x + x / 2.0f, pos.y, width);
        m_vertices[15] = new Vector3(pos.x + x / 2.0f, pos.y, 0.0f);

        // Each corner square maps to the matching uvvalue-sized texture corner, with v flipped:
        // the near edge z = 0 gets v = 1 and the far edge gets v = 0. Edge strips and the centre
        // stretch only the texture's middle, so the corners never distort.
        m_uv[0].Set(0.0f	, 1.0f   );
        m_uv[1].Set(0.0f    , 1.0f - uvvalue);
        m_uv[2].Set(uvvalue , 1.0f - uvvalue);
        m_uv[3].Set(uvvalue , 1.0f   );

        m_uv[4].Set(0.0f    , uvvalue);
        m_uv[5].Set(0.0f    , 0.0f	 );
        m_uv[6].Set(uvvalue , 0.0f	 );
        m_uv[7].Set(uvvalue , uvvalue);
                
        m_uv[8] .Set(1.0f - uvvalue, uvvalue	);
        m_uv[9] .Set(1.0f - uvvalue, 0.0f	 	);
        m_uv[10].Set(1.0f, 0.0f		 );
        m_uv[11].Set(1.0f, uvvalue   );

        m_uv[12].Set(1.0f - uvvalue, 1.0f		);
        m_uv[13].Set(1.0f - uvvalue, 1.0f - uvvalue	);
        m_uv[14].Set(1.0f, 1.0f - uvvalue	);
        m_uv[15].Set(1.0f, 1.0f				);

        // Two triangles per quad, in this order: near-left corner, left strip, far-left corner,
        // far strip, far-right corner, near-right corner, near strip, centre, right strip.
        m_triangles[0]  = 0;
        m_triangles[1]  = 1;
        m_triangles[2]  = 2;
    
        m_triangles[3]  = 0;
        m_triangles[4]  = 2;
        m_triangles[5]  = 3;

        m_triangles[6]  = 1;
        m_triangles[7]  = 4;
        m_triangles[8]  = 7;
    
        m_triangles[9]  = 1;
        m_triangles[10] = 7;
        m_triangles[11] = 2;

        m_triangles[12] = 4;
        m_triangles[13] = 5;
        m_triangles[14] = 6;

        m_triangles[15] = 4;
        m_triangles[16] = 6;
        m_triangles[17] = 7;

        m_triangles[18] = 7;
        m_triangles[19] = 6;
        m_triangles[20] = 9;

        m_triangles[21] = 7;
        m_triangles[22] = 9;
        m_triangles[23] = 8;

        m_triangles[24] = 8;
        m_triangles[25] = 9;
        m_triangles[26] = 10;

        m_triangles[27] = 8;
        m_triangles[28] = 10;
        m_triangles[29] = 11;

        m_triangles[30] = 12;
        m_triangles[31] = 13;
        m_triangles[32] = 14;

        m_triangles[33] = 12;
        m_triangles[34] = 14;
        m_triangles[35] = 15;

        m_triangles[36] = 3;
        m_triangles[37] = 2;
        m_triangles[38] = 13;

        m_triangles[39] = 3;
        m_triangles[40] = 13;
        m_triangles[41] = 12;

        m_triangles[42] = 2;
        m_triangles[43] = 7;
        m_triangles[44] = 8;

        m_triangles[45] = 2;
        m_triangles[46] = 8;
        m_triangles[47] = 13;

        m_triangles[48] = 13;
        m_triangles[49] = 8;
        m_triangles[50] = 11;
     
        m_triangles[51] = 13;
        m_triangles[52] = 11;
        m_triangles[53] = 14;

        m_mesh.vertices = m_vertices;
        m_mesh.triangles = m_triangles;
        m_mesh.uv = m_uv;

        AreaRender.material = m_rectMaterial;
    }

    /// <summary>
    /// Builds a fan with a centre vertex at index 0 and nSize - 1 rim vertices spread over the
    /// sector angle around local +Z, turned by ParentAngle.y. Owner must be set, because its
    /// GradeType is read at the end without a null check.
    /// </summary>
    void _MakeCircle()
    { 
        float radius = RangeData_1;
        float degree = RangeData_2;

        m_RectangleTopObject.SetActive( false );
        m_CirCleOutLineObject.SetActive( false );

        // Sectors of 359° or more count as full circles and get no edge outlines. The two
        // rotations mirror each other: for 90° they are -45° and +45°.
        if( 359.0f > degree )
        {
            m_CirCleOutLineObject.SetActive( true );
            m_CircleOutLineRightTransform.localScale = new Vector3(radius, 1.0f, 1.0f);
            m_CircleOutLineLeftTransform.localScale  = new Vector3(radius, 1.0f, 1.0f);
            m_CircleOutLineRightTransform.localRotation = Quaternion.Euler(0.0f, -90.0f + (degree / 2.0f), 0.0f);
            m_CircleOutLineLeftTransform.localRotation  = Quaternion.Euler(0.0f, 90.0f - (degree / 2.0f), 0.0f);
        }

        // Rim points are at most 10° apart. For 90°, nSize = 9 + 3 = 12, which gives 11 rim
        // vertices and add = 90 / 10 = 9°. For 360°, nSize = 39 and add = 360 / 37 ≈ 9.73°.
        int nSize = (int)(degree / 10.0f) + 3;

        m_vertices = new Vector3[nSize];
        m_uv       = new Vector2[nSize];
        m_triangles= new int[(nSize - 1) * 3];

        m_mesh = new Mesh();
        GetComponent<MeshFilter>().mesh = m_mesh;
        m_mesh.name = "SkillAttackArea";
       
        // Centres the sector on +Z. For 90°, start = 135 + 180 = 315, so the rim runs from 315° to
        // 405°, which is -45° to +45°. For 360°, it runs from 180° to 540°, a closed circle.
        float start = (360.0f - degree) / 2.0f + 180.0f;
        float add   = degree / (nSize - 2);

        m_uv[0].Set( 0.5f, 0.5f );
        float fTypeAngle = ParentAngle.y;

        Vector3 vec = new Vector3(0.0f, 0.0f, radius);

        m_vertices[0] = new Vector3(0.0f, 0.15f, 0.0f);

        int index = 1;
        int action = 1;
        while( index < m_vertices.Length )
        {
            m_vertices[index]       = Quaternion.Euler(0.0f, fTypeAngle  + (start + (add * (index - 1))), 0.0f) * vec;
            // Lifts the rim to the same 0.15 height as the centre vertex and the rectangle mesh.
            m_vertices[index].y     += 0.15f;

            float x = 0.0f;
            if( 0.0f > m_vertices[index].x) x = -1.0f;
            else                            x = 1.0f;

            float z = 0.0f;
            if( 0.0f > m_vertices[index].z) z = -1.0f;
            else                            z = 1.0f;

            // Planar mapping of the vertex's x and z onto the texture, equivalent to 0.5 +
            // coordinate / (2 × radius). For example, a rim point at (0, r) maps to (0.5, 1) and
            // the centre maps to (0.5, 0.5).
            m_uv[index].Set( (0.5f) + (Mathf.Abs(m_vertices[index].x) / radius) * 0.5f * x     ,
                             (0.5f) + (Mathf.Abs(m_vertices[index].z) / radius) * 0.5f * z );

            // Each triangle's first slot stays at its default 0, which is the centre vertex, so
            // every triple is (centre, index, index + 1).
            m_triangles[action]     = index;
            m_triangles[action + 1] = index + 1;

            ++index;
            action += 3;
        }

        // On its last pass the loop writes index + 1 = nSize, which is past the last vertex. This
        // line replaces it with the centre, so the final triple is degenerate and the fan has
        // nSize - 2 real slices.
        m_triangles[m_triangles.Length - 1]   = 0;

        m_mesh.vertices = m_vertices;
        m_mesh.triangles = m_triangles;
        m_mesh.uv = m_uv;
        m_mesh.RecalculateNormals();
        
        // Only boss owners get the boss sphere material here, while _AreaSkillColorCondition gives
        // the boss color to elite owners as well.
        if ( Owner.GradeType == eCharacterGrade.E_CHARACTER_GRADE_BOSS )
            AreaRender.material = m_bossSkillsphereMaterail;
        else
            AreaRender.material = m_sphereMaterail;
    }

    /// <summary>
    /// Forwards the lifetime to the DeadTime component, and does nothing if there is none.
    /// </summary>
    public void SetDeadTime( float fDeatTime )
    { 
        DeadTime refDeadTime = null;

        refDeadTime = GetComponent<DeadTime>();
        if( null == refDeadTime )
        {
            return;
        }

        refDeadTime.SetDeadTime( fDeatTime );
    }

    /// <summary>
    /// Without a DeadTime component this returns before closing the sub camera or despawning
    /// anything.
    /// </summary>
    public void SelfDestroy()
    {
        DeadTime refDeadTime = null;

        refDeadTime = GetComponent<DeadTime>();
        if( null == refDeadTime )
        {
            return;
        }

        CameraController.Instance.CloseSubCamera();
        refDeadTime.DespawnEffect();
    }

    void OnEnable()
    {
        bRendMove = false;

        // In hero or master auto mode, the owner highlight and the sub camera are skipped and the
        // collision list is emptied.
        if (BaseManager<AutoSkillManager>.Instance.HeroAuto || BaseManager<AutoSkillManager>.Instance.MasterAuto )
        {
            m_listCollision.Clear();
            return;
        }

        // This early return leaves m_listCollision as it was; only the player-side path below
        // clears it.
        if( null == Owner || eHavanaTeamType.E_TEAM_MONSTER == m_OwnerTeamType )
        {
            return;
        }

        _ChangeOwnerChracterSelectedColor();
        CameraController.Instance.ShowSubCamera();

        m_listCollision.Clear();
    }

    void OnDisable()
    {
        bRendMove = false;

        // AutoSkillManager can be gone when OnDisable runs, so nothing further is touched in that
        // case.
        if (null == BaseManager<AutoSkillManager>.Instance)
        {
            return;
        }

        // The auto path runs Disable unconditionally and returns without resetting OriginPos.
        if (BaseManager<AutoSkillManager>.Instance.HeroAuto || BaseManager<AutoSkillManager>.Instance.MasterAuto)
        {
            if (null != CameraController.Instance)
                CameraController.Instance.CloseSubCamera();

            Disable();

            return;
        }

        if ( null != CameraController.Instance )
            CameraController.Instance.CloseSubCamera();

        if (null == Owner || eHavanaTeamType.E_TEAM_MONSTER == m_OwnerTeamType)
        {
            return;
        }
        Disable();

        OriginPos = Vector3.zero;
    }

    /// <summary>
    /// Restores the default look of every highlighted character and hands m_listCollision to
    /// SkillManager. It then clears the in-area list, restores the owner, closes the sub camera and
    /// hides the circle outlines.
    /// </summary>
    public void Disable()
    {
        if (null == m_listCollisionInArea)
            return;

        if (0 != m_listCollisionInArea.Count)
        {
            for( int i = 0; i < m_listCollisionInArea.Count; ++i )
            {
                if (null == m_listCollisionInArea[i])
                    continue;

                _ChangeMonsterBaseColor(m_listCollisionInArea[i]);
            }
        }

        if (null != m_listCollision && null != BaseManager<SkillManager>.Instance)
        {
            // Publishes the characters still inside the trigger to SkillManager, before the
            // in-area list is cleared below.
            BaseManager<SkillManager>.Instance.listCollision = m_listCollision;
        }
        
        // 리스트 컬전 해제
        m_listCollisionInArea.Clear();

        // 주인공 및 렌더러 속 주인공 색상 변경.
        _ChangeOwnerChracterBaseColor();

        if (null != CameraController.Instance)
            CameraController.Instance.CloseSubCamera();

        if (null != m_CirCleOutLineObject)
            m_CirCleOutLineObject.SetActive(false);
    }

    /// <summary>
    /// Rejects null, dead and deactivated targets. Non-circle range types accept every live target,
    /// because only direction, never distance, is tested here.
    /// </summary>
    protected bool _TargetCheck(BaseObject checkTarget )
    {
        bool bLogic = true;

        if( null == checkTarget )
        {
            return false;
        }

        if( eBaseObjectState.E_OBJECT_STATE_DIE == checkTarget.ObjectState )
        {
            return false;
        }

        if (eBaseObjectState.E_OBJECT_STATE_DEACTIVE == checkTarget.ObjectState)
        {
            return false;
        }

        switch (RangeType)
        {
            case eSkillTemplateRangeType.E_RANGE_TYPE_SELF_CIRCLE:
            case eSkillTemplateRangeType.E_RANGE_TYPE_TARGET_CIRCLE:
                {
                    Vector3 mOwnerPos = ORIGINPOS;

                    // Dot
                    Vector3 direction = ( mOwnerPos - checkTarget.SelfTransform.position );
                    direction.Normalize();
                    float fLookRot = Vector3.Dot(direction, SelfTransform.forward * -1.0f);
                    double fSkillAngle = 0.0;
                    if (fLookRot < 1.0f) // Acos갑이  1을 넘으면 NAN갑 리턴. 
                    {
                        double acos = Math.Acos((double)fLookRot);
                        if (0.0 != acos )
                            fSkillAngle = Mathf.Rad2Deg * acos;
                    }

                    // Passes when the target lies within half the sector. With a 90° sector, a
                    // target 30° off forward passes (30 ≤ 45) and one 60° off fails.
                    if (Math.Abs(fSkillAngle) <= (RangeData_2 * 0.5f))
                    {
                        bLogic = true;
                    }
                    else
                    {
                        bLogic = false;
                    }
                }
                break;
        }

        return bLogic;
    }

    /// <summary>
    /// The order matters here. The owner and its parent are checked first, and the DOT-state check
    /// runs before the team check below.
    /// </summary>
    void Update()
    {
        stGetCustomData getCustomData = new stGetCustomData(); // 커스텀 데이터
        // This value is handed unchanged to the DOT-state query below.
        getCustomData.Temp_Int1 = 4;

        if (null == m_Owner || null == m_Owner.Parent)
        {
            SelfDestroy();
            return;
        }

        if (m_Owner.Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_DOT_STATE, getCustomData))
        {
            // Sends the skill-cancel board event to the owner's parent before the indicator
            // despawns.
            BaseObject.ThrowObject(m_Owner.Parent, eThrowEventType.E_THROW_EVENT_TYPE_MAKE_SKILLCANCEL_BOARD, new stGetCustomData());
            SelfDestroy();
            return;
        }

        // Monster-owned indicators return here, so they never reach target coloring or the AI
        // check below.
        if (null == Owner || eHavanaTeamType.E_TEAM_MONSTER == m_OwnerTeamType)
        {
            return;
        }

        // Target coloring runs when neither auto flag is set, or when bRendMove forces it on
        // during auto mode.
        if (!(BaseManager<AutoSkillManager>.Instance.HeroAuto || BaseManager<AutoSkillManager>.Instance.MasterAuto) || bRendMove)
        {
            for (int nIndex = 0; nIndex < m_listCollision.Count; ++nIndex)
            {
                if (_TargetCheck(m_listCollision[nIndex]))
                {
                    _ChangeMonsterSelectedColor(m_listCollision[nIndex]);
                    m_listCollisionInArea.Add(m_listCollision[nIndex]);
                }
                else
                {
                    _ChangeMonsterBaseColor(m_listCollision[nIndex]);
                }
            }
        }

        _CheckAiStatus();
    }

    /// <summary>
    /// Despawns the indicator when the owner, its parent or its AI is missing. It also despawns it
    /// when the AI is in skill or social state and has either no selected skill or the one matching
    /// SkillIndex; move and other states keep it.
    /// </summary>
    void _CheckAiStatus()
    {
        // 오브젝트 체크
        if( null == m_Owner )
        {
            SelfDestroy();
            return;
        }

        if( null == m_Owner.Parent )
        {
            SelfDestroy();
            return;
        }

        // AI 체크
        BaseAI Ai = (BaseAI)m_Owner.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI, null, null, null);
        if( null == Ai )
        {
            SelfDestroy();
            return;
        }

        if( eAIStatus.E_AI_STATUS_MOVE != Ai.CurrentStatus )
        {
            if( eAIStatus.E_AI_STATUS_SKILL  == Ai.CurrentStatus ||
                eAIStatus.E_AI_STATUS_SOCIAL == Ai.CurrentStatus )
            {
                SkillInstance Instacne = m_Owner.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL, null, null, null) as SkillInstance;
                if( null == Instacne )
                {
                    SelfDestroy();
                    return;
                }

                if( Instacne.SkillDataIndex == SkillIndex )
                {
                    SelfDestroy();
                    return;
                }
            }
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        BaseObject baseObject = collider.gameObject.GetComponent<BaseObject>();
        if (null != baseObject)
        {
            // Only HA objects with a team value are considered. Teams are judged in absolute
            // terms: ally means the player team, enemy means monster or enemy player.
            if (eObjectType.E_OBJECT_TYPE_HA_OBJECT == baseObject.GetObjectType())
            {
                //  Logic : Stage 상 Monster 배치 Type과 스킬 타캣 Dest일치 여부
                eHavanaTeamType? eTeam = baseObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM, null, null, null) as eHavanaTeamType?;
                if (true == eTeam.HasValue)
                {
                    switch (m_destType)
                    {
                        case eSkillTemplateDestType.E_DEST_TYPE_ALLY:
                        case eSkillTemplateDestType.E_DEST_TYPE_IGNORE_DISTANCE_ALLY:
                            if (true == _IsTeam_Ally(eTeam.Value))
                            {
                                _AddSelectedCollisionBaseObject(baseObject);
                            }
                            break;

                        case eSkillTemplateDestType.E_DEST_TYPE_ENEMY:
                            if (_IsTeam_Enemy(eTeam.Value))
                            {
                                _AddSelectedCollisionBaseObject(baseObject);
                            }
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Mirrors OnTriggerEnter with the same team filters, and restores the leaving character's look
    /// through _RemoveSelectedCollisionBaseObject.
    /// </summary>
    void OnTriggerExit(Collider collider)
    {
        BaseObject baseObject = collider.gameObject.GetComponent<BaseObject>();
        if (null != baseObject)
        {
            if (eObjectType.E_OBJECT_TYPE_HA_OBJECT == baseObject.GetObjectType())
            {
                //  Logic : Stage 상 Monster 배치 Type과 스킬 타캣 Dest일치 여부
                eHavanaTeamType? eTeam = baseObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM, null, null, null) as eHavanaTeamType?;
                if (true == eTeam.HasValue)
                {
                    switch (m_destType)
                    {
                        case eSkillTemplateDestType.E_DEST_TYPE_ALLY:
                        case eSkillTemplateDestType.E_DEST_TYPE_IGNORE_DISTANCE_ALLY:
                            if (_IsTeam_Ally(eTeam.Value))
                            {
                                _RemoveSelectedCollisionBaseObject(baseObject);
                            }
                            break;
                        case eSkillTemplateDestType.E_DEST_TYPE_ENEMY:
                            if (_IsTeam_Enemy(eTeam.Value))
                            {
                                _RemoveSelectedCollisionBaseObject(baseObject);
                            }
                            break;
                    }
                }
            }
        }
    }

    bool _IsTeam_Ally(eHavanaTeamType eTeam)
    {
        return (eHavanaTeamType.E_TEAM_PLAYER == eTeam);
    }

    bool _IsTeam_Enemy(eHavanaTeamType eTeam)
    {
        return (eHavanaTeamType.E_TEAM_MONSTER == eTeam || eHavanaTeamType.E_TEAM_ENEMY_PLAYER == eTeam);
    }

    /// <summary>
    /// Stores the GameCharacter taken from the object's custom data rather than the collider's
    /// object, and skips characters already in the list.
    /// </summary>
    void _AddSelectedCollisionBaseObject(BaseObject baseObject)
    {
        if (null == baseObject)
            return;

        GameCharacter gameCharacter = baseObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT, null, null, null) as GameCharacter;
        if (null == gameCharacter)
            return;

        if (!m_listCollision.Contains(gameCharacter))
        {
            m_listCollision.Add(gameCharacter);
        }
    }

    /// <summary>
    /// Needs a main character. It resets the leaving character to the default material, and to the
    /// "Character" layer unless it is the main character. If the material controller is missing, it
    /// returns before Remove, and the character stays in m_listCollision.
    /// </summary>
    void _RemoveSelectedCollisionBaseObject(BaseObject baseObject)
    {
        if (null == baseObject)
            return;

        if (null == BaseManager<CharacterManager>.Instance.MainCharacter)
            return;

        GameCharacter gameChracter = baseObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT, null, null, null) as GameCharacter;
        GameCharacter gameMainCharacter = BaseManager<CharacterManager>.Instance.MainCharacter.OBJECT_DATA;

        if (null == gameChracter)
            return;

        if (null == gameMainCharacter)
            return;

        if( null != gameChracter && null != gameMainCharacter)
        {
            if( null == Material_Controller_In_SkillArea.Instance )
            {
                return;
            }

            stAreaInMaterialDataInfo areaInMaterialDefualtDataInfo = Material_Controller_In_SkillArea.Instance.DefualtDataInfo;
            BaseManager<CharacterManager>.Instance.ChangeCastMaterialColor( gameChracter, areaInMaterialDefualtDataInfo);

            if (gameChracter != gameMainCharacter)
                BaseManager<CharacterManager>.Instance.ChangeLayerInAreaRenderer(gameChracter.SelfObject, "Character");
        }

        m_listCollision.Remove(gameChracter);
    }

    void _AreaSkillMoveColor()
    {
        _SetAreaSkillColor(m_MoveColor);
    }

    /// <summary>
    /// Reading Renderer.material gives each renderer its own material instance, so the tint does
    /// not change the shared asset. The three child renderer fields must be assigned, because they
    /// are dereferenced without a null check.
    /// </summary>
    void _SetAreaSkillColor(Color destTypeColor)
    {
        int nPropertyID = HavanaGlobal.GetShaderPropertyID(m_MaterialProperty);
        if (AreaRender.material.HasProperty(nPropertyID))
        {
            AreaRender.material.SetColor(nPropertyID, destTypeColor);
        }

        if (null != m_RectangleTopRenderer.material && m_RectangleTopRenderer.material.HasProperty(nPropertyID))
        {
            m_RectangleTopRenderer.material.SetColor(nPropertyID, destTypeColor);
        }

        if (null != m_SphereRightOutLineRenderer.material && m_SphereRightOutLineRenderer.material.HasProperty(nPropertyID))
        {
            m_SphereRightOutLineRenderer.material.SetColor(nPropertyID, destTypeColor);
        }

        if (null != m_SphereLeftOutLineRenderer.material && m_SphereLeftOutLineRenderer.material.HasProperty(nPropertyID))
        {
            m_SphereLeftOutLineRenderer.material.SetColor(nPropertyID, destTypeColor);
        }
    }

    /// <summary>
    /// The lists hold GameCharacters, so this asks the entry's Parent for its character object. It
    /// then applies the monster in-area material and the "CharacterInAreaRender" layer.
    /// </summary>
    void _ChangeMonsterSelectedColor(BaseObject baseObject)
    {
        if (null == baseObject)
            return;

        if (null == baseObject.Parent)
            return;

        GameCharacter gameCharacter = baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT, null, null, null) as GameCharacter;
        if (null == gameCharacter)
            return;

        if (null == Material_Controller_In_SkillArea.Instance)
        {
            return;
        }

        stAreaInMaterialDataInfo areaInMaterialEnemyDataInfo = Material_Controller_In_SkillArea.Instance.MonsterDataInfo;

        BaseManager<CharacterManager>.Instance.ChangeCastMaterialColor(gameCharacter, areaInMaterialEnemyDataInfo);

        BaseManager<CharacterManager>.Instance.ChangeLayerInAreaRenderer(gameCharacter.SelfObject, "CharacterInAreaRender");
    }

    /// <summary>
    /// Counterpart of _ChangeMonsterSelectedColor: default material and the "Character" layer.
    /// </summary>
    void _ChangeMonsterBaseColor(BaseObject baseObject)
    {
        if (null == baseObject)
            return;

        if (null == baseObject.Parent)
            return;

        GameCharacter gameCharacter = baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT, null, null, null) as GameCharacter;
        if (null == gameCharacter)
            return;

        if (null == Material_Controller_In_SkillArea.Instance)
        {
            return;
        }

        stAreaInMaterialDataInfo areaInMaterialEnemyDataInfo = Material_Controller_In_SkillArea.Instance.DefualtDataInfo;

        BaseManager<CharacterManager>.Instance.ChangeCastMaterialColor(gameCharacter, areaInMaterialEnemyDataInfo);

        BaseManager<CharacterManager>.Instance.ChangeLayerInAreaRenderer(gameCharacter.SelfObject, "Character" );
    }

    /// <summary>
    /// Marks the owner with the ally in-area material and the "CharacterInAreaRender" layer.
    /// _ChangeOwnerChracterBaseColor undoes this.
    /// </summary>
    void _ChangeOwnerChracterSelectedColor()
    {
        if (null == Owner)
            return;

        if (null == Material_Controller_In_SkillArea.Instance)
        {
            return;
        }

        stAreaInMaterialDataInfo areaInMaterialPlayerDataInfo = Material_Controller_In_SkillArea.Instance.AllyDataInfo;

        BaseManager<CharacterManager>.Instance.ChangeCastMaterialColor(Owner, areaInMaterialPlayerDataInfo);

        BaseManager<CharacterManager>.Instance.ChangeLayerInAreaRenderer(Owner.SelfObject, "CharacterInAreaRender");
    }

    void _ChangeOwnerChracterBaseColor()
    {
        if (null == Owner)
            return;

        if (null == Material_Controller_In_SkillArea.Instance)
        {
            return;
        }

        stAreaInMaterialDataInfo areaInMaterialPlayerDataInfo = Material_Controller_In_SkillArea.Instance.DefualtDataInfo;
        BaseManager<CharacterManager>.Instance.ChangeCastMaterialColor(Owner, areaInMaterialPlayerDataInfo);
        BaseManager<CharacterManager>.Instance.ChangeLayerInAreaRenderer(Owner.SelfObject, "Character");
    }
}

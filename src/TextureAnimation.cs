/*
 * Plays a sprite-sheet animation on the attached UITexture by moving its uvRect over a grid of
 * ColumnCount by RowCount cells. ApplySetting, called from Awake, precomputes the frame duration
 * and cell size. SetStarted records the unscaled start time and shows frame 0. Update then derives
 * the frame from the elapsed time and redraws only when it changes. Frames run left to right, top
 * row first.
 */
using UnityEngine;

[RequireComponent( typeof( UITexture ) )]
public class TextureAnimation : MonoBehaviour
{
    
    private bool isUsableState = false;

    private UITexture m_SrcTexture = null;

    public int ColumnCount = 1;
    public int RowCount = 1;
    public int FramePerSeconds = 1;
    public int TotalFrameCount = 1;

    public bool IsLoof = false;
    public bool IsMoving = false;
    public bool StartOnStart = false;

    private float deltaTime = 1.0f;
    private float deltaX;
    private float deltaY;
    private float startTime = 0f;

    private int playingFrame = -1;

    [SerializeField]
    private UILabel m_DebugFrameLabel = null;

    void Awake()
    {
        if( null == m_SrcTexture )
            m_SrcTexture = GetComponent<UITexture>();

        ApplySetting();
    }

    // Use this for initialization
    void Start()
    {
        if ( StartOnStart )
        {
            SetStarted();
        }
    }

    public void ApplySetting()
    {
        if ( null != m_SrcTexture )
            isUsableState = true;
        else
            isUsableState = false;

        // SetFrame and Update use these cached values, so changing the public counts after Awake
        // needs another ApplySetting call.
        deltaTime = 1.0f / ( float )FramePerSeconds;
        deltaX = 1.0f / ( float )ColumnCount;
        deltaY = 1.0f / ( float )RowCount;
    }

    private void SetStarted()
    {
        IsMoving = true;
        startTime = Time.unscaledTime;

        playingFrame = SetFrame( 0 );
    }

    private int SetFrame( int frame )
    {
        int actualFrame = frame;
        // Frames at or past TotalFrameCount, or falling below the last grid row, fall back to
        // frame 0.
        if ( frame >= TotalFrameCount )
            actualFrame = 0;

        int columnIndex = actualFrame % ColumnCount;
        int rowIndex = actualFrame / ColumnCount;

        if ( rowIndex >= RowCount )
        {
            actualFrame = 0;
            columnIndex = 0;
            rowIndex = 0;
        }

        // 계산 완료!
        float x = ( columnIndex ) * ( deltaX );
        // UV y grows upward, so row 0 is the top strip. With RowCount 4, deltaY is 0.25 and row 1
        // starts at y 0.5.
        float y = ( 1.0f - deltaY ) - ( rowIndex * deltaY );

        if ( null != m_SrcTexture )
        {
            Rect r = new Rect();
            r.x = x;
            r.y = y;
            r.width = ( deltaX );
            r.height = ( deltaY );

            m_SrcTexture.uvRect = r;
        }

        return actualFrame;
    }

    void Update()
    {
        if ( false == IsMoving )
            return;

        // With FramePerSeconds 10, deltaTime is 0.1, so 2.35 s after start with 12 frames gives
        // frame 23 % 12 = 11. Unscaled time keeps the animation running when timeScale is zero.
        int newFrame = ( int )( ( Time.unscaledTime - startTime ) / deltaTime ) % ( TotalFrameCount );

        if ( newFrame == playingFrame )
            return;

        playingFrame = SetFrame( newFrame );


        if ( null != m_DebugFrameLabel )
        {
            m_DebugFrameLabel.text = playingFrame.ToString();
        }
    }
}

/*
 * Relays UI event messages (OnPress, OnDrag, OnDrop, OnDragOver and the rest) received by this
 * GameObject to optional delegate fields that other components assign. Callers can then react to
 * presses, drag deltas, pointer positions, drops and hover enter/exit without subclassing. Each
 * handler checks its delegate for null first, so an unassigned callback is simply ignored. OnPress
 * records the pressed state, and Update polls raw mouse and touch input so that a release the
 * event system never reported still reaches OnPressFunc once.
 */
using UnityEngine;





public class DragController : MonoBehaviour
{
    public delegate void PressFunc( bool upDown );
    public PressFunc OnPressFunc = null;

    public delegate void PushFunc();
    public PushFunc StartFunc = null;

    public delegate void DragFunc( Vector2 delta );
    public DragFunc DeltaFunc = null;
    
    /// <summary>
    /// TouchPositionFunc reuses the DragFunc signature but receives the pointer's screen position
    /// rather than a delta.
    /// </summary>
    public DragFunc TouchPositionFunc = null;

    public delegate void DragEndFunc();
    public DragEndFunc EndFunc = null;

    public delegate void DropFunc( GameObject drag );               // 드래그 아이템이 드랍될 때 호출.
    public DropFunc DropOnFunc = null;

    public delegate void DragOver( GameObject underDrag );          // 드래그 아이템이 착지될 때.
    public DragOver DragOverFunc = null;

    public delegate void DragOut( GameObject underDrag );           // 드래그 아이템이 이륙될 때.
    public DragOut DragOutFunc = null;




    private bool isPressing = false;

    void OnPress( bool upDown )
    {
        isPressing = upDown;
        if( OnPressFunc != null )
        { OnPressFunc( upDown ); }
    }

    void OnDragStart()
    {
        if( StartFunc != null )
        { StartFunc(); }
    }

    /// <summary>
    /// Takes the pointer position from the first touch when any touch exists and from the mouse
    /// otherwise, then reports the delta before the position.
    /// </summary>
    void OnDrag( Vector2 delta )
    {
        Vector2 v2Delta = delta;
        Vector2 v2Touch;

        if( Input.touchCount > 0 )
        { v2Touch = Input.GetTouch(0).position; }
        else
        { v2Touch = Input.mousePosition; }



        if( DeltaFunc != null )
        { DeltaFunc( v2Delta ); }

        if( TouchPositionFunc != null )
        { TouchPositionFunc( v2Touch ); }        
    }

    void OnDragEnd()
    {
        if( EndFunc != null )
        { EndFunc(); }
    }

    void OnDrop( GameObject dragged )
    {
        if( DropOnFunc != null )
        { DropOnFunc( dragged ); }
    }

    void OnDragOver( GameObject underObject )
    {
        // Hovering over its own GameObject is filtered out, so only other objects reach
        // DragOverFunc; OnDragOut applies the same filter.
        if( underObject != this.gameObject && DragOverFunc != null )
        { DragOverFunc( underObject ); }
    }

    void OnDragOut( GameObject underObject )
    {
        if (underObject != this.gameObject && DragOutFunc != null)
        { DragOutFunc(underObject); }
    }

    bool isTouching()
    {
        return Input.GetMouseButton(0) || Input.touchCount > 0;
    }

    /// <summary>
    /// While isPressing is true and neither mouse button 0 nor any touch is down, this calls
    /// OnPress(false), which clears isPressing, so it fires once per missed release.
    /// </summary>
    public void Update()
    {
        if( isPressing == true && isTouching() == false )
        {
            OnPress( false );
        }
    }
}

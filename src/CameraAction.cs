/*
 * Base class for camera behaviours. StartAction registers the action with a camera controller,
 * copies the controller's transforms, resets END and the look offset, and then runs the subclass's
 * Action once. UpdateAction is the update hook each subclass implements. FinishAction marks the
 * action ended and asks the controller to destroy it.
 */
using UnityEngine;
using System;

public abstract class CameraAction : MonoBehaviour, IDisposable
{
    protected CameraController  m_controller;

    protected Transform         m_cameraTransform;
    protected Transform         m_offsetTransform;
    protected Transform         m_shakeTransform;
    protected Transform         m_targetTransform;
    protected SimpleJSON.JSONNode m_initParam;

    protected Vector3           m_LookOffset = Vector3.zero;

    public bool                 END { get; set; }
    public Vector3              LookOffset {get{ return m_LookOffset;}} 
    public SimpleJSON.JSONNode InitParam
    {
        set { m_initParam = value; }
    }

    public void StartAction(CameraController controller)
    {
        // Registration happens before the fields are filled in, and Action runs last, when every
        // transform is set.
        controller.AddUpdateCameraAction(this);

        END = false;
        this.enabled = true;
        m_controller = controller;
        m_cameraTransform = controller.CameraTransform;
        m_offsetTransform = controller.OffsetTransform;
        m_shakeTransform = controller.ShakeTransform;
        m_targetTransform = controller.TargetTransform;
        m_LookOffset = Vector3.zero;

        Action();
    }

    /// <summary>
    /// Starts without a controller and sets only the shake transform, so FinishAction only sets END
    /// and nothing is destroyed.
    /// </summary>
    public void StartActionStoryEventHandler(Transform sahkeTransform)
    {
        END = false;
        this.enabled = true;
        m_shakeTransform = sahkeTransform;
        m_LookOffset = Vector3.zero;

        Action();
    }

    protected abstract void Action();
    
    public void Dispose()
    {
    }

    protected void FinishAction()
    {
        END = true;
        if (m_controller != null)
            m_controller.DestroyAction(this);
    }

    public abstract void UpdateAction();
}

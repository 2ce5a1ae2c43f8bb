/*
 * Runs a character's intro on an animator state. Entering points the animation camera at the first
 * camera child found and zooms the game GUI camera to 0.4. From 99% of the state on, each frame
 * ends the camera and replaces the AI queue with idle. Exit restores the GUI size to 1.
 */
using UnityEngine;

public class IntroAnimationEvent : StateMachineBehaviour
{
    HaObject m_Haobject;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Transform Target = null;
        m_Haobject = animator.GetComponent<HaObject>();
        // Lookup order is camera 1, then 2, then 3. Target stays null when none is found.
        Target = BaseObject.GetChildByName(this.m_Haobject.SelfTransform, HavanaGlobal.ANIMATION_CAMERA_1);
        if (Target == null)
            Target = BaseObject.GetChildByName(this.m_Haobject.SelfTransform, HavanaGlobal.ANIMATION_CAMERA_2);
        if (Target == null)
            Target = BaseObject.GetChildByName(this.m_Haobject.SelfTransform, HavanaGlobal.ANIMATION_CAMERA_3);

        CameraController.Instance.StartAnimationCamera(Target, null, 0f, false, true);

        if (BaseManager<UIManager>.Instance.GAME_GUI != null)
        {
            BaseManager<UIManager>.Instance.GAME_GUI.OrthographicCameraSizeSet(0.4f, true);
        }
    }


    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (stateInfo.normalizedTime >= 0.99)
        {
            CameraController.Instance.EndAnimationCamera();
            this.m_Haobject.AI.ClearNextAI(eAIStatus.E_AI_STATUS_NONE);
            this.m_Haobject.AI.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, new stGetCustomData());
        }
    }
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (BaseManager<UIManager>.Instance.GAME_GUI != null)
        {
            BaseManager<UIManager>.Instance.GAME_GUI.OrthographicCameraSizeSet(1f, false);
        }
    }
}

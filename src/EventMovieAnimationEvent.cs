/*
 * Runs an event movie on a character while an animator state plays. Entering caches the HaObject
 * and event type, flags the event movie, hides the targeting decal, zooms the game GUI
 * orthographic camera to 0.4 and starts the animation camera. Near the end and again on exit, an
 * intro queues the idle AI and ends the camera. Exit also restores the GUI size (except for an
 * outro), clears the flag and shows the decal again.
 */
using UnityEngine;

public class EventMovieAnimationEvent : StateMachineBehaviour
{
    HaObject m_Haobject;
    eEventMovieType m_EventType = eEventMovieType.E_EVENT_INTRO;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        m_Haobject = animator.GetComponent<HaObject>();
        m_Haobject.EventMovie = true;
        if (m_Haobject != null)
        {
            m_Haobject.CloseTargetingDecal();
        }
        // The float parameter is cast to the enum, which drops any fraction.
        m_EventType = (eEventMovieType)animator.GetFloat("EventNumber");

        if (BaseManager<UIManager>.Instance.GAME_GUI != null)
        {
            BaseManager<UIManager>.Instance.GAME_GUI.OrthographicCameraSizeSet(0.4f, true);
        }


        Transform Target = null;
        // The target is the first child found among the three animation camera names, in that
        // order. It stays null when none exists.
        Target = BaseObject.GetChildByName(this.m_Haobject.SelfTransform, HavanaGlobal.ANIMATION_CAMERA_1);
        if (Target == null)
            Target = BaseObject.GetChildByName(this.m_Haobject.SelfTransform, HavanaGlobal.ANIMATION_CAMERA_2);
        if (Target == null)
            Target = BaseObject.GetChildByName(this.m_Haobject.SelfTransform, HavanaGlobal.ANIMATION_CAMERA_3);

        CameraController.Instance.StartAnimationCamera(Target, null, 0f, false, true);
    }


    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // This holds on every frame from 0.99 on, so for an intro the AI is cleared, re-queued and
        // the camera ended on each frame until the state exits.
        if (stateInfo.normalizedTime >= 0.99)
        {
            switch (this.m_EventType)
            {
                case eEventMovieType.E_EVENT_INTRO:
                {
                    this.m_Haobject.AI.ClearNextAI ( eAIStatus.E_AI_STATUS_NONE );
                    this.m_Haobject.AI.AddNextAI ( eAIStatus.E_AI_STATUS_IDLE , new stGetCustomData ( ) );
                    CameraController.Instance.EndAnimationCamera();
                }
                break;
            }
            m_Haobject.EventMovie = false;
        }
    }
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        m_Haobject.EventMovie = false;
        // An outro keeps the zoomed 0.4 GUI size.
        if (m_EventType != eEventMovieType.E_EVENT_OUTRO )
        {
            if (BaseManager<UIManager>.Instance.GAME_GUI != null)
            {
                BaseManager<UIManager>.Instance.GAME_GUI.OrthographicCameraSizeSet(1f, false);
            }
        }

        switch (this.m_EventType)
        {
            case eEventMovieType.E_EVENT_INTRO:
                {
                    this.m_Haobject.AI.ClearNextAI(eAIStatus.E_AI_STATUS_NONE);
                    this.m_Haobject.AI.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, new stGetCustomData());
                    CameraController.Instance.EndAnimationCamera();
                }
                break;
        }

        if (m_Haobject != null)
        {
            m_Haobject.ShowTargetingDecal();
        }



    }
}

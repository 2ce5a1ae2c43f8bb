/*
 * Restarts a chat text object by turning its GameObject off and then back on in Init.
 */
using UnityEngine;

public class UI_SocialChat_TextObject_Eventhandler : CacheObject
{
    [SerializeField]
    private Animator m_Animator;
    [SerializeField]
    private float m_fLifeTime = 0f;

    public void Init()
    {
        SelfObject.SetActive(false);
        SelfObject.SetActive(true);
    }
}

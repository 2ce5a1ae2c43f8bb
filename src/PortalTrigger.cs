/*
 * A portal that warps the local player's current character to destinationTrigger once the
 * trigger's condition holds. OnTriggerEnter sets Collision when the main swap character touches
 * the portal. UpdateTrigger then warps that character, mirrors the warp to its network component,
 * resets its AI to idle and brings the sub characters along. InitTrigger only creates the effect,
 * without calling the base InitTrigger.
 */
using UnityEngine;

public class PortalTrigger : HavanaTrigger
{
    [SerializeField]
    public GameObject destinationTrigger;
    [SerializeField]
    public GameObject portalEffect;
    private GameObject m_portalEffect;

    public override void InitTrigger()
    {
        // The effect is created only once; it is parented with its local transform kept, so it
        // sits relative to the portal.
        if(portalEffect != null && m_portalEffect == null)
        {
            m_portalEffect = Instantiate(portalEffect);
            m_portalEffect.transform.SetParent(transform, false);
        }
    }

    public override eHavanaTriggerUpdateResult UpdateTrigger()
    {
         eHavanaTriggerUpdateResult result = base.UpdateTrigger();
        if (result != eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK)
        {
            return result;
        }

        if(EventComplete == false && Condition())
        {
            GameCharacter mainCharacter = null;
            // No swap set for the self login ID leaves the event incomplete, so the warp is tried
            // again on the next update.
            BaseSwapCharacter swapCharacter = BaseManager<SwapCharacterManager>.Instance.GetMainSwap(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
            if(swapCharacter != null)
            {
                mainCharacter = swapCharacter.GetCurrentSwapCharacter();
                BaseMove moveComponent = mainCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE) as BaseMove;
                if (moveComponent != null)
                {
                    moveComponent.Warp(destinationTrigger.transform.position);

                    // 변경 위치 동기화 추가
                    HaObjectNeworkCharacter objectNeworkComponet = mainCharacter.SelfObject.GetComponent<HaObjectNeworkCharacter>();
                    if(objectNeworkComponet != null)
                    {
                        objectNeworkComponet.AddWarp(destinationTrigger.transform.position);
                    }

                    BaseAI aiComponent = mainCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as BaseAI;
                    if (aiComponent != null)
                    {
                        aiComponent.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, new stGetCustomData());
                    }

                    swapCharacter.WarpActiveSubCharacter(true);
                }

                // The event completes whenever a swap set was found, even if the character had no
                // move component and did not warp.
                EventComplete = true;
            }

            return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK;
        }

        // This method never returns END; every path past the base check returns OK.
        return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK;
    }

    /// <summary>
    /// Sets Collision once, only for a HaObject that is the current character of its swap set and
    /// that is the main instance or has no instance data. Any other collider is ignored.
    /// </summary>
    protected override void OnTriggerEnter(Collider collider)
    {
        if(Collision == true)
        {
            return;
        }

        BaseObject baseObject = collider.gameObject.GetComponent<BaseObject>();
        if (baseObject != null && baseObject.GetObjectType() == eObjectType.E_OBJECT_TYPE_HA_OBJECT)
        {
            HaObject havanaObject = baseObject as HaObject;
            if (havanaObject == null)
            {
                return;
            }
            BaseSwapCharacter swapCharacter = havanaObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SWAP_SET, null) as BaseSwapCharacter;
            if (swapCharacter == null)
            {
                return;
            }

            if (swapCharacter.GetCurrentSwapCharacter() == havanaObject.OBJECT_DATA)
            {
                if (havanaObject.InstanceData != null && havanaObject.InstanceData.IsMain == true)
                {
                    Collision = true;
                }
                else if (havanaObject.InstanceData == null)
                {
                    Collision = true;
                }
            }
        }
    }
}

/*
 * Adds its GameObject to the manager's CLEAN_TARGET collection when the component awakens.
 */
using UnityEngine;

public class CleanTargetSetter : MonoBehaviour
{
    public void Awake()
    {
        BaseManager<ManagerManager>.Instance.CLEAN_TARGET.Add(gameObject);
    }
}

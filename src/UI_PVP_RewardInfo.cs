/*
 * Destroys this reward info object when its exit handler runs.
 */
using UnityEngine;

public class UI_PVP_RewardInfo : MonoBehaviour
{
    public void OnClickExit()
    {
        NGUITools.Destroy(gameObject);
    }
}

/*
 * Runs CheckExp, whose body is empty, each time the component is enabled.
 */
using UnityEngine;

public class MenuArrow_EventHandler : MonoBehaviour {

    void CheckExp()
    {
    }

    void OnEnable()
    {
        CheckExp();
    }
}

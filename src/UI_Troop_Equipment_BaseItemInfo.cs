/*
 * Empty MonoBehaviour with no fields and empty Start and Update.
 */
using UnityEngine;

public class UI_Troop_Equipment_BaseItemInfo : MonoBehaviour
{
    #region Members
    #endregion

    #region MonoBehaviour Methods
    void Start()
    {

    }

    void Update()
    {

    }
    #endregion
}

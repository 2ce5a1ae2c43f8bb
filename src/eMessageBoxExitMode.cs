/*
 * Two ways a message box can leave when it is clicked: it is either hidden or destroyed.
 */
using UnityEngine;



public enum eMessageBoxExitMode
{
    OnClickHide,
    OnClickDestroy
}

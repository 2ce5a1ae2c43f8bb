/*
 * Five title conditions numbered 0 to 4, MODE_SELECT first and FINISH last.
 */
using UnityEngine;

public enum eMainTitleCondition
{
    MODE_SELECT,
    SERVER_CONNECTING,
    ACCOUNT_SETTING,
    LOGIN_COMPLETE,
    FINISH
}

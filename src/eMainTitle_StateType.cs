/*
 * Three title states: E_TYPE_AGREE is 0, SUBMIT_LOGIN 1 and TRY_LOGIN 2.
 */
using UnityEngine;

public enum eMainTitle_StateType
{
    E_TYPE_AGREE = 0,
    E_TYPE_SUBMIT_LOGIN,
    E_TYPE_TRY_LOGIN
}

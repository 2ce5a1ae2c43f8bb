/*
 * PVP outcomes follow PVP_RESULT_TYPE_NONE at 0; COUNT is 6, the number of members before it.
 */
using UnityEngine;

public enum ePVP_ResultType
{
    PVP_RESULT_TYPE_NONE,

    PVP_RESULT_TYPE_ATTACK_SUCCESS,
    PVP_RESULT_TYPE_ATTACK_FAIL,

    PVP_RESULT_TYPE_DEEFENCE_SUCCESS,
    PVP_RESULT_TYPE_DEFENCE_FAIL,

    PVP_RESULT_TYPE_REVENGE_SUCCESS,

    COUNT
}

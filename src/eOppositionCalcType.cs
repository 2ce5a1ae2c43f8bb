/*
 * Two ways to calculate an opposition: by score percent or by score rank.
 */
using UnityEngine;

public enum eOppositionCalcType
{
    E_OPPOSITION_CALC_SCORE_PERCENT,
    E_OPPOSITION_CALC_SCORE_RANK,
}

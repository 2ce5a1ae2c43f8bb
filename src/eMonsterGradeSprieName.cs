/*
 * Monster grade values 0, 1 and 4; the values 2 and 3 have no name.
 */
using UnityEngine;

public enum eMonsterGradeSprieName
{
    E_MONSTER_GRADE_NORMAL = 0,
    E_MONSTER_GRADE_BOSS = 1,
    E_MONSTER_GRADE_ELITE =4,
}

/*
 * One property key, GRADE_IMAGE, for monster grade info records.
 */
using UnityEngine;

public enum eMonsterGradeInfoPropertyType
{
    GRADE_IMAGE
}

/*
 * Serializable holder for one integer skill-point count, exposed as USE_SKILL_POINT.
 */
using UnityEngine;

[System.Serializable]
public class SkillTreePointData
{
    public int USE_SKILL_POINT
    {
        get { return m_nUseSkillPoint; }
        set { m_nUseSkillPoint = value; }
    }

    [SerializeField]
    private int m_nUseSkillPoint;
}

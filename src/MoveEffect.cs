/*
 * Flies this object toward a point derived from a skill's origin position, then spawns a pooled
 * effect there and despawns itself. Init sets the target and starts the motion, and Update does
 * nothing until Init is called.
 */
using UnityEngine;




public class MoveEffect : CacheObject
{

	/// <summary>
	/// Fixed offset added to the skill origin; the default y of 4 puts the target four units above
	/// it.
	/// </summary>
	[SerializeField] private float m_fx = 0f;
	[SerializeField] private float m_fz = 0f;
	[SerializeField] private float m_fy = 4f;
	[SerializeField] private float m_fMoveSpeed = 2f;

	[SerializeField] private GameObject m_MakeEffect;

	private bool m_bMoveStart = false;

	private Vector3 m_TargetPosition = Vector3.zero;

    private Vector3 addTargetPos = Vector3.zero;
    private Vector3 addRangeTypePos = Vector3.zero;

	private Transform addTargetTransform;

    public void Init(SkillInstance skillInstance)
    {
        addTargetPos = new Vector3(m_fx,m_fy,m_fz);
        addRangeTypePos = Vector3.zero;
        Skill_TemplateData skillData = skillInstance.GetSkillTemplate();

        if(skillData != null)
        {
            int rangeType = skillData.GetInteger(eSkillTemplateProperty.RANGE_TYPE);
            float rangeData2 = skillData.GetFloat(eSkillTemplateProperty.RANGE_DATA_2);

            // The y component is zeroed after normalizing, so the horizontal length drops below 1
            // when heights differ, and the extra offset shrinks with it.
            Vector3 targetDir = (skillInstance.OriginalPosition - SelfTransform.position).normalized;
            targetDir.y = 0f;

            // For range types 3, 4 and 5, the target is pushed along that direction by half of
            // RANGE_DATA_2; a value of 6 pushes it 3 units.
            if(rangeType == 3 || rangeType == 4 || rangeType == 5)
            {
                addRangeTypePos += targetDir*(rangeData2*0.5f);
            }
        }

        m_TargetPosition = skillInstance.OriginalPosition+addTargetPos+addRangeTypePos;
        SelfTransform.forward = (m_TargetPosition - SelfTransform.position).normalized;

        m_bMoveStart = true;
    }

    private void Update()
    {
        if(m_bMoveStart == true)
        {
            // Example: a speed of 2 on a 0.02 s frame moves 0.04 units; MoveTowards never
            // overshoots the target.
            float moveSpeed = m_fMoveSpeed * Time.deltaTime;
            SelfTransform.position = Vector3.MoveTowards(SelfTransform.position, m_TargetPosition, moveSpeed);

            // Within 0.3 units, the effect is spawned once and movement stops.
            if(Vector3.Distance(SelfTransform.position,m_TargetPosition) <= 0.3)
            {
                _MakeEffect();
                m_bMoveStart = false;
            }
        }
    }

	private void _MakeEffect()
	{
		if (m_MakeEffect != null)
		{
			// The effect is spawned at the origin and then moved to the target. Self-despawn only
			// happens when m_MakeEffect is assigned.
			GameObject createObj = BaseManager<EffectPoolManager>.Instance.GetEffect(m_MakeEffect, Vector3.zero, Quaternion.identity);

			if (createObj != null)
			{
                createObj.transform.position = m_TargetPosition;
			}

			DeadTime deadtime = SelfObject.GetComponent<DeadTime>();
			if (deadtime != null)
			{
				deadtime.DespawnEffect();
			}
		}
	}



	





	



}

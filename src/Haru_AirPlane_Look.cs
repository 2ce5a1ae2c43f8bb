using UnityEngine;

// Token: 0x02000296 RID: 662
public class Haru_AirPlane_Look : MonoBehaviour
{
	// Token: 0x170000B7 RID: 183
	// (get) Token: 0x06001AF3 RID: 6899 RVA: 0x000F2656 File Offset: 0x000F0856
	public Transform SelfTransform
	{
		get
		{
			// Caches the transform after the first access.
			if (this.m_transform == null)
			{
				this.m_transform = base.transform;
			}
			return this.m_transform;
		}
	}

	// Token: 0x06001AF4 RID: 6900 RVA: 0x000F2678 File Offset: 0x000F0878
	public void UpdateLookAt()
	{
		// A zero previous position is taken as "not yet set", so the first call has no heading; an
		// object actually at the origin also resets here.
		if (this.m_prevPosition == Vector3.zero)
		{
			this.m_prevPosition = this.SelfTransform.position;
		}
		Vector3 position = this.SelfTransform.position;
		// Without movement since the last call the direction is the zero vector, and forward gets
		// no real heading.
		Vector3 normalized = (position - this.m_prevPosition).normalized;
		this.SelfTransform.forward = normalized;
		// These two turns line the model's own axes up with the heading; the order matters because
		// each Rotate works in local space.
		this.SelfTransform.Rotate(Vector3.right, -90f);
		this.SelfTransform.Rotate(Vector3.back, 90f);
		this.m_prevPosition = position;
	}

	// Token: 0x04001E3F RID: 7743
	private Transform m_transform;

	// Token: 0x04001E40 RID: 7744
	private Vector3 m_prevPosition = Vector3.zero;
}

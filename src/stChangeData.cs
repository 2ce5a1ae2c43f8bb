using UnityEngine;

// Token: 0x0200029B RID: 667
public struct stChangeData
{
	// Token: 0x06001AFE RID: 6910 RVA: 0x000F2C00 File Offset: 0x000F0E00
	public void Init()
	{
		// Init must run before first use: a default struct holds null strings and zero numbers, so
		// the -1 sentinels here never match a real animator value and force the first change to be
		// sent.
		this.bActive = true;
		this.aiStatus = eAIStatus.E_AI_STATUS_NONE;
		this.socialType = eSocialType.E_SOCIAL_TYPE_NORMAL;
		this.prevPosition = Vector3.zero;
		this.prevRotate = Vector3.zero;
		this.prevSkill = string.Empty;
		this.prevTarget = string.Empty;
		this.nPrevSkillType = -1;
		this.nPrevHit = -1;
		this.fPrevSkillNumber = -1f;
		this.fPrevSocialNumber = -1f;
	}

	// Token: 0x04001E60 RID: 7776
	public bool bActive;

	// Token: 0x04001E61 RID: 7777
	public eAIStatus aiStatus;

	// Token: 0x04001E62 RID: 7778
	public eSocialType socialType;

	// Token: 0x04001E63 RID: 7779
	public Vector3 prevPosition;

	// Token: 0x04001E64 RID: 7780
	public Vector3 prevRotate;

	// Token: 0x04001E65 RID: 7781
	public string prevSkill;

	// Token: 0x04001E66 RID: 7782
	public string prevTarget;

	// Token: 0x04001E67 RID: 7783
	public int nPrevSkillType;

	// Token: 0x04001E68 RID: 7784
	public int nPrevHit;

	// Token: 0x04001E69 RID: 7785
	public float fPrevSkillNumber;

	// Token: 0x04001E6A RID: 7786
	public float fPrevSocialNumber;
}

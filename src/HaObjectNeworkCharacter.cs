/*
 * Queues this character's state changes as JSON entries in one list keyed by the owning HaObject's
 * UUID. Update samples the AI about 17 times a second. For each AI status it compares live values
 * with the last recorded snapshot in m_prevChangeData and appends an entry only when something
 * changed. AddWarp and AddNextSwapCharacter append entries straight into the same list.
 * GetSendData returns a copy of the pending entries without removing them, so they pile up until
 * ClearSendData is called.
 */
using SimpleJSON;
using UnityEngine;

// Token: 0x02000241 RID: 577
public class HaObjectNeworkCharacter : CacheObject
{
	// Token: 0x06001503 RID: 5379 RVA: 0x000B993C File Offset: 0x000B7B3C
	private void Awake()
	{
		// Every public method reads m_HaObject.UUID, so this GameObject must carry an HaObject
		// component; only Update checks it for null.
		this.m_HaObject = base.GetComponent<HaObject>();
		this.m_animator = base.GetComponent<Animator>();
		// With m_nCheckForSecond at 17, the interval is 1/17 ≈ 0.059 s, so Update records at most
		// about 17 samples per second.
		this.m_fUpdateTime = 1f / (float)this.m_nCheckForSecond;
	}

	// Token: 0x06001504 RID: 5380 RVA: 0x000B997C File Offset: 0x000B7B7C
	public void AddWarp(Vector3 position)
	{
		JSONArray jsonarray = null;
		// Creates the per-UUID list on first use. AddNextSwapCharacter and Update repeat this same
		// get-or-create step, so all entries go into one shared list.
		if (!JSONDataStruct.ContainsKey(this.m_dicChangeData, this.m_HaObject.UUID))
		{
			jsonarray = JSONDataStruct.MakeArray();
			this.m_dicChangeData.Add(this.m_HaObject.UUID, jsonarray);
		}
		else
		{
			jsonarray = JSONDataStruct.GetDataObject<JSONArray>(this.m_dicChangeData, this.m_HaObject.UUID);
		}
		JSONObject jsonobject = JSONDataStruct.MakeDictionary();
		// F1 rounds each axis to one decimal, so (1.234, 0, 5.67) is stored as "(1.2, 0.0, 5.7)".
		jsonobject.Add("WARP", position.ToString("F1"));
		jsonarray.Add(jsonobject);
	}

	// Token: 0x06001505 RID: 5381 RVA: 0x000B9A04 File Offset: 0x000B7C04
	public void AddNextSwapCharacter(int nSelectIndex)
	{
		JSONArray jsonarray = null;
		if (!JSONDataStruct.ContainsKey(this.m_dicChangeData, this.m_HaObject.UUID))
		{
			jsonarray = JSONDataStruct.MakeArray();
			this.m_dicChangeData.Add(this.m_HaObject.UUID, jsonarray);
		}
		else
		{
			jsonarray = JSONDataStruct.GetDataObject<JSONArray>(this.m_dicChangeData, this.m_HaObject.UUID);
		}
		JSONObject jsonobject = JSONDataStruct.MakeDictionary();
		// Swap and warp entries carry no STATUS key, unlike every entry Update produces.
		jsonobject.Add("SWAP", nSelectIndex);
		jsonarray.Add(jsonobject);
	}

	// Token: 0x06001506 RID: 5382 RVA: 0x000B9A8C File Offset: 0x000B7C8C
	private void Update()
	{
		if (this.m_HaObject == null)
		{
			return;
		}
		// The timer resets only once an AI is found, so frames without an AI keep adding time and
		// the next frame that has one samples at once.
		this.m_fElapsedTime += Time.smoothDeltaTime;
		if (this.m_fElapsedTime < this.m_fUpdateTime)
		{
			return;
		}
		BaseAI ai = this.m_HaObject.AI;
		if (ai == null)
		{
			return;
		}
		this.m_fElapsedTime = 0f;
		JSONArray jsonarray = null;
		if (!JSONDataStruct.ContainsKey(this.m_dicChangeData, this.m_HaObject.UUID))
		{
			jsonarray = JSONDataStruct.MakeArray();
			this.m_dicChangeData.Add(this.m_HaObject.UUID, jsonarray);
		}
		else
		{
			jsonarray = JSONDataStruct.GetDataObject<JSONArray>(this.m_dicChangeData, this.m_HaObject.UUID);
		}
		// The as casts give null when the custom data is missing or of another type.
		SkillInstance skillInstance = this.m_HaObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL, null, null, null) as SkillInstance;
		GameCharacter gameCharacter = this.m_HaObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET, null, null, null) as GameCharacter;
		JSONObject jsonobject = JSONDataStruct.MakeDictionary();
		// Any status not handled below adds nothing for this sample.
		switch (ai.CurrentStatus)
		{
		case eAIStatus.E_AI_STATUS_IDLE:
		{
			// Position must move more than 0.1 units, and the Euler angles more than 0.05 in
			// vector distance, before a change is recorded.
			if (Vector3.Distance(this.SelfTransform.position, this.m_prevChangeData.prevPosition) > 0.1f)
			{
				this.m_prevChangeData.prevPosition = this.SelfTransform.position;
				jsonobject.Add("POSITION", this.m_prevChangeData.prevPosition.ToString("F1"));
			}
			if (Vector3.Distance(this.SelfTransform.rotation.eulerAngles, this.m_prevChangeData.prevRotate) > 0.05f)
			{
				this.m_prevChangeData.prevRotate = this.SelfTransform.rotation.eulerAngles;
				jsonobject.Add("ROTATE", this.m_prevChangeData.prevRotate.ToString("F1"));
			}
			if (ai.CurrentStatus != this.m_prevChangeData.aiStatus)
			{
				this.m_prevChangeData.aiStatus = ai.CurrentStatus;
				jsonobject.Add("STATUS", (int)this.m_prevChangeData.aiStatus);
			}
			if (jsonobject.Count > 0)
			{
				// Once any field has changed, STATUS is always attached, so every appended entry
				// says which status it belongs to.
				if (!JSONDataStruct.ContainsKey(jsonobject, "STATUS"))
				{
					this.m_prevChangeData.aiStatus = ai.CurrentStatus;
					jsonobject.Add("STATUS", (int)this.m_prevChangeData.aiStatus);
				}
				jsonarray.Add(jsonobject);
			}
			break;
		}
		case eAIStatus.E_AI_STATUS_ATTACK:
		case eAIStatus.E_AI_STATUS_SKILL:
		{
			if (skillInstance == null)
			{
				return;
			}
			int skillAniType = skillInstance.GetSkillAniType();
			int aniSkillType = this.m_animator.GetInteger(HavanaGlobal.GetAnimatorStringToHash("SkillType"));
			float aniSkillNumber = this.m_animator.GetFloat(HavanaGlobal.GetAnimatorStringToHash("SkillNumber"));
			bool bAniMatched = false;
			// Waits until the animator reflects the selected skill. ATTACK needs SkillType to
			// equal the skill's animation type. SKILL needs SkillType 0 and the truncated
			// SkillNumber to equal it, so SkillNumber 3.7 matches type 3.
			if (ai.CurrentStatus == eAIStatus.E_AI_STATUS_ATTACK)
			{
				if (aniSkillType == skillAniType)
				{
					bAniMatched = true;
				}
			}
			else if (ai.CurrentStatus == eAIStatus.E_AI_STATUS_SKILL && aniSkillType == 0 && (int)aniSkillNumber == skillAniType)
			{
				bAniMatched = true;
			}
			if (!bAniMatched)
			{
				return;
			}
			if (ai.CurrentStatus != this.m_prevChangeData.aiStatus)
			{
				this.m_prevChangeData.aiStatus = ai.CurrentStatus;
				jsonobject.Add("STATUS", (int)this.m_prevChangeData.aiStatus);
			}
			// In combat the recorded position is the AI's attack position, not the transform's
			// current position.
			if (Vector3.Distance(ai.m_AttackPosition, this.m_prevChangeData.prevPosition) > 0.1f)
			{
				this.m_prevChangeData.prevPosition = ai.m_AttackPosition;
				jsonobject.Add("POSITION", this.m_prevChangeData.prevPosition.ToString("F1"));
			}
			if (Vector3.Distance(this.SelfTransform.rotation.eulerAngles, this.m_prevChangeData.prevRotate) > 0.05f)
			{
				this.m_prevChangeData.prevRotate = this.SelfTransform.rotation.eulerAngles;
				jsonobject.Add("ROTATE", this.m_prevChangeData.prevRotate.ToString("F1"));
			}
			// No target is recorded as an empty string, so losing a target sends SELECT_TARGET
			// with "".
			string targetUUID = string.Empty;
			if (gameCharacter != null)
			{
				targetUUID = gameCharacter.Parent.UUID;
			}
			if (this.m_prevChangeData.prevTarget != targetUUID)
			{
				this.m_prevChangeData.prevTarget = targetUUID;
				jsonobject.Add("SELECT_TARGET", targetUUID);
			}
			if (this.m_prevChangeData.prevSkill != skillInstance.SkillTag)
			{
				this.m_prevChangeData.prevSkill = skillInstance.SkillTag;
				jsonobject.Add("SELECT_SKILL", skillInstance.SkillTag);
			}
			// Any change causes the animation parameters to be sent, with SELECT_SKILL, ROTATE and
			// STATUS filled in when missing, so each combat entry stands on its own.
			if (jsonobject.Count > 0)
			{
				this.m_prevChangeData.nPrevSkillType = aniSkillType;
				this.m_prevChangeData.fPrevSkillNumber = aniSkillNumber;
				jsonobject.Add("ANI_SKILL_TYPE", aniSkillType);
				jsonobject.Add("ANI_SKILL_NUMBER", aniSkillNumber);
				if (!JSONDataStruct.ContainsKey(jsonobject, "SELECT_SKILL"))
				{
					this.m_prevChangeData.prevSkill = skillInstance.SkillTag;
					jsonobject.Add("SELECT_SKILL", skillInstance.SkillTag);
				}
				if (!JSONDataStruct.ContainsKey(jsonobject, "ROTATE"))
				{
					this.m_prevChangeData.prevRotate = this.SelfTransform.rotation.eulerAngles;
					jsonobject.Add("ROTATE", this.m_prevChangeData.prevRotate.ToString("F1"));
				}
				if (!JSONDataStruct.ContainsKey(jsonobject, "STATUS"))
				{
					this.m_prevChangeData.aiStatus = ai.CurrentStatus;
					jsonobject.Add("STATUS", (int)this.m_prevChangeData.aiStatus);
				}
				jsonarray.Add(jsonobject);
			}
			break;
		}
		case eAIStatus.E_AI_STATUS_MOVE:
		{
			// A zero previous move position counts as nothing to report for this sample.
			if (ai.m_prevMovePosition == Vector3.zero)
			{
				return;
			}
			// Move positions are compared exactly, with no distance threshold.
			if (ai.m_prevMovePosition != this.m_prevChangeData.prevPosition)
			{
				this.m_prevChangeData.prevPosition = ai.m_prevMovePosition;
				jsonobject.Add("POSITION", this.m_prevChangeData.prevPosition.ToString("F1"));
			}
			if (ai.CurrentStatus != this.m_prevChangeData.aiStatus)
			{
				this.m_prevChangeData.aiStatus = ai.CurrentStatus;
				jsonobject.Add("STATUS", (int)this.m_prevChangeData.aiStatus);
			}
			if (jsonobject.Count > 0)
			{
				// Trailing entries whose STATUS equals the current status are dropped before the
				// new one is appended, so a run of move entries collapses to the latest. For
				// example, [IDLE, MOVE, MOVE] becomes [IDLE] plus the new MOVE. Entries without
				// STATUS, such as warp and swap entries, read as 0 and end the scan unless the
				// current status casts to 0.
				int removeCount = 0;
				if (jsonarray.Count > 0)
				{
					for (int i = jsonarray.Count - 1; i >= 0; i--)
					{
						JSONObject asObject = jsonarray[i].AsObject;
						if (!(asObject == null))
						{
							int status = 0;
							if (JSONDataStruct.ContainsKey(asObject, "STATUS"))
							{
								status = asObject["STATUS"].AsInt;
							}
							if (status == (int)ai.CurrentStatus)
							{
								removeCount++;
								continue;
							}
							break;
						}
					}
					if (removeCount > 0)
					{
						jsonarray.RemoveRange(jsonarray.Count - removeCount, removeCount);
					}
				}
				if (!JSONDataStruct.ContainsKey(jsonobject, "STATUS"))
				{
					this.m_prevChangeData.aiStatus = ai.CurrentStatus;
					jsonobject.Add("STATUS", (int)this.m_prevChangeData.aiStatus);
				}
				jsonarray.Add(jsonobject);
			}
			break;
		}
		case eAIStatus.E_AI_STATUS_SOCIAL:
		{
			if (Vector3.Distance(this.SelfTransform.position, this.m_prevChangeData.prevPosition) > 0.1f)
			{
				this.m_prevChangeData.prevPosition = this.SelfTransform.position;
				jsonobject.Add("POSITION", this.m_prevChangeData.prevPosition.ToString("F1"));
			}
			if (Vector3.Distance(this.SelfTransform.rotation.eulerAngles, this.m_prevChangeData.prevRotate) > 0.05f)
			{
				this.m_prevChangeData.prevRotate = this.SelfTransform.rotation.eulerAngles;
				jsonobject.Add("ROTATE", this.m_prevChangeData.prevRotate.ToString("F1"));
			}
			if (ai.m_socialType != this.m_prevChangeData.socialType)
			{
				this.m_prevChangeData.socialType = ai.m_socialType;
				// The social type is sent as its enum name, not as a number.
				jsonobject.Add("SOCIAL_TYPE", this.m_prevChangeData.socialType.ToString());
			}
			if (this.m_prevChangeData.prevSkill != skillInstance.SkillTag)
			{
				this.m_prevChangeData.prevSkill = skillInstance.SkillTag;
				jsonobject.Add("SELECT_SKILL", skillInstance.SkillTag);
			}
			string socialTargetUUID = string.Empty;
			if (ai.m_socialTarget != null)
			{
				socialTargetUUID = ai.m_socialTarget.Parent.UUID;
			}
			if (this.m_prevChangeData.prevTarget != socialTargetUUID)
			{
				this.m_prevChangeData.prevTarget = socialTargetUUID;
				jsonobject.Add("SELECT_TARGET", socialTargetUUID);
			}
			if (ai.CurrentStatus != this.m_prevChangeData.aiStatus)
			{
				this.m_prevChangeData.aiStatus = ai.CurrentStatus;
				jsonobject.Add("STATUS", (int)this.m_prevChangeData.aiStatus);
			}
			// SocialNumber is compared after truncation to int, so 2.3 to 2.9 is no change, but
			// 2.9 to 3.0 records ANI_SOCIAL_NUMBER.
			float socialNumber = this.m_animator.GetFloat("SocialNumber");
			if ((int)socialNumber != (int)this.m_prevChangeData.fPrevSocialNumber)
			{
				this.m_prevChangeData.fPrevSocialNumber = socialNumber;
				jsonobject.Add("ANI_SOCIAL_NUMBER", socialNumber);
			}
			if (jsonobject.Count > 0)
			{
				if (!JSONDataStruct.ContainsKey(jsonobject, "STATUS"))
				{
					this.m_prevChangeData.aiStatus = ai.CurrentStatus;
					jsonobject.Add("STATUS", (int)this.m_prevChangeData.aiStatus);
				}
				jsonarray.Add(jsonobject);
			}
			break;
		}
		case eAIStatus.E_AI_STATUS_DIE:
		{
			// In DIE only the status transition is recorded, once, when the status first differs
			// from the snapshot.
			if (ai.CurrentStatus != this.m_prevChangeData.aiStatus)
			{
				this.m_prevChangeData.aiStatus = ai.CurrentStatus;
				jsonobject.Add("STATUS", (int)this.m_prevChangeData.aiStatus);
			}
			if (jsonobject.Count > 0)
			{
				if (!JSONDataStruct.ContainsKey(jsonobject, "STATUS"))
				{
					this.m_prevChangeData.aiStatus = ai.CurrentStatus;
					jsonobject.Add("STATUS", (int)this.m_prevChangeData.aiStatus);
				}
				jsonarray.Add(jsonobject);
			}
			break;
		}
		}
	}

	// Token: 0x06001507 RID: 5383 RVA: 0x000BA430 File Offset: 0x000B8630
	public void ClearSendData()
	{
		// Empties the list but keeps it registered under the UUID; does nothing if no entry was
		// ever queued. m_prevChangeData is not reset, so later entries still report only changes.
		JSONArray jsonarray = null;
		if (JSONDataStruct.ContainsKey(this.m_dicChangeData, this.m_HaObject.UUID))
		{
			jsonarray = JSONDataStruct.GetDataObject<JSONArray>(this.m_dicChangeData, this.m_HaObject.UUID);
		}
		if (jsonarray != null)
		{
			jsonarray.Clear();
		}
	}

	// Token: 0x06001508 RID: 5384 RVA: 0x000BA48C File Offset: 0x000B868C
	public JSONObject GetSendData()
	{
		// Copies the entries into a new array, so clearing the pending list afterwards does not
		// empty the returned one. The result has the shape { UUID: [entries] }, or is an empty
		// object when nothing is pending.
		JSONArray dataObject = JSONDataStruct.GetDataObject<JSONArray>(this.m_dicChangeData, this.m_HaObject.UUID);
		JSONObject jsonobject = JSONDataStruct.MakeDictionary();
		if (dataObject == null || dataObject.Count == 0)
		{
			return jsonobject;
		}
		JSONArray jsonarray = JSONDataStruct.MakeArray();
		if (dataObject != null)
		{
			for (int i = 0; i < dataObject.Count; i++)
			{
				jsonarray.Add(dataObject[i]);
			}
		}
		jsonobject.Add(this.m_HaObject.UUID, jsonarray);
		return jsonobject;
	}

	// Token: 0x04001540 RID: 5440
	private HaObject m_HaObject;

	// Token: 0x04001541 RID: 5441
	private Animator m_animator;

	// Token: 0x04001542 RID: 5442
	private float m_fUpdateTime;

	// Token: 0x04001543 RID: 5443
	private float m_fElapsedTime;

	// Token: 0x04001544 RID: 5444
	private int m_nCheckForSecond = 17;

	// Token: 0x04001545 RID: 5445
	private stChangeData m_prevChangeData = default(stChangeData);

	// Token: 0x04001546 RID: 5446
	private JSONObject m_dicChangeData = new JSONObject();
}

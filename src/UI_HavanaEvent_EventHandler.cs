/*
 * Shows a timed banner with the main character's name and selected skill each time it is enabled.
 * On every enable it adds or reuses a DeadTime component set to m_fLimitTime and puts the animator
 * in state 1.
 */
using UnityEngine;

public class UI_HavanaEvent_EventHandler : CacheObject
{
	[SerializeField]
	private UILabel m_MainCharacterNameLabel;
	[SerializeField]
	private UILabel m_SkillNameLabel;

	[SerializeField]
	private Animator m_Animator;
	[SerializeField]
	private float m_fLimitTime = 2.0f;
	private float m_fElapsedTime;

	private HaObject m_MainCharacter;
	private DeadTime m_deadTime;

	private void Start()
	{
		SelfTransform.localPosition = new Vector3(-3333.0f, -3333.0f, 0.0f);

	}

	private void OnEnable()
	{
		SelfTransform.localPosition = new Vector3(-3333.0f, -3333.0f, 0.0f);

		// DeadTime is added only if missing, so repeated enables reuse one component and call
		// SetDeadTime on it again.
		m_deadTime = NGUITools.AddMissingComponent<DeadTime>(SelfObject);
		if (m_deadTime != null)
		{
			m_deadTime.POOL_DATA = true;
			m_deadTime.SetDeadTime(m_fLimitTime);
		}

		m_fElapsedTime = 0.0f;

		if (m_Animator != null)
		{
			m_Animator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("State"), 1);
		}

		m_MainCharacter = BaseManager<CharacterManager>.Instance.MainCharacter;
		// Without a main character, the labels keep their old text and Update does nothing.
		if (m_MainCharacter == null)
		{
			return;
		}

		int nTemplateID = m_MainCharacter.CharacterTemplateID;
		CharacterTemplateData templateData = BaseManager<CharacterManager>.Instance.GetTemplate(nTemplateID);
		if (templateData == null)
		{
			return;
		}

		string strNameID = BaseManager<CharacterManager>.Instance.GetCharacterInfo(templateData, eCharacterInfoDataType.NAME);
		if (m_MainCharacterNameLabel != null)
		{
			m_MainCharacterNameLabel.text = BaseManager<StringTable>.Instance.GetString(strNameID);
		}

		// The skill label is set only when the character has a selected skill with data.
		SkillInstance skillInstance = m_MainCharacter.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;
		if (skillInstance != null && skillInstance.DataSet.HasValue)
		{
			string strName = skillInstance.DataSet.Value.NAME;
			m_SkillNameLabel.text = BaseManager<StringTable>.Instance.GetString(strName);
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if (m_MainCharacter == null)
		{
			return;
		}

		m_fElapsedTime += Time.smoothDeltaTime;

		// This self-destruct applies only when no DeadTime component was obtained. With the
		// default 2 s limit, it fires on the first frame where the summed smoothed deltas reach 2.
		if (m_fElapsedTime >= m_fLimitTime && m_deadTime == null)
		{
			Destroy(this.gameObject);
		}
	}
}

/*
 * Shows a boss-intro banner for the object assigned to BOSS_OBJECT and removes itself once the
 * boss is ready to fight. Assigning BOSS_OBJECT runs RefreshBoss, which fills the name and title
 * labels from the boss's character template and sets FormulaTableManager's MakeDamage0 flag;
 * Update later clears that flag. Update first waits for the boss's spawn animation when its custom
 * data asks for one. It then counts Limit_Time seconds, and once the boss AI has left its intro
 * status it has BOSS_EVENT restore the camera and destroys this object.
 */
using UnityEngine;

public class BossEvent_EventHandler : CacheObject
{
	// external member
	[SerializeField]
	UILabel		m_EpisodeNameLabel;

	[SerializeField]
	UILabel		m_BossNameLabel;

	GameObject	m_BossObject;
	BossEvent	m_BossEvent;
	public float		Limit_Time { get { return m_fLimitTime; } set { m_fLimitTime = value; } }
	/// <summary>
	/// The setter calls RefreshBoss at once, so the labels change as soon as a boss is assigned;
	/// assigning null leaves them as they were.
	/// </summary>
	public GameObject	BOSS_OBJECT { get { return m_BossObject; } set { m_BossObject = value; RefreshBoss(); } }
	public BossEvent	BOSS_EVENT { get { return m_BossEvent; } set { m_BossEvent = value; } }

	// logic member
	[SerializeField]
	Animator	m_Animator;

	bool m_bEndStart = false;

	float m_fElapsedTime;
	[SerializeField]
	float m_fLimitTime = 2f;


	// member function
	public void		Show()
	{
		// Looked up lazily on first Show, so an Animator assigned in the inspector is kept.
		if (m_Animator == null)
			m_Animator = SelfObject.GetComponentInChildren<Animator>();

		m_Animator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("State"), 1);
	}

	public void		RefreshBoss()
	{
		if (m_BossObject == null)
			return;

		HaObject	haObject = m_BossObject.GetComponent<HaObject>();
		if (haObject == null)
			return;

		// Set before the template lookup, so it stays true even when no template is found; in this
		// code only Update's end path sets it back to false.
		BaseManager<FormulaTableManager>.Instance.MakeDamage0 = true;

		int	templateID = haObject.CharacterTemplateID;

		CharacterTemplateData characterTemplate = BaseManager<CharacterManager>.Instance.GetTemplate(templateID);
		if (characterTemplate == null)
			return;

		// 캐릭터 이름을 적용
		string characterName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(characterTemplate, eCharacterInfoDataType.NAME);
		if (m_BossNameLabel != null)
            m_BossNameLabel.text = BaseManager<StringTable>.Instance.GetString(characterName);

		// 보스의 타이틀 명을 적용.
		string characterNametitle = BaseManager<CharacterManager>.Instance.GetCharacterInfo(characterTemplate, eCharacterInfoDataType.NAME_ALIAS);
		if (m_EpisodeNameLabel != null)
            m_EpisodeNameLabel.text = BaseManager<StringTable>.Instance.GetString(characterNametitle);
    }
    void Update()
	{
		if (m_bEndStart)
		{
			m_fElapsedTime += Time.smoothDeltaTime;
			// With the default limit of 2 seconds at about 60 frames per second, this passes after
			// roughly 120 frames. The timer keeps growing while the checks below return early, so
			// the end runs on the first frame that all of them pass.
			if (m_fElapsedTime >= m_fLimitTime)
			{
				if (m_BossObject == null)
					return;

				HaObject	haObject = m_BossObject.GetComponent<HaObject>();
				if (haObject == null || haObject.AI == null)
					return;

				if (haObject.AI.CurrentStatus == eAIStatus.E_AI_STATUS_INTRO)
					return;

				// This uses Unity's object-to-bool test: if no BossEvent is set, or it has been
				// destroyed, both the flag and this object stay as they are.
				if (BOSS_EVENT)
				{
					BOSS_EVENT.RestoreCamera();
					BaseManager<FormulaTableManager>.Instance.MakeDamage0 = false;

					Destroy(SelfObject);
				}
			}
		}
		else
		{
			if (m_BossObject == null)
				return;

			HaObject	haObject = m_BossObject.GetComponent<HaObject>();
			if (haObject == null)
				return;

			Animator	animator = haObject.CharacterAnimator;
			if (animator == null)
				return;
			
			int? m_SpawnAni = haObject.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MONSTER_SPAWN_ANI);
			
			// custom으로 예외처리가 없다면 애니메이션을 대기 한다.
			// custom에 0세팅이 되어 있다면 보스의 start에니메이션이 없으니 대기 없음
			if (m_SpawnAni != null && m_SpawnAni != 0 && haObject.AI != null)
			{
			    if (haObject.AI.m_SpawnComplete)
			        m_bEndStart = true;
			}
			else
				m_bEndStart = true;
		}
	}
}

/*
 * Runs the gold goblin dungeon for the current stage. SettingInfo must run first: it finds the
 * boss, records its max HP, collects its skills and registers _CalGold as the boss's damage
 * callback, which shows the gold earned from HP lost. Two coroutines drive the UI gauge.
 * InitGageBar drains it over BarInitTime, and StartGageBar fills it over seven seconds, then
 * queues the boss's first skill through its AI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GoldDungeonManager : BaseManager<GoldDungeonManager> {

	float m_AngerMax = 0.0f;		// 최대 분노 게이지
	float m_AngerFactor = 0.0f;		// 현재 분노 게이지

	BaseObject m_BossGoblin = null;				// 고블린 변수 받아두는곳. 
	StageSettingData m_StageSettingData;		// 황금고블린 던전용 StageSetting

	bool m_bGoldDungeon = false;
	float DamageGoldFactor = 0;

	GameGUI_GoldDungeon m_GoldDungeonUI;

	List<BaseObject> m_listAllCharacter = new List<BaseObject>();
	List<SkillInstance> m_listGoblinSkill = new List<SkillInstance>();

	HaObject m_bossobject;
	int m_nGoblin_MaxHP;
	int m_nGoblin_CurrentHP;

	bool m_bAngryTimeCheck;
	float m_fBarInitTime;

	float fTotalDamage = 0f;
	bool m_bAngrymode = false;

	bool bAngerMessage = false;

	float m_fElapsedTime;
	float m_fElapsedTime2;

	public BaseObject BossGoblin
	{
		get { return m_BossGoblin; }
	}

	public override void Init()
	{
	}

	public GameGUI_GoldDungeon GOLD_DUNGEON_UI
	{
		get { return m_GoldDungeonUI; }
		set { m_GoldDungeonUI = value; }
	}

	public bool AngryGageStart
	{
		get { return m_bAngryTimeCheck; }
		set { m_bAngryTimeCheck = value; }
	}

	public float BarInitTime
	{
		get { return m_fBarInitTime; }
		set { m_fBarInitTime = value; }
	}


	public void SettingInfo(StageSettingData settingdata)
	{
		// This reset runs even when settingdata is null, though the dungeon stays inactive in that
		// case.
		InitAngerFactor();

		if (settingdata != null)
		{
			m_listAllCharacter.Clear();

			m_StageSettingData = settingdata;							// 던전에서 지정한 분노 게이지 댐 훗터 넣어놓기.
			DamageGoldFactor = m_StageSettingData.DAMAGE_GOLD_FACTOR;
			
			// Set before the boss lookup, so the dungeon counts as active even if no boss is
			// found.
			m_bGoldDungeon = true;

			m_BossGoblin = BaseManager<HaObjectManager>.Instance.GetBossMonster();

			if(m_BossGoblin != null && m_BossGoblin.Parent != null)
			{
				m_bossobject = m_BossGoblin.Parent as HaObject;

				if(m_bossobject != null)
				{
					m_nGoblin_MaxHP = m_bossobject.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP);
					BaseManager<UserManager>.Instance.PlayStageInfo.SetStartGoblinHP(m_nGoblin_MaxHP);

					GetGoblinSkill();

					// From here on, hits on the boss reach _CalGold.
					m_bossobject.SetCalcAngerFunc(_CalGold);
				}
			}
		}
	}
	
	void _CalGold(BaseObject ObjectData, int _damage, eAttackDamageTypeCheck damageResult)
	{
		if (m_GoldDungeonUI == null)
			return;

		if (!m_GoldDungeonUI.SelfObject.activeSelf)
			return;

		// A zero factor would always give zero gold, so the animation is skipped entirely.
		if (DamageGoldFactor == 0)
			return;

		m_GoldDungeonUI.StartGoldAnimation();

		//[계산방식 변경]
		//이펙트 출력시 , 이펙트 출력갯수 계산한뒤 해당 갯수 만큼 출력하게 나오는 상황에서 마지막에 나오는 값이 뿌려진 데미지의 마지막값으로 출력럻
		//그래서 서버에서 실제 날라온 데미지가 아닌 고블린의 총 HP에서 남아있는 고블린의 HP를 뺀 값을 토대로 최종 골드값을 출력합니다.
		fTotalDamage += _damage;

		if (m_bossobject != null)
		{
			stGetCustomData stCustomData = new stGetCustomData();
			m_nGoblin_CurrentHP = m_bossobject.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP);

			// Gold comes from total HP lost, not from the hit just taken. For example, max 10000,
			// current 7500 and factor 0.5 give 2500 * 0.5 = 1250, and the int cast drops any
			// fraction.
			int damageSum = m_nGoblin_MaxHP - m_nGoblin_CurrentHP;
			float fgetGold = damageSum * DamageGoldFactor;
			
			m_GoldDungeonUI.CountGold((int)fgetGold);
		}
	}
	
	public void PlayStunMessage()
	{
		if (m_GoldDungeonUI != null)
		{
			if (m_GoldDungeonUI.StunMessageAnimation != null)
				m_GoldDungeonUI.StunMessageAnimation.PlayStunMessage();
		}
	}

	void GoblinAngry()														// 스턴 , 기절 시키기.
	{
		if(m_bossobject != null)
		{
			if (m_bossobject.AI != null)
			{
				// Clearing queued AI first makes the reserved skill the next action rather than
				// placing it behind earlier entries.
				m_bossobject.AI.ClearNextAI(eAIStatus.E_AI_STATUS_NONE);

				if (m_listGoblinSkill[0] != null)
				{
					stGetCustomData pCustomData = new stGetCustomData();

					pCustomData.Temp_Int1 = m_listGoblinSkill[0].SkillDataIndex;
					pCustomData.Temp_Object1 = null;
					pCustomData.Temp_Bool1 = true;
					pCustomData.Temp_Bool2 = false;
					pCustomData.Temp_Object2 = null;

					m_bossobject.AI.AddNextAI(eAIStatus.E_AI_STATUS_SKILL, pCustomData);

					m_bossobject.AI.m_nReservationSkill = m_listGoblinSkill[0].SkillDataIndex;
					m_bossobject.AI.m_bSkillID = true;
				}
					
			}
		}
	}

	public void InitAngerFactor()
	{
		m_AngerFactor = 0;
		m_bAngrymode = false;
	}
	
	public void ClearInfo()
	{
		m_AngerMax = 0;
		m_AngerFactor = 0;
		m_BossGoblin = null;
		m_bGoldDungeon = false;
		m_StageSettingData = null;
	}

	public bool IsGoldDungeon()
	{
		return m_bGoldDungeon;
	}

	void GetGoblinSkill()
	{
		GameCharacter gameCharcater = m_bossobject.OBJECT_DATA;

		if(gameCharcater != null)
		{
			m_listGoblinSkill.Clear();
			int nSkillcount = gameCharcater.GetSkillCount();

			// Skill indices run from 1 to the count inclusive, so a boss with 3 skills is queried
			// at 1, 2 and 3. Repeated instances are added only once.
			for(int i=1;i<(nSkillcount+1);i++)
			{
				SkillInstance skillInstance = gameCharcater.GetSkillInstance(i);

				if(!m_listGoblinSkill.Contains(skillInstance))
				{
					m_listGoblinSkill.Add(skillInstance);
				}
			}
		}
	}

	public void InitAngerGageBar()
	{
		StartCoroutine(InitGageBar());
		bAngerMessage = false;
	}

	IEnumerator InitGageBar()
	{
		float m_fChangeBarValue = 0f;
		m_fElapsedTime = 0f;

		// A zero duration returns before the division below and before touching the UI.
		if (m_fBarInitTime == 0)
			yield break;

		m_GoldDungeonUI.InitStunGauge();

		// The clamp below sets the elapsed time exactly to the duration, which is what lets this
		// exact float comparison end the loop.
		while (m_fElapsedTime != m_fBarInitTime)
		{
			m_fElapsedTime += Time.smoothDeltaTime;

			if (m_fElapsedTime >= m_fBarInitTime)
			{
				m_fElapsedTime = m_fBarInitTime;
			}

			// The value falls from 1 to 0. With a 2 second duration and 0.5 s elapsed, the bar is
			// (2 - 0.5) / 2 = 0.75.
			m_fChangeBarValue = (m_fBarInitTime - m_fElapsedTime) / m_fBarInitTime;

			if(m_fChangeBarValue <= 0)
			{
				m_fChangeBarValue = 0;
			}
			
			if(m_GoldDungeonUI != null)
				m_GoldDungeonUI.SetGageDown(m_fChangeBarValue);

			yield return null;
		}

		yield break;
	}

	public void StartAngerGageBar()
	{
		StartCoroutine(StartGageBar());
	}

	IEnumerator StartGageBar()
	{
		float m_fChangeBarValue = 0f;
		m_fElapsedTime2 = 0f;

		while (m_fElapsedTime2 != 7.0f)
		{
			m_fElapsedTime2 += Time.smoothDeltaTime;

			if (m_fElapsedTime2 >= 7.0f)
			{
				m_fElapsedTime2 = 7.0f;
			}

			m_fChangeBarValue = m_fElapsedTime2 / 7.0f;

			// Fires once past 90 percent, which is 6.3 of the 7 seconds. The flag is set only when
			// the animation exists, so otherwise it is retried every frame. InitAngerGageBar
			// rearms it.
			if(!bAngerMessage && m_fChangeBarValue > 0.9f)
			{
				if(m_GoldDungeonUI != null)
				{
					if(m_GoldDungeonUI.AngerMessageAnimation != null)
					{
						m_GoldDungeonUI.AngerMessageAnimation.PlayAngerMesseage();
						bAngerMessage = true;
					}
				}
			}

			if (m_fChangeBarValue >= 1)
			{
				m_fChangeBarValue = 1;
			}

			if(m_GoldDungeonUI != null)
				m_GoldDungeonUI.SetGageUp(m_fChangeBarValue);

			yield return null;
		}

		GoblinAngry();

		yield break;
	}
}

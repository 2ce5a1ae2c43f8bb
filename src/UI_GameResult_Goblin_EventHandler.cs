/*
 * Shows the goblin stage rewards as numbers that count up. SetGoblinRewardInfo has to run before
 * SetResultUI, because _RefreshGold reads the stored damage and time gold when the result UI is
 * set; otherwise both show zero. The total is their sum, and the EXP gain is the selected
 * character's EXP minus its backed-up EXP. Each assigned label gets its own CountGold coroutine,
 * which waits for the result object, then for the level-up UI, then counts over m_fLimitTime_2
 * seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_GameResult_Goblin_EventHandler : UI_GameResult_Base_EventHandler
{
	[Header("[Goblin_Reward Label]")]
	[SerializeField] UILabel m_EXPReward_Label = null;
	[SerializeField] UILabel m_DamageReward_Label = null;
	[SerializeField] UILabel m_TimeReward_Label = null;
	[SerializeField] UILabel m_TotalReward_Label = null;

	int m_nDamageRewardGold = 0;
	int m_nTimeRewardGold = 0;
	int m_nClearRewardGold = 0;
	int m_nTotalRewardGold = 0;

	/// <summary>
	/// Length of the count-up in seconds, measured in real time.
	/// </summary>
	float m_fLimitTime_2 = 2.0f;

	protected override void SetResultUI ()
	{
		base.SetResultUI ();

		RefreshHotTime ();
		_RefreshGold ();
	}

	public void SetGoblinRewardInfo(int nDamageGold, int nTimeGold)
	{
		m_nDamageRewardGold = nDamageGold;
		m_nTimeRewardGold = nTimeGold;
	}

	void _RefreshGold()
	{
		m_nClearRewardGold = 0;

		if (m_DamageReward_Label != null)
		{
			StartCoroutine (CountGold (m_DamageReward_Label, m_nDamageRewardGold));
		}

		if (m_TimeReward_Label != null)
		{
			StartCoroutine (CountGold (m_TimeReward_Label, m_nTimeRewardGold));
		}

		if (m_TotalReward_Label != null)
		{
			// The total is computed only when its label is assigned.
			m_nTotalRewardGold = m_nDamageRewardGold + m_nTimeRewardGold;
			StartCoroutine (CountGold (m_TotalReward_Label, m_nTotalRewardGold));
		}

		if (m_EXPReward_Label != null)
		{
			int characterClass = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
			CharacterInstanceData data = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(characterClass);
			long characterEXP = data.EXP;
			long characterBackUpEXP = data.GET_BACK_UP_EXP;

			// With EXP 1500 and backup 1200 the label counts to 300; the value is cast to int when
			// passed.
			long gainEXP = characterEXP - characterBackUpEXP;

			StartCoroutine(CountGold(m_EXPReward_Label, (int)gainEXP));
		}
	}

	IEnumerator CountGold(UILabel _label, int _gold)
	{
		// Polls each frame until the result object is active, so counting starts only once it is
		// visible.
		while(!m_ResultUIObject.activeSelf)
		{
			yield return null;
		}

		yield return StartCoroutine(ShowLevelUpUI());

		// realtimeSinceStartup keeps the count-up running even when the time scale is zero.
		float fEndTime = Time.realtimeSinceStartup + m_fLimitTime_2;
		
		HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.Content_Clear_Get_Money_Count.ToString());
		
		while (true)
		{
			if (fEndTime < Time.realtimeSinceStartup)
			{
				break;
			}
			
			// These steps give the elapsed fraction: with 0.5 s left of 2, it is (2 - 0.5) / 2 =
			// 0.75, so 1000 gold shows 750.
			float fResult = fEndTime - Time.realtimeSinceStartup;
			fResult = m_fLimitTime_2 - fResult;
			fResult = fResult / m_fLimitTime_2;
			
			_label.text = ((int)(_gold * fResult)).ToString("#,##0");
			yield return new WaitForEndOfFrame();
		}
		
		// The loop exits before the fraction reaches 1, so the exact final value is written here.
		_label.text = _gold.ToString("#,##0");

		if (m_ButtonTweener != null)
		{
			m_ButtonTweener.PlayForward();
			yield return new WaitForSeconds (m_ButtonTweener.duration);
		}

		// 반복하기 옵션에 의한 할 일
		StageBaseTemplateData templateData = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate;
		// Repeat data for the stage type is flushed whenever the repeat reason is anything other
		// than NO_CONDITION_HIT; each running CountGold reaches this step.
		if (m_RepeatEndReason != eRepeatExitReason.NO_CONDITION_HIT && templateData != null)
		{
			RepeatBattle.FlushRepeatData(templateData.STAGE_TYPE);
		}
	}
}

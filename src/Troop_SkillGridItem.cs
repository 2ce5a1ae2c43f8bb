/*
 * Shows one skill slot of a character's skill tab and runs its upgrade. The parent handler sets
 * PARENT_HANDLER, calls UpdateInfo with the slot position to work out the skill, lock state and
 * table data, then calls RefreshItem to redraw the widgets. An upgrade click sets isLevelUp and
 * sends a request. A successful reply invokes onReceiveMethod, which the handler wires to its
 * refresh, and that refresh sees isLevelUp and plays the level-up effect. isWhileAnimation blocks
 * further clicks until the effect ends or the object is disabled.
 */
using System.Collections;
using UnityEngine;

public class Troop_SkillGridItem : SkillGridItem
{
	[SerializeField]
	private GameObject m_SelectObject;

	[SerializeField]
	private GameObject m_LockObject;

	[SerializeField]
	private UILabel m_RankLabel;

	[SerializeField]
	private GameObject m_LevelObject;

	[SerializeField]
	protected UILabel m_SkillName;

	[SerializeField]
	protected UISprite m_SkillIcon;

	[SerializeField]
	protected UILabel m_SkillLevel;

	[SerializeField]
	protected UILabel m_SkillCost;

	[SerializeField]
	private UI_WealthColorEnable m_CostColorSetter;

	[SerializeField]
	private GameObject m_BubbleObject;

	[SerializeField]
	protected UILabel m_BubbleCost;

	[SerializeField]
	private GameObject m_Button_Levelup;

	[SerializeField]
	private GameObject m_Dis_Button_Levelup;

	[SerializeField]
	private GameObject m_Button_Manyup;

	[SerializeField]
	private GameObject m_Dis_Button_Manyup;

	[SerializeField]
	private GameObject m_LevelupObject;

	[SerializeField]
	private TweenAlpha m_alphaTween;

	[SerializeField]
	private TweenPosition m_positionTween;

	/// <summary>
	/// Set only when UpdateInfo finds a nonzero skill index; otherwise RefreshItem stops after
	/// blanking the widgets, and item clicks and tooltips are ignored.
	/// </summary>
	private bool isUsable;
	/// <summary>
	/// Raised before the upgrade request is sent; cleared when the level-up effect starts or when
	/// the object is disabled.
	/// </summary>
	private bool isLevelUp;
	/// <summary>
	/// True while the level-up effect runs; OnClickUpgrade ignores clicks meanwhile.
	/// </summary>
	private bool isWhileAnimation;

	Troop_SkillTab_EventHandler m_ParentEvntHndlr;

	public System.Action onReceiveMethod;

	/// <summary>
	/// Waited with WaitForSeconds, so it follows scaled game time.
	/// </summary>
	[SerializeField]
	private float levelupTweenDuration = 0.5f;

	public Troop_SkillTab_EventHandler PARENT_HANDLER { get { return m_ParentEvntHndlr; } set {m_ParentEvntHndlr = value; } }

	/// <summary>
	/// The slot position indexes this array: UpdateInfo(0) uses SOCIAL_SKILL_1, UpdateInfo(4) uses
	/// PASSIVE_3, and 5 or more throws.
	/// </summary>
	override protected eSkillTag[] GetSkillTagList()
    {
		eSkillTag[] skillTagList = {eSkillTag.SOCIAL_SKILL_1, 
			eSkillTag.SKILL_1,
			eSkillTag.PASSIVE_1,
			eSkillTag.PASSIVE_2,
			eSkillTag.PASSIVE_3
		};
		
		return skillTagList;

	}



	/// <summary>
	/// LOCKED starts true and is lifted when the two table lists differ in length, when the
	/// condition index is 0, or when the condition is met. The two early returns before it leave
	/// LOCKED as it was, and any return before the end leaves isUsable false.
	/// </summary>
	public override void UpdateInfo(int number)
	{
		isUsable = false;
		if (PARENT_HANDLER == null)
		{
			return;
		}

		// 여기에서 스킬 관련 정보들을 갱신할 수 있도록 한다  uuid, 태그, 숫자 

		if (PARENT_HANDLER.CHARACTER_SKILL_INSTANCE_DATA_LIST == null)
		{
			return;
		}

		LOCKED = true;

		eSkillTag tagValue = GetSkillTagList()[number];

		// 현재 캐릭터가 가지고 있는 스킬 리스트로 이 스킬이 있는지 체크한다.
		m_skill_instance_data = null;
		// Takes the first instance whose SKILL_TAG equals the tag name; it stays null for an
		// unowned skill, which RefreshItem shows as level 1.
		for (int i = 0; i < PARENT_HANDLER.CHARACTER_SKILL_INSTANCE_DATA_LIST.Count; i++)
		{
			if (PARENT_HANDLER.CHARACTER_SKILL_INSTANCE_DATA_LIST[i].SKILL_TAG == tagValue.ToString())
			{
				m_skill_instance_data = PARENT_HANDLER.CHARACTER_SKILL_INSTANCE_DATA_LIST[i];
				break;
			}

		}

		// 스킬 테이블을 기준으로 보유하고 있는 스킬인지를 체크한다.SkilTable
		ParseSkillType(tagValue.ToString());

		// These lookups read m_skillType, m_conditionType and m_tagIndex after ParseSkillType, so
		// that call must stay ahead of them.
		System.Collections.Generic.List<string> skillTypeList = PARENT_HANDLER.CHAR_SKILL_DATA.GetListString(m_skillType);
		System.Collections.Generic.List<string> conditionTypeList = PARENT_HANDLER.CHAR_SKILL_DATA.GetListString(m_conditionType);

		if (skillTypeList == null || conditionTypeList == null)
		{
			return;
		}

		if (skillTypeList.Count != conditionTypeList.Count)
		{
			LOCKED = false;
		}

		int schemaIdx = 0;
		int skillIdx = 0;

		// Both lists must reach m_tagIndex, or else both indices stay 0; text that fails to parse
		// also gives 0. Example: m_tagIndex 1 with condition list ["0","7"] and skill list
		// ["100","200"] gives schemaIdx 7 and skillIdx 200.
		if (skillTypeList.Count > m_tagIndex && conditionTypeList.Count > m_tagIndex)
		{
			int.TryParse(conditionTypeList[m_tagIndex], out schemaIdx);
			int.TryParse(skillTypeList[m_tagIndex], out skillIdx);
		}

		if (schemaIdx == 0)
		{
			LOCKED = false;
		}
		else if (BaseManager<ConditionManager>.Instance.CheckCondition(schemaIdx, null, BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.TreeIndex, null))
		{
			LOCKED = false;
		}

		// A skill index of 0 leaves the slot unusable even when it was unlocked above.
		if (skillIdx == 0)
		{
			return;
		}

		m_skillIndex = skillIdx;
		isUsable = true;

		m_conditionData = BaseManager<ConditionManager>.Instance.GetConditionData(schemaIdx);

		m_dataSet = null;
		SkillDataSet temp;
		if (BaseManager<SkillManager>.Instance.TryGetSkillDataSet(m_skillIndex, out temp))
		{
			m_dataSet = temp;
		}

		m_skillEnhanceData = BaseManager<SkillEnhanceManager>.Instance.GetEnhanceData(m_skillIndex);
	}

	/// <summary>
	/// Every widget is first blanked or hidden, so a slot that became unusable shows nothing stale;
	/// the rest runs only for usable slots.
	/// </summary>
	public override void RefreshItem()
	{
		// 사용 불가능할 경우, 기본 초기화
		if (m_SkillName != null)
		{
			m_SkillName.text = string.Empty;
		}
		if (m_SkillIcon != null)
		{
			m_SkillIcon.spriteName = string.Empty;
		}
		if (m_SkillLevel != null)
		{
			m_SkillLevel.text = string.Empty;
		}

		if (m_LockObject != null)
		{
			m_LockObject.SetActive(false);
		}
		if (m_LevelObject != null)
		{
			m_LevelObject.SetActive(false);
		}
		if (m_RankLabel != null)
		{
			m_RankLabel.text = string.Empty;
		}
		if (m_SkillCost != null)
		{
			m_SkillCost.text = string.Empty;
		}
		if (m_BubbleCost != null)
		{
			m_BubbleCost.text = string.Empty;
		}
		if (m_Button_Levelup != null)
		{
			m_Button_Levelup.SetActive(false);
		}
		if (m_Dis_Button_Levelup != null)
		{
			m_Dis_Button_Levelup.SetActive(false);
		}
		if (m_Button_Manyup != null)
		{
			m_Button_Manyup.SetActive(false);
		}
		if (m_Dis_Button_Manyup != null)
		{
			m_Dis_Button_Manyup.SetActive(false);
		}

		if (!isUsable)
		{
			return;
		}

		// 아이콘 표시
		if (m_dataSet.HasValue)
		{
			if (m_SkillName != null)
			{
				m_SkillName.text = BaseManager<StringTable>.Instance.GetString(m_dataSet.Value.NAME);
			}
			if (m_SkillIcon != null)
			{
				m_SkillIcon.spriteName = m_dataSet.Value.ICON;
			}
		}

		// refresh item -> 업그레이드
		if (isLevelUp)
		{
			// OnClickUpgrade set isLevelUp, so the refresh that follows a successful reply plays
			// the effect on the slot that asked for it.
			_ShowLevelUp();
		}

		// 스킬 레벨 표시
		int currentLevel = 1;
		// Unowned skills read as level 1, and a missing enhance table caps the level at 50. At the
		// cap, for example 50 of 50, the label reads MAX instead of LV.50.
		if (m_skill_instance_data != null)
		{
			currentLevel = m_skill_instance_data.SKILL_LEVEL;
		}

		int maxLevel = 50;
		if (m_skillEnhanceData != null)
		{
			maxLevel = m_skillEnhanceData.MaxLevel();
		}

		if (m_SkillLevel != null)
		{
			if (currentLevel == maxLevel)
			{
				m_SkillLevel.text = "MAX";
			}
			else
			{
				m_SkillLevel.text = StringUtils.Append("LV.", currentLevel.ToString());
			}
		}

		// The lock shows, and the level object hides, when the slot is locked or IS_REAL_MASTER is
		// false.
		if (m_LockObject != null)
		{
			if (LOCKED || !BaseManager<TroopManager>.Instance.IS_REAL_MASTER)
			{
				m_LockObject.SetActive(true);
			}
			else
			{
				m_LockObject.SetActive(false);
			}
		}

		// 우주패스 스킬들 오픈레벨이 스킬 레벨
		if (m_LevelObject != null)
		{
			if (LOCKED || !BaseManager<TroopManager>.Instance.IS_REAL_MASTER)
			{
				m_LevelObject.SetActive(false);
			}
			else
			{
				m_LevelObject.SetActive(true);
			}
		}

		// 버블 보틀 연결제거
		if (m_BubbleObject != null)
		{
			m_BubbleObject.SetActive(false);
		}

		// 스킬 등급 표시
		if (m_RankLabel != null)
		{
			m_RankLabel.text = GetConditionValue().ToString();
		}

		if (BaseManager<TroopManager>.Instance.IS_REAL_MASTER)
		{
			// Filled only through _GetCostText; if m_SkillCost is unassigned it stays empty and
			// the cost colour is not set.
			SkillEnhanceSkillData.stEnhanceSkillData? nextLevelData = new SkillEnhanceSkillData.stEnhanceSkillData?();

			// 필요 재화 표시
			if (m_SkillCost != null)
			{
				m_SkillCost.text = _GetCostText(currentLevel, maxLevel, out nextLevelData);
			}

			if (m_CostColorSetter != null && nextLevelData.HasValue)
			{
				m_CostColorSetter.SetWealthItem(nextLevelData.Value.nRequireID, nextLevelData.Value.nRequireCount, true);
				m_CostColorSetter.SetEnableColoir(Color.white);
				m_CostColorSetter.Refresh();
			}
			
			// 버블 표시
			int bubbleCount = BaseManager<BubbleSystemManager>.Instance.GetConsumeBubble(SKILL_INDEX, currentLevel);
			// The bubble object hidden above comes back only for a nonzero bubble cost at the
			// current level.
			if (bubbleCount != 0)
			{
				if (m_BubbleObject != null)
				{
					m_BubbleObject.SetActive(true);
				}
				if (m_BubbleCost != null)
				{
					m_BubbleCost.text = BaseManager<BubbleSystemManager>.Instance.GetConsumeBubble(SKILL_INDEX, currentLevel).ToString();
				}
			}

			// 업그레이드 버튼 표시
			if (currentLevel < BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.LEVEL)
			{
				// The live buttons show while the skill level is below the character's LEVEL. For
				// example, 9 under 10 shows them, while 10 under 10 shows the disabled pair.
				if (m_Button_Levelup != null)
				{
					m_Button_Levelup.SetActive(true);
				}
				if (m_Button_Manyup != null)
				{
					m_Button_Manyup.SetActive(true);
				}
			}
			else // 레벨 제한 표시
			{
				if (m_Dis_Button_Levelup != null)
				{
					m_Dis_Button_Levelup.SetActive(true);
				}

				if (m_Dis_Button_Manyup != null)
				{
					m_Dis_Button_Manyup.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Sets enhData on every path, and it is null unless a row is found. At the cap it returns MAX;
	/// for an unowned skill or a missing row it returns an empty string. Otherwise it returns the
	/// required count with grouping, for example 12500 as 12,500 in a culture that groups with
	/// commas.
	/// </summary>
	private string _GetCostText(int curLevel, int maxLevel, out SkillEnhanceSkillData.stEnhanceSkillData? enhData)
	{
		if (curLevel == maxLevel)
		{
			enhData = null;
			return "MAX";
		}

		if (SKILL_INSTANCE_DATA == null)
		{
			enhData = null;
			return string.Empty;
        }

        SkillEnhanceSkillData.stEnhanceSkillData enhanceData;
        if (SKILL_ENHANCE_DATA.GetEnhance(curLevel, out enhanceData))
        {

			enhData = enhanceData;
			return string.Format("{0:n0}", enhanceData.nRequireCount);
		}
		else
		{
			enhData = null;
			return string.Empty;
		}

	}

	/// <summary>
	/// The panel is given this item and refreshed before it is activated, so it appears already
	/// filled.
	/// </summary>
	public void OpenSkillDescUI()
	{
		if (PARENT_HANDLER == null || PARENT_HANDLER.DESC_UI == null)
		{
			return;
		}

		PARENT_HANDLER.ToggleSelect(this);

		PARENT_HANDLER.DESC_UI.SetSkillInfo(this);
		PARENT_HANDLER.DESC_UI.RefreshDesc();

		PARENT_HANDLER.DESC_UI.gameObject.SetActive(true);
	}

	public void OnClickItem()
	{
		// 스킬 설명창 등장
		if (isUsable)
		{
			OpenSkillDescUI();
		}
	}

	public void SetSelected(bool setActive)
	{
	}

	/// <summary>
	/// The guards run in this order: pending request, running effect, unowned skill, no enhance row
	/// for the current level, too few items, lock. Items are checked before the lock, so a locked
	/// slot that lacks items still shows the not-enough popup.
	/// </summary>
	public void OnClickUpgrade()
	{
		if (isLevelUp)
        {
            return;
		}

		if (isWhileAnimation)
		{
			return;
		}

		string uuid = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.UUID;

		if (SKILL_INSTANCE_DATA == null)
		{
			return;
		}

		// 업그레이드 비용이 충분한지 체크
		SkillEnhanceSkillData.stEnhanceSkillData enhanceData;
		if (!SKILL_ENHANCE_DATA.GetEnhance(SKILL_INSTANCE_DATA.SKILL_LEVEL, out enhanceData))
		{
			return;
		}

		int requireCost = enhanceData.nRequireCount;
		int nowItem = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(enhanceData.nRequireID);
		if(nowItem < requireCost)
		{
			BaseManager<PopupManager>.Instance.MakePopupNotEnoughObject(enhanceData.nRequireID);
			return;
		}

		// 해금 가능 체크
		if (LOCKED)
		{
			return;
		}
		// Raised before sending so that a second click waits for the reply. The callback is named
		// by a string that must match _OnReceivedUpgrade.
		isLevelUp = true;
		BaseManager<NetworkManager>.Instance.SendSkillUpgrade(uuid, SKILL_INSTANCE_DATA.SKILL_TAG, 1, this, "_OnReceivedUpgrade");
	}

	/// <summary>
	/// Success is judged from the user's LastPacketResult, and on failure nothing is refreshed. On
	/// success the parent's refresh runs first through onReceiveMethod, followed by the sound, the
	/// character's factor template and detail view, and the troop tab dots.
	/// </summary>
	void _OnReceivedUpgrade(object body)
    {
		ePacketResult lastPacketResult = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
		if (lastPacketResult != ePacketResult.PACKET_RESULT_SUCCESSED)
		{
			return;
		}

		if(onReceiveMethod != null)
        {
			onReceiveMethod();
		}

		HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.Character_Master_Skill_Level_Up.ToString());

		// 캐릭터 정보원에 따라 특성 갱신
		if (BaseManager<TroopManager>.Instance != null &&
			BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA != null &&
			BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.FACTOR_TABLE != null)
		{
			BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.FACTOR_TABLE.SetSubCharacterViewPassiveGrowTemplate(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA);

			if (BaseManager<TroopManager>.Instance.TROOP_DETAIL_VIEW != null)
			{
				BaseManager<TroopManager>.Instance.TROOP_DETAIL_VIEW.Refresh();
			}
		}

		// 캐릭터 Character and Skill 탭의 LevelUp 가능 표시 갱신
		if (BaseManager<TroopManager>.Instance.TROOP_VIEW != null)
		{
			BaseManager<TroopManager>.Instance.TROOP_VIEW.UpdateTroopTabDot();
			BaseManager<TroopManager>.Instance.TROOP_VIEW.RefreshLeftIconRedPoint();
		}
    }

	#region Skill Info Popup
	/// <summary>
	/// Hides any open tooltip, then shows one at the icon only for a usable slot with a data set.
	/// The first text comes from GetStatApply with the skill index and level, which is 1 when the
	/// skill is unowned.
	/// </summary>
	public void OnPressSkill()
	{
		PARENT_HANDLER.HideInfoPopup();
		if (m_SkillIcon == null)
		{
			return;
		}

		if (!isUsable)
		{
			return;
		}

		if(!DATA_SET.HasValue)
        {
			return;
        }
		string strData = DATA_SET.Value.TOOLTIP;
		int skillLevel = 1;
		if (SKILL_INSTANCE_DATA != null)
		{
			skillLevel = SKILL_INSTANCE_DATA.SKILL_LEVEL;
		}

		string str1Data = BaseManager<StringTable>.Instance.GetStatApply(strData, SKILL_INDEX, skillLevel);
		string str2Data = BaseManager<StringTable>.Instance.GetString(DATA_SET.Value.TOOLTIP_2);
		PARENT_HANDLER.ShowInfoPopup(m_SkillIcon.transform, str1Data, str2Data);
	}

	public void OnPressEnd()
	{
		PARENT_HANDLER.HideInfoPopup();
	}
	#endregion


	// Level-up 이펙트
	#region Level-up Decoration
	private void _ShowLevelUp()
	{
		// 업글 끝남
		isLevelUp = false;
		// Clearing isLevelUp keeps later refreshes from replaying the effect, and isWhileAnimation
		// blocks upgrades until the coroutine ends.
		isWhileAnimation = true;

		if (m_LevelupObject != null)
		{
			StopCoroutine("_LevelupAnimation");

			// The tweens are rewound and the object hidden first, so a restarted effect begins
			// from its start values.
			_ResetLevelupTween();
			m_LevelupObject.SetActive(false);
			StartCoroutine(_LevelupAnimation());
		}

	}

	/// <summary>
	/// Deactivating the GameObject halts the coroutine before its own cleanup runs, so the blocking
	/// flags and the tweens are reset here.
	/// </summary>
	public void OnDisable()
	{
		// 스킬레벨 보틀 가는 도중 창을 닫을 수 있으므로 초기화
		isLevelUp = false;
		isWhileAnimation = false;

		_ResetLevelupTween();
		// 스킬레벨 보틀 가는 도중 창을 닫을 수 있으므로 m_LevelupObject는 반드시 비활성화
		if (m_LevelupObject != null)
		{
			m_LevelupObject.SetActive(false);
		}
	}

	/// <summary>
	/// After levelupTweenDuration seconds the tweens are rewound, the object is hidden and
	/// isWhileAnimation is cleared, which allows the next upgrade.
	/// </summary>
	IEnumerator _LevelupAnimation()
	{
		if (m_LevelupObject != null)
		{
			m_LevelupObject.SetActive(true);
		}

		_PlayLevelupTween();

		yield return new WaitForSeconds(levelupTweenDuration);

		_ResetLevelupTween();

		if (m_LevelupObject != null)
		{
			m_LevelupObject.SetActive(false);
		}

		isWhileAnimation = false;
	}

	void _ResetLevelupTween()
	{
		if (m_alphaTween != null)
		{
			m_alphaTween.ResetToBeginning();
		}
		if (m_positionTween != null)
		{
			m_positionTween.ResetToBeginning();
		}
	}

	/// <summary>
	/// Enabling the NGUI tweeners lets them play from where _ResetLevelupTween left them.
	/// </summary>
	void _PlayLevelupTween()
	{
		if (m_alphaTween != null)
		{
			m_alphaTween.enabled = true;
		}
		if (m_positionTween != null)
		{
			m_positionTween.enabled = true;
		}
	}
	#endregion
}

using System;
using System.Collections.Generic;
using UnityEngine;

using CharacterDATA = CharacterInstanceData;

/// <summary>
/// Screen for awakening one hero: shows current and next stars, accumulated and next stat bonuses,
/// required materials, and gates the awakening request on rank and material checks.
/// </summary>
public class Troop_Awakening_EventHandler : MonoBehaviour
{
	/**	@brief
	 >> public Troop_Awakening_EventHandler() {}
	 */
	public TroopDetail_BasePanel_EventHandler BASEPANEL_HANDLER;	/// ["#Comment", "#Variable"]
																	/// ["각성 Base Panel", "awakening of the base Panel"]

	[Serializable]
	public class AwakeningStar
	{
		/**	@brief
		 >> public AwakeningStar() {}
		 >> public void Refresh(AwakeningStar.eDir _eDir, int curRank, int curAwakening)
						=> public void ChangeStarEnableAndColor(eDir _eDir, int curRank, int curAwakening)
		 >> public enum AwakeningStar.eDir
		 */
		
		public enum eDir : int
		{
			LEFT = 0,
			RIGHT,
		}

		public string m_DefaultStartIconSpriteName = "Ui_Ingame_MasterStarGrade_Yellow";    /// ["#Variable"]
		/** 영웅 각성 별 아이콘 (노란색) */

		public string m_AwakeningStartIconSpriteName = "Ui_Ingame_MasterStarGrade_Red";		/// ["#Variable"]
																							/// ["영웅 각성 별 아이콘 (핑크색)", "Hero arousal Star Icon (pink)"]

		public List<UISprite> m_StarSpriteList = new List<UISprite>();							/// ["#Variable"]
																								/// ["영웅 각성에 대한 핑크색 별 리스트", "Hero awakening pink Star List"]

		/// <summary>
		/// ["#Comment"]
		/// ["영웅 각성 별의 on / off / color를 변경한다. 마스터 정보 화면에서 계속 Call", "to change the color of the on / off / Hero awakening Star. Continue to Call the master Information Screen"]
		/// </summary>
		public void Refresh(eDir _eDir, int curRank, int curAwakening)
		{
			// The direction argument is passed through but ChangeStarEnableAndColor does not read
			// it; left and right differ only by the awakening count the caller supplies.
			ChangeStarEnableAndColor(_eDir, curRank, curAwakening);

			return;
		}

		/// <summary>
		/// ["#Comment"]
		/// ["영웅 각성 별의 on / off / color를 변경한다. 마스터 정보 화면에서 계속 Call", "to change the color of the on / off / Hero awakening Star. Continue to Call the master Information Screen"]
		/// </summary>
		public void ChangeStarEnableAndColor(eDir _eDir, int curRank, int curAwakening)
		{
			// Each star index is tested twice: rank first turns it on in the default sprite, then
			// awakening overrides it with the awakening sprite. Example: rank 5, awakening 2 gives
			// stars 0-1 in the awakening sprite, 2-4 in the default sprite, 5 and up hidden.
			for (int i = 0; i < m_StarSpriteList.Count; ++i)
			{
				if (m_StarSpriteList[i] == null)
				{
					continue;
				}

				if (i < curRank)
				{
					m_StarSpriteList[i].gameObject.SetActive(true);
					m_StarSpriteList[i].spriteName = m_DefaultStartIconSpriteName;
				}
				else
				{
					m_StarSpriteList[i].gameObject.SetActive(false);
				}

				// This check comes after the rank check so it wins; an index below curAwakening
				// but not below curRank is switched back on, so awakening above rank still shows
				// stars.
				if (i < curAwakening)
				{
					m_StarSpriteList[i].gameObject.SetActive(true);
					m_StarSpriteList[i].spriteName = m_AwakeningStartIconSpriteName;
				}
			}

			return;
		}
	}

	public AwakeningStar m_LeftAwakeningStar = new AwakeningStar();
	public AwakeningStar m_RightAwakeningStar = new AwakeningStar();

	[Serializable]
	public class AwakeningMasterInfo
	{
		//["@brief 클래스 설명", "@brief class Description"]
		//["@details 마스터 정보가 수정될 여지가 있는 부분을 클래스 단위로 일원화하여 관리한다.", "@details, the potential to be modified master information to manage the integrated unit in the class."]

		/**	@brief
		 >> public AwakeningMasterInfo() {}
		 >> public void Init()
		 >> public void Refresh(eGrowStatusType _eGrowStatusType, float curValue, float accumulatedValue)
		 */

		public UILabel m_AttackLabel;		    /// ["#Variable"]
												/// ["마스터 정보 공격력", "master information of attack"]

		public UILabel m_DefenseLabel;		    /// ["#Variable"]
												/// ["마스터 정보 방어력", "Master information of defense"]

		public UILabel m_HpLabel;				/// ["#Variable"]
												/// ["마스터 정보 체력", "Master information Stamina"]

		public UILabel m_ToolTip;
		public UILabel m_ToolTip_2;             /// ["#Variable"]
												/// ["마스터 정보의 마스터 툴팁 설명 Label", "master information of the tooltip String Label"]

		public UILabel m_AttackInfoLabel;	    /// ["#Variable"]
												/// ["마스터 정보 공격력 정보", "master Information attack information"]

		public UILabel m_DefenseInfoLabel;	    /// ["#Variable"]
												/// ["마스터 정보 방어력 정보", "master Information Protection Information"]

		public UILabel m_HpInfoLabel;		    /// ["#Variable"]
												/// ["마스터 정보 체력 정보", "master information Stamina Information"]

		//["#Comment"]
		//["마스터 정보의 Label을 초기화하며 영웅 각성 마스터 정보 화면에서 Call", "initialization of the Label information of the master screen and Hero awakening master Information"]
		public void Init()
		{
			if (m_AttackLabel != null)
			{
				m_AttackLabel.text = BaseManager<StringTable>.Instance.GetString("STRING_CHA_DAMAGE");
			}

			if (m_DefenseLabel != null)
			{
				m_DefenseLabel.text = BaseManager<StringTable>.Instance.GetString("STRING_CHA_DEFENSE");
			}

			if (m_HpLabel != null)
			{
				m_HpLabel.text = BaseManager<StringTable>.Instance.GetString("STRING_CHA_HP");
			}

			if (m_AttackInfoLabel != null)
			{
				m_AttackInfoLabel.text = string.Empty;
			}

			if (m_DefenseInfoLabel != null)
			{
				m_DefenseInfoLabel.text = string.Empty;
			}

			if (m_HpInfoLabel != null)
			{
				m_HpInfoLabel.text = string.Empty;
			}

			if (m_ToolTip != null)
			{
				m_ToolTip.text = BaseManager<StringTable>.Instance.GetString(eHavanaStringKey.STRING_MASTER_AWAKENING_ABILITY.ToString());
			}

			if (m_ToolTip_2 != null)
			{
				m_ToolTip_2.text = BaseManager<StringTable>.Instance.GetString(eHavanaStringKey.STRING_MASTER_AWAKENING_ABILITY_2.ToString());
			}

			return;
		}

		//["#Comment"]
		//["마스터 정보 Label을 갱신하며, 마스터 정보 화면에서 Call", "It updates the master's information Label, information Call on the master screen"]
		public void Refresh(eGrowStatusType _eGrowStatusType, float curValue, float accumulatedValue)
		{
			// Only the three percent-bonus types have labels; any other status type is ignored.
			// The label reads as the next step's gain then the total so far, e.g. 2 and 6 show
			// "+2.0% (6.0%)".
			switch (_eGrowStatusType)
			{
				case eGrowStatusType.AWAKENING_ENHANCE_PER_ATK:
					{
						if (m_AttackInfoLabel != null)
						{
							m_AttackInfoLabel.text = string.Format("+{0:F1}% ({1:F1}%)", curValue, accumulatedValue);
						}
					}
					break;
				case eGrowStatusType.AWAKENING_ENHANCE_PER_DEF:
					{
						if (m_DefenseInfoLabel != null)
						{
							m_DefenseInfoLabel.text = string.Format("+{0:F1}% ({1:F1}%)", curValue, accumulatedValue);
						}
					}
					break;
				case eGrowStatusType.AWAKENING_ENHANCE_PER_HP:
					{
						if (m_HpInfoLabel != null)
						{
							m_HpInfoLabel.text = string.Format("+{0:F1}% ({1:F1}%)", curValue, accumulatedValue);
						}
					}
					break;
			}

			return;
		}
	}

	[Header("[MasterInfo]")]


	public UISprite m_MaxIconSprite;	    /// ["#Variable"]
											/// ["최대각성이 되었을 때 나오는 아이콘 이미지의 Sprite", "When the maximum arousal occurs Sprite del icon image"]

	public UISprite m_IconSprite;		    /// ["#Variable"]
											/// ["아이콘 이미지의 Sprite", "del Sprite icon image"]

	public UISprite m_MaxGradeLineSprite;   /// ["#Variable"]
											/// ["등급 이미지(보석)의 Sprite", "Sprite of grade (gem) image"]

	public UISprite m_GradeLineSprite;	    /// ["#Variable"]
											/// ["등급 이미지(보석)의 Sprite", "Sprite of grade (gem) image"]

	public UILabel m_DescLabel;			    /// ["#Variable"]
											/// ["영웅이 각성 최대 단계(마지막 단계)에 도달하였을 때의 Description Label", "Description Label when the hero reaches the maximum step (the last step) arousal"]

	public UIGrid m_LeftStarGrid;		    /// ["#Variable"]
											/// ["좌측 각성 별의 Grid", "left to right arousal Grid star"]

	public UIGrid m_RightStarGrid;		    /// ["#Variable"]
											/// ["우측 각성 별의 Grid", "Grid awakening the right star"]

	public GameObject m_MaxAwakeningRank;   /// ["#Variable"]
											/// ["최대각성 일 때의 GameObject 상위", "earlier GameObject day of maximum arousal"]

	public GameObject m_NoMaxAwakeningRank; /// ["#Variable"]
											/// ["최대각성의 GameObject 하위", "GameObject maximum arousal Hardware"]

	public AwakeningMasterInfo m_AwakeningMasterInfo = new AwakeningMasterInfo();

	[Header("[Require]")]
	private const int MAX_REQUIRE_GRIDITEM_COUNT = 4;                           /// ["#Variable"]
																				/// ["요구 Grid Item의 최대값", "maximum value of the request Item Grid"]

	public GameObject m_AwakeningRequireGridItemPrefab;                         /// ["#Variable"]
																				/// ["영웅 각성의 본 요구 재료 Grid ItemrPrefab", "Hero awakening requirements of the original material Grid ItemrPrefab"]

	public UIGrid m_RequireGrid;									            /// ["#Variable"]
																				/// ["영웅 각성의 본 요구 재료 Grid Holder", "Hero awakening of the original requirements Materials Grid Holder"]

	public List<Ui_Troop_Awakening_Require_GridItem_EventHandler> m_Ui_Troop_Awakening_Require_GridItem_EventHandler_List = new List<Ui_Troop_Awakening_Require_GridItem_EventHandler>();
																				/// ["#Variable"]
																				/// ["영웅 각성의 요구 GridItem의 Script 리스트", "Hero awakening demand GridItem of the list of Script"]

	[Serializable]
	public class ButtonOnOff
	{
		/**	@brief
		 >> public ButtonOnOff() {  }
		 >> public void SetButtonEnable(bool enabled)
		 */

		public GameObject m_ButtonOn;      /// ["#Variable"]
										   /// ["각성 버튼이 Enable일 때의 GameObject", "release when the button is Enable GameObject"]

		public GameObject m_ButtonOff;     /// ["#Variable"]
										   /// ["각성 버튼이 Disable일 때의 GameObject", "when the wake button is disabled GameObject"]

		//["#Comment"]
		//["각성 버튼이 Enable/Disable 일 때의 처리", "when the Release of button Enable / Disable processing"]
		public void SetButtonEnable(bool enabled)
		{
			// Both objects are needed; if either is unassigned neither is toggled, so the two can
			// never be left showing the same state.
			if (m_ButtonOn == null || m_ButtonOff == null)
			{
				return;
			}

			m_ButtonOn.SetActive(enabled);
			m_ButtonOff.SetActive(!enabled);

			return;
		}
	}

	public ButtonOnOff m_AwakeningButton = new ButtonOnOff();			/// ["#Variable"]
																		/// ["각성 버튼", "Release button"]



	private CharacterInstanceData CHARACTER_INST_DATA { get; set; }			/// ["#Variable"]
																			/// ["Troop진입 시 캐릭터 개체 정보", "Character entity information when Troop entry"]

	private CharacterTemplateData CHARACTER_TEMPLATE_DATA { get; set; }		/// ["#Variable"]
																			/// ["캐릭터 템플릿 테이블 정보", "character templates Table Information"]

	private CharacterEnhanceTemplate CHARACTER_ENHANCE_TEMPLATE_DATA { get; set; }	/// ["#Variable"]
																					/// ["캐릭터 인챈트 템플릿 테이블 정보", "the character to enchant template table information"]

	public GameObject m_RankupEffectPrefab;										/// ["#Variable"]
																				/// ["영웅의 진화 이펙트", "the evolution of the hero Effect"]

	void OnEnable()
	{
		// Labels are reset before Refresh so stat lines that the current step does not grant stay
		// blank instead of keeping values from a previous hero.
		m_AwakeningMasterInfo.Init();

		// Registers this page with the manager on every enable so the manager can reach the open
		// awakening screen.
		BaseManager<TroopManager>.Instance.TROOP_AWAKENING_PAGE = this as Troop_Awakening_EventHandler;

		Init(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA);
		Refresh();

		return;
	}

	private void Init(CharacterInstanceData characterInstanceData)
	{
		if (characterInstanceData == null)
		{
			return;
		}

		CHARACTER_INST_DATA = characterInstanceData;
		CHARACTER_TEMPLATE_DATA = characterInstanceData.CharacterTemplate;
		CHARACTER_ENHANCE_TEMPLATE_DATA = BaseManager<CharacterEnhanceManager>.Instance.GetCharacterAwakeningEnhance(characterInstanceData.CharacterTemplate);

		return;
	}

	public void Refresh()
	{
		// Init returns early on a null instance, and the enhance template lookup may fail; in
		// either case nothing is redrawn and the previous display stays.
		if (CHARACTER_INST_DATA == null || CHARACTER_TEMPLATE_DATA == null || CHARACTER_ENHANCE_TEMPLATE_DATA == null)
		{
			return;
		}
		
		Refresh_Icon();

		if (IsMaxAwakeningRequireRank())/// 최대 각성
		{
			Refresh_Max();
		}
		else                            /// 최대 각성 X
		{
			Refresh_NoMax();
		}

		if (BaseManager<TroopManager>.Instance.TROOP_VIEW != null)
		{
			BaseManager<TroopManager>.Instance.TROOP_VIEW.UpdateTroopTabDot();
		}

		// 이미지 WWW 로딩 후 sprite 변경에 버그가 있기 때문에 소스로 해결 함. 각성 및 최대각성창에서 갱신 후에는 갱신 필수.
		if (BaseManager<TroopManager>.Instance.TROOP_VIEW != null)
		{
			// Per the note above, the troop view's character info must be refreshed after every
			// awakening screen refresh to work around sprite changes after image loading.
			BaseManager<TroopManager>.Instance.TROOP_VIEW.Refresh_CharInfo();
		}
		return;
	}

	private void Refresh_Icon()
	{
		if (m_IconSprite != null)
		{
			string sprite = string.Empty;

			/// ["진화 단계에 따라 Icon Sprite 결정", "Decide Icon Sprite evolution stage"]
			if (CHARACTER_INST_DATA.Rank < 4)
			{
				/// ["#Important"]
				sprite = BaseManager<CharacterManager>.Instance.GetCharacterInfo(CHARACTER_TEMPLATE_DATA, eCharacterInfoDataType.ICON);
			}
			else
			{
				/// ["#Important"]
				sprite = BaseManager<CharacterManager>.Instance.GetCharacterInfo(CHARACTER_TEMPLATE_DATA, eCharacterInfoDataType.ICON2);
			}

			/// ["#Important"]
			if (m_IconSprite != null)
			{
				m_IconSprite.spriteName = sprite;
			}
		}

		/// ["#Important"]
		/// ["등급에 따라 Grade Sprite 결정", "grade by determining Grade Sprite"]
		eCharacterProperty characterProperty = (eCharacterProperty)CHARACTER_TEMPLATE_DATA.GetInteger(eCharacterTemplateDataType.PROPERTY);
		CharacterPropertyInfo characterPropertyInfo = BaseManager<CharacterManager>.Instance.GetPropertyInfo(characterProperty.ToString());
		string characterRarity = ((eCharacterRarity)CHARACTER_TEMPLATE_DATA.GetInteger(eCharacterTemplateDataType.RARITY)).ToString();

		/// ["#Important"]
		if (characterPropertyInfo != null && m_GradeLineSprite != null)
		{
			string gradeImage = characterPropertyInfo.GetString(eCharacterPropertyInfo.GRID_IMAGE);
			// The grade sprite name is the property's grid image, the star separator, then the
			// rank, so rank 3 yields the grid image name followed by the separator and 3.
			string newGradeImage = StringUtils.Append(gradeImage, StringTable.Star, CHARACTER_INST_DATA.Rank.ToString());
			m_GradeLineSprite.spriteName = newGradeImage;
		}

		/// ["#Important"]
		if (m_DescLabel != null)
		{
			/// ["#Important"]
			m_DescLabel.text = BaseManager<StringTable>.Instance.GetString("STRING_AWAKENING_MAX");
		}

		return;
	}

	private void Refresh_Max()
	{
		/// ["#Important"]
		m_NoMaxAwakeningRank.SetActive(false);
		m_MaxAwakeningRank.SetActive(true);

		/// ["#Important"]
		if (m_MaxIconSprite != null)
		{
			string sprite = string.Empty;

			/// ["진화 단계에 따라 Icon Sprite 결정", "Decide Icon Sprite evolution stage"]
			if (CHARACTER_INST_DATA.Rank < 4)
			{
				/// ["#Important"]
				sprite = BaseManager<CharacterManager>.Instance.GetCharacterInfo(CHARACTER_TEMPLATE_DATA, eCharacterInfoDataType.ICON);
			}
			else
			{
				/// ["#Important"]
				sprite = BaseManager<CharacterManager>.Instance.GetCharacterInfo(CHARACTER_TEMPLATE_DATA, eCharacterInfoDataType.ICON2);
			}

			/// ["#Important"]
			if (m_MaxIconSprite != null)
			{
				m_MaxIconSprite.spriteName = sprite;
			}
		}

		/// ["#Important"]
		/// ["등급에 따라 Grade Sprite 결정", "grade by determining Grade Sprite"]
		eCharacterProperty characterProperty = (eCharacterProperty)CHARACTER_TEMPLATE_DATA.GetInteger(eCharacterTemplateDataType.PROPERTY);
		CharacterPropertyInfo characterPropertyInfo = BaseManager<CharacterManager>.Instance.GetPropertyInfo(characterProperty.ToString());
		string characterRarity = ((eCharacterRarity)CHARACTER_TEMPLATE_DATA.GetInteger(eCharacterTemplateDataType.RARITY)).ToString();

		/// ["#Important"]
		if (characterPropertyInfo != null && m_MaxGradeLineSprite != null)
		{
			string gradeImage = characterPropertyInfo.GetString(eCharacterPropertyInfo.GRID_IMAGE);
			string newGradeImage = StringUtils.Append(gradeImage, StringTable.Star, CHARACTER_INST_DATA.Rank.ToString());
			m_MaxGradeLineSprite.spriteName = newGradeImage;
		}

		return;
	}

	private void Refresh_NoMax()
	{
		if (m_NoMaxAwakeningRank == null || m_MaxAwakeningRank == null || m_LeftStarGrid == null || m_RightStarGrid == null)
		{
			return;
		}

		m_NoMaxAwakeningRank.SetActive(true);
		m_MaxAwakeningRank.SetActive(false);

		m_LeftAwakeningStar.Refresh(AwakeningStar.eDir.LEFT, CHARACTER_INST_DATA.Rank, CHARACTER_INST_DATA.AwakeningRank);

		// The right side previews one awakening step ahead of the left side, with the same rank.
		m_RightAwakeningStar.Refresh(AwakeningStar.eDir.RIGHT, CHARACTER_INST_DATA.Rank, CHARACTER_INST_DATA.AwakeningRank + 1);

		// Grids are repositioned after stars are toggled so hidden stars do not leave gaps.
		m_LeftStarGrid.Reposition();
		m_RightStarGrid.Reposition();

		Refresh_MasterInfo();

		Refresh_Require();

		UpdateEnableAwakeningButton();
	}

	public void Refresh_MasterInfo()
	{
		float prevAttackValue = 0.0f;
		float prevDefenseValue = 0.0f;
		float prevHpValue = 0.0f;

		// Sums the bonuses of every step already completed, indices 0 to AwakeningRank - 1; steps
		// with no table row are skipped and add nothing.
		for (int i = 0; i < CHARACTER_INST_DATA.AwakeningRank; ++i)
		{
			Nullable<CharacterEnhanceTemplate.stReinforceRequire> requireRank = CHARACTER_ENHANCE_TEMPLATE_DATA.GetAwakeningRequireRank(i);
			
			if (requireRank.HasValue == false)
			{
				continue;
			}

			for (int j = 0; j < requireRank.Value.awakeningAbilityList.Count; ++j)
			{
				int statusType;
				float value;

				if (BaseManager<CharacterManager>.Instance.GetAbilityData(requireRank.Value.awakeningAbilityList[j], out statusType, out value))
				{
					eGrowStatusType eGrowStatusType = (eGrowStatusType)statusType;

					switch (eGrowStatusType)
					{
						case eGrowStatusType.AWAKENING_ENHANCE_PER_ATK:
							{
								prevAttackValue += value;
							}
							break;
						case eGrowStatusType.AWAKENING_ENHANCE_PER_DEF:
							{
								prevDefenseValue += value;
							}
							break;
						case eGrowStatusType.AWAKENING_ENHANCE_PER_HP:
							{
								prevHpValue += value;
							}
							break;
					}
				}
			}
		}
		
		// The row at the current awakening rank is the step about to be taken, so its values are
		// the "next" gain paired with the totals summed above.
		Nullable<CharacterEnhanceTemplate.stReinforceRequire> curRequireRank = CHARACTER_ENHANCE_TEMPLATE_DATA.GetAwakeningRequireRank(CHARACTER_INST_DATA.AwakeningRank);
		
		if (curRequireRank.HasValue)
		{
			for (int j = 0; j < curRequireRank.Value.awakeningAbilityList.Count; ++j)
			{
				int statusType;
				float value;

				if (BaseManager<CharacterManager>.Instance.GetAbilityData(curRequireRank.Value.awakeningAbilityList[j], out statusType, out value))
				{
					eGrowStatusType eGrowStatusType = (eGrowStatusType)statusType;

					switch (eGrowStatusType)
					{
						case eGrowStatusType.AWAKENING_ENHANCE_PER_ATK:
							{
								m_AwakeningMasterInfo.Refresh(eGrowStatusType, value, prevAttackValue);
							}
							break;
						case eGrowStatusType.AWAKENING_ENHANCE_PER_DEF:
							{
								m_AwakeningMasterInfo.Refresh(eGrowStatusType, value, prevDefenseValue);
							}
							break;
						case eGrowStatusType.AWAKENING_ENHANCE_PER_HP:
							{
								m_AwakeningMasterInfo.Refresh(eGrowStatusType, value, prevHpValue);
							}
							break;
					}
				}
			}
		}
	}

	private bool IsMaxAwakeningRequireRank()
	{
		return CHARACTER_ENHANCE_TEMPLATE_DATA.IsMaxAwakeningRequireRank(CHARACTER_INST_DATA.AwakeningRank);
	}

	public void Refresh_Require()
	{
		Nullable<CharacterEnhanceTemplate.stReinforceRequire> requireRank = CHARACTER_ENHANCE_TEMPLATE_DATA.GetAwakeningRequireRank(CHARACTER_INST_DATA.AwakeningRank);
		if (requireRank.HasValue)
		{
			CreateAwakeningRequire(requireRank.Value.nRequireItemID, requireRank.Value.nRequireItemCount);
		}
	}

	public void CreateAwakeningRequire(List<int> requireItemIDList, List<int> requireItemCountList)
	{
		// Old material slots are destroyed and the list cleared before the length check, so
		// mismatched data leaves an empty grid and an empty list.
		NGUITools.DestroyChildren(m_RequireGrid.transform);

		m_Ui_Troop_Awakening_Require_GridItem_EventHandler_List.Clear();

		if (requireItemIDList.Count != requireItemCountList.Count)
		{
			return;
		}

		// Always builds exactly four slots; slots beyond the required items are initialised as
		// empty and kept out of the list, so they never affect IsSatisfied_Require. Materials past
		// the fourth are not shown or checked.
		for (int i = 0; i < MAX_REQUIRE_GRIDITEM_COUNT; ++i)
		{
			/// ["#Important"]
			
			GameObject awakeningRequireGridItemObject = NGUITools.AddChild(m_RequireGrid.gameObject, m_AwakeningRequireGridItemPrefab);
			if (awakeningRequireGridItemObject != null)
			{
				Ui_Troop_Awakening_Require_GridItem_EventHandler ui_Troop_Awakening_Require_GridItem_EventHandler = awakeningRequireGridItemObject.GetComponent<Ui_Troop_Awakening_Require_GridItem_EventHandler>();
				if (ui_Troop_Awakening_Require_GridItem_EventHandler != null)
				{
					if (i < requireItemIDList.Count)
					{
						m_Ui_Troop_Awakening_Require_GridItem_EventHandler_List.Add(ui_Troop_Awakening_Require_GridItem_EventHandler);
						ui_Troop_Awakening_Require_GridItem_EventHandler.Init(true, requireItemIDList[i], requireItemCountList[i]);
						ui_Troop_Awakening_Require_GridItem_EventHandler.PARENT = this;

					}
					else
					{
						ui_Troop_Awakening_Require_GridItem_EventHandler.Init(false, 0, 0);
					}
				}
			}
		}
		
		m_RequireGrid.Reposition();
	}

	private void UpdateEnableAwakeningButton()
	{
		// Starts enabled and is switched off by the first failing check; the order matches
		// OnClick_Awakening so the button state agrees with the popup shown.
		m_AwakeningButton.SetButtonEnable(true);

		if (!IsSatisfied_RankWithAwakeningRank())
		{
			m_AwakeningButton.SetButtonEnable(false);
		}

		else if (!IsSatisfied_Require())
		{
			m_AwakeningButton.SetButtonEnable(false);
		}
	}

	public void OnClick_Awakening()
	{
		/**	@brief
		 >> public void OnClick_Awakening()
			=> private bool IsSatisfied_RankWithAwakeningRank()
			=> private bool IsSatisfied_Require()
		 */

		if (!IsSatisfied_RankWithAwakeningRank())
		{
			BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_AWAKENING_PREVIOUS_STEP_COMPLETE"), null);
			return;
		}

		else if (!IsSatisfied_Require())
		{
			BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_AWAKENING_ITEM_SHORTAGE"), null);
			return;
		}

		BaseManager<TroopManager>.Instance.SendAwakeningRankUpCharacter();

		return;
	}

	private bool IsSatisfied_RankWithAwakeningRank()
	{
		// Awakening may only be taken while the awakening rank is below the hero's rank, e.g. rank
		// 5 allows awakening ranks 0 to 4 to step up.
		return CHARACTER_INST_DATA.AwakeningRank < CHARACTER_INST_DATA.Rank ? true : false;
	}

	private bool IsSatisfied_Require()
	{
		// An empty list counts as satisfied, so a step with no materials or a failed layout does
		// not block the request.
		for (int i = 0; i < m_Ui_Troop_Awakening_Require_GridItem_EventHandler_List.Count; ++i)
		{
			if (!m_Ui_Troop_Awakening_Require_GridItem_EventHandler_List[i].IsSatisfied())
			{
				return false;
			}
		}

		return true;
	}

	public void MakeTroopRankUpEffectPrefab(stTroopBackup _backup)
	{
		if (m_RankupEffectPrefab == null)
		{
			return;
		}

		// A null parent adds the effect at the scene root rather than under this panel.
		GameObject RankupPopupUObj = NGUITools.AddChild(null, m_RankupEffectPrefab);	/// ["#Important"]

		if (RankupPopupUObj == null)
		{
			return;
		}

		UI_Troop_Summon_Awakening_EventHandler rankupPopup = RankupPopupUObj.GetComponent<UI_Troop_Summon_Awakening_EventHandler>();
		if (rankupPopup == null)
		{
			return;
		}
		rankupPopup.PrevInfo = _backup;

		// The popup destroys the object it passes back when touched, which removes the effect.
		rankupPopup.SetOkCallBack(this._AnyTouch, new object[0]);
		rankupPopup.Init(eSummonPopupType.TROOP_AWAKENING);
	}

	private void _AnyTouch(GameObject UIObject, object[] arrParams = null)
	{
		if (UIObject != null)
		{
			Destroy(UIObject);
		}
	}
}

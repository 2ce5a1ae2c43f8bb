/*
 * Drives a health bar board. It shows current health as a fill ratio and a label, eases a second
 * trailing bar down to the new value after damage, and keeps a grid of buff icon boards. SetData
 * takes typed updates for the board type, max and current HP, the property pair, the buff list and
 * buff removal, and HP and property changes set m_bRefresh. UpdateBoard runs only after
 * base.UpdateBoard succeeds. It applies a pending refresh to the progress bar, queues a trailing
 * step, ticks the buff boards and eases the trailing bar. The board hides itself once current
 * health is zero or below.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class HPBoard : BaseBoard
{
	/// <summary>
	/// One queued damage step for the trailing bar; UpdateBoard reads START_TIME of the head entry
	/// to decide when easing may begin.
	/// </summary>
	private struct stHPAnimation
	{
		public float START_TIME;
		public float START_VALUE;
		public float END_VALUE;
	}

	/// <summary>
	/// Starts true so the first successful UpdateBoard writes the bar and label before any HP data
	/// arrives.
	/// </summary>
	private bool m_bRefresh = true;
	/// <summary>
	/// Pending trailing steps, oldest first; while it is non-empty UpdateBoard keeps
	/// m_animationTween enabled.
	/// </summary>
	private List<stHPAnimation> m_listHPAnimation = new List<stHPAnimation>(); 

	[SerializeField]
	private UISprite			m_TypeSprite = null;
	[SerializeField]
	private UILabel				m_HPLabel = null;
	[SerializeField]
	private UIProgressBar		m_progressBar = null;
	[SerializeField]
	private UISprite			m_animationBar = null;
	[SerializeField]
	private UITweener			m_animationTween = null;
	[SerializeField]
	private GameObject[] m_arrBuffIcon = null;

	[SerializeField]
	private bool m_bUseFade = false;

	private eBoardType m_boardType;
	private int m_nMaxHP;
	private int m_nCurrentHP;
	private eCharacterProperty m_charProperty;
	private bool m_bValidProperty = false;
	private eCharacterSoldier m_typeProperty;
	private bool m_bValidTypeProperty = false;

	[NonSerialized]
	private List<SkillStat> m_listSkillStat = null;

	public override eBoardType GetBoardType()
	{
		return m_boardType;
	}

	public override void Init()
	{
		base.Init();

		if(null != m_listSkillStat)
			m_listSkillStat.Clear();

		if(null != m_BuffIconBoardList)
			m_BuffIconBoardList.Clear();

		if( null != m_BoardBuffGrid)
		{
			NGUITools.DestroyChildren(m_BoardBuffGrid.gameObject.transform);
		}
	}

	/// <summary>
	/// Called right after the progress bar gets a new value. A rise snaps the trailing bar up and
	/// drops every queued step; a fall or no change queues a step that starts after a delay.
	/// </summary>
	void _RefreshHPAnimation()
	{
		if(null == m_progressBar) return;
		if(null == m_animationBar) return;

		float fEndValue = m_progressBar.value;
		float fAnimationValue = m_animationBar.fillAmount;

		if( fEndValue > fAnimationValue)
		{
			//갑자기 회복한 경우
			m_animationBar.fillAmount = fEndValue;
			m_listHPAnimation.Clear();
			return;
		}

		stHPAnimation stHPAnimation = new stHPAnimation();

		float fInterval = 1;

		//이펙트가 동작중이면.. 0.3의 시간이 있음으로.. 이펙트 동작중에 또 다른 뎀이 들어온다면
		//그때 인터발 타임을 약간 줄여서 자연스럽게~~
		if(0 < m_listHPAnimation.Count)
			fInterval = 0.2f;

		// Example: with a step already queued, a hit at realtime 10.0 gets START_TIME 10.2 instead
		// of 11.0.
		stHPAnimation.START_TIME 	= Time.realtimeSinceStartup + fInterval;
		stHPAnimation.START_VALUE	= fAnimationValue;
		stHPAnimation.END_VALUE 	= fEndValue;

		m_listHPAnimation.Add(stHPAnimation);
	}

	public override void SetData(eBoardDataType boardDataType, stGetCustomData stSetData = default(stGetCustomData))
	{
		base.SetData(boardDataType, stSetData);

		switch (boardDataType) 
		{
		case eBoardDataType.E_BOARD_DATA_SET_HPBOARD_SET_TYPE:
			{
				// Temp_Object1 is unboxed straight to eBoardType, so it must hold that enum; the
				// hero HP type starts almost invisible at alpha 0.01.
				m_boardType = (eBoardType)stSetData.Temp_Object1;

				switch (m_boardType) 
				{
				case eBoardType.E_BOARD_TYPE_HP:	// 영웅 이마 체력보드
					{
					
						if(null != m_widget)
						{
							m_widget.alpha = 0.01f;
						}
					}
					break;

				}
			}
			break;
		case eBoardDataType.E_BOARD_DATA_SET_MAX_HP:
			{
				// A null Temp_Int1 leaves the previous max in place and requests no refresh.
				int? nMaxHP = stSetData.Temp_Int1;
				if (nMaxHP != null) 
				{
					m_nMaxHP = nMaxHP.Value;
					m_bRefresh = true;	
				}
			}
			break;
		case eBoardDataType.E_BOARD_DATA_SET_CURRENT_HP:
			{
				int? nCurrentHP = stSetData.Temp_Int1;
				if (nCurrentHP != null) 
				{
					// The Damage animator flag is set only on a drop from the stored value, and
					// only while the board object is active.
					if( m_nCurrentHP > nCurrentHP.Value
						&& null != SELF_ANIMATOR && SelfObject.activeSelf)
						SELF_ANIMATOR.SetBool("Damage", true);

					m_nCurrentHP = nCurrentHP.Value;
					m_bRefresh = true;
					switch (m_boardType) 
					{
					case eBoardType.E_BOARD_TYPE_HP:
						{
							// For the hero HP board, any value other than full health sets the
							// inherited m_bHideOption flag and restarts m_fVIewElapsedTime from
							// zero.
							if(m_nMaxHP != m_nCurrentHP)
							{
								m_bHideOption = true;
								m_fVIewElapsedTime = 0;
							}
						}
						break;
					}	

				}
			}
			break;
		case eBoardDataType.E_BOARD_DATA_SET_CHAR_PROPERTY:
			{
				// The property and the soldier type each set their own valid flag; _SetSprite does
				// nothing until both have arrived, in either order.
				eCharacterProperty charProperty = (eCharacterProperty)stSetData.Temp_Object1;
				m_charProperty = charProperty;
				m_bRefresh = true;
				m_bValidProperty = true;

				_SetSprite();
			}
			break;
		case eBoardDataType.E_BOARD_DATA_SET_CHAR_TYPE_PROPERTY:
			{
				eCharacterSoldier eTypeProperty = (eCharacterSoldier)stSetData.Temp_Object1;
				m_typeProperty = eTypeProperty;
				m_bRefresh = true;
				m_bValidTypeProperty = true;			

				_SetSprite();
			}
			break;
		case eBoardDataType.E_BOARD_DATA_SET_SKILL_BUFF:
			{
				// The list is kept by reference, so a later E_BOARD_DATA_REMOVE_SKILL_BUFF removes
				// from the caller's list object.
				m_listSkillStat = stSetData.Temp_Object1 as List<SkillStat>;	
				
				_CreateBuffIcon(m_listSkillStat);
			}
			break;
		case eBoardDataType.E_BOARD_DATA_REMOVE_SKILL_BUFF:
			{
				SkillStat skillStat = stSetData.Temp_Object1 as SkillStat;

				if(null == m_listSkillStat)
					return;

				if(null != skillStat && m_listSkillStat.Contains(skillStat))
				{
					m_listSkillStat.Remove(skillStat);
				}
			}
			break;
		}
	}

	private void _SetSprite()
	{
		if(false == m_bValidProperty || false == m_bValidTypeProperty)
			return;

		// The enum names from ToString() are the lookup keys; the sprite name passes the soldier
		// icon first and the property icon second to StringUtils.Append.
		CharacterPropertyInfo propertyInfo = BaseManager<CharacterManager>.Instance.GetPropertyInfo(m_charProperty.ToString());
		CharacterSoldierInfo typeInfo = BaseManager<CharacterManager>.Instance.GetSoldierInfo(m_typeProperty.ToString());

		string propertyIcon = propertyInfo.GetString(eCharacterPropertyInfo.ICON_2);
		string typeIcon = typeInfo.GetString(eCharacterSoldierInfo.ICON_1);

		string iconName = StringUtils.Append(typeIcon, propertyIcon);

		if(null != m_TypeSprite)
			m_TypeSprite.spriteName = iconName;
	}

	public override bool UpdateBoard()
	{
		if (false == base.UpdateBoard())
			return false;
		
		if (true == m_bRefresh)
		{
			// Example: 30 of 120 gives 0.25. If either value is zero or below, the ratio is forced
			// to 0, which also covers a max of 0.
			float fHP = (float) m_nCurrentHP / (float) m_nMaxHP;
		
			if( m_nCurrentHP <= 0 || m_nMaxHP <= 0 )
				fHP = 0.0f;

			m_progressBar.value = fHP ;

			if(null != m_HPLabel)
				m_HPLabel.text = m_nCurrentHP.ToString();

			// Must follow the progress bar write, because _RefreshHPAnimation compares that new
			// value with the trailing bar's fill.
			_RefreshHPAnimation();

			m_bRefresh = false;
		}

		// Buff boards tick on every successful update, not only when a refresh is pending.
		_UpdateBuff();

		if(0 < m_listHPAnimation.Count)
		{
			if(null != m_animationTween && false == m_animationTween.enabled)
				m_animationTween.enabled = true;

			// Only the head step moves the bar; later steps wait until it is dequeued.
			if(m_listHPAnimation[0].START_TIME <= Time.realtimeSinceStartup)
			{
				// Each call closes gap × smoothDeltaTime of the remaining gap. Example: a gap of
				// 0.5 at 0.02s closes 0.01. The step is dequeued once the bar is within 0.01 of
				// the target.
				float fGap = m_animationBar.fillAmount - m_progressBar.value;
				fGap *= Time.smoothDeltaTime;

				m_animationBar.fillAmount = m_animationBar.fillAmount - fGap;

				float fResultGap = m_animationBar.fillAmount - m_progressBar.value;

				if(0.01f > Math.Abs(fResultGap))
				{
					m_listHPAnimation.RemoveAt(0);
				}
			}
		}
		else 
		{
			if(null != m_animationTween && m_animationTween.enabled)
				m_animationTween.enabled = false;
		}

		// Runs after the bar update on every successful call, so the final value is written before
		// the board is hidden.
		if( m_nCurrentHP <= 0)
			ShowBoard(false);
	

		return true;
	}

	void _RefreshBuffIcon()
	{
		_InitBuffIcon();

		if(null == m_arrBuffIcon || null == m_listSkillStat) 
			return;

		m_TempBuffIconList.Clear();
		for(int index =0; index < m_listSkillStat.Count; ++index)
		{
			if(null == m_listSkillStat[index])
				continue;

			// 버프 아이콘 id가 0 = 버프 아이콘 보여주지 않기. 임시처리.
			int nBuffIconId = m_listSkillStat[index].Template.GetInteger(eSkillTemplateProperty.SKILL_BUFF_ICON);
			if(0 == nBuffIconId)
				continue;

			m_TempBuffIconList.Add(m_listSkillStat[index]);
		}
		m_TempBuffIconList = m_TempBuffIconList.Distinct().ToList();


		for(int index =0; index < m_arrBuffIcon.Length
							&& index < m_TempBuffIconList.Count; ++index)
		{
			if(null == m_arrBuffIcon[index])
				continue;
				
			m_arrBuffIcon[index].SetActive(true);

			UISprite buffIcon = m_arrBuffIcon[index].GetComponent<UISprite>();

			if(null != buffIcon)
			{
				SkillManager.stSkillBuffIconData buffInfo;
				BaseManager<SkillManager>.Instance.GetSkillBuffIconData(m_TempBuffIconList[index].Template.GetInteger(eSkillTemplateProperty.SKILL_BUFF_ICON).ToString(), out buffInfo);

				buffIcon.spriteName = buffInfo.BuffIconName;
			}

		}
	}

	/// <summary>
	/// Deactivates every non-null fixed icon slot; null slots are skipped.
	/// </summary>
	void _InitBuffIcon()
	{
		if(null == m_arrBuffIcon) 
			return;

		for(int index =0; index < m_arrBuffIcon.Length; ++index)
		{
			if(null == m_arrBuffIcon[index])
				continue;

			m_arrBuffIcon[index].SetActive(false);
		}
	}

	[SerializeField]
	private GameObject m_BoardBuffPrefab = null;
	[SerializeField]
	private UIGrid m_BoardBuffGrid = null;

	private List<SkillStat> m_TempBuffIconList = new List<SkillStat>();

	private List<BuffIconBoard> m_BuffIconBoardList = new List<BuffIconBoard>();

	/// <summary>
	/// Returns true when a board already shows this stat, either the same object or one with the
	/// same SkillDataIndex. In the second case that board is re-initialised with the new stat
	/// instead of a new board being added.
	/// </summary>
	bool _IsSameSkillStat(SkillStat skillStat)
	{
		for(int i =0; i < m_BuffIconBoardList.Count; ++i)
		{
			if(null == m_BuffIconBoardList[i])
				continue;

			if(skillStat == m_BuffIconBoardList[i].m_SkillStat)
				return true;

			if(null != m_BuffIconBoardList[i].m_SkillStat
				&& skillStat.SkillDataIndex == m_BuffIconBoardList[i].m_SkillStat.SkillDataIndex)
			{
				m_BuffIconBoardList[i].Init(skillStat);
				return true;
			}
		}

		return false;
	}


	/// <summary>
	/// Gives the BuffIconBoard of the first inactive grid child, or null when every child is active
	/// or the grid is empty.
	/// </summary>
	BuffIconBoard _GetOffFirstBuffIconBoard()
	{
		for(int i =0, nCount = m_BoardBuffGrid.transform.childCount; i < nCount; ++i)
		{
			if(true == m_BoardBuffGrid.transform.GetChild(i).gameObject.activeSelf)
				continue;

			return m_BoardBuffGrid.transform.GetChild(i).GetComponent<BuffIconBoard>();
		}

		return null;
	}

	/// <summary>
	/// Keeps non-null stats with a non-zero buff icon id, then for each one reuses a matching board
	/// or adds a new one, and repositions the grid.
	/// </summary>
	void _CreateBuffIcon(List<SkillStat> skillStatList)
	{
		
		if(null == skillStatList) 
			return;

		m_TempBuffIconList.Clear();
		for(int index =0; index < skillStatList.Count; ++index)
		{
			if(null == skillStatList[index])
				continue;

			// 버프 아이콘 id가 0 = 버프 아이콘 보여주지 않기. 임시처리.
			int nBuffIconId = skillStatList[index].Template.GetInteger(eSkillTemplateProperty.SKILL_BUFF_ICON);
			if(0 == nBuffIconId)
				continue;

			m_TempBuffIconList.Add(skillStatList[index]);
		}
		// Drops repeated entries and keeps first-seen order.
		m_TempBuffIconList = m_TempBuffIconList.Distinct().ToList();

		for(int index =0; index < m_TempBuffIconList.Count; ++index)
		{
			// Stats are matched to existing boards by list position; positions past the end of the
			// board list always get a new board.
			if(index < m_BuffIconBoardList.Count)
			{
				//이펙트 디스터리 된값이 들어 있을경우 삭제 처리.
				if(null == m_BuffIconBoardList[index].m_SkillStat)
				{
					m_BuffIconBoardList.RemoveAt(index);
					continue;
				}

				if(true == _IsSameSkillStat(m_TempBuffIconList[index]))
					continue;

				_CreateBuffIconBorad(index);
					
			}
			else
			{
				//없을시 생성
				_CreateBuffIconBorad(index);
			}
		}

		m_BoardBuffGrid.Reposition();
	}

	/// <summary>
	/// Instantiates the prefab under the grid, initialises it with the stat at index in
	/// m_TempBuffIconList and records it; the index must be valid for that list.
	/// </summary>
	void _CreateBuffIconBorad(int index)
	{
		GameObject buffIconBoardInstance = NGUITools.AddChild(m_BoardBuffGrid.gameObject, m_BoardBuffPrefab);

		if(null != buffIconBoardInstance)
		{								
			BuffIconBoard newBuffIconBoard = buffIconBoardInstance.GetComponent<BuffIconBoard>();

			if(null != newBuffIconBoard)
			{
				newBuffIconBoard.Init( m_TempBuffIconList[index] );

				m_BuffIconBoardList.Add(newBuffIconBoard);
			}
		}	
	}

	/// <summary>
	/// A board whose UpdateBuff returns true is dropped from the list and the grid is repositioned;
	/// null or inactive entries are skipped.
	/// </summary>
	void _UpdateBuff()
	{
		//가지고 있는 이펙크 Duration 체크 해서 가내 처리 해서 리포지션 호출
		for(int i =0; i < m_BuffIconBoardList.Count; ++i)
		{
			if(null == m_BuffIconBoardList[i])
				continue;

			if(false == m_BuffIconBoardList[i].gameObject.activeSelf)
				continue;

			if(true ==  m_BuffIconBoardList[i].UpdateBuff())
			{
				m_BuffIconBoardList.RemoveAt(i);
				m_BoardBuffGrid.Reposition();
			}
		}
		
	}


}

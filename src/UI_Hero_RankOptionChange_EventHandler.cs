/*
 * Runs a potential-reroll panel for one item of one character. SetItem draws the fixed minimum and
 * maximum rows from m_itemMinInfo and m_itemMaxInfo, and then calls Refresh. Refresh switches the
 * confirm button on the option-change ticket count and redraws the current and result rows.
 * OnClickOK opens a confirm box whose OK button calls _SendChange by name. _SendChange sends the
 * request, and OnRecvRankOptionChange then advances the mode, forwards the reply and opens the
 * result popup. In CHANGE mode the current rows show m_prevItemInstanceInfo and the result rows
 * show m_itemInstanceInfo compared against it.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_Hero_RankOptionChange_EventHandler : UI_Hero_OptionChange_EventHandler
{
	// 최소, 최대 영웅 능력치 핸들러
	[SerializeField]
	UI_Hero_ItemStat_EventHandler[] m_arrMinMainStatEventHandler;
	[SerializeField]
	UI_Hero_ItemStat_EventHandler[] m_arrMaxMainStatEventHandler;

	// 현재 능력치 핸들러
	[SerializeField]
	UI_Hero_ItemStat_EventHandler[] m_arrCurrentStatEventHandler;

	// 잠재능력 재설정 결과 핸들러
	[SerializeField]
	UI_Hero_ItemStat_EventHandler[] m_arrNextStatEventHandler;

	[SerializeField]
	GameObject m_ResultPopupPrefab;


	/// <summary>
	/// Calls the base first, then fills the min and max rows with no comparison item, so they
	/// always draw in the normal state. Refresh runs last so the buttons and rows match the new
	/// item.
	/// </summary>
	public override void SetItem( CharacterInstanceData charInstanceData ,  ItemInstanceInfo itemInstanceInfo  )
	{
		base.SetItem( charInstanceData , itemInstanceInfo );

		// 능력치 최솟값
		if( m_arrMinMainStatEventHandler != null )
		{
			_RefreshSubStat( m_itemMinInfo , null , m_arrMinMainStatEventHandler );
		}

		// 능력치 최댓값
		if( m_arrMaxMainStatEventHandler != null  )
		{
			_RefreshSubStat( m_itemMaxInfo , null , m_arrMaxMainStatEventHandler );
		}

		if(m_OptionChangeDescLabel != null)
		{
			m_OptionChangeDescLabel.text = BaseManager<StringTable>.Instance.GetString("STRING_TEMP_983");
		}

		Refresh();
	}

		
	public override void Refresh()
	{
		if( m_itemInstanceInfo == null || m_charInstanceData == null )
		{
			return;
		}

		// Only the ticket count picks the button: a count of 0 shows m_OKButton_OFF, and any
		// positive count shows m_OKButton_ON.
		int count = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetWealthItemCount( eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_OPTION_CHANGE_TICKET );
		
		if( count > 0 )
		{
			// 확인 버튼
			if( m_OKButton_ON != null )
			{
				m_OKButton_ON.SetActive( true );
			}
			
			if( m_OKButton_OFF != null )
			{
				m_OKButton_OFF.SetActive( false );
			}
		}
		else
		{	
			// 확인 버튼
			if( m_OKButton_ON != null )
			{
				m_OKButton_ON.SetActive( false );
			}
			
			if( m_OKButton_OFF != null )
			{
				m_OKButton_OFF.SetActive( true );
			}
		}
		
		if( m_Ticket_Count_Label != null )
		{
			m_Ticket_Count_Label.text = count.ToString();
		}

		if( m_equippage_eventhandler != null && m_ItemPos != null )
		{
			GetItem(m_itemInstanceInfo);
		}

		#region 잠재능력 재설정 재료정보
		{
			List< stOptionChangeRequire > requireItemInfo = BaseManager<ItemManager>.Instance.GetOptionChangeList( m_itemInstanceInfo.Template.ItemRank );

			for (int i = 0; i < requireItemInfo.Count; ++i)
			{
				stOptionChangeRequire require = requireItemInfo[i];
				int nItemCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount( require.nItemID );

				if(  nItemCount >= require.nItemCount || requireItemInfo.Count - 1 == i )
				{
					break;
				}
			}
		}
		#endregion
		
		// Current rows are drawn before result rows; each reads a different item depending on
		// m_mode.
		_RefreshCurrentStat();

		_RefreshNextStat();
	}

	// 장비 잠재능력 값
	protected override void _RefreshCurrentStat()
	{
		// In CHANGE mode the left side shows the previous item, so the old and new potentials
		// appear side by side.
		ItemInstanceInfo itemInfo = null;

		if( m_mode == eOptionChangeMode.CHANGE )
		{
			itemInfo = m_prevItemInstanceInfo;
		}
		else
		{
			itemInfo = m_itemInstanceInfo;
		}

		if( itemInfo == null )
		{
			return;	
		}


		_RefreshSubStat( itemInfo , null ,  m_arrCurrentStatEventHandler );
	}

	/// <summary>
	/// In NORMAL mode no reroll has happened yet, so the result rows are left as they were.
	/// </summary>
	protected override void _RefreshNextStat()
	{
		// In NORMAL mode no reroll has happened yet, so the result panel is left untouched.
		if( m_mode == eOptionChangeMode.NORMAL)
		{
			return;
		}

		ItemInstanceInfo itemInfo =  m_itemInstanceInfo;
		ItemInstanceInfo compareItemInfo = m_prevItemInstanceInfo;

		if( itemInfo == null )
		{
			return;
		}

		_RefreshSubStat( itemInfo , compareItemInfo , m_arrNextStatEventHandler );
	}

	/// <summary>
	/// Walks the DYNAMIC_1 grow values and writes one row per value. It stops at the shorter of the
	/// value list and the row array, so extra rows keep whatever they showed before. The label key
	/// is "STRING_" plus the status type's enum name.
	/// </summary>
	protected override void _RefreshSubStat( ItemInstanceInfo itemInfo , ItemInstanceInfo compareItemInfo , UI_Hero_ItemStat_EventHandler[] arrRankStat )
	{
		if( arrRankStat == null || itemInfo == null )
		{
			return;
		}

		GrowTemplateData growTypeData = itemInfo.GetGrowTypeData( eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1 );
		GrowTemplateData compareGrowTypeData = null;

		if( compareItemInfo != null )
		{
			compareGrowTypeData = compareItemInfo.GetGrowTypeData( eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1 );
		}

		if( growTypeData != null && growTypeData.VALUES.Count > 0 )
		{
			for( int i = 0 , j = 0 ; i < growTypeData.VALUES.Count && j < arrRankStat.Length ; j++ , i++ )
			{
				stGrowValue value = growTypeData.VALUES[i];

				float compareValue = 0.0f;
				// The shown value comes from GetValue by status type, not from value.fValue.
				float resultValue = growTypeData.GetValue( value.statusType );

				eItemStatStateType statState = eItemStatStateType.ITEM_STAT_NORMAL;

				if( compareGrowTypeData == null )
				{
					statState = eItemStatStateType.ITEM_STAT_NORMAL;
					compareValue = resultValue;
				}
				else
				{
					// When the earlier item had 0 for this stat, the row is marked CHANGE rather
					// than UP. For example, 0 before and 5 now gives CHANGE showing 5. Otherwise
					// the CompareFloat sign picks UP, DOWN or NORMAL. Every branch displays the
					// new value.
					compareValue = compareGrowTypeData.GetValue( value.statusType );

					int compareResult = HavanaGlobal.CompareFloat( resultValue , compareValue ); 

					// 기존 이펙트값이 0일 경우
					if( compareValue == 0 )
					{
						compareValue = resultValue;
						statState = eItemStatStateType.ITEM_STAT_CHANGE;
					}
					else if( compareResult > 0 )
					{
						statState = eItemStatStateType.ITEM_STAT_UP;
						compareValue = resultValue;
					}
					else if( compareResult < 0 )
					{
						statState = eItemStatStateType.ITEM_STAT_DOWN;
						compareValue = resultValue;
					}
					else
					{
						statState = eItemStatStateType.ITEM_STAT_NORMAL;
						compareValue = resultValue;
					}
				}

				string label = null;
				label = StringUtils.Append( "STRING_" , value.statusType.ToString("F") );
				arrRankStat[j].SetStat( label , compareValue , statState , false );
			}
		}
	}

	public void OnClickOK()
	{
		_showOKPopup();
	}

	/// <summary>
	/// Public because the confirm box calls it by the name "_SendChange". The item is copied before
	/// the request is sent.
	/// </summary>
	public void _SendChange()
	{
		if( m_charInstanceData == null || m_itemInstanceInfo == null )
		{
			return;
		}

		_CopyItem( m_itemInstanceInfo );

		// The reply reaches OnRecvRankOptionChange through this method-name string, so renaming
		// that method breaks the reply path.
		BaseManager<NetworkManager>.Instance.SendItemDynamicOptionChange( m_charInstanceData, m_itemInstanceInfo , this , "OnRecvRankOptionChange" );

	}

	void OnRecvRankOptionChange( object objectData )
	{
		// The mode advances before the callback and popup, so later refreshes treat the item as
		// rerolled.
		_NextMode();

		if(m_callbackTarget != null && !string.IsNullOrEmpty(m_callbackMethod))
		{
			m_callbackTarget.SendMessage(m_callbackMethod, objectData);
		}

		if(m_ResultPopupPrefab != null)
		{
			GameObject resultPopupObject = BaseManager<PopupManager>.Instance.MakePopupObject(m_ResultPopupPrefab);

			UI_Hero_OptionChange_Result_EventHandler resultPopupHandler = resultPopupObject.GetComponent<UI_Hero_OptionChange_Result_EventHandler>();

			if(resultPopupHandler == null)
			{
				return;
			}

			resultPopupHandler.PARENT_HANDLER = this;

			// 영웅 능력치 핸들러 설정
			List< UI_Hero_ItemStat_EventHandler > curStatHandler = new List<UI_Hero_ItemStat_EventHandler>();
			List< UI_Hero_ItemStat_EventHandler > resultStatHandler = new List<UI_Hero_ItemStat_EventHandler>();

			if( m_arrCurrentStatEventHandler != null && m_arrNextStatEventHandler != null)
			{
				// Collects rows only up to the first one with an empty NAME. If rows 0 and 1 are
				// named and row 2 is empty, two handlers go to the popup.
				for( int i = 0; i < m_arrCurrentStatEventHandler.Length; i++ )
				{
					if( string.IsNullOrEmpty(m_arrCurrentStatEventHandler[i].NAME) )
					{
						break;
					}

					curStatHandler.Add( m_arrCurrentStatEventHandler[i] );
				}

				for( int i = 0; i < m_arrNextStatEventHandler.Length; i++ )
				{
					if( string.IsNullOrEmpty(m_arrNextStatEventHandler[i].NAME) )
					{
						break;
					}

					resultStatHandler.Add( m_arrNextStatEventHandler[i] );
				}

				resultPopupHandler.Init( curStatHandler.ToArray() , resultStatHandler.ToArray() , m_itemInstanceInfo , true ); // 결과보기 초기화

			}
		}
	}

	void _showOKPopup()
	{
		string optionChangeTitle = BaseManager<StringTable>.Instance.GetString( eOptionChangeConfirmString.STRING_UI_OPTIONCHANGE_CONFIRM_TITLE.ToString() );
		string optionChange = BaseManager<StringTable>.Instance.GetString( eOptionChangeConfirmString.STRING_UI_OPTIONCHANGE_CONFIRM.ToString() );

		// The OK choice calls "_SendChange" on this object. Cancel has no method name, so it only
		// closes the box.
		BaseManager<UIManager>.Instance.ShowMessageBox_OKCancel( optionChangeTitle , optionChange , this , "_SendChange" , string.Empty , false );
	}
}

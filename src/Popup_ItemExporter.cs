/*
 * Exports an item template into the Popup_BaseInformation on the popup UI that UIManager returns.
 * With m_nDesignateId 0, the template comes from the DynamicInfo_EventHandler on this object, and
 * SetItemTemplate stores into that handler. Any other value is an item id looked up through
 * ItemManager, and SetItemTemplate then ignores its argument.
 */
using UnityEngine;




public class Popup_ItemExporter : iUpdatable
{
	/// <summary>
	/// 0 selects the sibling DynamicInfo_EventHandler as the source; any other value is read as an
	/// item template id.
	/// </summary>
	[SerializeField]
	int		m_nDesignateId = 0;


	//////////////////////////////////////////
	// property
	//////////////////////////////////////////

	public override DynamicInfo_EventHandler GetDynamicInfo()
	{
		DynamicInfo_EventHandler result = gameObject.GetComponent<DynamicInfo_EventHandler>();
		return result;
	}


	//////////////////////////////////////////
	// function
	//////////////////////////////////////////

	public override bool ExportInfo()
	{
		switch( m_nDesignateId )
		{
		// Every failed lookup returns false before anything is written to the popup's information.
		case 0:
		{
			DynamicInfo_EventHandler dynamicInfo = GetDynamicInfo();
			if( dynamicInfo == null )
				return false;

			GameObject popupUI = BaseManager<UIManager>.Instance.GetPopupUI();
			if( popupUI == null )
				return false;

			// info 스크립트에 데이터 본입
			Popup_BaseInformation		info = popupUI.GetComponent<Popup_BaseInformation>();
			if( info == null )
				return false;

			info.ITEM_TEMPLATE = dynamicInfo.ITEM_TEMPLATE;
			return true;
		}	//case 0
		default:
		{
			BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(m_nDesignateId);
			if( itemTemplate == null )
				return false;

			GameObject popupUI = BaseManager<UIManager>.Instance.GetPopupUI();
			if( popupUI == null )
				return false;

			// info 스크립트에 데이터 본입
			Popup_BaseInformation		info = popupUI.GetComponent<Popup_BaseInformation>();
			if( info == null )
				return false;

			info.ITEM_TEMPLATE = itemTemplate;
		}	//defult
		break;
		}	//switch

		return false;
	}

	public override void SetSkillIndex(int nSkillIndex)
	{

	}

	public override void SetCharacterInstance (CharacterInstanceData characterInstance)
	{
	}

	public override CharacterInstanceData GetCharacterInstance()
	{
		return m_characterInstanceData;
	}

	public override void SetItemTemplate(BaseItemTemplate baseItemTemplate)
	{
		switch( m_nDesignateId )
		{
		case 0:
		{
			DynamicInfo_EventHandler dynamicInfo = GetDynamicInfo();
			if( dynamicInfo == null )
				return;

			dynamicInfo.ITEM_TEMPLATE = baseItemTemplate;
			return;
		}	//case 0
		default:
			break;
		}	//switch
	}
}

/*
 * Shows at most one promotion popup per key, UI screen and day, and runs the purchase flow started
 * from those popups. Init registers LoadPromotionData, which keeps one PromotionData for each
 * top-level key that names a PromotionStartType_Key. ShowPromotionPopup checks tutorial state,
 * whether a prefab is configured, and a PlayerPrefs day record, then loads the prefab from an
 * asset bundle in a coroutine. PurchaseProcess sends guest logins through a confirmation popup
 * whose OK button calls SendPurchaseItem, while other logins send the buy request directly. Both
 * requests answer to ReciveBuyItem.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class PromotionManager : BaseManager<PromotionManager> 
{
	Dictionary<string, PromotionData>	m_dicPromotionTemplate = new Dictionary<string,PromotionData>();


	public override void Init()
	{
		LoadDataFile("PROMOTION_PACKAGE_TEMPLATE", new DataFileLoaderFunc(LoadPromotionData), eLoadDataPriority.NORMAL);
	}

	private void LoadPromotionData(JSONNode root)
	{
		JSONObject jsonObject = root as JSONObject;
		if (jsonObject == null)
			return;

		foreach (KeyValuePair<string, JSONNode> kvPair in jsonObject)
		{
			try
			{
				// The parse only validates the key. Keys that are not PromotionStartType_Key names
				// throw and are skipped by the catch.
				PromotionStartType_Key key = (PromotionStartType_Key)System.Enum.Parse(typeof(PromotionStartType_Key), kvPair.Key);
			}
			catch(System.Exception)
			{
				continue;
			}

			PromotionData data = new PromotionData();
			data.Load(kvPair.Key, kvPair.Value);						

			// When a key repeats, the first PromotionData is kept and the later one is discarded.
			if (!m_dicPromotionTemplate.ContainsKey(kvPair.Key))
			{
				m_dicPromotionTemplate.Add(kvPair.Key, data);
			}
		}
	}
	/// <summary>
	/// Returns true when the screen's UI object exists and any of its child tutorial handlers
	/// reports CheckTutorialStart as false. _strUIName must be the name of an eUIName member,
	/// because Enum.Parse throws otherwise.
	/// </summary>
	private bool IsPendingTutorial(string _strUIName)
	{
		eUIName eUIName = (eUIName)System.Enum.Parse(typeof(eUIName), _strUIName);
		GameObject uiObject = BaseManager<UIManager>.Instance.GetOtherUI(eUIName);

		if(uiObject == null)
		{
			return false;
		}
		UI_TutorialCheck_EventHandler[] EventHandlers = uiObject.GetComponentsInChildren<UI_TutorialCheck_EventHandler>();

		if(EventHandlers == null)
		{
			return false;
		}

		if(EventHandlers.Length == 0)
		{
			return false;
		}

		for(int i =0; i< EventHandlers.Length; i++)
		{
			if(EventHandlers[i] == null)
				continue;

			if(EventHandlers[i].CheckTutorialStart() == false)
			{
				return true;
			}			
		}
		return false;
	}
	/// <summary>
	/// Shows nothing while a tutorial is playing; otherwise it passes the enum names on to the
	/// string overload.
	/// </summary>
	public void ShowPromotionPopup(PromotionStartType_Key _keyType, eUIName _uiName)
	{
		if(UITutorialManager.IS_PLAYTING_TUTORIAL)
		{
			return;
		}

		string strUIName = _uiName.ToString();
		if(string.IsNullOrEmpty(strUIName))
		{
			return;
		}

		ShowPromotionPopup(_keyType.ToString(),strUIName);
	}


	// 레벨, 영식 서 등등. 키와 UIName을 판단해서 Prfeb을 띄어주는 부분.
	public void ShowPromotionPopup(string _keyType, string strUIName)
	{
		if(!m_dicPromotionTemplate.ContainsKey(_keyType))
		{
			return;
		}

		string strLoadPrefabName = m_dicPromotionTemplate[_keyType].CheckUINameAndGetLoadPrefabName(strUIName);

		if(string.IsNullOrEmpty(strLoadPrefabName))
		{
			return;
		}

		// 튜토리얼이 진행중일 경우엔 패스.
		if(IsPendingTutorial(strUIName)==true)
		{
			return;
		}

		// Promotion 팝업이 이미 떳는지 체크. 하루 1회 기준. Hashtable에 저장은 하지 않고 PlayerPrefs에 Key:닉네임_strKey_strUIName Value:Day로 한다. Today 로부터 Day를 가져와서 닉네임_strKey_strUIName Day 값이 Today 의 Day와 일치 할 경우 return.  1회
		string strkey = string.Concat(BaseManager<UserManager>.Instance.GetSelf().User_Instance.NICKNAME, _keyType, strUIName);
		// This check runs last because IsOpendPromotion records today as soon as it answers false.
		// Checking earlier would use up the day even when the popup is then not shown.
		if(IsOpendPromotion(strkey)==true) // 하루 1회기준 
		{
			return;
		}
	
		StartCoroutine(_MakePromotionPoup(strLoadPrefabName));
	}

	/// <summary>
	/// Only the day of the month is stored. PlayerPrefs.GetInt returns 0 for a missing key and days
	/// run from 1 to 31, so 0 means the popup was never shown. For example, a stored 14 on day 14
	/// returns true, while a stored 13 on day 14 is overwritten with 14 and returns false.
	/// </summary>
	private bool IsOpendPromotion(string strkey)
	{
		int nDayString = PlayerPrefs.GetInt(strkey);
		int nToday = System.DateTime.Today.Day;
		if(nDayString == 0) // 없는 경우
		{
			// 없으면 오늘 날짜 를 계산해서.저장해둔 후
			PlayerPrefs.SetInt(strkey, nToday);
			return false;
		}
		if(nDayString == nToday)
		{
			return true;
		}

		// 현재 날짜를 다시 갱신해두고.
		PlayerPrefs.SetInt(strkey, nToday);
		return false;
	}

	IEnumerator _MakePromotionPoup(string uiName)
	{
		// The popup is loaded from the "promotion_popup" bundle, and that bundle is unloaded
		// afterwards.
		AssetBundleLoadAssetOperation opertation = AssetBundleManager.LoadAssetAsync("promotion_popup", uiName, typeof(GameObject));
		GameObject uiObject = null;
		// When LoadAssetAsync returns null, no popup is created and the bundle is not unloaded.
		if(opertation != null)
		{
			yield return opertation;
			uiObject = opertation.GetAsset<GameObject>();

			if(uiObject !=null)
			{
				uiObject = NGUITools.AddChild(null, uiObject);
			}

			AssetBundleManager.UnloadAssetBundle("promotion_popup");
		}
	}

	public void PurchaseProcess(string strshopTemplateID)
	{
		ShopInstanceData instanceData = BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.GetBuyShopItemByTemplateID(strshopTemplateID);

		if (instanceData == null)
			return;

		string strLoginType = BaseManager<PublisherManager>.Instance.GetLoginType();

		// The login type is compared with the exact string "Guest"; any other value buys directly.
		if (strLoginType == "Guest")
		{
			PurchaseGuestMode(instanceData);
		}
		else
		{
			PurchasePackage(instanceData);
		}
	}

	public void PurchaseGuestMode(ShopInstanceData instanceData)
	{
		if (instanceData == null)
			return;


		// instanceData travels as the popup parameter and arrives in _MakeGuestModePopup as
		// paramData[0].
		BaseManager<UIManager>.Instance.ShowIngameUI(eUIName.Pf_Ui_INapp_Purchase_Guest_Popup, _MakeGuestModePopup, instanceData);
	}

	void _MakeGuestModePopup(GameObject uiObject, params object[] paramData)
	{
		
		// Each failure path hands the object to DeletePopupPrefab and returns before any text or
		// callback is set.
		if (uiObject == null)
		{
			BaseManager<PopupManager>.Instance.DeletePopupPrefab(uiObject);
			return;
		}

		if (paramData.Length < 1)
		{
			BaseManager<PopupManager>.Instance.DeletePopupPrefab(uiObject);
			return;
		}

		ShopInstanceData instanceData = paramData[0] as ShopInstanceData;

		UI_ShopBuyPopup_EventHandler popup = uiObject.GetComponent<UI_ShopBuyPopup_EventHandler>();

		if (popup == null)
		{
			BaseManager<PopupManager>.Instance.DeletePopupPrefab(uiObject);
			return;
		}

		string strItemName = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(instanceData.ITEM_ID, eItemInfoDataType.NAME));

		string strTooltip2 = HavanaString.GetCommonString(eHavanaStringKey.GOOGLE_FEATURED_GUEST_SHOP_PURCHASE_POPUP_TOOLTIP_2);
		string strTooltip3 = HavanaString.GetCommonString(eHavanaStringKey.GOOGLE_FEATURED_GUEST_SHOP_PURCHASE_POPUP_TOOLTIP_3);

		popup.SetString(strItemName, strTooltip2);
		popup.SetToolTip2(strTooltip3);
		// The OK button hands instanceData back to SendPurchaseItem, which sends the request and
		// then closes this popup.
		popup.SetOkCallBack(SendPurchaseItem, instanceData);
		popup.PARENT = SelfObject;

	}

	public void PurchasePackage(ShopInstanceData instanceData)
	{
		if (instanceData == null)
			return;

		// The response handler is given by name, so this string must match ReciveBuyItem below.
		BaseManager<NetworkManager>.Instance.SendBuyShopItem(instanceData.UUID, this, "ReciveBuyItem");
	}

	void SendPurchaseItem(GameObject popupObject, params object[] param)
	{
		if (param == null || param.Length == 0)
			return;

		ShopInstanceData instanceData = param[0] as ShopInstanceData;
		if (instanceData == null)
			return;
		BaseManager<NetworkManager>.Instance.SendBuyShopItem(instanceData.UUID, this, "ReciveBuyItem");
		BaseManager<PopupManager>.Instance.DeletePopupPrefab(popupObject);
	}

	void ReciveBuyItem(object recvBody)
	{
		// Success is read from the user's last packet result. On any other result no message is
		// shown.
		if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_SUCCESSED)
		{
			stMessageBoxDataInfo stInfo = new stMessageBoxDataInfo();
			stInfo.strTitle = BaseManager<StringTable>.Instance.GetString("STRING_NOTICE_TITLE"); ;
			stInfo.strText = HavanaString.GetCommonString(eHavanaStringKey.STRING_SHOP_BUY_COMPLETE_TOOLTIP);
			UIMessage msg = new UIMessage();
			msg.SetMessageBoxData(stInfo);
			BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Gui_MessageBox_OK, msg);
		}
	}
}

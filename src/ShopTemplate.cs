/*
 * Builds shop data from JSON nodes: ShopTemplateData describes one purchasable entry and can point
 * by ID to a special activity that BaseShopSpecialActivity.MakeTemplate creates by type and
 * parses. When buying, IsAbleBuy checks the purchase cap and then hands off to
 * IsAbleSpecialAction, which finds the activity in ShopTemplateManager's Dic_SpecialShopActivity
 * and calls its IsAbleAction. DoSpecialAction later applies that activity's effect to the player
 * data in VirtualServerManager, and it does not check again. PaymentResultData turns a payment
 * grant record into JSON, and the remaining classes are plain data rows filled from JSON nodes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Special activity that grants a login-reward instance of one eLogInRewardType to the player, at
/// most once, and not at all if another template in the same group was already granted.
/// </summary>
public class ShopSpecialActivity_PeriodReward : BaseShopSpecialActivity
{
	/// <summary>
	/// Set only by Parse; while it is eLogInRewardType.NONE, both IsAbleAction and DoSpecialAction
	/// refuse to act.
	/// </summary>
	private eLogInRewardType m_Type;

	public ShopSpecialActivity_PeriodReward()
	{

	}

	/// <summary>
	/// Public so the group check in IsAbleAction can read the reward type of other templates in the
	/// same group.
	/// </summary>
	public eLogInRewardType LoginType{get{return m_Type;}}

	/// <summary>
	/// Checks run in order and the first failure is returned: missing server or database, unset
	/// type, own reward already held, then any grouped reward already held; PACKET_RESULT_SUCCESSED
	/// means DoSpecialAction may be called.
	/// </summary>
	public override ePacketResult IsAbleAction(VirtualServerManager serverManager)
	{
		if (serverManager == null)
		{
			return ePacketResult.PACKET_RESULT_UNKNOWN_DATA;
		}
		if (serverManager.DATA_BASE == null)
		{
			return ePacketResult.PACKET_RESULT_UNKNOWN_DATA;
		}
		if (m_Type == eLogInRewardType.NONE)
		{
			return ePacketResult.PACKET_RESULT_UNKNOWN_DATA;
		}
		// A non-null instance means the player already owns this reward type, so buying it again
		// is rejected.
		if (serverManager.DATA_BASE.Login_Instance_Manager.GetLoginRewardInstance(m_Type) != null)
		{
			return ePacketResult.PACKET_RESULT_LOGIN_REWARD_ALREADY_APPLIED;
		}
		// GroupID 0 means no group; with a nonzero ID, templates that share it exclude each other.
		// Example: templates A and B are in group 3 and the player holds A's reward, so buying B
		// returns LOGIN_REWARD_ALREADY_APPLIED.
		if (GroupID != 0)
		{
			List<BaseShopSpecialActivity> sameGroupTemplateList = BaseManager<ShopTemplateManager>.Instance.GetSameGroupTemplate(eSpecialShopActivityType.LOGIN_REWARD,GroupID);
			if (sameGroupTemplateList != null)
			{
				for (int i = 0; i < sameGroupTemplateList.Count;i ++)
				{
					// The list is requested for LOGIN_REWARD, so its entries are read as
					// PeriodReward to get their reward type.
					eLogInRewardType type = (sameGroupTemplateList[i] as ShopSpecialActivity_PeriodReward).LoginType;
					if (serverManager.DATA_BASE.Login_Instance_Manager.GetLoginRewardInstance(type) != null)
					{
						return ePacketResult.PACKET_RESULT_LOGIN_REWARD_ALREADY_APPLIED;
					}
				}
			}
		}
		return ePacketResult.PACKET_RESULT_SUCCESSED;
	}
	/// <summary>
	/// Does not call IsAbleAction itself, so callers must check first; it adds the login reward and
	/// then refreshes attendances, which must come after the add to see the new instance.
	/// </summary>
	public override void DoSpecialAction(VirtualServerManager serverManager)
	{
		if (serverManager == null)
		{
			return;
		}
		if (serverManager.DATA_BASE == null)
		{
			return;
		}
		if (m_Type == eLogInRewardType.NONE)
		{
			return;
		}
		serverManager.DATA_BASE.Login_Instance_Manager.AddLogin_FromType(m_Type);
		serverManager.UpdateAttendances(true);
	}
	/// <summary>
	/// Base fields (GROUP_ID, INSTANT_REWARD) are read first; then LOGIN_REWARD_TYPE must be
	/// present and must name an eLogInRewardType member, or the template is rejected.
	/// </summary>
	public override bool Parse(SimpleJSON.JSONNode jObject)
	{
		if (!base.Parse(jObject))
		{
			return false;
		}
		if (jObject == null)
		{
			return false;
		}

		if (!JSONDataStruct.ContainsKey(jObject, "LOGIN_REWARD_TYPE"))
		{
			return false;
		}
		string tmpType =JSONDataStruct.GetDataString(jObject,"LOGIN_REWARD_TYPE");

		// Enum.IsDefined with a string matches member names only, with exact case, so a numeric
		// string such as "2" or a lowercase name fails here before Enum.Parse is reached.
		if (!Enum.IsDefined(typeof(eLogInRewardType), tmpType))
		{
			return false;
		}
		// Any exception from Enum.Parse is turned into a false return, and m_Type then keeps its
		// earlier value.
		try
		{
			m_Type = (eLogInRewardType)Enum.Parse(typeof(eLogInRewardType),tmpType);
		}
		catch
		{
			return false;
		}
		return true;
	}
}

/// <summary>
/// Special activity that raises the shared ONLY_KEI item restriction count to a fixed target,
/// toCount.
/// </summary>
public class ShopSpecialActivity_SlotIncrease : BaseShopSpecialActivity
{
	/// <summary>
	/// -1 until Parse reads TO_COUNT; Parse fails when the key is missing, so a template returned
	/// by MakeTemplate always holds a parsed value.
	/// </summary>
	private int toCount = -1;
	public ShopSpecialActivity_SlotIncrease()
	{

	}

	/// <summary>
	/// Two conditions must both hold: the item store must accept toCount as a restrict count, and
	/// the current count must not already be above it. Example: current 20 and toCount 30 passes,
	/// 30 and 30 passes, but 40 and 30 gives INVALID_PACKET.
	/// </summary>
	public override ePacketResult IsAbleAction(VirtualServerManager serverManager)
	{
		if(serverManager == null)
		{
			return ePacketResult.PACKET_RESULT_UNKNOWN_SHOP_ITEM;
		}
		if(serverManager.DATA_BASE == null)
		{
			return ePacketResult.PACKET_RESULT_UNKNOWN_SHOP_ITEM;
		}
		
		if(!serverManager.DATA_BASE.Item_Instance.IsAble_SetRestrictCount(eItemRestrictCategory.ONLY_KEI, toCount))
		{
			return ePacketResult.PACKET_RESULT_INVALID_PACKET;
		}
		if(serverManager.DATA_BASE.Item_Instance.GetRestrictCount(eItemRestrictCategory.ONLY_KEI) > toCount)
		{
			return ePacketResult.PACKET_RESULT_INVALID_PACKET;
		}

		return ePacketResult.PACKET_RESULT_SUCCESSED;
	}

	public override void DoSpecialAction(VirtualServerManager serverManager)
	{
		if(serverManager == null)
		{
			return;
		}
		if(serverManager.DATA_BASE == null)
		{
			return;
		}
		
		// The count change comes first so that SetInventorySlotChange, given DicBody, works from
		// the new slot count.
		serverManager.DATA_BASE.Item_Instance.IncreaseShareRestrictToCount(eItemRestrictCategory.ONLY_KEI,toCount);
		serverManager.BODY_MAKER.SetInventorySlotChange(serverManager.DicBody);
	}

	/// <summary>
	/// TO_COUNT is required; the base fields are parsed before it.
	/// </summary>
	public override bool Parse(SimpleJSON.JSONNode jObject)
	{
		if (!base.Parse(jObject))
		{
			return false;
		}
		if (jObject == null)
		{
			return false;
		}
		
		if (!JSONDataStruct.ContainsKey(jObject, "TO_COUNT"))
		{
			return false;
		}
		toCount = JSONDataStruct.GetDataInt(jObject,"TO_COUNT");
		return true;
	}
}


/// <summary>
/// 特殊商店行动基类
/// </summary>
public abstract class BaseShopSpecialActivity
{
	/// <summary>
	/// Set by MakeTemplate only after Parse succeeds, so Parse overrides cannot read TemplateID or
	/// Type.
	/// </summary>
	public string TemplateID {get; private set;}

	public eSpecialShopActivityType Type {get; private set;}

	/// <summary>
	/// True when INSTANT_REWARD is greater than 0; ShopTemplateData.IsHaveInstantReward reads it.
	/// </summary>
	public bool isHaveInstantReward{get; private set;}

	/// <summary>
	/// Read from GROUP_ID; PeriodReward treats 0 as no group.
	/// </summary>
	public int GroupID{get;private set;}

	/// <summary>
	/// 构造函数
	/// </summary>
	protected BaseShopSpecialActivity()
	{

	}

	/// <summary>
	/// Shared part of parsing; it fails only on a null node, and INSTANT_REWARD of 0 or below
	/// counts as no instant reward.
	/// </summary>
	public virtual bool Parse(SimpleJSON.JSONNode jObject)
	{
		if (jObject == null)
		{
			return false;
		}
		int instantReward = JSONDataStruct.GetDataInt(jObject,"INSTANT_REWARD");
		GroupID = JSONDataStruct.GetDataInt(jObject,"GROUP_ID");
		if (instantReward > 0)
		{
			isHaveInstantReward = true;
		}
		else
		{
			isHaveInstantReward = false;
		}
		return true;
	}
	/// <summary>
	/// Returns PACKET_RESULT_SUCCESSED when the action may run, or else the reason it may not.
	/// </summary>
	public abstract ePacketResult IsAbleAction(VirtualServerManager serverManager);
	/// <summary>
	/// Applies the activity's effect; the overrides shown return silently on missing data rather
	/// than reporting an error.
	/// </summary>
	public abstract void DoSpecialAction(VirtualServerManager serverManager);

	/// <summary>
	/// Factory: creates the subclass for the given type, and returns null for a null node, an
	/// unhandled type, or a failed Parse.
	/// </summary>
	public static BaseShopSpecialActivity MakeTemplate(string key,eSpecialShopActivityType type,SimpleJSON.JSONNode jObject)
	{
		if (jObject == null)
		{
			return null;
		}
		string specialActivityKey = key;
		eSpecialShopActivityType specialActivityType = type;
		BaseShopSpecialActivity specialActivityTemplate = null;
		switch (specialActivityType)
		{
			case eSpecialShopActivityType.SLOT_INCREASE :
			{
				specialActivityTemplate = new ShopSpecialActivity_SlotIncrease();
				if (!specialActivityTemplate.Parse(jObject))
				{
					specialActivityTemplate = null;
				}
				break;
			}
		case eSpecialShopActivityType.LOGIN_REWARD :
		{	
			specialActivityTemplate = new ShopSpecialActivity_PeriodReward();
			if (!specialActivityTemplate.Parse(jObject))
			{
				specialActivityTemplate = null;
			}
			break;
		}
		case eSpecialShopActivityType.CREATE_MISSION:
		{	
			specialActivityTemplate = new ShopSpecialActivity_CreateMission();
			if (!specialActivityTemplate.Parse(jObject))
			{
				specialActivityTemplate = null;
			}
			break;
		}
		default :
			break;
		}

		// Type and key are stamped only on templates that parsed, so a rejected node never leaves
		// a half-filled template behind.
		if (specialActivityTemplate != null)
		{
			specialActivityTemplate.Type = specialActivityType;
			specialActivityTemplate.TemplateID = specialActivityKey;
		}
			return specialActivityTemplate;
	}
}

/// <summary>
/// Record of one payment grant, kept in fields and written out as JSON under upper-case keys.
/// </summary>
public class PaymentResultData
{
	public string	UUID		  = string.Empty;		//유니크 ID
	public string	OSType	      = string.Empty;		//IOS or Android
	public DateTime GiveTime	  = new DateTime();		//지급시간 
	public string   PlayerID	  = string.Empty;		//플레이어 ID
	public string	ShopPageType  = string.Empty;		//상점 타입
	public int 		ItemCount	  = 0;					//아이템 지급한 개수
	public string	Reserve_1	  = string.Empty;		
	public string	Reserve_2	  = string.Empty;		

	public PaymentResultData()
	{
	}

	public SimpleJSON.JSONObject ToDictionary()
	{
		SimpleJSON.JSONObject Object = JSONDataStruct.MakeDictionary();
		
		Object["UUID"] = UUID;		//유니크 ID
		Object["OS_TYPE"] = OSType;		//IOS or Android
		// ToBinary keeps the DateTime Kind along with its ticks, so the value can be read back
		// with DateTime.FromBinary.
		Object["GIVE_TIME"] = GiveTime.ToBinary();		//지급시간 
		Object["PLAYER_ID"] = PlayerID;		//플레이어 ID
		Object["SHOP_PAGE_TYPE"] = ShopPageType;		//상점 타입
		Object["ITEM_COUNT"] = ItemCount;
		Object["RESERVE_1"] = Reserve_1;		//추가
		Object["RESERVE_2"] = Reserve_2;		//추가
		
		return Object;
	}

	/// <summary>
	/// Builds the JSON object, takes its string form, and disposes the temporary object before
	/// returning the string.
	/// </summary>
	public override string ToString()
	{
		SimpleJSON.JSONObject Object = ToDictionary();
		string ret = Object.ToString();
		Object.Dispose();
		return ret;
	}

	/// <summary>
	/// Overwrites all eight fields at once without checks; nulls are stored as given.
	/// </summary>
	public void SetPaymentResult(	string uuid		, string osType		, DateTime giveTime	, string playerID	, string shopPageType	, int itemCount	, string reserve_1	, string reserve_2)
	{
		UUID		 = uuid;		//유니크 ID
		OSType		 = osType;		//IOS or Android
		GiveTime	 = giveTime;		//지급시간 
		PlayerID	 = playerID;		//플레이어 ID
		ShopPageType = shopPageType;		//상점 타입
		ItemCount	 = itemCount;
		Reserve_1	 = reserve_1;		//추가
		Reserve_2	 = reserve_2;		//추가
	}

}

/// <summary>
/// One shop item row read from JSON: price, count, display text, purchase cap, per-count changes,
/// and an optional special activity ID.
/// </summary>
public class ShopTemplateData
{
	/// <summary>
	/// With a null node it returns before anything is set, so even the key stays string.Empty and
	/// every other field keeps its default.
	/// </summary>
	public ShopTemplateData(string strKey, SimpleJSON.JSONNode nodeData)
	{		
		if (nodeData== null)
		{
			return;
		}

		m_strKey = strKey;
		m_eItemType = (eShopTemplateType)JSONDataStruct.GetDataInt(nodeData, eShopTemplateProperty.ITEM_TYPE);
		m_strDataID = JSONDataStruct.GetDataString(nodeData, eShopTemplateProperty.DATA_ID);
		m_nItemCount = JSONDataStruct.GetDataInt(nodeData, eShopTemplateProperty.ITEM_COUNT);
		m_nCostID = JSONDataStruct.GetDataInt(nodeData, eShopTemplateProperty.COST_ID);
		m_nCostCount = JSONDataStruct.GetDataInt(nodeData, eShopTemplateProperty.COST_COUNT);
		m_eOverlapType = (eShopTemplateOverlapType)JSONDataStruct.GetDataInt(nodeData, eShopTemplateProperty.OVERLAP_TYPE);
		m_eInfoType = (eShopItemInfoType)JSONDataStruct.GetDataInt(nodeData, eShopTemplateProperty.ITEM_INFO_TYPE);
		m_strIconName = JSONDataStruct.GetDataString(nodeData, eShopTemplateProperty.ICON_NAME);
		m_strItemName = JSONDataStruct.GetDataString(nodeData, eShopTemplateProperty.ITEM_NAME);
		m_strToolTip = JSONDataStruct.GetDataString(nodeData, eShopTemplateProperty.TOOLTIP);
		m_strInAppPurchaseID = JSONDataStruct.GetDataString(nodeData, eShopTemplateProperty.IN_APP_PURCHASE_ID);
		m_strPostTemplateID = JSONDataStruct.GetDataString(nodeData, eShopTemplateProperty.POST_TEMPLATE);//우편 템플릿
		m_strPackageTemplateID = JSONDataStruct.GetDataString(nodeData, eShopTemplateProperty.PACKAGE_POPUP_TEMPLATE);
		m_nMaxBuyCount = JSONDataStruct.GetDataInt(nodeData, eShopTemplateProperty.MAX_BUY_COUNT);
		m_SpecialActivityID = JSONDataStruct.GetDataString(nodeData, eShopTemplateProperty.SPECIAL_ACTIVITY_ID);
		// 횟수에 따른 변경치
		if (nodeData != null && nodeData[eShopTemplateProperty.BUY_COUNT.ToString("F")] != null)
		{
			// The list is created only when the array has entries, so with no entries or no key
			// CHANGE_POST_BUY_COUNT stays null.
			SimpleJSON.JSONArray array = nodeData[eShopTemplateProperty.BUY_COUNT.ToString("F")] as SimpleJSON.JSONArray;
			if (array != null && array.Count > 0)
			{
				m_ChangeDataCount = new List<int>();
				// BUY_COUNT and CHANGE_POST_TEMPLATE are read as separate lists; nothing here
				// checks that their lengths match.
				JSONDataStruct.GetDataArrayInt(nodeData, eShopTemplateProperty.BUY_COUNT.ToString("F"), ref m_ChangeDataCount, true);
			}
		}
		// 횟수에 따른 변경치
		if (nodeData != null && nodeData[eShopTemplateProperty.CHANGE_POST_TEMPLATE.ToString("F")] != null)
		{
			// As with BUY_COUNT, CHANGE_POST_BUY_ID stays null unless the array holds at least one
			// entry.
			SimpleJSON.JSONArray array = nodeData[eShopTemplateProperty.CHANGE_POST_TEMPLATE.ToString("F")] as SimpleJSON.JSONArray;
			if (array != null && array.Count > 0)
			{
				m_ChangeDataID = new List<string>();
				JSONDataStruct.GetDataArrayString(nodeData, eShopTemplateProperty.CHANGE_POST_TEMPLATE.ToString("F"), ref m_ChangeDataID, true);
			}
		}
		m_nSortOrder = JSONDataStruct.GetDataInt(nodeData, eShopTemplateProperty.SORT_ORDER);
		m_nResetCycle = JSONDataStruct.GetDataInt(nodeData, eShopTemplateProperty.RESET_CYCLE);
	}

	private eShopTemplateType m_eItemType;
	private string m_strKey = string.Empty;
	private string m_strDataID = string.Empty;
	private int m_nItemCount ;
	private int m_nCostID;
	private int m_nCostCount;
	private eShopTemplateOverlapType m_eOverlapType;
	private eShopItemInfoType m_eInfoType;
	private string m_strIconName = string.Empty;
	private string m_strItemName = string.Empty;
	private string m_strToolTip = string.Empty;
	private string m_strInAppPurchaseID = string.Empty;
	private List<int> m_ChangeDataCount;
	private List<string> m_ChangeDataID;
	private string m_strPostTemplateID = string.Empty;
	private string m_strPackageTemplateID = string.Empty;
	private string m_SpecialActivityID = string.Empty;
	private int m_nSortOrder;
	private int m_nResetCycle;
	
	private int m_nMaxBuyCount;
	/// <summary>
	/// Key-only constructor that leaves every other field at its default; CopyTemplateData can then
	/// fill it from another template.
	/// </summary>
	public ShopTemplateData(string strKey)
	{	
		m_strKey = strKey;
	}

	public string TEMPLATE_ID
	{
		get{return m_strKey;}
	}
	
	public string DATA_ID
	{
		get		{		return m_strDataID;		}
		set		{		m_strDataID = value;	}
	}
	public int ITEM_COUNT
	{
		get		{		return m_nItemCount;		}
		set		{		m_nItemCount = value;	}
	}
	public int COST_ID
	{
		get		{		return m_nCostID;		}
		set		{		m_nCostID = value;	}
	}
	public int COST_COUNT
	{
		get		{		return m_nCostCount;		}
		set		{		m_nCostCount = value;	}
	}
	public string ICON_NAME
	{
		get		{		return m_strIconName;		}
		set		{		m_strIconName = value;	}
	}
	public string ITEM_NAME
	{
		get		{		return m_strItemName;		}
		set		{		m_strItemName = value;	}
	}
	public string TOOLTIP
	{
		get		{		return m_strToolTip;		}
		set		{		m_strToolTip = value;	}
	}
	public string IN_APP_PURCHASE_ID
	{
		get		{		return m_strInAppPurchaseID;		}
		set		{		m_strInAppPurchaseID = value;	}
	}
	public string POST_TEMPLATE
	{
		get		{		return m_strPostTemplateID;		}
		set		{		m_strPostTemplateID = value;	}
	}
	public string PACKAGE_POPUP_TEMPLATE
	{
		get		{		return m_strPackageTemplateID;		}
		set		{		m_strPackageTemplateID = value;	}
	}
	public string SPECIAL_ACTIVITY_ID
	{
		get		{		return m_SpecialActivityID;		}
		set		{		m_SpecialActivityID = value;	}
	}

	public int MAX_BUY_COUNT
	{
		get		{		return m_nMaxBuyCount;	}
		set		{		m_nMaxBuyCount = value;	}
	}
	public eShopTemplateType ITEM_TYPE
	{
		get		{		return m_eItemType;	}
		set		{		m_eItemType = value;	}
	}
	public eShopTemplateOverlapType SHOP_OVERLAP_TYPE
	{
		get		{		return m_eOverlapType;	}
		set		{		m_eOverlapType = value;	}
	}
	public eShopItemInfoType SHOP_ITEM_INFO_TYPE
	{
		get		{		return m_eInfoType;		}
		set		{		m_eInfoType = value;	}
	}
	public List<int> CHANGE_POST_BUY_COUNT
	{
		get { return m_ChangeDataCount; }
		set { m_ChangeDataCount = value; }
	}
	public List<string> CHANGE_POST_BUY_ID
	{
		get { return m_ChangeDataID; }
		set { m_ChangeDataID = value; }
	}
	public int SORT_ORDER
	{
		get { return m_nSortOrder; }
		set { m_nSortOrder = value; }

	}
	public int RESET_CYCLE
	{
		get { return m_nResetCycle; }
		set { m_nResetCycle = value; }
	}

	/// <summary>
	/// Copies every field except the key, SORT_ORDER and RESET_CYCLE, which keep their current
	/// values. Lists are copied element by element, so the two templates never share a list
	/// instance; a null source list leaves this template's list unchanged rather than cleared.
	/// </summary>
	public void CopyTemplateData(ShopTemplateData tempData)
	{
		if (tempData == null)
		{
			return;
		}

		m_eItemType = tempData.ITEM_TYPE;
		m_strDataID = tempData.DATA_ID;
		m_nItemCount = tempData.ITEM_COUNT;
		m_nCostID = tempData.COST_ID;
		m_nCostCount = tempData.COST_COUNT;
		m_eOverlapType = tempData.SHOP_OVERLAP_TYPE;
		m_eInfoType = tempData.SHOP_ITEM_INFO_TYPE;

		m_strIconName = tempData.ICON_NAME;
		m_strItemName = tempData.ITEM_NAME;
		m_strToolTip = tempData.TOOLTIP;
		m_strInAppPurchaseID = tempData.IN_APP_PURCHASE_ID;
		m_strPostTemplateID = tempData.POST_TEMPLATE;
		m_strPackageTemplateID = tempData.PACKAGE_POPUP_TEMPLATE;
		m_nMaxBuyCount = tempData.MAX_BUY_COUNT;
		m_SpecialActivityID = tempData.SPECIAL_ACTIVITY_ID;

		if (tempData.CHANGE_POST_BUY_COUNT != null)
		{
			if (m_ChangeDataCount == null)
			{
				m_ChangeDataCount = new List<int>();
			}
			m_ChangeDataCount.Clear();
			for(int i=0;i<tempData.CHANGE_POST_BUY_COUNT.Count;i++)
			{
				m_ChangeDataCount.Add(tempData.CHANGE_POST_BUY_COUNT[i]);
			}
		}

		if (tempData.CHANGE_POST_BUY_ID != null)
		{
			if (m_ChangeDataID == null)
			{
				m_ChangeDataID = new List<string>();
			}
			m_ChangeDataID.Clear();
			for(int i=0;i<tempData.CHANGE_POST_BUY_ID.Count;i++)
			{
				m_ChangeDataID.Add(tempData.CHANGE_POST_BUY_ID[i]);
			}
		}
	}

	/// <summary>
	/// Defaults to true: no activity ID, no dictionary, no entry or a null entry all count as
	/// having an instant reward, and only a found activity's flag can return false.
	/// </summary>
	public bool IsHaveInstantReward()
	{
		if (string.IsNullOrEmpty(SPECIAL_ACTIVITY_ID))
		{
			return true;
		}
		if (BaseManager<ShopTemplateManager>.Instance.Dic_SpecialShopActivity == null)
		{
			return true;
		}
		BaseShopSpecialActivity specialActivity = null;
		if (!BaseManager<ShopTemplateManager>.Instance.Dic_SpecialShopActivity.TryGetValue(SPECIAL_ACTIVITY_ID,out specialActivity))
		{
			return true;
		}
		if (specialActivity == null)
		{
			return true;
		}
		return specialActivity.isHaveInstantReward;
	}

	/// <summary>
	/// A MAX_BUY_COUNT of 0 or less means no cap. Example: with a cap of 3, curBuyCount 2 passes
	/// and curBuyCount 3 returns SHOP_MAX_COUNT_EXCEED; after the cap, the activity check decides.
	/// </summary>
	public ePacketResult IsAbleBuy(VirtualServerManager virtualServerManager,int curBuyCount)
	{
		// 구매 횟수제한
		if (MAX_BUY_COUNT > 0 && curBuyCount >= MAX_BUY_COUNT)
		{
			return ePacketResult.PACKET_RESULT_SHOP_MAX_COUNT_EXCEED;
		}
		// 모든 장비 레벨
		bool IsMaxEquipLevel = false;
		if(IsMaxEquipLevel == true)
		{
			return ePacketResult.PACKET_RESULT_SHOP_MAX_COUNT_EXCEED;
		}
		return IsAbleSpecialAction(virtualServerManager);
	}

	/// <summary>
	/// An empty activity ID passes, but an ID that cannot be resolved returns INVALID_PACKET, which
	/// is stricter than IsHaveInstantReward for the same lookup.
	/// </summary>
	public ePacketResult IsAbleSpecialAction(VirtualServerManager virtualServerManager)
	{
		if (string.IsNullOrEmpty(SPECIAL_ACTIVITY_ID))
		{
			return ePacketResult.PACKET_RESULT_SUCCESSED;
		}
		if (BaseManager<ShopTemplateManager>.Instance.Dic_SpecialShopActivity == null)
		{
			return ePacketResult.PACKET_RESULT_INVALID_PACKET;
		}
		BaseShopSpecialActivity specialActivity = null;
		if (!BaseManager<ShopTemplateManager>.Instance.Dic_SpecialShopActivity.TryGetValue(SPECIAL_ACTIVITY_ID,out specialActivity))
		{
			return ePacketResult.PACKET_RESULT_INVALID_PACKET;
		}
		if (specialActivity == null)
		{
			return ePacketResult.PACKET_RESULT_INVALID_PACKET;
		}

		return specialActivity.IsAbleAction(virtualServerManager);
	}
	/// <summary>
	/// Meant to run after IsAbleSpecialAction succeeded; if the lookup fails it returns and does
	/// nothing.
	/// </summary>
	public void DoSpecialAction(VirtualServerManager virtualServerManager)
	{		
		BaseShopSpecialActivity specialActivity = null;
		if (!BaseManager<ShopTemplateManager>.Instance.Dic_SpecialShopActivity.TryGetValue(SPECIAL_ACTIVITY_ID,out specialActivity))
		{
			return;
		}
		if (specialActivity == null)
		{
			return;
		}
		
		specialActivity.DoSpecialAction(virtualServerManager);
	}
}

/// <summary>
/// Package popup row; ID and count lists are matched by index, one count per package item and per
/// condition item.
/// </summary>
public class PackagePopupTemplate
{
	public PackagePopupTemplate(string strKey, SimpleJSON.JSONNode nodeData)
	{
		// Lists are created before reading, so a missing array leaves an empty list rather than
		// null.
		m_listPackage_ItemID = new List<string>();
		m_listPackage_ItemCount = new List<int>();
		m_listCondition_ItemID = new List<string>();
		m_listCondition_ItemCount = new List<int>();

		Key					= strKey;
		POPUP_TYPE			= nodeData[ePackagePopupProperty.POPUP_TYPE.ToString("F")].AsInt;
		MAX_BUY_CONDITION_TYPE		= nodeData[ePackagePopupProperty.MAX_BUY_CONDITION_TYPE.ToString("F")].AsInt;
		POPUP_IMAGE			= (string)nodeData[ePackagePopupProperty.POPUP_IMAGE.ToString("F")];

		SimpleJSON.JSONArray iArrayPackageItemID 	= nodeData[ePackagePopupProperty.PACKAGE_ITEM_ID.ToString("F")] as SimpleJSON.JSONArray;
		SimpleJSON.JSONArray iArrayPackageItemCount		= nodeData[ePackagePopupProperty.PACKAGE_ITEM_COUNT.ToString("F")] as SimpleJSON.JSONArray;
		SimpleJSON.JSONArray iArrayConditionItemID			= nodeData[ePackagePopupProperty.CONDITION_ITEM_ID.ToString("F")] as SimpleJSON.JSONArray;
		SimpleJSON.JSONArray iArrayConditionItemCount		= nodeData[ePackagePopupProperty.CONDITION_ITEM_COUNT.ToString("F")] as SimpleJSON.JSONArray;

		if (iArrayPackageItemID != null)
		{
			foreach (SimpleJSON.JSONNode node in iArrayPackageItemID)
			{
				PACKAGE_ITEM_ID.Add((string)node);
			}
		}

		if (iArrayPackageItemCount != null)
		{
			foreach (SimpleJSON.JSONNode node in iArrayPackageItemCount)
			{
				PACKAGE_ITEM_COUNT.Add(node.AsInt);
			}
		}

		if (iArrayConditionItemID != null)
		{
			foreach (SimpleJSON.JSONNode node in iArrayConditionItemID)
			{
				CONDITION_ITEM_ID.Add((string)node);
			}
		}

		if (iArrayConditionItemCount != null)
		{
			foreach (SimpleJSON.JSONNode node in iArrayConditionItemCount)
			{
				CONDITION_ITEM_COUNT.Add(node.AsInt);
			}
		}

		TOOLTIP_1			= (string)nodeData[ePackagePopupProperty.TOOLTIP_1.ToString("F")];
		TOOLTIP_2			= (string)nodeData[ePackagePopupProperty.TOOLTIP_2.ToString("F")];

		TOOLTIP_TITLE			= (string)nodeData[ePackagePopupProperty.TOOLTIP_TITLE.ToString("F")];
		TOOLTIP_INTRODUCE		= (string)nodeData[ePackagePopupProperty.TOOLTIP_INTRODUCE.ToString("F")];
		TOOLTIP_RECEIVE			= (string)nodeData[ePackagePopupProperty.TOOLTIP_RECEIVE.ToString("F")];		
	}
	public string Key { get; set; }
	public int		POPUP_TYPE			{ get; set; }//팝업타입
	public int		MAX_BUY_CONDITION_TYPE		{ get; set; }//최대구매조건값
	public string	POPUP_IMAGE			{ get; set; }//팝업이미지

	private List<string> m_listPackage_ItemID;//패키지아이템ID
	public List<string> PACKAGE_ITEM_ID                    { get { return m_listPackage_ItemID; } }

	private List<int> m_listPackage_ItemCount;//패키지아이템갯수
	public List<int> PACKAGE_ITEM_COUNT                 { get { return m_listPackage_ItemCount; } }

	private List<string> m_listCondition_ItemID;//조건아이템ID
	public List<string> CONDITION_ITEM_ID                { get { return m_listCondition_ItemID; } }

	private List<int> m_listCondition_ItemCount;//조건아이템갯수
	public List<int> CONDITION_ITEM_COUNT                 { get { return m_listCondition_ItemCount; } }

	public string	TOOLTIP_1			{ get; set; }//툴팁1
	public string	TOOLTIP_2			{ get; set; }//툴팁2

	public string	TOOLTIP_TITLE		  { get; set; }//타이틀
	public string	TOOLTIP_INTRODUCE	  { get; set; }//소개
	public string	TOOLTIP_RECEIVE		  { get; set; }//획득시 다음 문구 팝업
}

/// <summary>
/// Display row for one package item: icon, name and condition tooltip.
/// </summary>
public class PackagePoupInfoTable
{
	public PackagePoupInfoTable(string strKey, SimpleJSON.JSONNode nodeData)
	{		
		Key						= strKey;
		ITEM_ICON				= (string)nodeData[ePackagePopupInfoProperty.ITEM_ICON.ToString("F")];
		ITEM_NAME				= (string)nodeData[ePackagePopupInfoProperty.ITEM_NAME.ToString("F")];
		CONDITION_TOOLTIP		= (string)nodeData[ePackagePopupInfoProperty.CONDITION_TOOLTIP.ToString("F")];
	}
	public string Key { get; set; }
	public string ITEM_ICON				  { get; set; } //아이콘 이름
	public string ITEM_NAME				  { get; set; } //아이템 이름
	public string CONDITION_TOOLTIP		  { get; set; } //획득 조건 툴팁
}
/// <summary>
/// Collects package entries by tab key, holding the shop template ID and popup template ID for
/// each.
/// </summary>
public class MainPackageTemplate
{	
	/// <summary>
	/// 하급 패키지 데이타
	/// </summary>
	public string TapNameKey { get; set; }
	public Dictionary<string, stMainPackageTemplateData> DicProducts { get { return m_dicProducts; } }

	private Dictionary<string, stMainPackageTemplateData> m_dicProducts = new Dictionary<string, stMainPackageTemplateData>();
	public MainPackageTemplate()
	{

	}

	/// <summary>
	/// TapNameKey is set to the given key on every call, duplicates included; for a duplicate key
	/// the first stored entry is kept and the node is ignored.
	/// </summary>
	public void AddProducts(string strKey, SimpleJSON.JSONNode nodeData)
	{
		TapNameKey = strKey;
		if (m_dicProducts.ContainsKey(TapNameKey) == false)
		{
			stMainPackageTemplateData tempStruct;
			tempStruct = new stMainPackageTemplateData();
			tempStruct.strKey		= strKey;
			tempStruct.Shop_TemplateID = (string)nodeData[eMainPackageTemplateProperty.SHOP_TEMPLATE.ToString("F")];
			tempStruct.UI_PopupTemplateID		= (string)nodeData[eMainPackageTemplateProperty.PACKAGE_POPUP_TEMPLATE.ToString("F")];	
			
			m_dicProducts.Add(TapNameKey, tempStruct);
		}
	}


	public int GetProductPackageCount()
	{
		return m_dicProducts.Count;
	}

	/// <summary>
	/// A missing key returns a newly constructed default stMainPackageTemplateData instead of null,
	/// so callers must check its fields to tell it from a real entry.
	/// </summary>
	public stMainPackageTemplateData GetPackageTemplateData(string strTabKey)
	{
		stMainPackageTemplateData tempData;
		tempData = new stMainPackageTemplateData();

		if (m_dicProducts.ContainsKey(strTabKey))
		{
			tempData = m_dicProducts[strTabKey];
		}

		return tempData;
	}
}

/// <summary>
/// Lobby event popup row: priority, image, shortcut, send type, URL, option key and a display
/// window.
/// </summary>
public class LobbyEventTemplate
{
	public string KEY { get; set; }
	public int PRIORITY { get; set; }
	public string IMAGE_NAME { get; set; }
	public string SHORTCUT_ID { get; set; }
	public eEventPopupUserSendType USER_SEND_TYPE { get; set; }
	public string URL_ADDRESS { get; set; }
	public string OPTION_KEY { get; set; }

	public DateTime StartTime;
	public DateTime ExpiretTime;

	public LobbyEventTemplate(string strKey, SimpleJSON.JSONNode nodeData)
	{
		KEY	= strKey;
		PRIORITY	= nodeData[eEventTemplateProperty.PRIORITY.ToString("F")].AsInt;
		IMAGE_NAME	= (string)nodeData[eEventTemplateProperty.IMAGE_NAME.ToString("F")];
		SHORTCUT_ID	= (string)nodeData[eEventTemplateProperty.SHORTCUT_ID.ToString("F")];

		int iConvertType = nodeData[eEventTemplateProperty.USER_SEND_TYPE.ToString("F")].AsInt;
		// Casting an int to an enum does not throw, so an undefined number is stored in
		// USER_SEND_TYPE as it is.
		try
		{
			USER_SEND_TYPE = (eEventPopupUserSendType)iConvertType;
		}
		catch (Exception)
		{
			USER_SEND_TYPE = eEventPopupUserSendType.None;
		}

		URL_ADDRESS	= (string)nodeData[eEventTemplateProperty.URL_ADDRESS.ToString("F")];
		OPTION_KEY	= (string)nodeData[eEventTemplateProperty.OPTION_KEY.ToString("F")];

		// Both times use the invariant "yyyy/MM/dd HH:mm:ss" format; if START_TIME fails, both
		// stay DateTime.MinValue, and if only END_TIME fails, StartTime is set and ExpiretTime
		// stays MinValue.
		try
		{
			StartTime = DateTime.ParseExact(JSONDataStruct.GetDataString(nodeData, "START_TIME"), "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
			ExpiretTime = DateTime.ParseExact(JSONDataStruct.GetDataString(nodeData, "END_TIME"), "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
		}
		catch
		{
		}
	}
}

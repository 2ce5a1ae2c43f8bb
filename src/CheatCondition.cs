/*
 * Runs developer cheat commands against a user's local virtual database and server, then reports
 * the resulting changes back. A named command comes in through ProcessCheatCode. It is parsed to
 * an eCheatCode and passes to _ProcessCheatCode, which checks the arguments against the
 * CHEAT_TABLE spec and calls the handler registered in s_Delegate. Handlers edit the
 * VirtualDatabase held by a CheatCondition and mark the managers or data they touched.
 * SetChangeCheat later writes those marked parts into a response body and clears the marks. The
 * static dispatch tables and the weak list of live conditions are shared by every instance, while
 * the change lists belong to one condition.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using uZone;
using UnityEngine;

public partial class CheatCondition
{
	/// <summary>
	/// Shape shared by every handler: the caller's UUID, the raw arguments already vetted by
	/// CheckArguments, and the condition whose Database is edited; the return value is whether the
	/// cheat took effect.
	/// </summary>
	private delegate bool CheatCodeDelegate(string userUUID, object[] args, CheatCondition cheatCondition);

	/// <summary>
	/// Maps each cheat code to its handler; the static constructor fills it with nineteen entries.
	/// A code missing here is refused by _ProcessCheatCode even when CHEAT_TABLE lists it.
	/// </summary>
	private static Dictionary<eCheatCode, CheatCodeDelegate> s_Delegate = new Dictionary<eCheatCode, CheatCodeDelegate>();

	/// <summary>
	/// Per-code argument spec read from CHEAT_TABLE; it stays null until the first access through
	/// DicCheatCode.
	/// </summary>
	private static Dictionary<eCheatCode, stCheatData> s_dicCheatCode = null;

	/// <summary>
	/// Lazy accessor: while the table is still null, each read retries LoadTemplatesFile, so a
	/// failed load returns null and is attempted again next time.
	/// </summary>
	private static Dictionary<eCheatCode, stCheatData> DicCheatCode
	{
		get
		{
			if (null == s_dicCheatCode)
			{
				LoadTemplatesFile();
			}
			return s_dicCheatCode;
		}
	}

	/// <summary>
	/// Relative directory that _CheatInitUpdate searches for the CHEAT_INFO asset.
	/// </summary>
	private static DirectoryInfo s_templateAssetDirectoryInfo = new DirectoryInfo("Templates");

	/// <summary>
	/// Registers every handler once per process, before any static member is used, so dispatch by
	/// eCheatCode never needs a switch.
	/// </summary>
	static CheatCondition()
	{
		s_Delegate[eCheatCode.ITEMCREATE] = _CheatItemCreate;
		s_Delegate[eCheatCode.MONEYCREATE] = _CheatMoneyCreate;
		s_Delegate[eCheatCode.CRYSTALCREATE] = _CheatCrystalCreate;
		s_Delegate[eCheatCode.LEVELUP] = _CheatLevelUp;
		s_Delegate[eCheatCode.INIT] = _CheatInit;
		s_Delegate[eCheatCode.STAGECLEAR] = _CheatStageClear;
		s_Delegate[eCheatCode.GOLDOPEN] = _CheatGoldOpen;
		s_Delegate[eCheatCode.DAILYOPEN] = _CheatDailyOpen;
		s_Delegate[eCheatCode.WORLDBOSSOPEN] = _CheatWorldBossOpen;
		s_Delegate[eCheatCode.INITUPDATE] = _CheatInitUpdate;
		s_Delegate[eCheatCode.SENDPOST] = _CheatSendPost;
		s_Delegate[eCheatCode.MISSIONCOMPLETE] = _CheatMissionComplete;
		s_Delegate[eCheatCode.GETMASTER] = _CheatGetMaster;
		s_Delegate[eCheatCode.TUTORIALCLEAR] = _TutorialClear;
		s_Delegate[eCheatCode.GUILDEXP] = _CheatGuildExp;
		s_Delegate[eCheatCode.MAKEEMERGENCE] = _CheatEmergence;
		s_Delegate[eCheatCode.SET_EMERGENCE_DISCOVERTIME] = _CheatEmergenceSetDiscoverTime;
		s_Delegate[eCheatCode.SET_EMERGENCE_TIME] = _CheatEmergenceTime;
		s_Delegate[eCheatCode.USEPACKAGE] = _CheatUsePackageItem;
	}

	/// <summary>
	/// Builds the argument spec for each cheat from the CHEAT_TABLE object, whose keys are cheat
	/// code names and whose values carry a TYPE string array and an ALLOW_NULL_ARGUMENT integer.
	/// </summary>
	private static void LoadTemplatesFile()
	{
		JSONDataStruct dataStruct = new JSONDataStruct();
		JSONObject cheatTableJSON = null;

		// If the file, its root or the CHEAT_TABLE object is missing, nothing is assigned and
		// s_dicCheatCode stays null.
		if (false == dataStruct.LoadJSONFile("CHEAT_TABLE") || null == dataStruct.RootNode ||
			null == (cheatTableJSON = dataStruct.RootNode["CHEAT_TABLE"] as JSONObject))
		{
			return;
		}

		s_dicCheatCode = new Dictionary<eCheatCode, stCheatData>();
		// Entries with an empty key or no TYPE array are skipped rather than stored with an empty
		// spec.
		foreach (KeyValuePair<string, JSONNode> kvp in cheatTableJSON)
		{
			if (string.IsNullOrEmpty(kvp.Key))
			{
				continue;
			}

			List<eCheatCodeArgumentType> types = new List<eCheatCodeArgumentType>();
			List<string> argumentTypes = JSONDataStruct.GetDataArrayString(kvp.Value, "TYPE");
			if( null == argumentTypes )
			{
				continue;
			}

			try
			{
				// Names are matched to the enum case-insensitively, so "itemcreate" and
				// "ITEMCREATE" give the same code.
				eCheatCode cheatCode = (eCheatCode)System.Enum.Parse(typeof(eCheatCode), kvp.Key, true);
				foreach (string argumentType in argumentTypes)
				{
					// Blank strings inside TYPE are dropped, so a list like ["TID", "", "COUNT"]
					// yields two expected arguments in that order.
					if (string.IsNullOrEmpty(argumentType))
					{
						continue;
					}

					eCheatCodeArgumentType type = (eCheatCodeArgumentType)System.Enum.Parse(typeof(eCheatCodeArgumentType), argumentType, true);
					types.Add(type);
				}
				// An unknown code or argument type name, or a second entry for a code already
				// added, throws; the catch then drops just that entry and loading goes on.
				s_dicCheatCode.Add(cheatCode, new stCheatData()
					{
						m_listArgument = types,
						m_AllowNullArgument = JSONDataStruct.GetDataInt(kvp.Value, "ALLOW_NULL_ARGUMENT"),
					});
			}
			catch (System.Exception)
			{
			}
		}
	}

	/// <summary>
	/// A caller using this UUID is exempt from the condition lookup in _ProcessCheatCode, so its
	/// handler may receive a null condition.
	/// </summary>
	private static string AdminUUID = "Adm";

	/// <summary>Every live condition, so a cheat given only a user's UUID finds that user's database.</summary>
	private static List<System.WeakReference> s_listCondition = new List<System.WeakReference>();

	/// <summary>
	/// Only a weak reference is kept, so registering does not keep a discarded condition alive;
	/// FindCheatCondition prunes dead entries.
	/// </summary>
	public CheatCondition()
	{
		s_listCondition.Add(new System.WeakReference(this));
	}

	/// <summary>The live condition whose database belongs to the user, or null.</summary>
	private static CheatCondition FindCheatCondition(string userUUID)
	{
		// Dead references are removed first, then the first live condition whose Database reports
		// the same USER_UUID wins.
		s_listCondition.RemoveAll(reference => reference.IsAlive == false);
		foreach (System.WeakReference reference in s_listCondition)
		{
			CheatCondition condition = reference.Target as CheatCondition;
			if (condition != null && condition.Database != null && condition.Database.USER_UUID == userUUID)
			{
				return condition;
			}
		}
		return null;
	}

	// 치트 사용
	public static bool UseCheatCode { get; set; }

	// 발견 시간 무시 치트
	public static int EmergenceDiscoverTime { get; set; }

	#region 치트 실행 코드
	/// <summary>
	/// Shared entry point: rejects an empty UUID, a code lacking either a handler or a table spec,
	/// and arguments that fail CheckArguments, in that order, before running the handler.
	/// </summary>
	public static bool _ProcessCheatCode(eCheatCode cheatCode, string userUUID, object[] args, CheatCondition cheatCondition = null)
	{
		if (string.IsNullOrEmpty(userUUID))
		{
			return false;
		}

		// Reading DicCheatCode here triggers the lazy table load on first use.
		if (false == s_Delegate.ContainsKey(cheatCode) ||
			false == DicCheatCode.ContainsKey(cheatCode))
		{
			return false;
		}

		// Argument checking happens before the condition lookup, so a malformed command fails
		// without scanning the live conditions.
		if (false == CheckArguments(cheatCode, args))
		{
			return false;
		}

		CheatCondition condition = cheatCondition;
		// For ordinary users an explicit condition is preferred; otherwise one is looked up by
		// UUID, and no match means failure.
		if (AdminUUID != userUUID)
		{
			if (null == cheatCondition)
			{
				condition = FindCheatCondition(userUUID);
			}
			if (null == condition)
			{
				return false;
			}
		}

		// The handler's result is passed to LogCheat and returned unchanged.
		bool bSucceeded = s_Delegate[cheatCode].Invoke(userUUID, args, condition);

		LogCheat(cheatCode, userUUID, args, bSucceeded);
		return bSucceeded;
	}

	/// <summary>
	/// Checks argument count and per-type ranges from the table spec; any conversion exception
	/// while checking counts as failure.
	/// </summary>
	private static bool CheckArguments(eCheatCode cheatCode, object[] args)
	{
		List<eCheatCodeArgumentType> types = DicCheatCode[cheatCode].m_listArgument;
		// An empty call passes when the spec lists no arguments or ALLOW_NULL_ARGUMENT is 1;
		// _CheatStageClear treats that case as clearing every stage.
		if (null == args || 0 == args.Length)
		{
			// 지정된 인자가 없으므로 성공
			if (0 == types.Count || 1 == DicCheatCode[cheatCode].m_AllowNullArgument)
			{
				return true;
			}
		}

		// Otherwise the count must match exactly: a spec of [TID, COUNT] rejects both one and
		// three arguments.
		if (null == args || args.Length != types.Count)
		{
			// 인자 카운트가 틀리면 실패
			return false;
		}
		try
		{
			// Each position is checked against the type at the same index; types without a case
			// below pass unchecked.
			for (int i = 0; i < types.Count; ++i)
			{
				switch (types[i])
				{
					case eCheatCodeArgumentType.UUID:
					case eCheatCodeArgumentType.DATAID:
						// Identifier-like arguments only need a non-empty string form, so the
						// number 0 passes as "0".
						if (string.IsNullOrEmpty(System.Convert.ToString(args[i])))
						{
							return false;
						}
						break;

					case eCheatCodeArgumentType.TID:
					case eCheatCodeArgumentType.TREEINDEX:
					case eCheatCodeArgumentType.GRADE:
					case eCheatCodeArgumentType.EPISODE:
					case eCheatCodeArgumentType.STAGE:
					case eCheatCodeArgumentType.RANK:
					case eCheatCodeArgumentType.GUILDEXP:
						// Index-like types must be at least 1; a string such as "3" is accepted
						// because Convert parses it.
						if (0 >= System.Convert.ToInt32(args[i]))
						{
							// 인덱스
							// 양수
							return false;
						}
						break;

					case eCheatCodeArgumentType.AWAKEN:
						// Awakening may be zero but not negative.
						if (0 > System.Convert.ToInt32(args[i]))
						{
							// 음수
							return false;
						}
						break;

					case eCheatCodeArgumentType.COUNT:
						// Only zero is refused, so a negative COUNT gets through; the create
						// cheats use a negative count to remove items.
						if (0 == System.Convert.ToInt32(args[i]))
						{
							// 0이면 의미가 없다.
							return false;
						}
						break;
					case eCheatCodeArgumentType.TUTORIALSTATE:
						// Accepts 0 through 128 inclusive; _TutorialClear treats 128 as clearing
						// everything.
						if( -1 >= System.Convert.ToInt32(args[i]) ||
							128 < System.Convert.ToInt32(args[i]) )
						{
							// 1부터 8 비트 사용, 0일때는 튜토리얼 초기화
							return false;
						}
						break;

				}
			}
		}
		catch (System.Exception)
		{
			return false;
		}
		return true;
	}
	#endregion


	private static void LogCheat(eCheatCode cheatCode, string userUUID, object[] args, bool bFailed = false)
	{
		
		string argument = string.Empty;

		if (null != args && 0 < args.Length)
		{
			foreach (object arg in args)
			{
				argument += arg.ToString() + ", ";
			}
		}
	}

	/// <summary>
	/// Runs a shop purchase for the template in arg[0] without payment, provided the user already
	/// has a bought-item record for that template and the template has an in-app purchase ID.
	/// </summary>
	public static bool _CheatUsePackageItem(string userUUID, object[] arg, CheatCondition cheatCondition) {
		try {
			if( null == cheatCondition ) {
				return false;
			}


			string shopTemplateID = System.Convert.ToString( arg [ 0 ] );
			if( string.IsNullOrEmpty( shopTemplateID ) ) {
				return false;
			}

			ShopTemplateData shopTemplateData = BaseManager<ShopTemplateManager>.Instance.GetShopTemplateData( shopTemplateID );
			if( null == shopTemplateData ) {
				return false;
			}

			string inAppPurchaseID = shopTemplateData.IN_APP_PURCHASE_ID;
			if( string.IsNullOrEmpty( inAppPurchaseID ) ) {
				return false;
			}

			ShopInstanceData shopInstanceData = cheatCondition.Database.Shop_Instance.GetBuyShopItemByTemplateID( shopTemplateID );
			if( null == shopInstanceData ) {
				return false;
			}

			VirtualServerManager server = cheatCondition.Database.SERVER_MANAGER;

			// IsAbleBuy is judged against the current BUY_COUNT; the three listed failures show a
			// popup, and any other non-success result falls through to return false silently.
			switch( shopTemplateData.IsAbleBuy( server, shopInstanceData.BUY_COUNT ) ) {
			case ePacketResult.PACKET_RESULT_SHOP_MAX_COUNT_EXCEED: {
					BaseManager<UIManager>.Instance.ShowVolatilePopup("PACKET_RESULT_SHOP_MAX_COUNT_EXCEED" , null );
					break;
				}
			case ePacketResult.PACKET_RESULT_INVALID_PACKET: {
					BaseManager<UIManager>.Instance.ShowVolatilePopup("specialAction Something wrong" , null );
					break;
				}
			case ePacketResult.PACKET_RESULT_LOGIN_REWARD_ALREADY_APPLIED: {
					BaseManager<UIManager>.Instance.ShowVolatilePopup("special template: PACKET_RESULT_LOGIN_REWARD_ALREADY_APPLIED" , null );
					break;
				}
			case ePacketResult.PACKET_RESULT_SUCCESSED: {
					// 연속 구매 인지 확인
					string postTemplateID = shopTemplateData.POST_TEMPLATE;
					// A template with a post template delivers its reward by mail; one without
					// gives the item straight into the inventory.
					if( false == string.IsNullOrEmpty( postTemplateID ) ) {
						string continuBuyPostTemplateID = postTemplateID;
						// Picks a per-purchase mail template: with BUY_COUNT 2 the next purchase
						// is 3, and if CHANGE_POST_BUY_COUNT is [1,3,5] then index 1 selects
						// CHANGE_POST_BUY_ID[1]; no match keeps POST_TEMPLATE.
						if( null != shopTemplateData.CHANGE_POST_BUY_COUNT ) {

							// 현재는 몇번 구매한 상황인가?
							int count = shopInstanceData.BUY_COUNT;
							// 0 부터 시작하기 떄문에 한 번 증가 시킨다. ( 다음 구매 횟수 )
							int nextBuyCount = ++count;
							// 다음 구매 횟수
							int currentIndex = shopTemplateData.CHANGE_POST_BUY_COUNT.FindIndex( value => { return value == ( nextBuyCount ); } );

							// 조회 한 인덱스가 유효하지 않으면 외부에서 넘어온 템플릿 사용
							// 리스트가 아직 클라이언트와 반영이 되지 않을 수도 있다.
							if( currentIndex >= 0 && null != shopTemplateData.CHANGE_POST_BUY_ID && shopTemplateData.CHANGE_POST_BUY_ID.Count > currentIndex ) {
								continuBuyPostTemplateID = shopTemplateData.CHANGE_POST_BUY_ID [ currentIndex ];
							}
						}

						PostTemplateData postTemplateData = BaseManager<PostTemplateManager>.Instance.GetShopPostTemplate( continuBuyPostTemplateID );
						cheatCondition.Database.PostBox_Instance.CreatePostBox( postTemplateData, cheatCondition.Database, ePostReasonType.Shop );
						shopTemplateData.DoSpecialAction( server );
					}
					else {
						// Without instant rewards only the special action runs, and nothing is
						// added to the inventory.
						bool bHasInstant = shopTemplateData.IsHaveInstantReward();

						if( bHasInstant ) {
							int award = shopInstanceData.ITEM_COUNT;
							BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate( shopInstanceData.ITEM_ID );

							if( null == itemTemplate ) {
								BaseManager<UIManager>.Instance.ShowVolatilePopup("Provide item : itemTemplate null" , null );
								return false;
							}

							// When the free slots for the item's category are fewer than the
							// award, nothing is granted and the purchase fails.
							if( cheatCondition.Database.Item_Instance.GetRemainSlot( itemTemplate.RestrictCategory ) < award ) {
								BaseManager<UIManager>.Instance.ShowVolatilePopup("Provide item : PACKET_RESULT_NOT_ENOUGH_ITEM_SLOT" , null );
								return false;
							}

							// A negative ITEM_COUNT removes items instead, capped at what the user
							// holds.
							if( 0 < award ) {
								cheatCondition.Database.Item_Instance.AddItem( itemTemplate, award );
							}
							else {
								int itemCount = cheatCondition.Database.Item_Instance.GetItemCount( itemTemplate );
								award = Mathf.Abs( award );
								cheatCondition.Database.Item_Instance.DecreaseItemCount( itemTemplate, ( ( itemCount < award ) ? itemCount : award ) );
							}
							shopTemplateData.DoSpecialAction( server );
						}
						else {
							shopTemplateData.DoSpecialAction( server );
						}
					}

					// The purchase is recorded only after a successful grant, so failed branches
					// leave BUY_COUNT unchanged.
					cheatCondition.Database.Shop_Instance.AddBuyShopItem( shopInstanceData.UUID );

					cheatCondition.AddChangedManager( cheatCondition.Database.PostBox_Instance );
					cheatCondition.AddChangedManager( cheatCondition.Database.Item_Instance );
					cheatCondition.AddChangedManager( cheatCondition.Database.Shop_Instance );
					cheatCondition.AddChangedManager( cheatCondition.Database.Mission_Instance );

					// Unlike the other cheats, this one saves the database itself after marking
					// the changed managers.
					cheatCondition.Database.Save();
					return true;
				}
			}
			return false;

		} catch (System.Exception) {
			return false;
		}
	}

	#region 아이템 생성
	/// <summary>
	/// args[0] is the item template ID and args[1] a signed count: positive adds, negative removes.
	/// </summary>
	public static bool _CheatItemCreate(string userUUID, object[] args, CheatCondition cheatCondition)
	{
		try
		{
			if (null == cheatCondition)
			{
				return false;
			}

			int itemTemplateID = System.Convert.ToInt32(args[0]);
			int count = System.Convert.ToInt32(args[1]);

			if( 0 == count ) {
				return false;
			}
			BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(itemTemplateID);
			if (null == itemTemplate)
			{
				return false;
			}
			ItemInstance itemInstance = cheatCondition.Database.Item_Instance;
			if (0 < count)
			{
				itemInstance.AddItem(itemTemplate, count);
			}
			else
			{
				int itemCount = itemInstance.GetItemCount(itemTemplate);
				count = Mathf.Abs(count);
				// Removal is capped at the held amount: holding 3 with count -10 removes 3, never
				// going below zero.
				itemInstance.DecreaseItemCount(itemTemplate, ((itemCount < count) ? itemCount : count));
			}

			// The item manager is marked whatever AddItem or DecreaseItemCount returned.
			cheatCondition.AddChangedManager(itemInstance);

			return true;
		}
		catch (System.Exception)
		{
			return false;
		}
	}
	#endregion

	#region 머니 생성
	/// <summary>
	/// Same add/remove rule as _CheatItemCreate, but the item is the money wealth template and the
	/// single argument is the count.
	/// </summary>
	private static bool _CheatMoneyCreate(string userUUID, object[] args, CheatCondition cheatCondition)
	{
		try
		{
			if (null == cheatCondition)
			{
				return false;
			}

			int count = System.Convert.ToInt32(args[0]);

			if( 0 == count ) {
				return false;
			}

			BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetWealthItemTemplateBySubType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY);
			if (null == itemTemplate)
			{
				return false;
			}

			ItemInstance itemInstance = cheatCondition.Database.Item_Instance;
			bool bChangeItem = false;
			if (0 < count)
			{
				bChangeItem = itemInstance.AddItem(itemTemplate, count);
			}
			else
			{
				int itemCount = itemInstance.GetItemCount(itemTemplate);
				count = Mathf.Abs(count);
				bChangeItem = itemInstance.DecreaseItemCount(itemTemplate, ((itemCount < count) ? itemCount : count));
			}

			// The item manager is marked only when the add or decrease reports a change, and that
			// report is also the return value.
			if (bChangeItem)
			{
				cheatCondition.AddChangedManager(itemInstance);
			}

			return bChangeItem;
		}
		catch (System.Exception)
		{
			return false;
		}
	}
	#endregion

	#region 크리스탈 생성
	/// <summary>
	/// Crystal counterpart of _CheatMoneyCreate, using the cash wealth template.
	/// </summary>
	private static bool _CheatCrystalCreate(string userUUID, object[] args, CheatCondition cheatCondition)
	{
		try
		{
			if (null == cheatCondition)
			{
				return false;
			}

			int count = System.Convert.ToInt32(args[0]);

			if( 0 == count ) {
				return false;
			}

			BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetWealthItemTemplateBySubType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH);
			if (null == itemTemplate)
			{
				return false;
			}

			ItemInstance itemInstance = cheatCondition.Database.Item_Instance;
			bool bChangeItem = false;
			if (0 < count)
			{
				bChangeItem = itemInstance.AddItem(itemTemplate, count);
			}
			else
			{
				int itemCount = itemInstance.GetItemCount(itemTemplate);
				count = Mathf.Abs(count);
				bChangeItem = itemInstance.DecreaseItemCount(itemTemplate, ((itemCount < count) ? itemCount : count));
			}

			if (bChangeItem)
			{
				cheatCondition.AddChangedManager(itemInstance);
			}

			return bChangeItem;
		}
		catch (System.Exception)
		{
			return false;
		}
	}
	#endregion

	#region 레벨 상승
	/// <summary>
	/// args[0] identifies the character and args[1] is a signed level change applied through
	/// experience rather than by setting LEVEL directly.
	/// </summary>
	private static bool _CheatLevelUp(string userUUID, object[] args, CheatCondition cheatCondition)
	{
		try
		{
			//-- 값 얻기
			int nCharacterUUID = System.Convert.ToInt32(args[0]);
			// A negative level change is allowed and lowers the target level.
			int nLevelUP = System.Convert.ToInt32(args[1]);

			//-- Character 정보 얻기
			CharacterInstanceData ciData = cheatCondition.Database.Character_Instance.GetCharacterData(nCharacterUUID);
			if (null == ciData)
			{
				return false;
			}			

			//-- 레벨 산출하고..
			int nNextLevel = System.Math.Max(1, System.Math.Min(ciData.LEVEL + nLevelUP, ciData.LEVEL_DATA.GetMaxLavel()));
			// The target level is clamped to 1..max: at level 10 with +5 and max 12 it becomes 12,
			// and at level 3 with -10 it becomes 1. nNextExp is the total experience for that
			// level, and the difference from the current EXP is what gets added.
			long nNextExp = ciData.LEVEL_DATA.GetExpByLevel(nNextLevel);
			int nBefLevel = ciData.LEVEL;

			// Level-up side effects run only when AddExp reports a change; nBefLevel is captured
			// beforehand so ApplyCharacterLevelUp can compare old and new levels.
			if (true == ciData.AddExp(nNextExp - ciData.EXP, (int?)cheatCondition.Database.User_Instance.GetAccountLevel()))
			{
				//-- 캐릭터 재배치 설정
				cheatCondition.Database.ApplyCharacterLevelUp(ciData, nBefLevel);
				
				//-- 계정 경험치 반영하기
				cheatCondition.Database.ApplyChangesByAcountLevel ();
			}

			//-- 결과 통보
			cheatCondition.AddChangedManager(cheatCondition.Database.Item_Instance);
			// Items, characters and user info are marked even when no level changed.
			cheatCondition.AddChangedManager(cheatCondition.Database.Character_Instance);
			cheatCondition.AddChangedData(cheatCondition.Database.User_Instance);

			return true;
		}
		catch (System.Exception)
		{
			return false;
		}
	}
	#endregion

	#region 계정 초기화
	/// <summary>
	/// Wipes the user's data and reloads it as a fresh account, keeping the same player ID and
	/// nickname.
	/// </summary>
	private static bool _CheatInit(string userUUID, object[] args, CheatCondition cheatCondition)
	{
		try
		{
			VirtualDatabase database = cheatCondition.Database;
			// Both values are read before DeleteAll so the reload can reuse them.
			string deviceID = database.PLAYER_ID;
			string nickName = database.User_Instance.VIEW_NICKNAME;
			database.DeleteAll(deviceID);
			// Load is an iterator; draining it here runs the whole load synchronously before any
			// manager is marked.
			IEnumerator iter = database.Load(deviceID, nickName, null);
			while (iter.MoveNext())
			{
			}

			// Every manager is marked because the reload may have replaced all of them.
			cheatCondition.AddChangedData(database.User_Instance);
			cheatCondition.AddChangedManager(database.Item_Instance);
			cheatCondition.AddChangedManager(database.Character_Instance);
			cheatCondition.AddChangedManager(database.Skill_Instance);
			cheatCondition.AddChangedManager(database.Skill_Tree_Instance_Manager);
			cheatCondition.AddChangedManager(database.Stage_Info);
			cheatCondition.AddChangedManager(database.SwapDataInfo);
			cheatCondition.AddChangedManager(database.PostBox_Instance);
			cheatCondition.AddChangedManager(database.Mission_Instance);
			cheatCondition.AddChangedManager(database.Shop_Instance);
			return true;
		}
		catch (System.Exception)
		{
			return false;
		}
	}
	#endregion

	#region 편지 보내기
	/// <summary>
	/// Mails args[1] of item args[0] to the user instead of adding it to the inventory; the
	/// template must exist.
	/// </summary>
	private static bool _CheatSendPost(string userUUID, object[] args, CheatCondition cheatCondition)
	{
		try
		{
			if (null == cheatCondition)
			{
				return false;
			}

			int itemTemplateID = System.Convert.ToInt32(args[0]);
			int count = System.Convert.ToInt32(args[1]);

			if( 0 == count ) {
				return false;
			}
			BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(itemTemplateID);
			if (null == itemTemplate)
			{
				return false;
			}

			PostBoxInstance postInstance = cheatCondition.Database.PostBox_Instance;
			string uuid = HavanaGlobal.GenerateID();
			// The mail expires seven days from now, given in DateTime ticks, and uses custom title
			// and body strings.
			postInstance.CreatePostBox(uuid, System.DateTime.Now.AddDays(7).Ticks,
				ePostBoxStringType.E_POST_BOX_STRING_CUSTOM, ePostBoxStringType.E_POST_BOX_STRING_CUSTOM,
				"CheatTitle", "CheatReward", string.Empty, itemTemplateID, count, ePostReasonType.None);

			cheatCondition.AddChangedManager(postInstance);
			return true;
		}
		catch (System.Exception)
		{
			return false;
		}
	}
	#endregion

	#region 스테이지 클리어
	/// <summary>
	/// With no arguments it clears every stage of every episode in grades 1 to 3; with three
	/// arguments it clears stages up to the given one in one grade and episode.
	/// </summary>
	public static bool _CheatStageClear(string userUUID, object[] args, CheatCondition cheatCondition)
	{
		if (string.IsNullOrEmpty(userUUID) ||
			null == cheatCondition ||
			null == cheatCondition.Database)
		{
			return false;
		}
		VirtualDatabase database = cheatCondition.Database;
		if (null == args || 0 == args.Length)
		{
			// 전부 클리어
			cheatCondition.m_additionSendBody.Clear();
			// Grades 1..3 and episodes 1..EPISODE_COUNT are walked, and each pair clears all its
			// stages.
			for (int iGrade = 1; iGrade <= 3; ++iGrade)
			{
				for (int iEpisode = 1; iEpisode <= HavanaGlobal.EPISODE_COUNT; ++iEpisode)
				{
					_StageOpenByClear(iGrade, iEpisode, cheatCondition);
				}
			}
		}
		else
		{
			// 지정
			cheatCondition.m_additionSendBody.Clear();
			// In this branch args holds grade, episode and the highest stage to clear, in that
			// order.
			int iGrade = System.Convert.ToInt32(args[0]);
			int iEpisode = System.Convert.ToInt32(args[1]);
			int iStage = System.Convert.ToInt32(args[2]);
			_StageOpenByClear(iGrade, iEpisode, iStage, cheatCondition);
		}

		cheatCondition.AddChangedData(database.User_Instance);
		cheatCondition.AddChangedManager(database.Item_Instance);
		cheatCondition.AddChangedManager(database.Character_Instance);
		cheatCondition.AddChangedManager(database.Stage_Info);
		cheatCondition.AddChangedManager(database.PostBox_Instance);
		cheatCondition.AddChangedManager(database.Mission_Instance);
		return true;
	}
	#endregion

	#region 골드 스테이지 클리어
	/// <summary>
	/// Clears one fixed grade and episode, and only when called with no arguments; with arguments
	/// it returns true without changing anything.
	/// </summary>
	private static bool _CheatGoldOpen(string userUUID, object[] args, CheatCondition cheatCondition)
	{
		if (string.IsNullOrEmpty(userUUID) ||
			null == cheatCondition ||
			null == cheatCondition.Database)
		{
			return false;
		}
		VirtualDatabase database = cheatCondition.Database;
		if (null == args || 0 == args.Length)
		{
			cheatCondition.m_additionSendBody.Clear();
			int grade = 2000;
			int episode = 1;
			_StageOpenByClear(grade, episode, cheatCondition);

			cheatCondition.AddChangedData(database.User_Instance);
			cheatCondition.AddChangedManager(database.Item_Instance);
			cheatCondition.AddChangedManager(database.Character_Instance);
			cheatCondition.AddChangedManager(database.Stage_Info);
			cheatCondition.AddChangedManager(database.PostBox_Instance);
			cheatCondition.AddChangedManager(database.Mission_Instance);
		}
		return true;
	}
	#endregion

	#region 월드 보스 스테이지 클리어
	/// <summary>
	/// Same pattern as _CheatGoldOpen with a different fixed grade and episode.
	/// </summary>
	private static bool _CheatWorldBossOpen(string userUUID, object[] args, CheatCondition cheatCondition)
	{
		if (string.IsNullOrEmpty(userUUID) ||
			null == cheatCondition ||
			null == cheatCondition.Database)
		{
			return false;
		}
		VirtualDatabase database = cheatCondition.Database;
		if (null == args || 0 == args.Length)
		{
			cheatCondition.m_additionSendBody.Clear();
			int grade = 210;
			int episode = 2;
			_StageOpenByClear(grade, episode, cheatCondition);

			cheatCondition.AddChangedData(database.User_Instance);
			cheatCondition.AddChangedManager(database.Item_Instance);
			cheatCondition.AddChangedManager(database.Character_Instance);
			cheatCondition.AddChangedManager(database.Stage_Info);
			cheatCondition.AddChangedManager(database.PostBox_Instance);
			cheatCondition.AddChangedManager(database.Mission_Instance);
		}
		return true;
	}
	#endregion

	#region Open된 스테이지 처리
	/// <summary>
	/// Marks every stage of the grade and episode as cleared under the user's selected tree index,
	/// and fails only when the template manager lists no stages.
	/// </summary>
	private static bool _StageOpenByClear(int grade, int episodeID, CheatCondition cheatCondition)
	{
		if (null == cheatCondition)
		{
			return false;
		}

		VirtualDatabase database = cheatCondition.Database;
		VirtualServerManager server = database.SERVER_MANAGER;
		List<StageBaseTemplateData> stageList = BaseManager<StageTemplateManager>.Instance.GetStageList(grade, episodeID);
		if (null == stageList || 0 == stageList.Count)
		{
			return false;
		}

		StageInfoData stageInfo = null;
		foreach (StageBaseTemplateData template in stageList)
		{
			bool bFirst = false;
			// Stage info is created when missing, and bFirst then ensures the first-clear reward
			// is granted only for newly created entries.
			stageInfo = database.Stage_Info.GetStageInfo(template.GRADE_ID, template.EPISODE_ID, template.STAGE_ID, cheatCondition.Database.User_Instance.SelectTreeIndex);
			if (null == stageInfo)
			{
				stageInfo = database.Stage_Info.AddStageInfo(template.GRADE_ID, template.EPISODE_ID, template.STAGE_ID, cheatCondition.Database.User_Instance.SelectTreeIndex);
				bFirst = true;
			}
			// 스테이지 별 3으로 해서 클리어
			server._SetStageClear(stageInfo, template, 1.0f, 0);
			// Stages the user already had are re-cleared but get no first reward again.
			if (bFirst)
			{
				server._SetStageFirstReward(template, stageInfo.TEMPLATE.REWARD_SEND_TYPE, string.Empty, string.Empty, string.Empty);
			}
		}

		return true;
	}
	/// <summary>
	/// Same as the overload above, but limited to stages whose STAGE_ID is at most stageID.
	/// </summary>
	private static bool _StageOpenByClear(int grade, int episodeID, int stageID, CheatCondition cheatCondition)
	{
		if (null == cheatCondition)
		{
			return false;
		}

		VirtualDatabase database = cheatCondition.Database;
		VirtualServerManager server = database.SERVER_MANAGER;
		List<StageBaseTemplateData> stageList = BaseManager<StageTemplateManager>.Instance.GetStageList(grade, episodeID);
		if (null == stageList || 0 == stageList.Count)
		{
			return false;
		}

		StageInfoData stageInfo = null;
		foreach (StageBaseTemplateData template in stageList)
		{
			// With stageID 4, stages 1 to 4 are cleared and later ones are skipped.
			if (template.STAGE_ID > stageID)
			{
				continue;
			}

			bool bFirst = false;
			stageInfo = database.Stage_Info.GetStageInfo(template.GRADE_ID, template.EPISODE_ID, template.STAGE_ID, cheatCondition.Database.User_Instance.SelectTreeIndex);
			if (null == stageInfo)
			{
				stageInfo = database.Stage_Info.AddStageInfo(template.GRADE_ID, template.EPISODE_ID, template.STAGE_ID, cheatCondition.Database.User_Instance.SelectTreeIndex);
				bFirst = true;
			}
			// 스테이지 별 3으로 해서 클리어
			server._SetStageClear(stageInfo, template, 1.0f, 0);
			if (bFirst)
			{
				server._SetStageFirstReward(template, stageInfo.TEMPLATE.REWARD_SEND_TYPE, string.Empty, string.Empty, string.Empty);
			}
		}

		return true;
	}
	#endregion

	#region 데일리 던전 테스트 용 치트코드 오픈
	/// <summary>
	/// Toggles the daily-dungeon flags, so calling it twice restores the previous state.
	/// </summary>
	private static bool _CheatDailyOpen(string userUUID, object[] args, CheatCondition cheatCondition)
	{
		// The admin UUID also flips the global flag written by ToDictionary.
		if (AdminUUID == userUUID)
		{
			CheatConditionData.GlobalDailyOpened = !CheatConditionData.GlobalDailyOpened;
		}
		cheatCondition.DailyOpened = !cheatCondition.DailyOpened;
		return true;
	}
	#endregion

	#region 런타임 데이터 업데이트
	/// <summary>
	/// Reloads the CHEAT_INFO asset from the Templates directory and hands its CHARACTER and
	/// CHEAT_ITEM arrays to the database.
	/// </summary>
	private static bool _CheatInitUpdate(string userUUID, object[] args, CheatCondition cheatCondition)
	{
		if (null == cheatCondition)
		{
			return false;
		}

		// 서버 CheatCondition 캐싱을 할 때 업데이트는되나 서버 데이터에는 반영이 안되므로 차후 CheatCondition 캐싱 업데이트를 한다.

		// 치트 코드용 데이터 로컬에서 로드
		JSONNode node = null;
		if (JSONDataStruct.UpdateTextAssetFromDirectory(s_templateAssetDirectoryInfo, "CHEAT_INFO", out node))
		{
		}
		// The result of the update call is ignored; only whether a node came back decides success.
		if (null == node)
		{
			return false;
		}

		// InitUpdate fails when either array is missing, and the managers are marked only after it
		// succeeds.
		if (false == cheatCondition.InitUpdate(node))
		{
			return false;
		}
		cheatCondition.AddChangedManager(cheatCondition.Database.Item_Instance);
		cheatCondition.AddChangedManager(cheatCondition.Database.Character_Instance);
		cheatCondition.AddChangedManager(cheatCondition.Database.Skill_Instance);

		return true;
	}
	#endregion

	#region GUILD EXP치트
	/// <summary>
	/// args[0] is the guild experience to add; negative values are refused here.
	/// </summary>
	private static bool _CheatGuildExp(string userUUID, object[] args, CheatCondition cheatCondition)
	{
		if (null == cheatCondition)
		{
			return false;
		}

		try
		{
			VirtualDatabase database = cheatCondition.Database;
			VirtualServerManager server = database.SERVER_MANAGER;
			int incValue = System.Convert.ToInt32(args[0]);
			if (incValue < 0)
			{
				return false;
			}
			server._GuildExpIncrease(incValue);

			return true;
		}
		catch (System.Exception)
		{
			return false;
		}
	}
	#endregion

	#region Character돌파 치트
	/// <summary>
	/// Sets rank and awakening for the character at tree index args[0], creating the character if
	/// the user lacks it.
	/// </summary>
	private static bool _CheatGetMaster(string userUUID, object[] args, CheatCondition cheatCondition)
	{
		if (null == cheatCondition)
		{
			return false;
		}

		try
		{
			VirtualDatabase database = cheatCondition.Database;
			VirtualServerManager server = database.SERVER_MANAGER;
			int iCharacterTreeIndex = System.Convert.ToInt32(args[0]);
			int iRank = System.Convert.ToInt32(args[1]);
			int iAwakenment = System.Convert.ToInt32(args[2]);

			// Rank above 6 is refused, and awakening may not exceed rank: rank 3 with awakening 4
			// fails.
			if (iRank > 6 || iAwakenment > iRank)
			{
				return false;
			}
			
			// A missing tree node or template throws, and the catch returns false.
			CharTreeNode charTreeNode = BaseManager<CharTreeManager>.Instance.GetCharTreeNode(iCharacterTreeIndex);
			CharacterTemplateData characterTemplateData = BaseManager<CharacterManager>.Instance.GetTemplate(charTreeNode.m_nCharacterTemplate);
			eCharacterCategory characterCategory = (eCharacterCategory)characterTemplateData.GetInteger(eCharacterTemplateDataType.TYPE_CATEGORY);

			// Only sub-category characters are accepted.
			if (characterCategory != eCharacterCategory.E_CHARACTER_CATEGORY_SUB)
				return false;

			// An existing character is updated in place, and its skills are left alone.
			CharacterInstanceData characterInstanceData = database.Character_Instance.GetCharacterData(iCharacterTreeIndex);
			if (null != characterInstanceData)
			{
				characterInstanceData.Rank = iRank;
				characterInstanceData.AwakeningRank = iAwakenment;
			}
			else
			{
				string uuid = HavanaGlobal.GenerateID();
				
				// A new character gets a generated ID, and its skills are then seeded from the
				// template's skill ID when that skill exists.
				characterInstanceData = database.Character_Instance.AddCharacterData(uuid, iCharacterTreeIndex, 1, 0, iRank, null, true, iAwakenment);
				if (null == characterInstanceData || null == characterInstanceData.CharacterTemplate)
				{
					return false;
				}
				string skillTemplateID = characterInstanceData.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
				CharacterSkillData characterSkill = BaseManager<CharacterManager>.Instance.GetCharacterSkill(skillTemplateID);
				if (null != characterSkill)
				{
					database.Skill_Instance.InitCharSkill(characterInstanceData.UUID, characterSkill);
				}
			}
			cheatCondition.AddChangedManager(cheatCondition.Database.Character_Instance);
			return true;
		}
		catch (System.Exception)
		{
			return false;
		}
	}
	#endregion

	#region 미션 완료
	/// <summary>
	/// Completes the mission whose data ID is args[0] by setting its progress to the required
	/// count.
	/// </summary>
	private static bool _CheatMissionComplete(string userUUID, object[] args, CheatCondition cheatCondition)
	{
		try
		{
			if (null == cheatCondition || null == args || 0 == args.Length)
			{
				return false;
			}

			string uuid = System.Convert.ToString(args[0]);
			MissionInstanceData missionInstanceData = cheatCondition.Database.Mission_Instance.GetMissionByDataId(uuid);
			if (null == missionInstanceData)
			{
				return false;
			}

			// MODIFIER is set so the change is picked up; marking the mission manager makes
			// SetChangeCheat run AllCheck before sending.
			missionInstanceData.COUNT = missionInstanceData.GetRequireCount();
			missionInstanceData.MODIFIER = true;

			cheatCondition.AddChangedManager(cheatCondition.Database.Mission_Instance);
		}
		catch (System.Exception)
		{
			return false;
		}
		return true;
	}
	#endregion

	#region 튜토리얼 클리어
	/// <summary>
	/// args[0] is a tutorial state value; 128 marks every tutorial done, and any other value is
	/// passed to UpdateTutorialState.
	/// </summary>
	private static bool _TutorialClear(string userUUID, object[] args, CheatCondition cheatCondition)
	{
		if (null == cheatCondition)			
			return false;
		
		try
		{
			if (null == cheatCondition || null == args  || 0 == args.Length)
			{
				return false;
			}
			VirtualDatabase database = cheatCondition.Database;

			int iType = System.Convert.ToInt32(args[0]);
			if (128 == iType)
			{
				database.User_Instance.TutorialStateAllClear();
			}
			else
			{
				database.User_Instance.UpdateTutorialState(iType);
			}
			cheatCondition.AddChangedData(cheatCondition.Database.User_Instance);
		}
		catch (System.Exception)
		{
			return false;
		}
		return true;
	}
	#endregion


	#region 긴급출격 강제생성
	/// <summary>
	/// Forces an emergency raid with the level in args[0] and the stage table row in args[1].
	/// </summary>
	private static bool _CheatEmergence(string userUUID, object[] args, CheatCondition cheatCondition)
	{
		if (null == cheatCondition)
		{
			return false;
		}

		try
		{
			if (null == cheatCondition || null == args || 0 == args.Length)
			{
				return false;
			}

			VirtualDatabase database = cheatCondition.Database;
			int nEmergenceLevel = System.Convert.ToInt32(args[0]);
			int nStageTableRowIndex = System.Convert.ToInt32 (args [1]);


			// Zero and values of 6 or more are refused for the level, and zero and values of 8 or
			// more for the row.
			if (nEmergenceLevel == 0 || nEmergenceLevel >= 6 )
			{
				// 0,6 이면 오류
				return false;
			}

			if (nStageTableRowIndex == 0 || nStageTableRowIndex >= 8 )
			{
				// 0,8 이면 오류
				return false;
			}
			VirtualServerManager server = database.SERVER_MANAGER;
			// The raid is created on the server first, and then the same level and row are
			// recorded on the raid instance as the cheat discovery level.
			server._MakeEmergenceRaid (nEmergenceLevel, nStageTableRowIndex);
			database.EmergenceRaid_Instance.SetCheat_DiscoverLevel (nEmergenceLevel, nStageTableRowIndex);
			cheatCondition.AddChangedData(database.EmergenceRaid_Instance);
		}
		catch (System.Exception)
		{
			return false;
		}
		return true;
	}
	#endregion

	#region 긴급출격 발견 시간 강제 처리
	private static bool _CheatEmergenceSetDiscoverTime(string userUUID, object[] args, CheatCondition cheatCondition)
	{
		if (null == cheatCondition)
		{
			return false;
		}

		try
		{
			if (null == cheatCondition || null == args || 0 == args.Length)
			{
				return false;
			}

			VirtualDatabase database = cheatCondition.Database;
			// args[0] becomes the raid instance's Cheat_DiscoverTime, and it must be positive.
			int DiscoverTime = System.Convert.ToInt32(args[0]);

			if (DiscoverTime == 0 || DiscoverTime <0 )
			{
				// 0,-1 이면 오류
				return false;
			}

			database.EmergenceRaid_Instance.Cheat_DiscoverTime = DiscoverTime;
		}
		catch (System.Exception)
		{
			return false;
		}
		return true;
	}
	#endregion

	#region 긴급출격 추가 된 시간 처리
	private static bool _CheatEmergenceTime (string userUUID, object[] args, CheatCondition cheatCondition) {
		if (null == cheatCondition) {
			return false;
		}

		try {
			if (null == cheatCondition || null == args || 0 == args.Length) {
				return false;
			}

			VirtualDatabase database = cheatCondition.Database;

			// args[0] names the raid and args[1] is the time passed to _SetEmergenceRaidTime; an
			// empty name fails.
			string guid = System.Convert.ToString (args [0]);
			int AddTime = System.Convert.ToInt32 (args [1]);

			if (string.IsNullOrEmpty (guid)) {
				return false;
			}

			VirtualServerManager server = database.SERVER_MANAGER;


			server._SetEmergenceRaidTime (guid,AddTime);
		} catch (System.Exception) {
			return false;
		}
		return true;
	}
	#endregion
	/// <summary>
	/// Extra response fields exposed through AdditionSendBody; the stage-clearing cheats empty it
	/// before they run.
	/// </summary>
	private Dictionary<string, object> m_additionSendBody = new Dictionary<string, object>();
	public Dictionary<string, object> AdditionSendBody
	{
		get
		{
			return m_additionSendBody;
		}
	}

	/// <summary>
	/// The per-user database that every instance cheat reads and edits; ProcessCheatCode also takes
	/// the user's UUID from it.
	/// </summary>
	public VirtualDatabase Database { get; set; }

	/// <summary>
	/// Toggled by _CheatDailyOpen and exported by ToDictionary.
	/// </summary>
	public bool DailyOpened { get; private set; }

	#region 치트 코드 처리
	/// <summary>
	/// The managers and data touched since the last SetChangeCheat, kept free of duplicates by
	/// AddChangedManager and AddChangedData.
	/// </summary>
	private List<BaseInstanceManager> m_changedManagerList = new List<BaseInstanceManager>();
	private List<BaseData> m_changedDataList = new List<BaseData>();
	/// <summary>
	/// Instance entry point taking a command name; the two arena commands are handled here and
	/// never reach the CHEAT_TABLE argument check.
	/// </summary>
	public bool ProcessCheatCode(string command, object[] args)
	{
		if (string.IsNullOrEmpty(command))
		{
			return false;
		}
		// Upper-casing makes the arena names case-insensitive, matching the case-insensitive enum
		// parse below.
		switch (command.ToUpper())
		{
			case "ARENASCORE":
				return CheatArenaScore(args);

			case "ARENAREWARD":
				return CheatArenaReward(args);

			default:
				bool bRet = false;
				try
				{
					// An unknown name makes Enum.Parse throw, which leaves bRet false; the user
					// UUID comes from Database, so Database must be set.
					eCheatCode cheatCode = (eCheatCode)System.Enum.Parse(typeof(eCheatCode), command, true);
					bRet = _ProcessCheatCode(cheatCode, Database.USER_UUID, args, this);
				}
				catch (System.Exception)
				{

				}
				return bRet;
		}
	}

	/// <summary>
	/// Requires exactly one argument, the score, and sends it with the user's arena UUID.
	/// </summary>
	private bool CheatArenaScore(object[] args)
	{
		if (1 != args.Length)
		{
			return false;
		}

		// True means the message was sent, not that the ranking was updated; completion is
		// reported through CheatArenaCallback.
		BaseManager<ArenaRanking>.Instance.SendRankingMessage(Database.Arena_Instance_Manager.ArenaUUID,
			eRankingMessageType.CheatArenaScore, CheatArenaCallback, new object[] { Database.Arena_Instance_Manager.ArenaUUID, args[0] });
		return true;
	}

	private bool CheatArenaReward(object[] args)
	{
		if (2 != args.Length)
		{
			return false;
		}

		BaseManager<ArenaRanking>.Instance.SendRankingMessage(Database.Arena_Instance_Manager.ArenaUUID,
			eRankingMessageType.CheatArenaReward, CheatArenaCallback, new object[] { Database.Arena_Instance_Manager.ArenaUUID, args[0], args[1] });
		return true;
	}

	/// <summary>
	/// Runs when the ranking message finishes and lets the server finish the admin arena cheat.
	/// </summary>
	private void CheatArenaCallback()
	{
		Database.SERVER_MANAGER._AdminCheat_ArenaComplete();
	}
	#endregion

	#region 변경 된 인스턴스 처리
	/// <summary>
	/// Ignores null and managers already listed, so a manager marked by several cheats is
	/// serialized once.
	/// </summary>
	private void AddChangedManager(BaseInstanceManager instanceManager)
	{
		if (null == instanceManager ||
			null != m_changedManagerList.Find((BaseInstanceManager m) => { return m == instanceManager; }))
		{
			return;
		}
		m_changedManagerList.Add(instanceManager);
	}

	/// <summary>
	/// Same rule as AddChangedManager, applied to single data objects.
	/// </summary>
	private void AddChangedData(BaseData baseData)
	{
		if (null == baseData ||
			null != m_changedDataList.Find((BaseData d) => { return d == baseData; }))
		{
			return;
		}
		m_changedDataList.Add(baseData);
	}
	#endregion

	#region 치트 코드로 인한 동기화
	/// <summary>
	/// Writes each marked part into body through the body maker, always appends this condition's
	/// flags, and then clears the marks.
	/// </summary>
	public void SetChangeCheat(ServerBodyMaker bodyMaker, JSONNode body)
	{
		if (null == bodyMaker || null == body)
		{
			return;
		}

		// The manager's type picks which sections are written; managers whose type has no case add
		// nothing.
		foreach (BaseInstanceManager manager in m_changedManagerList)
		{
			switch (manager.MANAGER_TYPE)
			{
				case eInstanceManagerType.ITEM:
					bodyMaker.SetChangeItem(body);
					break;

				case eInstanceManagerType.CHARACTER:
					bodyMaker.SetDeleteCharacterItem(body);
					bodyMaker.SetChangeCharacter(body);
					bodyMaker.SetCharacterSkillAll(body);
					bodyMaker.SetCharacterSkillTreeAll(body);
					bodyMaker.SetSkillTreePointAll(body);
					break;

				case eInstanceManagerType.STAGE:
					bodyMaker.SetStageAll(body);
					break;

				case eInstanceManagerType.EXPLORE:
					bodyMaker.SetExploreAll(body);
					break;

				case eInstanceManagerType.CAMP:
					bodyMaker.SetAllCorpsData(body);
					bodyMaker.SetAllCampData(body);
					break;

				case eInstanceManagerType.POST:
					bodyMaker.SetChangePostBox(body);
					break;

				// Mission completion is re-evaluated before serializing, so missions finished by a
				// cheat show up as complete.
				case eInstanceManagerType.MISSION:
					Database.Mission_Instance.AllCheck(Database);
					bodyMaker.SetChangeMission(body);
					break;

				case eInstanceManagerType.SHOP:
					bodyMaker.SetAllShop(body);
					break;
			}
		}
		foreach (BaseData baseData in m_changedDataList)
		{
			// Only an object whose exact type is UserInfoInstance adds the user info; other data
			// types, including subclasses, are skipped.
			if (typeof(UserInfoInstance) == baseData.GetType())
			{
				bodyMaker.SetSelfUserInfo(body);
			}


		}
		bodyMaker.SetCheatCondition(body, this);

		// Clearing here means a change is reported once and later calls send only new marks.
		m_changedManagerList.Clear();
		m_changedDataList.Clear();
	}

	/// <summary>
	/// Both arrays must be present before the database is touched, so a partial asset changes
	/// nothing.
	/// </summary>
	private bool InitUpdate(JSONNode initUpdateData)
	{
		if (null == Database ||
			null == initUpdateData)
		{
			return false;
		}
		
		JSONArray charData = initUpdateData["CHARACTER"] as JSONArray;
		JSONArray cheatItemData = initUpdateData["CHEAT_ITEM"] as JSONArray;

		if (null == charData ||
			null == cheatItemData)
		{
			return false;
		}

		Database.InitUpdate(charData, cheatItemData);

		return true;
	}
	#endregion

	/// <summary>
	/// Serializes the global and per-condition daily flags; SetChangeCheat passes this condition to
	/// the body maker through SetCheatCondition.
	/// </summary>
	public JSONObject ToDictionary()
	{
		JSONObject dic = JSONDataStruct.MakeDictionary();
		dic.Add("GlobalDailyOpened", CheatConditionData.GlobalDailyOpened);
		dic.Add("DailyOpened", DailyOpened);
		return dic;
	}
}

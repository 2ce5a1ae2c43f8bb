/*
 * Manages two things. First, it holds banners read from a template, grouped by type and filtered
 * by condition and time window. Their textures are loaded from one asset bundle and shared through
 * a reference-counted table keyed by texture name. Second, it throttles news refresh requests per
 * news type by comparing a last-refresh tick count with a cool time. CheckAndAction sends a
 * request through the type's default action and keeps extra callbacks, which the response handler
 * runs once. Awake must fill the action table before any news entry is created.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;
using SimpleJSON;

public class BannerInfo
{
	public eBannerType	BannerType;
	public DateTime		StartTime;
	public DateTime		ExpiretTime;
	public string		strTextureName = string.Empty;
	public string		strConnectAddress = string.Empty;
	public int			conditionID;

	/// <summary>
	/// A TYPE that is not a defined eBannerType, or a START_TIME or END_TIME that fails the exact
	/// "yyyy/MM/dd HH:mm:ss" parse, leaves BannerType as NONE. LoadBannerInfo then drops the
	/// banner.
	/// </summary>
	public BannerInfo(JSONNode node)
	{
		int id = JSONDataStruct.GetDataInt(node, "TYPE");
		if (Enum.IsDefined(typeof(eBannerType), id))
			BannerType = (eBannerType)id;
		else
			BannerType = eBannerType.NONE;

		strTextureName = JSONDataStruct.GetDataString(node, "TEXTURE");
		conditionID = JSONDataStruct.GetDataInt(node, "CONDITION");
		strConnectAddress = JSONDataStruct.GetDataString(node, "URL");

		try
		{
			StartTime = DateTime.ParseExact(JSONDataStruct.GetDataString(node, "START_TIME"), "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
			ExpiretTime = DateTime.ParseExact(JSONDataStruct.GetDataString(node, "END_TIME"), "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
		}
		catch
		{
			BannerType = eBannerType.NONE;
		}
	}

	/// <summary>
	/// A conditionID of 0 means no condition to check. Both time bounds are inclusive: a
	/// standardTime equal to StartTime or to ExpiretTime passes.
	/// </summary>
	public bool CheckCondition(DateTime standardTime)
	{
		//조건 체크
		if (conditionID != 0 && !BaseManager<ConditionManager>.Instance.CheckCondition(conditionID))
			return false;

		//기간 체크
		if (DateTime.Compare(standardTime, StartTime) < 0 || DateTime.Compare(standardTime, ExpiretTime) > 0)
			return false;

		return true;
	}
}




public class NewsCheckManager : BaseManager<NewsCheckManager>
{
	private const string					strBannerTextureAsset = "banner_texture";

	private class NewsCheckData
	{
		public eNewsType		NewsType;
		public long				CoolTime;
		public long				LastRefresh;
		public Action			DefaultAction;
		public List<Action>		AdditionalCB;
	}

	private class LoadedTexture
	{
		public string				texName = string.Empty;
		public Texture				texAsset;
		public int					ReferCount;
	}

	private Dictionary<eNewsType, NewsCheckData>					m_DicNews				= new Dictionary<eNewsType, NewsCheckData>();
	/// <summary>
	/// Indexed by (int)eNewsType with two slots, filled for POST and LOBBY in Awake.
	/// </summary>
	private Action[]												m_NewsAction			= new Action[2];

	private Dictionary<eBannerType, List<BannerInfo>>				m_DicBanners			= new Dictionary<eBannerType, List<BannerInfo>>();
	/// <summary>
	/// Holds the single texture currently shown for each banner type; the entry is shared with
	/// m_TotalLoadedTextures.
	/// </summary>
	private Dictionary<eBannerType, LoadedTexture>					m_CachedTextures		= new Dictionary<eBannerType, LoadedTexture>();
	/// <summary>
	/// Holds each banner type's current texture list; it is replaced on every list load after the
	/// old entries' counts are decremented.
	/// </summary>
	private Dictionary<eBannerType, List<LoadedTexture>>			m_CachedTextureLists	= new Dictionary<eBannerType, List<LoadedTexture>>();
	/// <summary>
	/// Holds every loaded texture by name; ReferCount tracks how many cached lists or slots use it.
	/// </summary>
	private Dictionary<string, LoadedTexture>						m_TotalLoadedTextures	= new Dictionary<string, LoadedTexture>();

	private bool													m_bFirst = true;

	public delegate void OnFinishLoadTexture(Texture loadedAsset, string url);
	public delegate void OnFinishLoadTextureList(List<Texture> loadedAssets, List<string> urlList);



	#region Base Functions

	public NewsCheckManager()
	{
	}

	/// <summary>
	/// Banner data is read from the publisher template only when not in server mode.
	/// </summary>
	public override void Init()
	{
		if (HavanaGlobal.SERVER_MODE == false)
		{
			JSONNode root = BaseManager<PublisherManager>.Instance.GetTemplateAsset("BANNER_TEMPLATE");
			LoadBannerInfo(root);
		}

	}

	/// <summary>
	/// Picks the first banner in list order that passes CheckCondition. The callback gets that
	/// type's cached texture (null if none is cached) and the banner URL. With no match it gets
	/// null and an empty string.
	/// </summary>
	public IEnumerator LoadSuitableBannerTexture(eBannerType bType, DateTime standardTime, OnFinishLoadTexture onLoadFunc = null)
    {
		List<BannerInfo> lobbyBannerList = GetBannerList(bType);

		BannerInfo targetBanner = null;

		for (int i = 0; i < lobbyBannerList.Count; i++)
		{
			if (lobbyBannerList[i].CheckCondition(standardTime) == false)
				continue;

			targetBanner = lobbyBannerList[i];
			break;
		}


		if (targetBanner != null)
		{
			yield return _LoadTextureFromAssetBundle(targetBanner.BannerType, targetBanner.strTextureName);
			
			if (onLoadFunc != null)
			{
				Texture textureAsset = null;
				if (m_CachedTextures.ContainsKey(targetBanner.BannerType))
					textureAsset = m_CachedTextures[targetBanner.BannerType].texAsset;
				
				onLoadFunc(textureAsset, targetBanner.strConnectAddress);
			}
		}
		else
		{
			if (onLoadFunc != null)
				onLoadFunc(null, string.Empty);
		}
	}
	
	/// <summary>
	/// Collects the texture names and URLs of every banner that passes, keeping them parallel in
	/// list order. The pooled name list stays held until the using block ends, after the callback.
	/// </summary>
	public IEnumerator LoadSuitableBannerTexture_List(eBannerType bType, DateTime standardTime, OnFinishLoadTextureList onLoadFunc = null)
    {
		List<BannerInfo> lobbyBannerList = GetBannerList(bType);

		using (var tempNameList = RecycledObjectPool.GetContainer<List<string>>())
		{ //임시 리스트
			List<string> textureName = tempNameList;

			List<string> urlList = new List<string>();

			for (int i = 0; i < lobbyBannerList.Count; i++)
			{
				if (lobbyBannerList[i].CheckCondition(standardTime) == false)
					continue;

				textureName.Add(lobbyBannerList[i].strTextureName);
				urlList.Add(lobbyBannerList[i].strConnectAddress);
			}

			yield return _LoadTextureListFromAssetBundle(bType, textureName);


			if (onLoadFunc != null)
			{
				List<Texture> textureAssetList = new List<Texture>();
				// _LoadTextureListFromAssetBundle stores a list for bType, unless it exits early
				// on ExternalPlayFlag, in which case no list may exist yet.
				List<LoadedTexture> loadedList = null;
				m_CachedTextureLists.TryGetValue(bType, out loadedList);

				if (loadedList != null)
				{
					for (int i = 0; i < loadedList.Count; i++)
						textureAssetList.Add(loadedList[i].texAsset);
				}

				onLoadFunc(textureAssetList, urlList);
			}
		}
    }

	/// <summary>
	/// Reuses an existing shared entry for each name and raises its count; other names get a new
	/// entry first, and are then loaded. The bundle is unloaded once per new load. New references
	/// are added before the previous list for this type is released. For example, texture A in the
	/// old list with count 1 rises to 2, then drops back to 1 and is kept. Entries reaching 0 are
	/// removed.
	/// </summary>
	IEnumerator _LoadTextureListFromAssetBundle(eBannerType bannerType, List<string> textureName)
	{
		if (BaseManager<UITutorialManager>.Instance.ExternalPlayFlag)
			yield break;

		List<LoadedTexture> newLoadTexList = new List<LoadedTexture>();

		int callLoadNum = 0;
		if(textureName != null)
		{
			for(int i = 0; i < textureName.Count; i++)
			{
				if(m_TotalLoadedTextures.ContainsKey(textureName[i]))
				{
					newLoadTexList.Add(m_TotalLoadedTextures[textureName[i]]);
					m_TotalLoadedTextures[textureName[i]].ReferCount++;
				}
				else
				{
					LoadedTexture newLoad = new LoadedTexture();
					newLoad.texName = textureName[i];

					// The entry is registered before the yield, so a load running at the same time
					// finds it by name, even though texAsset is still null.
					m_TotalLoadedTextures[textureName[i]] = newLoad;

					AssetBundleLoadAssetOperation isoOperation = AssetBundleManager.LoadAssetAsync(strBannerTextureAsset, textureName[i], typeof(Texture));
					if (isoOperation != null)
					{
						yield return isoOperation;

						Texture TextureAsset = isoOperation.GetAsset<Texture>();
						newLoad.texAsset = TextureAsset;
					}

					newLoadTexList.Add(m_TotalLoadedTextures[textureName[i]]);
					m_TotalLoadedTextures[textureName[i]].ReferCount++;

					callLoadNum++;
				}
			}
		}
		

		for(int i = 0; i < callLoadNum; i++)
			AssetBundleManager.UnloadAssetBundle(strBannerTextureAsset);

		//전에 updat 했던애들 삭제
		if (m_CachedTextureLists.ContainsKey(bannerType))
		{
			List<LoadedTexture> isoTestUnit = m_CachedTextureLists[bannerType];
			if(isoTestUnit != null)
			{
				for(int i = 0; i < isoTestUnit.Count; i++)
				{
					m_TotalLoadedTextures[isoTestUnit[i].texName].ReferCount--;
					if(m_TotalLoadedTextures[isoTestUnit[i].texName].ReferCount <= 0)
						m_TotalLoadedTextures.Remove(isoTestUnit[i].texName);
				}

				isoTestUnit.Clear();
			}
		}

		m_CachedTextureLists[bannerType] = newLoadTexList;
	}

	/// <summary>
	/// Returns at once when this type already shows the same texture name. Only a newly created
	/// entry gets its count raised here, and the bundle is unloaded once per call that gets past
	/// the early exits.
	/// </summary>
	IEnumerator _LoadTextureFromAssetBundle(eBannerType bannerType, string textureName)
	{
		if (m_CachedTextures.ContainsKey(bannerType) && m_CachedTextures[bannerType].texName.Equals(textureName))
			yield break;

		if (BaseManager<UITutorialManager>.Instance.ExternalPlayFlag)
			yield break;

		if (m_TotalLoadedTextures.ContainsKey(textureName) == false)
		{
			LoadedTexture newLoad = new LoadedTexture();
			newLoad.texName = textureName;

			m_TotalLoadedTextures[textureName] = newLoad;

			AssetBundleLoadAssetOperation isoOperation = AssetBundleManager.LoadAssetAsync(strBannerTextureAsset, textureName, typeof(Texture));
			if (isoOperation != null)
			{
				yield return isoOperation;

				Texture TextureAsset = isoOperation.GetAsset<Texture>();
				newLoad.texAsset = TextureAsset;
			}

			m_TotalLoadedTextures[textureName].ReferCount++;
		}

		AssetBundleManager.UnloadAssetBundle(strBannerTextureAsset);


		//전에 updat 했던애 삭제
		if (m_CachedTextures.ContainsKey(bannerType))
		{
			// The previously shown texture leaves the shared table only when its count is already
			// 0 or less; this method does not decrement it.
			string isoTestName = m_CachedTextures[bannerType].texName;
			if(m_TotalLoadedTextures.ContainsKey(isoTestName))
			{
				if (m_TotalLoadedTextures[isoTestName].ReferCount <= 0)
					m_TotalLoadedTextures.Remove(isoTestName);
			}
		}

		m_CachedTextures[bannerType] = m_TotalLoadedTextures[textureName];
	}
	
	/// <summary>
	/// Creates and stores an empty list on demand, so callers never get null. Adding to the
	/// returned list changes the stored data.
	/// </summary>
	public List<BannerInfo> GetBannerList(eBannerType keyType)
	{
		if (m_DicBanners == null)
			m_DicBanners = new Dictionary<eBannerType, List<BannerInfo>>();

		if (!m_DicBanners.ContainsKey(keyType))
			m_DicBanners[keyType] = new List<BannerInfo>();

		return m_DicBanners[keyType];
	}

	
	
	/// <summary>
	/// Expects a JSON object whose values are arrays of banner entries; banners of type NONE are
	/// skipped.
	/// </summary>
	void LoadBannerInfo(JSONNode root)
	{
		JSONObject rootNode = root as JSONObject;
		if(rootNode == null)
			return;

		foreach (var itr in rootNode)
		{
			var node = itr.Value as JSONArray;

			foreach(JSONNode iter in node)
			{
 				BannerInfo newInfo = new BannerInfo(iter);

				if (newInfo.BannerType == eBannerType.NONE)
					continue;

				GetBannerList(newInfo.BannerType).Add(newInfo);
			}
		}

		
	}

	#endregion

	public override void Awake()
	{
		base.Awake();

		m_NewsAction[(int)eNewsType.POST] = Action_Post;
		m_NewsAction[(int)eNewsType.LOBBY] = Action_Lobby;

	}

	/// <summary>
	/// COUNT is not a real news type and is ignored. A new entry gets its default action from
	/// m_NewsAction and a cool time of 10000000 ticks, which is one second at 100 ns per tick.
	/// </summary>
	public void SetNewsRefreshed(eNewsType newsType, long tickTime)
	{
		if (newsType == eNewsType.COUNT)
			return;

		NewsCheckData checkData = null;
		if( m_DicNews.TryGetValue( newsType, out checkData ) == false )
		{
			checkData				= new NewsCheckData();
			checkData.NewsType		= newsType;
			checkData.DefaultAction = m_NewsAction[(int)newsType];
			checkData.AdditionalCB	= new List<Action>();
			checkData.CoolTime		= 10000000;
			m_DicNews.Add( newsType, checkData );
		}

		checkData.LastRefresh = tickTime;
	}

	/// <summary>
	/// A type that has never been refreshed may always send. Otherwise sending is allowed only
	/// strictly after LastRefresh + CoolTime; with the default cool time that means more than one
	/// second after the last refresh.
	/// </summary>
	public bool CheckNewSendAvailable(eNewsType newsType)
	{
		NewsCheckData checkData = null;
		if (m_DicNews.TryGetValue(newsType, out checkData) == false)
			return true;
		
		if (checkData.LastRefresh + checkData.CoolTime < DateTime.Now.Ticks)
			return true;

		return false;
	}

	/// <summary>
	/// While the cool time runs, the callbacks fire at once (nulls skipped) and false is returned.
	/// Otherwise the refresh time is set to now, the stored callbacks are replaced (nulls kept but
	/// skipped by DoCallBack), and the default action sends the request. The callbacks then run
	/// when the response arrives.
	/// </summary>
	public bool CheckAndAction( eNewsType newsType, params Action[] additionalCB )
	{
		bool isNeedToSend = CheckNewSendAvailable(newsType);
		if (isNeedToSend == false)
		{
			if (additionalCB != null)
			{
				for( int i = 0; i < additionalCB.Length; ++i )
				{
					if (additionalCB[i] != null)
						additionalCB[i]();
				}
			}
			return false;
		}

		SetNewsRefreshed(newsType, DateTime.Now.Ticks);

		NewsCheckData checkData = m_DicNews[newsType];
		checkData.AdditionalCB.Clear();

		if( additionalCB != null )
		{
			for( int i = 0; i < additionalCB.Length; ++i )
				checkData.AdditionalCB.Add( additionalCB[i] );
		}

		if (checkData.DefaultAction != null)
			checkData.DefaultAction();

		return true;
	}

	/// <summary>
	/// Each UI refresh runs only when its handler instance exists.
	/// </summary>
	public void LobbyRefresh()
	{
		if (BaseManager<LogInRewardManager>.Instance.PendingRewardExists())
			BaseManager<LogInRewardManager>.Instance.OpenAttendancePopupArray();

		if (UI_TopMenu_EventHandler.TOP_MENU_EVENT != null)
			UI_TopMenu_EventHandler.TOP_MENU_EVENT.Refresh();

		if (UI_Lobby_EventHandler.UI_LOBBY_EVENT != null)
			UI_Lobby_EventHandler.UI_LOBBY_EVENT.RefreshHotTimeIcon(BaseManager<HotTimeManager>.Instance.CurrentHotTimeKey);
	}
	
	/// <summary>
	/// Runs the callbacks stored by CheckAndAction once, then clears them; an unknown type does
	/// nothing.
	/// </summary>
	void DoCallBack( eNewsType newsType )
	{
		NewsCheckData checkData = null;
		if( m_DicNews.TryGetValue( newsType, out checkData ) == false )			
			return;

		for( int i = 0; i < checkData.AdditionalCB.Count; ++i )
		{
			if( checkData.AdditionalCB[i] != null )
				checkData.AdditionalCB[i]();
		}

		checkData.AdditionalCB.Clear();
	}

	void Action_Post()
	{
		BaseManager<NetworkManager>.Instance.SendPostRefresh(OnReceivePostRefresh);
	}

	void OnReceivePostRefresh( object objectData )
	{
		DoCallBack( eNewsType.POST );
	}

	void Action_Lobby()
	{
		// The lobby refresh request is sent from inside the callback given to
		// ProcessAbnormalReaction.
		BaseManager<PurchaseHelper>.Instance.ProcessAbnormalReaction(() =>
        {
            BaseManager<NetworkManager>.Instance.SendLobbyRefresh(OnReceiveLobbyRefresh);
        });
	}
	
	void OnReceiveLobbyRefresh( object objectData )
	{
		LobbyRefresh();

		// The refresh time is set again when the response arrives, so the cool time counts from
		// the response rather than from the request.
		SetNewsRefreshed( eNewsType.LOBBY, DateTime.Now.Ticks );

		DoCallBack( eNewsType.LOBBY );
	}
}

/*
 * Builds a lobby panel that lists the player's owned login and mission packages in two grids,
 * sizes a background sprite to fit them, and slides the panel in or out. Refresh is the entry
 * point. Init resets the counters and matches the toggle icons to the current tween group. Each
 * grid is then rebuilt from the package data manager by cloning the prefab that GetGridItem picks
 * for its package type. The item counts left by those rebuilds decide whether the slot and the
 * divider line are shown and how big the background is. OnClickSlotOnOff switches the UIPlayTween
 * between the show and hide groups and keeps the toggle icons in step.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_LobbyOwnPackageSlot : CacheObject
{
	#region Init
	[SerializeField]
	private UIGrid m_LoginGrid;
	[SerializeField]
	private UIGrid m_MissionGrid;
	
	/// <summary>
	/// Pairs a package type with the prefab that is cloned into that type's grid; GetGridItem
	/// returns the first pair whose type matches.
	/// </summary>
	[System.Serializable]
	public struct stPackageGridItemInfo
	{
		public eOwnPackageType ePackageType;
		public GameObject GridItem;
	}
	[SerializeField]
	private List<stPackageGridItemInfo> m_listGridItem;
	/// <summary>
	/// Items actually added to each grid by the last Refresh; both are reset to zero on every
	/// refresh and drive visibility and background sizing.
	/// </summary>
	private int m_nUseLoginPackageCount;
	private int m_nUseMissionPackageCount;
	[SerializeField]
	private float m_fWidthWhiteSpace = 4.0f;
	[SerializeField]
	private float m_fHeightWhiteSpace = 10.0f;

	private UIAnchor m_loginGridAnchor;
	private UIAnchor m_missionGridAnchor;
	[SerializeField]
	private UISprite m_mainBackSprite;
	[SerializeField]
	private UIPlayTween m_playtween;
	[SerializeField]
	private UISprite m_LineSprite;
	[SerializeField]
	private GameObject m_NewObject;

	[SerializeField]
	private int m_nShowTweenGroup = 6;
	[SerializeField]
	private int m_nHideTweenGroup = 7;

	[SerializeField]
	private Transform m_TweenShowPostion;
	[SerializeField]
	private Transform m_TweenHidePostion;

	[SerializeField]
	private GameObject m_ToggleOn;
	[SerializeField]
	private GameObject m_ToggleOff;
	/// <summary>
	/// Caches the UIAnchor on each grid, if there is one, so Refresh can enable it again after the
	/// grid contents change.
	/// </summary>
	void Awake()
	{
		if(m_LoginGrid != null)
		{
			m_loginGridAnchor = m_LoginGrid.gameObject.GetComponent<UIAnchor>();
		}

		if(m_MissionGrid != null)
		{	
			m_missionGridAnchor = m_MissionGrid.gameObject.GetComponent<UIAnchor>();
		}
	}
	/// <summary>
	/// The "on" toggle icon shows whenever the tween group is anything other than the show group,
	/// which matches what OnClickSlotOnOff sets. If there is no tween this returns before the
	/// counters are reset, but both refresh methods reset their own counter anyway.
	/// </summary>
	private void Init()
	{	
		if(m_playtween == null)
		{
			return;
		}

		if(m_nShowTweenGroup == m_playtween.tweenGroup)
		{
			ToggleButtonOn(false);
		}
		else
		{
			ToggleButtonOn(true);
		}

		m_nUseLoginPackageCount = 0;
		m_nUseMissionPackageCount = 0;
	}
	#endregion

	public void Refresh()
	{
		Init();

		RefreshUseLoginPackage();
		RefreshUseMissionPackage();

		// When neither grid kept an item, the whole slot is hidden and no sizing is done.
		if((m_nUseLoginPackageCount + m_nUseMissionPackageCount) == 0)
		{
			SelfObject.SetActive(false);
			return;
		}	

		SelfObject.SetActive(true);

		if(m_LineSprite != null)
		{
			// The divider line only appears when both grids have at least one item.
			if(m_nUseLoginPackageCount == 0 || m_nUseMissionPackageCount == 0)
			{
				m_LineSprite.gameObject.SetActive(false);
			}
			else
			{
				m_LineSprite.gameObject.SetActive(true);
			}
		}

		if(m_mainBackSprite != null)
		{
			float fLoginBackWidth = 0;
			float fMissionBackWidth = 0;
			// Height is the fixed margin plus one cell height for each nonempty grid, and width is
			// the wider grid row plus the horizontal margin. Example: cellWidth 80, 3 login and 2
			// mission items, cellHeight 90 for each grid, margins 4 and 10: width = max(240, 160)
			// + 4 = 244 and height = 10 + 90 + 90 = 190.
			float fSpriteHeight = m_fHeightWhiteSpace;
			if(m_LoginGrid != null && m_nUseLoginPackageCount > 0)
			{
				fLoginBackWidth = m_LoginGrid.cellWidth * m_nUseLoginPackageCount;
				fSpriteHeight += m_LoginGrid.cellHeight;
			}
			if(m_MissionGrid != null && m_nUseMissionPackageCount > 0)
			{
				fMissionBackWidth =  m_MissionGrid.cellWidth * m_nUseMissionPackageCount;
				fSpriteHeight += m_MissionGrid.cellHeight;
			}
 
			float fSpriteWidth = (fLoginBackWidth > fMissionBackWidth? fLoginBackWidth : fMissionBackWidth) + m_fWidthWhiteSpace;

			// The int casts drop any fractional part of the computed size.
			m_mainBackSprite.width = (int)fSpriteWidth;	
			m_mainBackSprite.height = (int)fSpriteHeight;
			if(m_TweenShowPostion != null)
			{
				// Moves the show position's x to the content's right edge without the margin (240
				// in the example above) and keeps its y and z.
				m_TweenShowPostion.localPosition = new Vector3(fSpriteWidth - m_fWidthWhiteSpace, m_TweenShowPostion.localPosition.y, m_TweenShowPostion.localPosition.z);
			}
		}

		// Enabling the anchors lets them run again now that the grids and the background may have
		// changed size.
		if(m_loginGridAnchor != null)
		{
			m_loginGridAnchor.enabled = true;
		}	

		if(m_missionGridAnchor != null)
		{
			m_missionGridAnchor.enabled = true;
		}	
	}
	
	/// <summary>
	/// Rebuilds the login grid from the LOGIN_PACKAGE entries. An entry is kept only if its key
	/// parses, ignoring case, as an eLogInRewardType the player has an instance of, and the spawned
	/// item then accepts the data.
	/// </summary>
	private void RefreshUseLoginPackage()
	{
		
		m_nUseLoginPackageCount = 0;
		if(m_LoginGrid == null)
		{
			return;
		}
		// With no prefab for this type, the grid is hidden and the count stays zero without
		// clearing the old children.
		GameObject objLoginGridItem = GetGridItem(eOwnPackageType.LOGIN_PACKAGE);
		
		if(objLoginGridItem == null)
		{
			m_LoginGrid.gameObject.SetActive(false);
			return;
		}
		
		List<OwnPackageBaseData> pListPackageData = BaseManager<OwnPackageDataManager>.Instance.GetOwnPackageBaseDataList(eOwnPackageType.LOGIN_PACKAGE.ToString("F"));
		// An empty or missing list clears existing items and hides the grid.
		if(pListPackageData == null || pListPackageData.Count == 0)
		{
			NGUITools.DestroyChildren(m_LoginGrid.transform);
			m_LoginGrid.gameObject.SetActive(false);
			return;
		}
		
		// Old children are cleared before adding new ones, so repeated refreshes do not pile up
		// items.
		NGUITools.DestroyChildren(m_LoginGrid.transform);

		for(int i = 0; i < pListPackageData.Count; ++i)
		{
			if(string.IsNullOrEmpty(pListPackageData[i].strKey) == true)
			{
				continue;
			}
			
			eLogInRewardType eRewardType;
			// A key that is not a name in eLogInRewardType throws here, and that entry is skipped.
			try{eRewardType = (eLogInRewardType)System.Enum.Parse(typeof(eLogInRewardType), pListPackageData[i].strKey, true);}
			catch(System.Exception) {continue;}
         

			if(BaseManager<UserManager>.Instance.GetSelf().Login_Instance.HasLoginRewardInstance(eRewardType) == false)
			{
				continue;
			}
			
			// A clone that lacks a baseUsePackageGridItem, or rejects its data in CheckValidData,
			// is destroyed and not counted.
			GameObject objItem = NGUITools.AddChild(m_LoginGrid.gameObject, objLoginGridItem);			
			baseUsePackageGridItem griItem = objItem.GetComponent<baseUsePackageGridItem>();
			if(griItem != null)
			{
				griItem.OWN_PACKAGE_DATA = pListPackageData[i];	
				if(griItem.CheckValidData())
				{
					griItem.Refresh();	
					++m_nUseLoginPackageCount;
				}
				else
				{
					Object.Destroy(objItem);
					continue;
				}
			}
			else
			{
				Object.Destroy(objItem);
				continue;
			}
		}

		// Lays out the children that were kept; the grid is shown only if at least one was
		// counted.
		m_LoginGrid.Reposition();
		
		if(m_nUseLoginPackageCount == 0)
		{
			m_LoginGrid.gameObject.SetActive(false);
		}
		else
		{
			m_LoginGrid.gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// Same shape as the login rebuild, with three differences. Keys are resolved through
	/// MissionTemplateManager. Entries whose mission type is null or fully complete for the player
	/// are skipped. The "new" marker tracks whether any item that was added reports a newly
	/// completed mission.
	/// </summary>
	private void RefreshUseMissionPackage()
	{
		m_nUseMissionPackageCount = 0;
		if(m_MissionGrid == null)
		{
			return;
		}
		GameObject objMissionGridItem = GetGridItem(eOwnPackageType.MISSION_PACKAGE);
		
		if(objMissionGridItem == null)
		{
			m_MissionGrid.gameObject.SetActive(false);
			return;
		}
		
		List<OwnPackageBaseData> pListPackageData = BaseManager<OwnPackageDataManager>.Instance.GetOwnPackageBaseDataList(eOwnPackageType.MISSION_PACKAGE.ToString("F"));
		// Empty data also hides the "new" marker, so it cannot stay on from an earlier refresh.
		if(pListPackageData == null || pListPackageData.Count == 0)
		{
			NGUITools.DestroyChildren(m_MissionGrid.transform);
			m_MissionGrid.gameObject.SetActive(false);
			if(m_NewObject != null)
			{
				m_NewObject.SetActive(false);
			}
			return;
		}
		
		NGUITools.DestroyChildren(m_MissionGrid.transform);
		bool bMissionNewComplate = false;
		for(int i = 0; i < pListPackageData.Count; ++i)
		{
			MissionInfo pMissionInfo = BaseManager<MissionTemplateManager>.Instance.GetMissionInfo(pListPackageData[i].strKey);
			if(pMissionInfo == null)
			{
				continue;
			}

			if(BaseManager<UserManager>.Instance.GetSelf().Mission_Instance.IsNullOrAllComplete(pMissionInfo.MISSION_INFO_TYPE))
			{
				continue;
			}


			GameObject objItem = NGUITools.AddChild(m_MissionGrid.gameObject, objMissionGridItem);			
			// The component is fetched as the base item type and then cast. If the prefab carries
			// a different subclass the cast gives null, and the clone is destroyed.
			UI_OwnPackageMissionGriditem griItem = objItem.GetComponent<baseUsePackageGridItem>() as UI_OwnPackageMissionGriditem;
			
			if(griItem != null)
			{
				griItem.OWN_PACKAGE_DATA = pListPackageData[i];	
				if(griItem.CheckValidData())
				{
					griItem.Refresh();	
					++m_nUseMissionPackageCount;
					if(griItem.IS_NEW_COMPLATE == true)
					{
						bMissionNewComplate = true;
					}
				}
				else
				{
					Object.Destroy(objItem);
					continue;
				}
			}
			else
			{
				Object.Destroy(objItem);
				continue;
			}
		}
		m_MissionGrid.Reposition();
		
		if(m_NewObject != null)
		{
			// The marker is on if at least one counted item set IS_NEW_COMPLATE during its
			// Refresh.
			m_NewObject.SetActive(bMissionNewComplate);
		}

		if(m_nUseMissionPackageCount == 0)
		{
			m_MissionGrid.gameObject.SetActive(false);
		}
		else
		{
			m_MissionGrid.gameObject.SetActive(true);
		}
	}

	

	/// <summary>
	/// Each click alternates between the two tween groups and plays forward. Any group other than
	/// the show group counts as hidden, so the next click goes to show.
	/// </summary>
	public void OnClickSlotOnOff()
	{
		if(m_playtween == null)
		{
			return;
		}
		if(m_nShowTweenGroup == m_playtween.tweenGroup)
		{
			m_playtween.tweenGroup = m_nHideTweenGroup;
			m_playtween.Play(true);
			ToggleButtonOn(true);
		}
		else
		{	
			m_playtween.tweenGroup = m_nShowTweenGroup;
			m_playtween.Play(true);
			ToggleButtonOn(false);
		}
	}

	private void ToggleButtonOn(bool bOn)
	{
		if(m_ToggleOn != null)
		{
			m_ToggleOn.SetActive(bOn);
		}

		if(m_ToggleOff != null)
		{
			m_ToggleOff.SetActive(!bOn);
		}
	}
	/// <summary>
	/// Linear search over the configured pairs; returns null when the list is missing or no entry
	/// matches.
	/// </summary>
	private GameObject GetGridItem(eOwnPackageType type)
	{
		if(m_listGridItem == null)
		{
			return null;
		}
		
		for(int i = 0; i < m_listGridItem.Count; ++i)
		{
			if(m_listGridItem[i].ePackageType == type)
			{
				return m_listGridItem[i].GridItem;
			}
		}

		return null;
	}
}

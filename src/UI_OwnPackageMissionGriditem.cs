/*
 * Grid item for a mission package. It resolves the package key to a MissionInfo and reports
 * through IS_NEW_COMPLATE whether any unfinished mission of that type has its current step
 * complete. Clicking it opens the growth package reward popup for that mission type. Refresh looks
 * up the MissionInfo again before the base refresh, so the display and the completion check use
 * the current template.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_OwnPackageMissionGriditem : baseUsePackageGridItem 
{
	#region Init
	[SerializeField]
	private GameObject m_NewMark;
	[SerializeField]
	private MissionInfo m_MissionInfo;
	
	/// <summary>
	/// Set only by Refresh; the lobby slot reads it through IS_NEW_COMPLATE to drive its own "new"
	/// marker.
	/// </summary>
	private bool m_bNewComplate = false;

	public override eUsePackageGridItemType GetType()
	{
		return eUsePackageGridItemType.E_MISSION;
	}
	public bool IS_NEW_COMPLATE
	{
		get{return m_bNewComplate;}
	}

	protected override void Init()
	{
		if(m_PackageData == null)
		{
			return;
		}
		base.Init();

		m_MissionInfo = BaseManager<MissionTemplateManager>.Instance.GetMissionInfo(m_PackageData.strKey);

	}

	public override void Refresh()
	{
		m_MissionInfo = BaseManager<MissionTemplateManager>.Instance.GetMissionInfo(m_PackageData.strKey);

		base.Refresh();

		m_bNewComplate = CheckMissionComplete();

		if(m_NewMark != null)
		{
			m_NewMark.SetActive(m_bNewComplate);
		}
	}

	/// <summary>
	/// Scans the player's missions of this type, skips null entries and those with COMPLETE equal
	/// to 1, and returns true at the first one whose IsCurrentComplete is true. Example: [COMPLETE
	/// 1, step not done, step done] returns true at the third entry.
	/// </summary>
	bool CheckMissionComplete()
	{
		List<MissionInstanceData> pList = BaseManager<UserManager>.Instance.GetSelf().Mission_Instance.GetMissionList(m_MissionInfo.MISSION_INFO_TYPE);
		if(pList == null || pList.Count == 0)
		{
			return false;
		}
		
		for(int i = 0; i < pList.Count; ++i)
		{
			if(pList[i] == null)
			{
				continue;
			}
			if(pList[i].COMPLETE == 1) 
			{	
				continue;
			}

			if(pList[i].IsCurrentComplete() == true)
			{
				return true;
			}
		}

		return false;
	}
	public override bool CheckValidData()
	{
		bool bValid = base.CheckValidData();

		if(bValid == false)
		{
			return false;
		}

		// The item is invalid when no template was found, or when the player's missions of that
		// type are null or all complete.
		if(m_MissionInfo == null)
		{
			return false;
		}
		if(BaseManager<UserManager>.Instance.GetSelf().Mission_Instance.IsNullOrAllComplete(m_MissionInfo.MISSION_INFO_TYPE))
		{
			return false;
		}

		return true;
	}
	#endregion
	

	public override void OnClickItem()
	{
		base.OnClickItem();

		// The mission type is passed as a parameter and comes back to LoadMissionPopup in
		// paramData.
		BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Popup_PackageReward_Grow, 
		                                            eUIPriority.Pf_Ui_Priority_1, 
		                                            LoadMissionPopup,
		                                            m_MissionInfo.MISSION_INFO_TYPE);
	}
	void LoadMissionPopup(GameObject uiObject, object[] paramData)
	{
		if(uiObject == null)
		{
			return;
		}

		// Without parameters the popup falls back to the first growth package mission type.
		eMissionInfoType eMissionInfo = eMissionInfoType.E_MISSION_INFO_TYPE_GROWTH_PACKAGE_1;
		if(paramData != null)
		{
			eMissionInfo = (eMissionInfoType)paramData[0];
		}	

		UI_PackageMission_EventHandler eventHandler = uiObject.GetComponent<UI_PackageMission_EventHandler>();
		if(eventHandler == null)
		{
			return;
		}
		
		eventHandler.SetMissionInfoType(eMissionInfo);
	}
}

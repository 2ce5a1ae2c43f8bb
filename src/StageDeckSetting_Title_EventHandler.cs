/*
 * Shows the stage's earned stars: every star icon is hidden first, and then the first STAR_COUNT
 * icons from the player's stage record are turned on.
 */
using UnityEngine;

public class StageDeckSetting_Title_EventHandler : BaseDeckSetting_Title_EventHandler
{
	[SerializeField]
	GameObject[]				m_arrStartIcon			= null;


	#region override

	protected override void _Refresh()
	{
		base._Refresh();

		if (m_StageTemplate == null)
		{
			return;
		}

		if(m_arrStartIcon == null)
		{
			return;
		}
		// Hiding every icon first makes sure a stage with fewer stars does not keep icons turned
		// on by an earlier refresh.
		for(int i = 0; i < m_arrStartIcon.Length; i++)
		{
			if (m_arrStartIcon[i] == null)
				continue;

			m_arrStartIcon[i].SetActive(false);
		}
		// The record is looked up for the current stage and the user's selected tree index.
		// Without a record all icons stay hidden.
		StageInfoData stageDungeonData = BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.GetStageInfo(m_StageTemplate, BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);
		if (stageDungeonData == null)
			return;

		// 별 정보
		for (int index = 0; (index < stageDungeonData.STAR_COUNT); index++)
		{
			// Extra stars beyond the icon array are ignored; for example 3 stars with 2 icons
			// turns on both icons.
			if (m_arrStartIcon.Length <= index)
				break;

			if (m_arrStartIcon[index] == null)
				continue;

			m_arrStartIcon[index].SetActive(true);
		}
	}

	#endregion
}

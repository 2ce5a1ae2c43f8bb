/*
 * Handles the world-boss ranking screen. The start click looks up a fixed stage template, loads
 * the stage-setting prefab from the ui_data bundle and attaches it under this UI's NGUI root. The
 * close click destroys that root, and the reward buttons show or hide a single panel.
 */
using UnityEngine;
using System.Collections;

public class WorldBossRank_EventHandler : MonoBehaviour {
	[SerializeField]
	GameObject m_RewardObject;
	[SerializeField]
	GameObject m_RootObject;

	IEnumerator OnClickStart()
	{
		// These three values are passed to GetStage as grade, episode and stage; a null template
		// skips the prefab load entirely.
		int nGrade = 200;
		int nEpisode = 1;
		int nStage = 1;

		StageBaseTemplateData templateData = BaseManager<StageTemplateManager>.Instance.GetStage(nGrade, nEpisode, nStage);
		if (templateData != null)
		{
			AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync("ui_data", "Pf_Gui_StageSetting", typeof(GameObject));
			// Polls the async load once per frame until it reports done.
			while (!operation.IsDone())
			{
				yield return new WaitForEndOfFrame();
			}
			GameObject settingObject = operation.GetAsset<GameObject>();
			if( settingObject == null )
			{
				yield break;
			}

			if( this.gameObject != null )
			{
				GameObject root = NGUITools.GetRoot(this.gameObject);
				if( root != null )
				{
					NGUITools.AddChild(root, settingObject);
				}
			}


			// The bundle is unloaded only after AddChild has instantiated the prefab under the
			// root.
			AssetBundleManager.UnloadAssetBundle("ui_data");
		}
	}

	public void OnClickClose()
	{
		// Destroys the whole NGUI root of this object, so the ranking UI and everything attached
		// to it, including a stage-setting popup added by OnClickStart, goes away.
		GameObject root = NGUITools.GetRoot(this.gameObject);
		if (root != null)
		{
			NGUITools.Destroy(root);
		}
	}

	public void OnClickRanking()
	{

	}

	public void OnClickFriendRanking()
	{

	}

	public void OnClickGuildRanking()
	{

	}

	public void OnClickReward()
	{
		m_RewardObject.SetActive(true);
	}

	public void OnClickRewardClose()
	{
		m_RewardObject.SetActive(false);
	}
}

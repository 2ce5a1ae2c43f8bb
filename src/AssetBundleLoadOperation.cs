using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A load started by AssetBundleManager. It is an IEnumerator, so a coroutine waits for it with
/// "yield return operation" (or StartCoroutine(operation)) until IsDone.
/// </summary>
public abstract class AssetBundleLoadOperation : IEnumerator
{
	public object Current
	{
		get { return null; }
	}

	public bool MoveNext()
	{
		return !IsDone();
	}

	public void Reset()
	{
	}

	public abstract bool IsDone();
}

/// <summary>A scene of a scene bundle, loaded through the SceneManager (at the next frame).</summary>
public class AssetBundleLoadLevelOperation : AssetBundleLoadOperation
{
	private AsyncOperation m_Request;

	public AssetBundleLoadLevelOperation(string strLevelName, bool bAdditive)
	{
		m_Request = SceneManager.LoadSceneAsync(strLevelName, bAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
	}

	public override bool IsDone()
	{
		return m_Request == null || m_Request.isDone;
	}

	public float GetProgress()
	{
		return m_Request == null ? 1f : m_Request.progress;
	}
}

/// <summary>One asset, or a list of assets, of a bundle; the assets are loaded when the operation is made.</summary>
public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
{
	private List<string> m_listAssetName = new List<string>();
	private Dictionary<string, Object> m_dicAsset = new Dictionary<string, Object>();

	public void AddAsset(string strAssetName, Object asset)
	{
		if (!m_dicAsset.ContainsKey(strAssetName))
			m_listAssetName.Add(strAssetName);
		m_dicAsset[strAssetName] = asset;
	}

	public override bool IsDone()
	{
		return true;
	}

	/// <summary>The (first) asset asked for, or null when it is not of that type.</summary>
	public T GetAsset<T>() where T : Object
	{
		if (m_listAssetName.Count == 0)
			return null;

		return m_dicAsset[m_listAssetName[0]] as T;
	}

	/// <summary>The asset of that name of a list load, or null.</summary>
	public T GetAssetListData<T>(string strAssetName) where T : Object
	{
		Object asset = null;
		m_dicAsset.TryGetValue(strAssetName, out asset);
		return asset as T;
	}
}

/// <summary>The bundle manifest: AssetBundleManager.AssetBundleManifestObject is set once it is done.</summary>
public class AssetBundleLoadManifestOperation : AssetBundleLoadOperation
{
	public override bool IsDone()
	{
		return AssetBundleManager.AssetBundleManifestObject != null;
	}
}

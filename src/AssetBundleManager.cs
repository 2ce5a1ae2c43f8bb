using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the game's asset bundles by name (the engine's AssetBundle: a folder under the data
/// folder's AssetBundles/) and their assets and scenes. A bundle is opened on its first use and
/// stays open until UnloadAssetBundle. A prefab that no bundle holds (the art is not shipped) loads
/// as a blank placeholder object of its name, so that callers can instantiate it; any other asset
/// that is not there loads as null.
/// </summary>
public class AssetBundleManager : MonoBehaviour
{
	private static Dictionary<string, AssetBundle> s_dicLoadedBundle = new Dictionary<string, AssetBundle>();

	/// <summary>Placeholders of the prefabs with no file, by bundle and asset name; they sit under an inactive holder.</summary>
	private static Dictionary<string, GameObject> s_dicPlaceholder = new Dictionary<string, GameObject>();
	private static GameObject s_PlaceholderRoot = null;

	/// <summary>Where the bundles are downloaded from.</summary>
	public static string BaseDownloadingURL { get; set; } = string.Empty;

	/// <summary>The download URL before the last SetSourceAssetBundleURL, to go back to when a load through the new one fails.</summary>
	public static string BackupDownLoadingURL { get; set; } = string.Empty;

	/// <summary>Set by Initialize; bundle loads wait for it.</summary>
	public static AssetBundleManifest AssetBundleManifestObject { get; private set; }

	public static void SetSourceAssetBundleURL(string strURL)
	{
		BackupDownLoadingURL = BaseDownloadingURL;
		BaseDownloadingURL = strURL;
	}

	/// <summary>
	/// Makes the manager's object ("AssetBundleManager", kept across scenes) and the manifest of the
	/// bundles.
	/// </summary>
	public static AssetBundleLoadManifestOperation Initialize()
	{
		if (FindObjectOfType(typeof(AssetBundleManager)) == null)
		{
			GameObject managerObject = new GameObject("AssetBundleManager", typeof(AssetBundleManager));
			DontDestroyOnLoad(managerObject);
		}

		if (AssetBundleManifestObject == null)
			AssetBundleManifestObject = new AssetBundleManifest();

		return new AssetBundleLoadManifestOperation();
	}

	/// <summary>Opens the bundle (once); null when there is no such bundle.</summary>
	public static AssetBundle LoadAssetBundle(string strAssetBundleName, bool bIsLoadingAssetBundleManifest = false)
	{
		if (string.IsNullOrEmpty(strAssetBundleName))
			return null;

		AssetBundle bundle = null;
		if (s_dicLoadedBundle.TryGetValue(strAssetBundleName, out bundle))
			return bundle;

		bundle = AssetBundle.LoadFromFile(strAssetBundleName);
		if (bundle != null)
			s_dicLoadedBundle.Add(strAssetBundleName, bundle);

		return bundle;
	}

	public static void UnloadAssetBundle(string strAssetBundleName)
	{
		if (string.IsNullOrEmpty(strAssetBundleName))
			return;

		AssetBundle bundle = null;
		if (s_dicLoadedBundle.TryGetValue(strAssetBundleName, out bundle))
		{
			bundle.Unload(false);
			s_dicLoadedBundle.Remove(strAssetBundleName);
		}
	}

	public static AssetBundleLoadAssetOperation LoadAssetAsync(string strAssetBundleName, string strAssetName, Type type)
	{
		AssetBundleLoadAssetOperation operation = new AssetBundleLoadAssetOperation();
		operation.AddAsset(strAssetName, _LoadAsset(strAssetBundleName, strAssetName, type));
		return operation;
	}

	public static AssetBundleLoadAssetOperation LoadAssetListAsync(string strAssetBundleName, List<string> listAssetName, Type type)
	{
		AssetBundleLoadAssetOperation operation = new AssetBundleLoadAssetOperation();
		for (int i = 0; i < listAssetName.Count; ++i)
		{
			operation.AddAsset(listAssetName[i], _LoadAsset(strAssetBundleName, listAssetName[i], type));
		}
		return operation;
	}

	/// <summary>Loads the scene of the bundle through the SceneManager; the scene bundle itself holds no file here.</summary>
	public static AssetBundleLoadOperation LoadLevelAsync(string strAssetBundleName, string strLevelName, bool bIsAdditive)
	{
		LoadAssetBundle(strAssetBundleName);
		return new AssetBundleLoadLevelOperation(strLevelName, bIsAdditive);
	}

	private static UnityEngine.Object _LoadAsset(string strAssetBundleName, string strAssetName, Type type)
	{
		if (string.IsNullOrEmpty(strAssetName))
			return null;

		AssetBundle bundle = LoadAssetBundle(strAssetBundleName);
		if (bundle != null && bundle.Contains(strAssetName))
		{
			UnityEngine.Object asset = bundle.LoadAsset(strAssetName, type);
			if (asset != null)
				return asset;
		}

		if (type == typeof(GameObject))
			return _GetPlaceholder(strAssetBundleName, strAssetName);

		return null;
	}

	/// <summary>
	/// A blank object named after the prefab, kept under an inactive holder as a prefab is kept out
	/// of the scene; an instance of it is a live blank object.
	/// </summary>
	private static GameObject _GetPlaceholder(string strAssetBundleName, string strAssetName)
	{
		string strKey = strAssetBundleName + "/" + strAssetName;
		GameObject placeholder = null;
		if (s_dicPlaceholder.TryGetValue(strKey, out placeholder) && placeholder != null)
			return placeholder;

		if (s_PlaceholderRoot == null)
		{
			s_PlaceholderRoot = new GameObject("AssetBundlePlaceholders");
			s_PlaceholderRoot.SetActive(false);
			DontDestroyOnLoad(s_PlaceholderRoot);
		}

		placeholder = new GameObject(strAssetName);
		placeholder.transform.SetParent(s_PlaceholderRoot.transform, false);
		s_dicPlaceholder[strKey] = placeholder;
		return placeholder;
	}
}

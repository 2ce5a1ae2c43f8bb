using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the scene loaders: Initialize keeps the loader across scene loads and sets up the
/// asset bundle manager on the CDN address VersionChecker holds, loading the bundle manifest
/// (AssetLoader waits for it before it loads any bundle).
/// </summary>
public class BaseLoader : MonoBehaviour
{
    protected IEnumerator Initialize()
    {
        DontDestroyOnLoad(gameObject);

        AssetBundleManager.SetSourceAssetBundleURL(VersionChecker.Instance.BASE_URL);

        AssetBundleLoadManifestOperation request = AssetBundleManager.Initialize();
        if (request != null)
        {
            yield return StartCoroutine(request);
        }
    }
}

/*
 * Shared base for panel controllers that loads prefabs and textures from asset bundles as
 * coroutines and caches prefabs by name. Subclasses must create prefabs first and load each prefab
 * before GetPrefab asks for it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FendeVio {
    public class Base : MonoBehaviour {
        public FendeVioManager fendevio;
        protected Dictionary<string, GameObject> prefabs;

        public bool isInitializationDone;
        /// <summary>
        /// Width-to-height ratio above which subclasses switch canvas scalers to height matching.
        /// </summary>
        protected float canvasScalerWidthLimitRatio = 1.8f;

        protected IEnumerator LoadPrefabAsync(string assetBundleName, string assetName) {
            AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(GameObject));
            // A null request ends with nothing cached, so GetPrefab for that name later throws.
            if (request == null) yield break;

            yield return StartCoroutine(request);

            GameObject go = request.GetAsset<GameObject>();
            AddPrefab(go);
        }

        protected IEnumerator LoadAndSetImage(GameObject gameObject, string assetBundleName, string assetName, bool setTextureSize = false) {
            AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(Texture));
            if (request == null) yield break;

            yield return StartCoroutine(request);

            Texture tex = request.GetAsset<Texture>();
            gameObject.GetComponent<RawImage>().texture = tex;
            if (setTextureSize) gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(tex.width, tex.height);
        }

        protected GameObject GetPrefab(string name) {
            return prefabs[name];
        }

        private void AddPrefab(GameObject prefab) {
            // Keyed by the asset's own name; Dictionary.Add throws on a duplicate name.
            prefabs.Add(prefab.name, prefab);
        }
    }
}

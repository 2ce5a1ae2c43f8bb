/*
 * Drives startup of the FendeVio content and the loading of its announcement and event screens.
 * Setup and config loading report progress through the loadState on a FendeVioManager asset, which
 * also holds the bundle names and receives the parsed configuration. Prefabs are loaded from an
 * asset bundle through LoadPrefabAsync, which passes the loaded asset to a callback. The instances
 * are cached on the TelneLioManager singleton, so later calls reuse them. A fresh instance is
 * opened by WaitInit only once it reports that its initialization is done; an instance passed back
 * in is opened at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FendeVio.Model;
using CodeStage.AntiCheat.ObscuredTypes;

using UnityEngine.SceneManagement;
using FendeVio.Lib;

namespace FendeVio {

	public class FendeVioLoader : MonoBehaviour {

		/// <summary>
		/// Runs in order: bundle manager setup, then config load. Each stage waits on
		/// fendevio.loadState, so any stage that never advances it stalls here.
		/// </summary>
		public IEnumerator Initialize(FendeVioManager fendevio) {
			// Resetting to None gives the wait loops below a fresh state; the enum order matters
			// because those loops compare with less-than.
			fendevio.loadState = Enum.LoadState.None;

			yield return StartCoroutine (InitializeAssetBundleManager (fendevio));

			// InitializeAssetBundleManager sets the finish state before it ends, so this loop
			// normally exits at once.
			while (fendevio.loadState < Enum.LoadState.FinishInitializeAssetBundleManager) {
				yield return new WaitForEndOfFrame();
			}

			// Config loads only when the state is exactly FinishInitializeAssetBundleManager; a
			// state already further on skips it.
			if (fendevio.loadState == Enum.LoadState.FinishInitializeAssetBundleManager) {
				fendevio.loadState = Enum.LoadState.StartLoadConfiguration;
				yield return StartCoroutine (LoadConfig (fendevio));
				// Set after LoadConfig returns even if it stopped early on a null request, so the
				// loop below does not wait forever after a failed load.
				fendevio.loadState = Enum.LoadState.FinishLoadConfiguration;
			}

			while (fendevio.loadState < Enum.LoadState.FinishLoadConfiguration) {
				yield return new WaitForEndOfFrame();
			}

			// After the config is read, later bundle downloads use the backup URL.
			AssetBundleManager.BaseDownloadingURL = AssetBundleManager.BackupDownLoadingURL;
		}

		/// <summary>
		/// Returns null when the prefab has to be loaded, because the instance only exists after
		/// the coroutine's callback runs. Callers get the object from
		/// TelneLioManager.AnnouncementObject instead.
		/// </summary>
		public GameObject setAnnouncement(FendeVioManager fendevio, GameObject btn)
		{
			GameObject result = null;
			// Whether an instance is cached on TelneLioManager decides between loading a new one
			// and reusing the existing one.
			if (null == BaseManager<TelneLioManager>.Instance.AnnouncementObject) {
				StartCoroutine (LoadPrefabAsync (fendevio.prefabsBundleName, fendevio.announcementPrefabName, value => {
					result = UnityEngine.Object.Instantiate (value);
					Announcement announcement = result.GetComponent<Announcement> ();
					announcement.fendevio = fendevio;
					// Each call adds one more click delegate to the button.
					btn.GetComponent<UIButton> ().onClick.Add (new EventDelegate (result.GetComponent<Announcement> ().AnnouncementMainOpen));

					// Caching the instance here sends later calls to the else branch.
					BaseManager<TelneLioManager>.Instance.AnnouncementObject = result;
				}));
			} else {
				Announcement announcement = BaseManager<TelneLioManager>.Instance.AnnouncementObject.GetComponent<Announcement> ();
				// A cached object without an Announcement leaves the button unbound.
				if (null == announcement) {
					return result;
				}
				announcement.fendevio = fendevio;
				btn.GetComponent<UIButton> ().onClick.Add (new EventDelegate (announcement.AnnouncementMainOpen));
			}
			return result;

		}

		/// <summary>
		/// Opens the announcement directly instead of binding it to a button, and clears
		/// UIManager's WaitAnnounceWait when it finishes, so the waiting UI can continue.
		/// </summary>
		public GameObject LoadAnnouncement(FendeVioManager fendevio, GameObject _AnnouncementObject)
		{
			Debug.ForceLogError (fendevio.prefabsBundleName + " //// " + fendevio.announcementPrefabName);
			GameObject result = null;
			if (null == _AnnouncementObject) {
				StartCoroutine (
					LoadPrefabAsync (
						fendevio.prefabsBundleName, fendevio.announcementPrefabName,
						(UnityEngine.GameObject value) => {
							if (value != null) {
								Debug.ForceLogError ("value name : " + value.name);
							}
							result = UnityEngine.Object.Instantiate (value);
							Announcement _announcementeventhandler = result.GetComponent<Announcement> ();
							// Without an Announcement component the instance is not cached, so the
							// next call loads again. The UI camera is reopened and the wait flag
							// cleared so the screen does not stay blocked.
							if (_announcementeventhandler == null) {
								BaseManager<UIManager> .Instance.SetOpenUICamera ();
								BaseManager<UIManager> .Instance.WaitAnnounceWait = false;
								return;
							} else {
								_announcementeventhandler.fendevio = fendevio;
								BaseManager<TelneLioManager>.Instance.AnnouncementObject = result;
								// Opening is left to WaitInit, which waits until the component has
								// finished its own initialization.
								Coroutiner.StartCoroutine (WaitInit (_announcementeventhandler));
							}
						}
					)
				);

			} else {
				Announcement _announcementeventhandler = _AnnouncementObject.GetComponent<Announcement> ();
				if (_announcementeventhandler == null) {
					BaseManager<UIManager>.Instance.SetOpenUICamera ();
					BaseManager<UIManager>.Instance.WaitAnnounceWait = false;
					return _AnnouncementObject;
				}
				_announcementeventhandler.fendevio = fendevio;
				// An existing instance is opened at once, with no wait for initialization.
				_announcementeventhandler.AnnouncementMainOpen();
				AssetBundleManager.BaseDownloadingURL = AssetBundleManager.BackupDownLoadingURL;
				Coroutiner.StartCoroutine (BaseManager<FadeManager>.Instance.FadeInCoroutine (0.0f, 0.5f));
				BaseManager<UIManager>.Instance.WaitAnnounceWait = false;
				return _AnnouncementObject;
			}
			// In the load path the instance is only made later, inside the callback, so this
			// returns null; the cached TelneLioManager.AnnouncementObject holds it afterwards.
			return result;
		}

		/// <summary>
		/// Checks once per frame until the component reports initialization done. It then opens the
		/// component, resets the download URL, releases the prefab bundle, fades in and clears the
		/// announce wait flag.
		/// </summary>
		IEnumerator WaitInit(Announcement _announcementeventhandler)
		{
			while (!_announcementeventhandler.isInitializationDone) {
				yield return null;
			}

			_announcementeventhandler.AnnouncementMainOpen ();
			AssetBundleManager.BaseDownloadingURL = AssetBundleManager.BackupDownLoadingURL;
			// The bundle was only needed to make this instance, so it is released once the
			// announcement is open.
			AssetBundleManager.UnloadAssetBundle (_announcementeventhandler.fendevio.prefabsBundleName);
			Coroutiner.StartCoroutine (BaseManager<FadeManager>.Instance.FadeInCoroutine (0.0f, 0.5f));
			BaseManager<UIManager>.Instance.WaitAnnounceWait = false;
		}

		/// <summary>
		/// Works like setAnnouncement for the event prefab, with TelneLioManager.EventObject as the
		/// cache; in the load path it returns null.
		/// </summary>
		public GameObject setEvent(FendeVioManager fendevio, GameObject btn)
		{
			GameObject result = null;
			if (null == BaseManager<TelneLioManager>.Instance.EventObject) {
				StartCoroutine(
					LoadPrefabAsync(
						fendevio.prefabsBundleName, fendevio.eventPrefabName,
						(UnityEngine.GameObject value) => {
							result = UnityEngine.Object.Instantiate(value);

							Event EventHandler = result.GetComponent<Event>();
							// An instance without an Event component is neither bound nor cached,
							// so the next call loads it again.
							if(EventHandler == null) return;

							EventHandler.fendevio = fendevio;
							btn.GetComponent<UIButton>().onClick.Add(
								new EventDelegate(result.GetComponent<Event>().EventMainOpen)
							);
							BaseManager<TelneLioManager>.Instance.EventObject = result;
						}
					)
				);
			}
			else{
				Event EventHandler = BaseManager<TelneLioManager>.Instance.EventObject.GetComponent<Event>();
				EventHandler.fendevio = fendevio;
				btn.GetComponent<UIButton>().onClick.Add(
					new EventDelegate(EventHandler.EventMainOpen)
				);
			}
			return result;
		}

		/// <summary>
		/// Works like LoadAnnouncement for the event prefab. WaitAnnounceWait is changed only by
		/// LoadPrefabAsync's null-request path.
		/// </summary>
		public GameObject LoadEvent(FendeVioManager fendevio, GameObject _EventObject)
		{
			GameObject result = null;
			if (null == _EventObject) {
				StartCoroutine (
					LoadPrefabAsync (
						fendevio.prefabsBundleName, fendevio.eventPrefabName,
						(UnityEngine.GameObject value) => {

							result = UnityEngine.Object.Instantiate (value);
							Event _eventhandler = result.GetComponent<Event> ();
							if (_eventhandler == null) {
								BaseManager<UIManager> .Instance.SetOpenUICamera ();
								return;
							}

							_eventhandler.fendevio = fendevio;
							BaseManager<TelneLioManager>.Instance.EventObject = result;
							Coroutiner.StartCoroutine (WaitInit (_eventhandler));
						}
					)
				);
			} else {
				Event _eventhandler = _EventObject.GetComponent<Event> ();
				if (_eventhandler == null) {
					BaseManager<UIManager> .Instance.SetOpenUICamera ();
					return _EventObject;
				}
				_eventhandler.fendevio = fendevio;
				_eventhandler.EventMainOpen();
				AssetBundleManager.BaseDownloadingURL = AssetBundleManager.BackupDownLoadingURL;
				Coroutiner.StartCoroutine (BaseManager<FadeManager>.Instance.FadeInCoroutine (0.0f, 0.5f));
				return _EventObject;
			}
			return result;
		}

		/// <summary>
		/// Same per-frame wait, open, URL reset, bundle release and fade as the Announcement
		/// overload, without clearing WaitAnnounceWait.
		/// </summary>
		IEnumerator WaitInit(Event _eventhandler)
		{
			while (!_eventhandler.isInitializationDone) {
				yield return null;
			}
			_eventhandler.EventMainOpen ();
			AssetBundleManager.BaseDownloadingURL = AssetBundleManager.BackupDownLoadingURL;
			AssetBundleManager.UnloadAssetBundle (_eventhandler.fendevio.prefabsBundleName);
			Coroutiner.StartCoroutine (BaseManager<FadeManager>.Instance.FadeInCoroutine (0.0f, 0.5f));
		}

		private IEnumerator InitializeAssetBundleManager(FendeVioManager fendevio)
		{
			// With initialization turned off, only the source URL is set and the stage is marked
			// finished.
			if (false == fendevio.initAssetBundleManager) {
				AssetBundleManager.SetSourceAssetBundleURL (fendevio.configurationPath);
				fendevio.loadState = Enum.LoadState.FinishInitializeAssetBundleManager;
				yield break;
			}

			// An existing manager object means setup already happened; it finishes at once, as does
			// a null manifest request.
			AssetBundleManager.SetSourceAssetBundleURL (fendevio.configurationPath);
			// A manager object found by name means setup has already run, so no manifest request
			// is made.
			if (GameObject.Find (fendevio.assetbundleManagerObjectName) == null) {
				AssetBundleLoadManifestOperation request = AssetBundleManager.Initialize();
				if (request != null) {
					// The start state marks a manifest request in flight while this coroutine
					// waits on it.
					fendevio.loadState = Enum.LoadState.StartInitializeAssetBundleManager;
					yield return StartCoroutine(request);
				}
			}
			fendevio.loadState = Enum.LoadState.FinishInitializeAssetBundleManager;
		}

		private IEnumerator LoadConfig(FendeVioManager fendevio) {
			Debug.ForceLogError ("AssetBundleManager.BaseDownloadingURL : " + AssetBundleManager.BaseDownloadingURL);
			// The text downloaded from the current base URL is used as the name of the bundle that
			// holds the config asset.
			WWW www = new WWW(AssetBundleManager.BaseDownloadingURL);
			yield return www;
			Debug.ForceLogError (www.text);
			AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync (www.text, fendevio.configName, typeof(TextAsset));
			if (request == null) {
				// A null request leaves the configuration unchanged, yet Initialize still marks
				// config loading as finished.
				yield break;
			}
			yield return StartCoroutine(request);
			string configJson = request.GetAsset<TextAsset>().text;
			// The config asset's text is parsed as JSON, replacing the stored configuration.
			fendevio.configuration = JsonUtility.FromJson<Configuration>(configJson);
		}


		/// <summary>
		/// When the request is null the callback never runs. This method then does the callers'
		/// cleanup itself: it resets the URL, unloads the bundle, reopens the UI camera, clears the
		/// announce wait flag and fades in.
		/// </summary>
		private IEnumerator LoadPrefabAsync(string assetBundleName, string assetName, System.Action<GameObject> callback)
		{
			Debug.ForceLogError ("baseurl : " + AssetBundleManager.BaseDownloadingURL);
			AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(GameObject));
			if (request == null) {
				Debug.ForceLogError ("request null");
				AssetBundleManager.BaseDownloadingURL = AssetBundleManager.BackupDownLoadingURL;
				AssetBundleManager.UnloadAssetBundle (assetBundleName);
				BaseManager<UIManager> .Instance.SetOpenUICamera ();
				BaseManager<UIManager>.Instance.WaitAnnounceWait = false;
				Coroutiner.StartCoroutine(BaseManager<FadeManager>.Instance.FadeInCoroutine(0.0f, 0.5f));
				yield break;
			}
			Debug.ForceLogError ("load after baseurl : " + AssetBundleManager.BaseDownloadingURL);
			yield return StartCoroutine(request);
			// The callback runs inside this coroutine, after the asset has finished loading.
			callback(request.GetAsset<GameObject>());
		}
	}
}

/*
 * Builds and runs an event panel: it restores saved per-tab progress, loads UI prefabs from a
 * bundle, and for each configured event creates a tab button plus a hidden content panel of
 * images, input fields, buttons and texts. Clicking a tab shows its panel and clears that tab's
 * notice mark, then writes the progress file. Opening the panel posts to the server's "request"
 * endpoint and applies the returned states to buttons and texts; the button and code handlers post
 * to other endpoints and show a popup built from the returned code. Progress lives on the shared
 * configuration object, so loading it must precede initialization.
 */
using FendeVio.Lib;
using Model = FendeVio.Model;
using Utility = FendeVio.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace FendeVio
{
	public class Event : Base
	{
		public GameObject eventMain;
		public GameObject eventMainTab;
		public GameObject eventMainContent;
		/// <summary>
		/// Tab buttons, named by event tab; ManageTab finds them by that name to attach a notice
		/// mark.
		/// </summary>
		public List<GameObject> tab;
		/// <summary>
		/// Content panels, named by description id, plus one shared coming-soon panel; SetDesc
		/// selects among them by name.
		/// </summary>
		public List<GameObject> desc;
		/// <summary>
		/// Links each configured button id to its GameObject and text variants so server results
		/// can update it later.
		/// </summary>
		public List<Model.ButtonObject> button;
		public List<GameObject> text;
		private string eventMainTabPrefab = "EventMainTab";
		private string eventMainContentButtonPrefab = "EventMainContentButton";
		private string eventMainContentTextPrefab = "EventMainContentText";
		private string eventComingSoonPrefab = "EventComingSoon";
		private string inputFieldPrefab = "InputField";
		private string popupPrefab = "Popup";
		private string noticeMarkPrefab = "NoticeMark";
		/// <summary>
		/// Appended by string concatenation to the persistent data path, which is why it carries
		/// its own leading slash.
		/// </summary>
		private string progressEventTabFilePathName = "/progressEventTab.dat";

		private void Awake()
		{
			prefabs = new Dictionary<string, GameObject>();
			button = new List<Model.ButtonObject>();
			// The canvas scaler switches to matching height only when the screen aspect exceeds
			// the limit; for example, 1920x1080 gives about 1.78, which is then compared with the
			// limit.
			if ((float)Screen.width / (float)Screen.height > canvasScalerWidthLimitRatio)
			{
				eventMain.GetComponent<CanvasScaler>().matchWidthOrHeight = 1f;
			}
		}

		private IEnumerator Start()
		{
			// Must run first: the initialization loop reads and appends to progress.tab, which
			// this guarantees is non-null.
			LoadProgressEvent();
			yield return StartCoroutine(EventMainInitialize(fendevio.configuration, fendevio.prefabsBundleName));
			isInitializationDone = true;
		}

		public IEnumerator EventMainInitialize(Model.Configuration model, string prefabsBundleName)
		{
			var comingSoon = false;

			// Prefabs load one after another, and GetPrefab depends on these having finished. The
			// coming-soon prefab loads later, and only when needed.
			yield return StartCoroutine(LoadPrefabAsync(prefabsBundleName, eventMainTabPrefab));
			yield return StartCoroutine(LoadPrefabAsync(prefabsBundleName, eventMainContentButtonPrefab));
			yield return StartCoroutine(LoadPrefabAsync(prefabsBundleName, eventMainContentTextPrefab));
			yield return StartCoroutine(LoadPrefabAsync(prefabsBundleName, inputFieldPrefab));
			yield return StartCoroutine(LoadPrefabAsync(prefabsBundleName, popupPrefab));
			yield return StartCoroutine(LoadPrefabAsync(prefabsBundleName, noticeMarkPrefab));

			foreach (var ev in model.data.events)
			{
				var tabMenu = Instantiate(GetPrefab(eventMainTabPrefab));
				tabMenu.name = ev.tab;
				tabMenu.transform.SetParent(eventMainTab.transform, false);
				yield return StartCoroutine(LoadAndSetImage(tabMenu, ev.id, ev.tab));
				tab.Add(tabMenu);

				// SingleOrDefault throws if two saved entries share an id. A stored entry keeps
				// its saved status, so a tab the user has already viewed stays cleared even when
				// the event is still flagged new.
				var eventTabProgress = fendevio.configuration.progress.tab.Where(x => x.id == tabMenu.name).SingleOrDefault();
				if (eventTabProgress == null)
				{
					eventTabProgress = new Model.ProgressEventTab {
						id = tabMenu.name,
						status = ev.isNew
					};
					fendevio.configuration.progress.tab.Add(eventTabProgress);
				}

				// Has to follow tab.Add above, because ManageTab looks the button up in that list
				// to attach the mark.
				ManageTab(eventTabProgress.id, eventTabProgress.status);

				// An empty description id means the event has no content. Its tab points at the
				// shared coming-soon panel, and continue skips building content and the listener
				// added further down.
				if (string.IsNullOrEmpty(ev.desc.id))
				{
					comingSoon = true;
					tabMenu.GetComponent<Button>().onClick.AddListener(() => {
						TabClicked(ev.tab, eventComingSoonPrefab);
					});
					continue;
				}

				// The object name is the description id, which is the name SetDesc later matches
				// against.
				var descEvent = new GameObject(ev.desc.id, typeof(RectTransform));
				descEvent.transform.SetParent(eventMainContent.transform, false);
				descEvent.transform.position = new Vector3();
				// With no image list, the panel is one RawImage of the description image.
				// Otherwise a vertical layout stacks each listed image in order, with the layout
				// controlling width and each image's own h setting its height.
				if (ev.descImage.Count == 0)
				{
					descEvent.AddComponent(typeof(RawImage));
					yield return StartCoroutine(LoadAndSetImage(descEvent, ev.id, ev.desc.id, true));
					descEvent.GetComponent<RectTransform>().sizeDelta = new Vector2(ev.desc.w, ev.desc.h);
				}
				else
				{
					descEvent.GetComponent<RectTransform>().sizeDelta = new Vector2(ev.desc.w, ev.desc.h);

					// The GUID only gives the wrapper a unique name; nothing looks it up.
					var imageGroup = new GameObject(Guid.NewGuid().ToString(), typeof(RectTransform));
					imageGroup.transform.SetParent(descEvent.transform, false);
					imageGroup.transform.position = new Vector3();
					imageGroup.GetComponent<RectTransform>().sizeDelta = new Vector2(ev.desc.w, ev.desc.h);

					var layoutGroup = imageGroup.AddComponent<VerticalLayoutGroup>();
					layoutGroup.childControlWidth = true;
					layoutGroup.childControlHeight = false;
					layoutGroup.childForceExpandWidth = true;
					layoutGroup.childForceExpandHeight = false;

					foreach (var image in ev.descImage)
					{
						var imageObject = new GameObject(image.id);
						imageObject.AddComponent(typeof(RawImage));
						imageObject.transform.SetParent(imageGroup.transform, false);
						imageObject.transform.position = new Vector3();
						yield return StartCoroutine(LoadAndSetImage(imageObject, ev.id, image.id, true));
						imageObject.GetComponent<RectTransform>().sizeDelta = new Vector2(image.w, image.h);
					}
				}

				if (ev.inputFields != null)
				{
					foreach (var f in ev.inputFields)
					{
						// Spawned at the configured x, y, then handed to the helper, which
						// attaches it to the panel.
						var inputFieldObject = (GameObject)Instantiate(GetPrefab(inputFieldPrefab), new Vector3(f.x, f.y, 0), new Quaternion());
						FendeVio.UI.Helper.ManageInputField(inputFieldObject, descEvent, f);
					}
				}

				if (ev.buttons != null)
				{
					foreach (var b in ev.buttons)
					{
						var buttonObject = (GameObject)Instantiate(GetPrefab(eventMainContentButtonPrefab), new Vector3(b.x, b.y, 0), new Quaternion());
						FendeVio.UI.Helper.ManageButton(buttonObject, descEvent, b);

						// "Code" buttons submit the first InputField found under this panel,
						// resolved once here; any other action posts the button object's name as
						// read at click time.
						switch (b.actionType)
						{
							case "Code":
								var input = descEvent.GetComponentInChildren<InputField>();
								buttonObject.GetComponent<Button>().onClick.AddListener(() => {
									CodeSubmit(input);
								});
								break;
							default:
								buttonObject.GetComponent<Button>().onClick.AddListener(() => {
									ButtonAction(buttonObject.name);
								});
								break;
						}

						button.Add(new Model.ButtonObject {
							id = b.id,
							desc = b.text.desc,
							descDisabled = b.text.descDisabled,
							descCompleted = b.text.descCompleted,
							gameObject = buttonObject
						});
					}
				}

				if (ev.texts != null)
				{
					foreach (var t in ev.texts)
					{
						var textObject = (GameObject)Instantiate(GetPrefab(eventMainContentTextPrefab));
						FendeVio.UI.Helper.ManageText(textObject, descEvent, t);
						text.Add(textObject);
					}
				}

				// Each iteration captures its own ev, so every tab opens its own panel.
				tabMenu.GetComponent<Button>().onClick.AddListener(() => {
					TabClicked(ev.tab, ev.desc.id);
				});

				desc.Add(descEvent);

				// Every panel starts hidden; only SetDesc makes one visible.
				descEvent.SetActive(false);
			}

			// Only one coming-soon panel is created however many tabs lack content. It is named
			// after the prefab, which is the name those tabs pass to TabClicked.
			if (comingSoon)
			{
				yield return StartCoroutine(LoadPrefabAsync(prefabsBundleName, eventComingSoonPrefab));
				var descComingSoon = (GameObject)Instantiate(GetPrefab(eventComingSoonPrefab));
				descComingSoon.name = eventComingSoonPrefab;
				descComingSoon.transform.SetParent(eventMainContent.transform, false);
				descComingSoon.SetActive(false);
				desc.Add(descComingSoon);
			}
		}

		/// <summary>
		/// The panel opens at once on the first event's content, while the server results arrive
		/// later. If the first event has no description id, no panel matches and all stay hidden.
		/// </summary>
		public void EventMainOpen()
		{
			var request = new Model.Request {
				appId = fendevio.configuration.appId,
				userId = fendevio.userId,
				version = fendevio.configuration.version
			};

			StartCoroutine(Http.Post(Path.Combine(fendevio.configuration.api, "request"), fendevio.configuration.appId, fendevio.configuration.appCode, JsonUtility.ToJson(request), result => {
				if (result.isError) {
					return;
				}

				// The returned list replaces progress.desc wholesale but is not written to file.
				// "Button" entries update state and text; any other object type is treated as a
				// text.
				var response = JsonUtility.FromJson<Model.RequestResponse>(result.message);
				if (response.data != null)
				{
					fendevio.configuration.progress.desc = response.data;
					foreach (var p in fendevio.configuration.progress.desc)
					{
						if (p.objectType == "Button")
						{
							UpdateButton(p.id, p.status, p.text);
						}
						else
						{
							UpdateText(p.id, p.text);
						}
					}
				}
			}));

			eventMain.SetActive(true);
			var ev = fendevio.configuration.data.events.FirstOrDefault();
			if (ev != null)
			{
				SetDesc(ev.desc.id);
			}
		}

		public void EventMainClose()
		{
			// Raycasts are disabled, then PopupClose turns them back on, so they end up enabled
			// whether or not a popup existed.
			var popup = GameObject.Find(FendeVio.Message.Popup.Id());
			var cg = eventMain.GetComponentInChildren<CanvasGroup>();
			cg.blocksRaycasts = false;
			PopupClose(popup, cg);
			eventMain.SetActive(false);
			BaseManager<UIManager>.Instance.SetOpenUICamera();
			if (BaseManager<ShortCutManager>.Instance != null)
			{
				BaseManager<ShortCutManager>.Instance.ExecuteCB();
			}
		}

		public void TabClicked(string tab, string desc)
		{
			ManageNotice(tab);
			SetDesc(desc);
		}

		/// <summary>
		/// Any parsed response shows a popup; the button is marked "Completed" only when the status
		/// is exactly "Success".
		/// </summary>
		public void ButtonAction(string id)
		{
			var request = new Model.ActionRequest {
				appId = fendevio.configuration.appId,
				userId = fendevio.userId,
				version = fendevio.configuration.version,
				action = id
			};

			StartCoroutine(Http.Post(Path.Combine(fendevio.configuration.api, "action"), fendevio.configuration.appId, fendevio.configuration.appCode, JsonUtility.ToJson(request), result => {
				if (result.isError) {
					return;
				}

				var response = JsonUtility.FromJson<Model.Response>(result.message);
				if (response == null) {
					return;
				}

				PopupOpen(eventMain, (Enum.Code)response.code);
				if (response.status == "Success") {
					UpdateButton(id, "Completed");
				}
			}));
		}

		public void CodeSubmit(InputField inputField)
		{
			// Empty input is rejected locally with a popup, and no request is sent.
			if (string.IsNullOrEmpty(inputField.text))
			{
				PopupOpen(eventMain, Enum.Code.InputFieldEmpty);
				return;
			}

			var request = new Model.CodeRequest {
				appId = fendevio.configuration.appId,
				userId = fendevio.userId,
				version = fendevio.configuration.version,
				code = inputField.text
			};

			StartCoroutine(Http.Post(Path.Combine(fendevio.configuration.api, "code"), fendevio.configuration.appId, fendevio.configuration.appCode, JsonUtility.ToJson(request), result => {
				if (result.isError) {
					return;
				}

				var response = JsonUtility.FromJson<Model.Response>(result.message);
				if (response == null) {
					return;
				}

				PopupOpen(eventMain, (Enum.Code)response.code);
			}));
			// The field clears right after the request is queued; its text was already copied into
			// the request.
			inputField.text = string.Empty;
		}

		private void SetDesc(string name)
		{
			// All panels are hidden first, so at most one is visible afterwards. An unknown name
			// leaves none shown, and duplicate names make SingleOrDefault throw.
			foreach (var d in desc) {
				d.SetActive(false);
			}

			var descObject = desc.Where(x => x.name == name).SingleOrDefault();
			if (descObject == null)
			{
				return;
			}

			// The first scrollbar under the panel is reset to 1 so each newly shown panel starts
			// from the same scroll position.
			var scrollbar = eventMain.GetComponentInChildren<Scrollbar>();
			if (scrollbar)
			{
				scrollbar.value = 1f;
			}

			descObject.SetActive(true);
		}

		private void UpdateButton(string name, string status, string progressText = "")
		{
			var buttonObject = button.Where(x => x.id == name).SingleOrDefault();
			if (buttonObject.gameObject == null) {
				return;
			}

			// The stored normal description text and the server's progress text, empty by default,
			// are both passed to the helper.
			FendeVio.UI.Helper.UpdateButton(buttonObject.gameObject, status, buttonObject.desc, progressText);
		}

		private void UpdateText(string name, string progressText)
		{
			var textObject = text.Where(x => x.name == name).SingleOrDefault();
			if (textObject == null) {
				return;
			}

			textObject.GetComponent<Text>().text = progressText;
		}

		private void ManageTab(string name, bool isNew)
		{
			// A saved tab whose name matches no configured event has its progress entry removed.
			var ev = fendevio.configuration.data.events.Where(x => x.tab == name).SingleOrDefault();
			if (ev == null)
			{
				var eventTabProgress = fendevio.configuration.progress.tab.Where(x => x.id == name).SingleOrDefault();
				if (eventTabProgress != null)
				{
					fendevio.configuration.progress.tab.Remove(eventTabProgress);
				}
			}

			if (!isNew)
			{
				return;
			}

			var tabMenu = tab.Where(x => x.name == name).SingleOrDefault();
			if (tabMenu == null) {
				return;
			}

			// The mark's name is the prefab name plus the tab name, so a tab "Summer" gets
			// "NoticeMarkSummer"; ManageNotice finds it through this same concatenation.
			var noticeMark = (GameObject)Instantiate(GetPrefab(noticeMarkPrefab));
			noticeMark.name = noticeMarkPrefab + tabMenu.name;
			noticeMark.transform.SetParent(tabMenu.transform, false);
		}

		private void ManageNotice(string name)
		{
			var eventTabProgress = fendevio.configuration.progress.tab.Where(x => x.id == name).SingleOrDefault();

			if (eventTabProgress == null)
			{
				return;	
			}

			// The flag clears only once; later clicks do nothing here.
			if (!eventTabProgress.status)
			{
				return;
			}

			eventTabProgress.status = false;
			// Saving makes the cleared flag survive restarts, since initialization prefers the
			// stored entry over the event's isNew.
			SaveProgressEvent();
			Destroy(GameObject.Find(noticeMarkPrefab + name));
		}

		private void PopupOpen(GameObject holder, Enum.Code code)
		{
			// An existing popup is reused rather than duplicated. It is reparented under the
			// holder and input below it is blocked until the popup's button calls PopupClose.
			var popup = GameObject.Find(FendeVio.Message.Popup.Id());
			if (popup == null)
			{
				popup = (GameObject)Instantiate(GetPrefab(popupPrefab));
			}
			popup.name = FendeVio.Message.Popup.Id();
			popup.transform.SetParent(holder.transform, false);
			var cg = holder.GetComponentInChildren<CanvasGroup>();
			cg.blocksRaycasts = false;

			// These lookups use absolute hierarchy paths, so the popup's child layout must match
			// them.
			var title = GameObject.Find("Popup/Header/Title");
			title.GetComponent<Text>().text = FendeVio.Message.Popup.Title(code);
			var desc = GameObject.Find("Popup/Desc");
			desc.GetComponent<Text>().text = FendeVio.Message.Popup.Desc(code);
			var button = GameObject.Find("Popup/Button");
			button.GetComponent<Button>().onClick.AddListener(() => {
				PopupClose(popup, cg);
			});
			button.GetComponentInChildren<Text>().text = FendeVio.Message.Popup.ButtonText(code);
		}

		private void PopupClose(GameObject go, CanvasGroup cg)
		{
			// Restores input on the canvas group disabled by PopupOpen before the popup is
			// destroyed.
			cg.blocksRaycasts = true;
			Destroy(go);
		}

		private void SaveProgressEvent()
		{
			// Saves the whole progress object, including the server-supplied desc list.
			FendeVio.Utility.FileManager.Save(fendevio.configuration.progress, Application.persistentDataPath + progressEventTabFilePathName);
		}

		private void LoadProgressEvent()
		{
			fendevio.configuration.progress = Utility.FileManager.Load<Model.Progress>(Application.persistentDataPath + progressEventTabFilePathName);
			// A missing file or missing list becomes an empty list, so later code can iterate and
			// Add without null checks.
			if (fendevio.configuration.progress == null)
			{
				fendevio.configuration.progress = new Model.Progress {
					tab = new List<Model.ProgressEventTab>(),
					desc = new List<Model.ProgressEventDesc>()
				};

				return;
			}

			if (fendevio.configuration.progress.tab == null)
			{
				fendevio.configuration.progress.tab = new List<Model.ProgressEventTab>();
			}

			if (fendevio.configuration.progress.desc == null)
			{
				fendevio.configuration.progress.desc = new List<Model.ProgressEventDesc>();
			}
		}
	}
}

/*
 * Drives three announcement panels: a main panel with a swipeable banner carousel, page bullets
 * and tab buttons, plus notice and event detail panels. Start builds all three in sequence from
 * the shared configuration, loading prefabs and textures through the base class. Only after that
 * does it set isInitializationDone, which gates Update. Update turns mouse or touch drags over the
 * banner area into carousel offsets, and OnSwipeComplete picks the target page that Update then
 * eases toward. Open, Back and Close methods switch panels, and whenever all three end up inactive
 * the UI camera is handed back to the UI manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FendeVio {
    public class Announcement : Base {
        public GameObject announcementMain;
        public GameObject announcementMainBanners;
        public GameObject announcementMainBullets;
        public GameObject announcementMainTabs;

        public GameObject announcementNotice;
        public GameObject announcementNoticeBanner;
        public GameObject announcementNoticeText;

        public GameObject announcementEvent;
        public GameObject announcementEventBanner;
        public GameObject announcementEventDesc;

        /// <summary>
        /// Filled in AnnouncementMainInitialize with one entry per configured banner and
        /// index-aligned with introImages, so bulletRect[i] marks page i.
        /// </summary>
        public RectTransform[] bulletRect;
        public int bulletSpace;
        public RectTransform[] introImages;
        /// <summary>
        /// Current carousel page, clamped by OnSwipeComplete to 0 through introImages.Length - 1
        /// and reset to 0 by AnnouncementMainOpen.
        /// </summary>
        public int pageCount = 0;

        /// <summary>
        /// Drag distance in screen pixels that must be exceeded before a drag counts as a page
        /// swipe.
        /// </summary>
        public int swipeThrustHold = 30;
        public int spaceBetweenProfileImages = 30;

        string announcementMainBannerPrefab = "AnnouncementMainBanner";
        string announcementMainCarouselBullet = "AnnouncementMainCarouselBullet";
        string announcementMainCarouselBulletCurrent = "AnnouncementMainCarouselBulletCurrent";
        string announcementMainTabPrefab = "AnnouncementMainTab";
        string announcementEventDescPrefab = "AnnouncementEventDesc";
        public GameObject cartoonWindow;
        /// <summary>
        /// Width of cartoonWindow, read once after the banners are built; plus
        /// spaceBetweenProfileImages it gives the stride between page origins.
        /// </summary>
        float wide;
        float mousePositionStartX;
        float mousePositionEndX;
        float dragAmount;
        /// <summary>
        /// screenPosition is the carousel offset applied to the first banner; lastScreenPosition is
        /// the base a drag adds to and the point the ease starts from.
        /// </summary>
        float screenPosition;
        float lastScreenPosition;
        float lerpTimer;
        /// <summary>
        /// Positive distance of the target page from page 0; the carousel eases toward its
        /// negation.
        /// </summary>
        float lerpPage;
        bool canSwipe = false;

        void Awake() {
            // Must exist before Start runs, since LoadPrefabAsync adds into it.
            prefabs = new Dictionary<string, GameObject>();

            // Important to avoid double canvas scaler in notch devices
            if ((float)Screen.width / Screen.height > canvasScalerWidthLimitRatio) {
                // For screens wider than 1.8:1 (e.g. 2340x1080 gives about 2.17), each panel's
                // scaler matches height only.
                announcementMain.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
                announcementNotice.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
                announcementEvent.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
            }
        }

        IEnumerator Start() {
            // Each step waits for the previous one, so prefab loads never overlap.
            yield return StartCoroutine(AnnouncementMainInitialize(fendevio.configuration, fendevio.prefabsBundleName));
            yield return StartCoroutine(AnnouncementNoticeInitialize(fendevio.configuration));
            yield return StartCoroutine(AnnouncementEventInitialize(fendevio.configuration, fendevio.prefabsBundleName));

            isInitializationDone = true;
        }

        void Update() {
            // wide and the carousel arrays are unset until Start finishes.
            if (!isInitializationDone) { return; }

            lerpTimer += Time.deltaTime;
            // For about a third of a second after lerpTimer is reset, the offset eases toward
            // -lerpPage; t = lerpTimer * 3 reaches 1 near 0.333 s. Because lastScreenPosition is
            // overwritten each frame, each step starts from the previous result, so the motion
            // decelerates.
            if (lerpTimer < 0.333f) {
                screenPosition = Mathf.Lerp(lastScreenPosition, lerpPage * -1, lerpTimer * 3);
                lastScreenPosition = screenPosition;

            }

            if (Input.GetMouseButtonDown(0)) {
                //deadzone image
                if (RectTransformUtility.RectangleContainsScreenPoint(announcementMainBanners.GetComponent<RectTransform>(), new Vector2(Input.mousePosition.x, Input.mousePosition.y))) {
                    // Only presses that land on the banner area arm a swipe.
                    canSwipe = true;
                    mousePositionStartX = Input.mousePosition.x;
                }
            }
            if (Input.GetMouseButton(0) && canSwipe) {
                mousePositionEndX = Input.mousePosition.x;
                // While held, the banners follow the pointer from where the drag began, e.g. a
                // start X of 500 and a current X of 420 give dragAmount -80.
                dragAmount = mousePositionEndX - mousePositionStartX;
                screenPosition = lastScreenPosition + dragAmount;
            }

            // Past the threshold a drag is consumed once: clearing canSwipe stops later frames of
            // the same press from moving the carousel, and the dragged offset becomes the new
            // base.
            if (Mathf.Abs(dragAmount) > swipeThrustHold && canSwipe) {
                canSwipe = false;
                lastScreenPosition = screenPosition;
                if (pageCount < introImages.Length) {
                    OnSwipeComplete();
                }
                else if (pageCount == introImages.Length && dragAmount < 0) {
                    lerpTimer = 0;
                }
                else if (pageCount == introImages.Length && dragAmount > 0) {
                    OnSwipeComplete();
                }
            }

            if (Input.GetMouseButtonUp(0)) {
                // A release below the threshold restarts the ease, so the banners glide back to
                // the current page.
                if (Mathf.Abs(dragAmount) < swipeThrustHold) {
                    lerpTimer = 0;
                }
                canSwipe = false;
            }

            if (introImages.Length > 0 && introImages[0] != null) {
                // Positions are refreshed only when the truncated offset differs from the first
                // banner's x. Each banner sits one stride further right, e.g. wide 1000, spacing
                // 30 and offset -1030 put banner 0 at -1030 and banner 1 at 0.
                if ((int)screenPosition != introImages[0].anchoredPosition.x) {
                    for (int i = 0; i < introImages.Length; i++) {
                        introImages[i].anchoredPosition = new Vector2(((int)screenPosition + ((wide + spaceBetweenProfileImages) * i)), 0);
                    }
                }
            }
        }

        public IEnumerator AnnouncementMainInitialize(Model.Configuration model, string prefabsBundleName) {
            introImages = new RectTransform[model.data.announcement.announcementMain.banners.Count];
            bulletRect = new RectTransform[model.data.announcement.announcementMain.banners.Count];

            int counter = 0;
            yield return StartCoroutine(LoadPrefabAsync(prefabsBundleName, announcementMainBannerPrefab));
            yield return StartCoroutine(LoadPrefabAsync(prefabsBundleName, announcementMainCarouselBullet));

            foreach (string banner in model.data.announcement.announcementMain.banners) {
                GameObject img = Instantiate(GetPrefab(announcementMainBannerPrefab));
                introImages[counter] = img.GetComponent<RectTransform>();
                img.transform.SetParent(announcementMainBanners.transform, false);
                // Each banner string serves as both the asset bundle name and the asset name.
                yield return StartCoroutine(LoadAndSetImage(img, banner, banner));

                GameObject bullet = Instantiate(GetPrefab(announcementMainCarouselBullet));
                bullet.transform.SetParent(announcementMainBullets.transform, false);
                bulletRect[counter] = bullet.GetComponent<RectTransform>();

                counter++;
            }

            // Read after the banners are added so the layout uses the window's current width.
            wide = cartoonWindow.GetComponent<RectTransform>().rect.width;

            //set position images
            for (int i = 0; i < introImages.Length; i++) {
                introImages[i].anchoredPosition = new Vector2((wide + spaceBetweenProfileImages) * i, 0f);
                // Bullets are centred on x = 0 with integer arithmetic: three bullets at spacing
                // 20 land at -20, 0 and 20; two at spacing 15 land at -7 and 8 because 15 / 2
                // truncates to 7.
                bulletRect[i].anchoredPosition = new Vector2((bulletSpace * i) - (((introImages.Length - 1) * bulletSpace) / 2), 0);
            }

            yield return StartCoroutine(LoadPrefabAsync(prefabsBundleName, announcementMainCarouselBulletCurrent));

            //add current first
            GameObject bulletSelected = Instantiate(GetPrefab(announcementMainCarouselBulletCurrent));
            // The fixed name lets AnnouncementMainOpen and OnSwipeComplete locate this marker by
            // hierarchy path.
            bulletSelected.name = announcementMainCarouselBulletCurrent;
            bulletSelected.transform.SetParent(announcementMainBullets.transform, false);
            if (bulletRect.Length > 0) {
                bulletSelected.GetComponent<RectTransform>().anchoredPosition = bulletRect[0].anchoredPosition;
            }

            yield return StartCoroutine(LoadPrefabAsync(prefabsBundleName, announcementMainTabPrefab));

            foreach (Model.AnnouncementTab tab in model.data.announcement.announcementMain.tabs) {
                GameObject btn = Instantiate(GetPrefab(announcementMainTabPrefab));
                btn.transform.SetParent(announcementMainTabs.transform, false);
                yield return StartCoroutine(LoadAndSetImage(btn, tab.id, tab.id));
                if (tab.type == "func") {
                    // For func tabs, param names a parameterless void method on this component;
                    // CreateDelegate throws if no such method binds.
                    btn.GetComponent<Button>().onClick.AddListener((UnityEngine.Events.UnityAction)System.Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), this, tab.param));
                }
                else if (tab.type == "url") {
                    // The foreach variable is fresh per iteration, so each listener opens its own
                    // tab's URL.
                    btn.GetComponent<Button>().onClick.AddListener(delegate { Application.OpenURL(tab.param); });
                }
            }
        }

        public IEnumerator AnnouncementNoticeInitialize(Model.Configuration model) {
            // The notice id names the bundle and banner names the asset inside it.
            yield return StartCoroutine(LoadAndSetImage(announcementNoticeBanner, model.data.announcement.announcementNotice.id, model.data.announcement.announcementNotice.banner));
            announcementNoticeText.GetComponent<Text>().text = model.data.announcement.announcementNotice.text;
        }

        public IEnumerator AnnouncementEventInitialize(Model.Configuration model, string prefabsBundleName) {
            yield return StartCoroutine(LoadAndSetImage(announcementEventBanner, model.data.announcement.announcementEvent.id, model.data.announcement.announcementEvent.banner));
            yield return StartCoroutine(LoadPrefabAsync(prefabsBundleName, announcementEventDescPrefab));

            foreach (Model.AnnouncementEventImage ev in model.data.announcement.announcementEvent.events) {
                GameObject img = Instantiate(GetPrefab(announcementEventDescPrefab));
                img.transform.SetParent(announcementEventDesc.transform, false);
                // Each event image comes from the bundle named by id, with the asset named by
                // imageId.
                yield return StartCoroutine(LoadAndSetImage(img, ev.id, ev.imageId));
            }
        }

        //Main
        public void AnnouncementMainOpen() {
            // Resets the carousel to page 0 on every opening; lerpTimer 0 with lerpPage 0 makes
            // Update ease the offset to 0. Relies on Start having set wide and the arrays.
            announcementMain.SetActive(true);

            //set position to default
            pageCount = 0;
            mousePositionStartX = 0;
            mousePositionEndX = 0;
            dragAmount = 0;
            screenPosition = 0;
            lastScreenPosition = 0;
            lerpTimer = 0f;
            lerpPage = 0;

            //set position images
            for (int i = 0; i < introImages.Length; i++) {
                introImages[i].anchoredPosition = new Vector2((wide + spaceBetweenProfileImages) * i, 0f);
            }
            //set bullet
            if (bulletRect.Length > 0) {
                // Moves the current-page marker, found by its hierarchy path, onto the first
                // bullet.
                GameObject.Find("AnnouncementMain/Base/Body/Carousel/Bullets/" + announcementMainCarouselBulletCurrent).GetComponent<RectTransform>().anchoredPosition = bulletRect[pageCount].anchoredPosition;
            }
        }

        public void AnnouncementMainClose() {
            announcementMain.SetActive(false);

            // The camera switch happens only if no other announcement panel is still active.
            IsAllClose();
        }

        //Notice
        public void AnnouncementNoticeOpen() {
            announcementNotice.SetActive(true);
            // Resets the scrollbar value to 1 each time the notice opens.
            GameObject.Find("AnnouncementNotice/Base/Scrollbar").GetComponent<Scrollbar>().value = 1f;

            // The notice is activated before main closes, so IsAllClose sees an open panel and
            // leaves the camera alone.
            AnnouncementMainClose();
        }

        public void AnnouncementNoticeBack() {
            // Main is reopened before the notice is hidden; neither step calls IsAllClose.
            AnnouncementMainOpen();
            announcementNotice.SetActive(false);
        }

        public void AnnouncementNoticeClose() {
            announcementNotice.SetActive(false);

            IsAllClose();
        }

        //Event
        public void AnnouncementEventOpen() {
            announcementEvent.SetActive(true);
            GameObject.Find("AnnouncementEvent/Base/Scrollbar").GetComponent<Scrollbar>().value = 1f;

            // Same ordering as the notice: the event panel is active first, so closing main keeps
            // the camera unchanged.
            AnnouncementMainClose();
        }

        public void AnnouncementEventBack() {
            AnnouncementMainOpen();
            announcementEvent.SetActive(false);
        }

        public void AnnouncementEventClose() {
            announcementEvent.SetActive(false);

            IsAllClose();
        }

        void IsAllClose() {
            // Hands control to UIManager's SetOpenUICamera only when all three panels are
            // inactive.
            if (!announcementMain.activeSelf && !announcementNotice.activeSelf && !announcementEvent.activeSelf) {
                BaseManager<UIManager>.Instance.SetOpenUICamera();
            }
        }

        /// <summary>
        /// Called by Update once a drag passes the threshold. A rightward drag (positive
        /// dragAmount) steps back a page and a leftward one steps forward, each clamped to the
        /// valid range; lerpPage becomes the target page's distance from page 0. E.g. wide 1000,
        /// spacing 30, page 0 and dragAmount -80 give page 1 and lerpPage 1030, and Update eases
        /// the offset toward -1030.
        /// </summary>
        void OnSwipeComplete() {
            lastScreenPosition = screenPosition;
            if (dragAmount > 0) {
                if (Mathf.Abs(dragAmount) > swipeThrustHold) {
                    pageCount--;
                    lerpTimer = 0;
                    if (pageCount < 0) {
                        pageCount = 0;
                    }
                    lerpPage = (wide + spaceBetweenProfileImages) * pageCount;

                }
                else {
                    lerpTimer = 0;
                }
            }
            else if (dragAmount < 0) {
                if (Mathf.Abs(dragAmount) > swipeThrustHold) {
                    lerpTimer = 0;
                    pageCount++;
                    if (pageCount >= introImages.Length) {
                        pageCount = introImages.Length - 1;
                    }
                    lerpPage = (wide + spaceBetweenProfileImages) * pageCount;

                }
                else {
                    lerpTimer = 0;
                }
            }

            GameObject temp = GameObject.Find("AnnouncementMain/Base/Body/Carousel/Bullets/" + announcementMainCarouselBulletCurrent);
            // The marker is moved only if it is found and bullets exist, then placed on the bullet
            // for the new page.
            if (temp && bulletRect.Length > 0) {
                temp.GetComponent<RectTransform>().anchoredPosition = bulletRect[pageCount].anchoredPosition;
            }
        }
    }
}

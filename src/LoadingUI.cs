/*
 * Manages a loading screen with a progress slider, created from a "LoadingUI" prefab.
 * RefreshComponents runs on Init and on every SetProgress. It spawns a fresh copy, destroying the
 * old one, whenever no UIRoot in the scene has "LoadingUI" in its name. Init then hides it, and
 * Active shows or hides it.
 */
using UnityEngine;

public class LoadingUI : BaseManager<LoadingUI> {

    private GameObject m_instance = null;
    private UISlider m_slider = null;

    public bool Active {
        get {
            // Reports false while no instance exists.
            return m_instance ? m_instance.activeSelf : false;
        }
        set {
            if (m_instance)
                m_instance.SetActive(value);
        }
    }

    public override void Init() {
        RefreshComponents();

        if (m_instance)
            m_instance.SetActive(false);
    }

    public override void Awake()
    {
        base.Awake();
    }

    void OnEnable()
    {
        // Each time the manager is enabled, the bar of the loader it spawned starts again from empty.
        if (m_slider)
            m_slider.value = 0;
    }

    void RefreshComponents()
    {
        bool instanceFound = false;

        UIRoot[] roots = GameObject.FindObjectsOfType<UIRoot>();
        for (int i = 0; i < roots.Length; ++i) {
            if (roots[i].name.IndexOf("LoadingUI") != -1) {
                instanceFound = true;
                break;
            }
        }

        if (instanceFound == false) {
            if (m_instance)
                GameObject.Destroy(m_instance);

            // The prefab copy is placed at (100, 100, 0).
            m_instance = GameObject.Instantiate(DataLoader.Load<GameObject>("LoadingUI"), new Vector3(100, 100, 0), Quaternion.identity) as GameObject;
            m_slider = m_instance.GetComponentInChildren<UISlider>();

            m_instance.SetActive(true);
        }
    }

    public void SetProgress(float progress)
    {
        RefreshComponents();
        
        if(m_slider)
            m_slider.value = Mathf.Clamp(progress, 0f, 1f);
    }
}

/*
 * Shows a troop's portrait sprite on a selection icon and keeps that troop's data so GetTreeIndex
 * can report its tree index. Awake hides the particle effect object. Each LateUpdate runs the
 * frame-effect check, and it calls UpdateCurrentTroop when the left mouse button is released. The
 * frame-effect check finds the parent dummy-character handler once and caches it. It then fetches
 * the dummy character, but only when the effect, base panel and icon-group references are all set.
 * Those two panel references come from the Inspector or from the write-only BASE_PANEL_EVENT and
 * TROOP_ICONS_EVENT properties.
 */
using UnityEngine;
using System.Collections;

public class TroopSelectionIcon_EventHandler : MonoBehaviour
{
    [SerializeField]
    private GameObject m_objEffectParticles;
    [SerializeField]
    private UISprite m_spriteTroopIcon;
    [SerializeField]
    private GameObject m_objButton;

    [SerializeField]
    private TroopDetail_BasePanel_EventHandler m_basePanelEvent;
    [SerializeField]
    private TroopIcons_EventHandler m_troopIconBaseEvent;

    /// <summary>
    /// Filled on the first frame whose parent chain holds the component. Until then it stays null
    /// and the search is repeated every frame.
    /// </summary>
    private DummyCharacter_EventHandler m_DummyCharEvent;

    #region CharacterInstanceData
    private CharacterInstanceData m_TroopInstanceData;
    #endregion

    #region propertyDeclare
    public TroopDetail_BasePanel_EventHandler BASE_PANEL_EVENT
    {
        set { m_basePanelEvent = value; }
    }

    public TroopIcons_EventHandler TROOP_ICONS_EVENT
    {
        set { m_troopIconBaseEvent = value; }
    }

    public GameObject BUTTON
    {
        get { return m_objButton; }
    }
    #endregion

    #region EventFunc Declare
    void Awake()
    {
        if (m_objEffectParticles)
        {
            m_objEffectParticles.gameObject.SetActive(false);
        }
    }
    void LateUpdate()
    {
        UpdateFrameEffect();

        #region TEST_CODES
        // GetKeyUp fires on the frame the left mouse button is released anywhere on screen, not
        // only over this icon.
        if (Input.GetKeyUp(KeyCode.Mouse0))
        {
            UpdateCurrentTroop();
        }
        #endregion TEST_CODES
    }

    void UpdateCurrentTroop()
    {
    }

    void UpdateFrameEffect()
    {
        if (m_DummyCharEvent == null)
        {
            m_DummyCharEvent = gameObject.GetComponentInParent<DummyCharacter_EventHandler>();
        }
        if (m_DummyCharEvent == null)
        {
            return;
        }
        // Any missing reference ends the check for this frame, so nothing is read from the dummy
        // character.
        if (m_objEffectParticles == null)
        {
            return;
        }
        if (m_basePanelEvent == null)
        {
            return;
        }
        if (m_troopIconBaseEvent == null)
        {
            return;
        }

        GameCharacter gameChar = null;

        gameChar = m_DummyCharEvent.GetDummyCharacter();

        if (gameChar == null)
        {
            return;
        }
    }
    #endregion

    #region PublicFunc Declare

    /// <summary>
    /// Returns 0 until UpdateTroopSelectionIcon has stored data, so 0 also stands for "no troop
    /// yet".
    /// </summary>
    public int GetTreeIndex()
    {
        if (m_TroopInstanceData == null)
        {
            return 0;
        }

        return m_TroopInstanceData.TreeIndex;
    }

    public void UpdateTroopSelectionIcon(CharacterInstanceData troopInstanceData)
    {
        m_TroopInstanceData = troopInstanceData;

        // The argument's template is read here, so troopInstanceData must be non-null.
        string strCharIcon = BaseManager<CharacterManager>.Instance.GetCharacterInfo(troopInstanceData.CharacterTemplate , eCharacterInfoDataType.ICON);
        if (m_spriteTroopIcon != null)
        {
            m_spriteTroopIcon.spriteName = strCharIcon;
        }
    }

    #endregion PublicFunc Declare


    #region EventHandler Declare

    // 버튼 클릭 처리
    public void OnClick_TroopSelectionIcon()
    {
    }
    #endregion EventHandler Declare

    /// <summary>
    /// Starts at the end of the current frame and finds the parent dummy handler, stopping if there
    /// is none. It then polls once per frame end until the dummy character exists, with no limit on
    /// the wait, and finally looks up the parent base panel.
    /// </summary>
    IEnumerator _ClearWait()
    {
        yield return new WaitForEndOfFrame();

        DummyCharacter_EventHandler dummyCharEvent = this.gameObject.GetComponentInParent<DummyCharacter_EventHandler>();
        if (dummyCharEvent == null)
        {
            yield break;
        }

        GameCharacter gameChar = dummyCharEvent.GetDummyCharacter();
        while (gameChar == null)
        {
            yield return new WaitForEndOfFrame();
            gameChar = dummyCharEvent.GetDummyCharacter();
        }

        TroopDetail_BasePanel_EventHandler basePanel = this.gameObject.GetComponentInParent<TroopDetail_BasePanel_EventHandler>();
        if (basePanel == null)
        {
            yield break;
        }
    }
}

/*
 * Tab bar of the troop detail view. It holds a set of UIToggle buttons and the character data
 * given through the write-only CHAR_INSTANCE_DATA property. InitDefaultSettings and OnClick_Skills
 * each look up the parent base panel, and OnClick_Skills returns at once until character data has
 * been set.
 */
using UnityEngine;

public class TroopTab_EventHandler : MonoBehaviour
{
    #region InLineDeclare
    [SerializeField]
    private UIToggle[] m_arrButtonToggles;
    #endregion

    #region RefInstanceDeclare
    private CharacterInstanceData m_characterInstanceData;
    #endregion

    #region Properties

    public CharacterInstanceData CHAR_INSTANCE_DATA
    {
        set
        {
            m_characterInstanceData = value;
        }
    }
    #endregion

    #region InstanceCreateDestroyFunc
    #endregion

    #region PoolingSystem
    #endregion

    #region PublicFunc
    #endregion

    #region PrivateFunc
    /// <summary>
    /// Walks the toggles in array order, skipping null slots, and stops at index nButtonNum. A
    /// negative or too-large number walks the whole array.
    /// </summary>
    private void ToggleButton(int nButtonNum)
    {
        if (m_arrButtonToggles == null)
        {
            return;
        }

        for (int nArrayIndex = 0; nArrayIndex < m_arrButtonToggles.Length; ++nArrayIndex)
        {
            if (m_arrButtonToggles[nArrayIndex] == null)
            {
                continue;
            }

            if(nArrayIndex == nButtonNum)
            { 
                break;
            }
        }
    }

    public void InitDefaultSettings()
    {
        // GetComponentInParent checks this object first and then its ancestors, so the base panel
        // may sit anywhere above the tab.
        TroopDetail_BasePanel_EventHandler basePanel = this.gameObject.GetComponentInParent<TroopDetail_BasePanel_EventHandler>();
        if (basePanel == null)
        {
            return;
        }
    }


    #endregion

    #region TweeningSystem
    #endregion

    #region ButtonEvents
    public void OnClick_Skills()
    {
        // Returns before the parent search when no character data has been given.
        if (m_characterInstanceData == null)
        {
            return;
        }

        TroopDetail_BasePanel_EventHandler basePanel = this.gameObject.GetComponentInParent<TroopDetail_BasePanel_EventHandler>();
        if (basePanel == null)
        {
            return;
        }
    }

    public void OnClick_Life()
    {
    }

    public void OnClick_Relic()
    {

    }
    #endregion
}

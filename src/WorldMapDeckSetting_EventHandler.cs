/*
 * Handles deck setup for world map stages; the base refresh runs only once a stage template
 * exists.
 */
using UnityEngine;

public class WorldMapDeckSetting_EventHandler : BaseDeckSetting_EventHandler
{
    [Header("[WorldMapDeckSetting_EventHandler]")]
    [SerializeField] private DeckSetting_Star_EventHandler m_Star_EventHandler;
    [SerializeField] private GameObject m_StarInfoPopup;

    protected override void _Refresh()
    {
        if(STAGE_TEMPLATE == null)
        {
            return;
        }

        base._Refresh();
    }

    public void OnClickStarInfo()
    {
        if (m_StarInfoPopup == null)
            return;

        // The popup opens with priority 2 and gets the current STAGE_TEMPLATE, but only if
        // m_StarInfoPopup is assigned.
        BaseManager<PopupManager>.Instance.MakePopupPriority_2(eUIName.Pf_Popup_StageClearCondition_Info, new object[] { eUIName.Pf_Popup_StageClearCondition_Info, STAGE_TEMPLATE });
    }
}

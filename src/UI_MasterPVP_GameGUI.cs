/*
 * Opens the pause popup as in-game UI when the pause button is pressed.
 */
using UnityEngine;

public class UI_MasterPVP_GameGUI : MonoBehaviour
{
    public void OnClick_Pause()
    {
        BaseManager<UIManager>.Instance.ShowIngameUI(eUIName.pf_Gui_Pause_pop);
    }
}

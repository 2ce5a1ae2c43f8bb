/*
 * Holds one world-map sorting button's data and label: Init stores a copy of the given data, shows
 * its name through the string table and applies the given font color.
 */
using UnityEngine;

public class UI_WorldMap_SortingButtonData : MonoBehaviour {
    #region Members
    public UILabel m_NameLabel;
    public UI_WorldMap_SortingButton_Level_EventHandler.SortingButtonData m_sortingButtonData = new UI_WorldMap_SortingButton_Level_EventHandler.SortingButtonData();
    #endregion // Members.

    public void Init(UI_WorldMap_SortingButton_Level_EventHandler.SortingButtonData sortingButtonData, Color fontColor)
    {
        m_sortingButtonData = new UI_WorldMap_SortingButton_Level_EventHandler.SortingButtonData(sortingButtonData);
        m_NameLabel.text = BaseManager<StringTable>.Instance.GetString(m_sortingButtonData.m_Name);
        m_NameLabel.color = fontColor;        
    }
}

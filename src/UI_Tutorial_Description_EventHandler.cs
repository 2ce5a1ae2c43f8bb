/*
 * Back sprite and labels that the focus overlay saves, loads and fills.
 */
using UnityEngine;

public class UI_Tutorial_Description_EventHandler : MonoBehaviour
{
    public UISprite m_BackSprite;
    public UILabel m_TitleLabel;
    public UILabel m_DescLabel;
}

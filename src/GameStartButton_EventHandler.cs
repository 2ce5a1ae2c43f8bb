/*
 * Fills a start button with a stage's cost: a non-zero COST_COUNT shows the icon and a label such
 * as "-5", while zero hides the icon and clears the label. The icon sprite then comes from the
 * item template for COST_TYPE; a null stage or a missing widget leaves the button unchanged.
 */
using UnityEngine;

public class GameStartButton_EventHandler : MonoBehaviour {
    [SerializeField] private UISprite m_spriteIcon;
    [SerializeField] private UILabel m_labelAPCost;

    public void UpdateButton(StageBaseTemplateData stageTemplate)
    {
        if (stageTemplate == null) return;

        if(m_spriteIcon == null) return;
        if(m_labelAPCost == null) return;

        //  소모 AP
        int nCost = stageTemplate.COST_COUNT;
        //  소모 재화 종류
        int nType = stageTemplate.COST_TYPE;

        if (nCost != 0)
        {
            m_spriteIcon.gameObject.SetActive(true);
            m_labelAPCost.text = "-" + nCost.ToString();
        }
        else
        {
            m_spriteIcon.gameObject.SetActive(false);
            m_labelAPCost.text = string.Empty;
        }

        // The sprite name is set even while the icon is hidden, and keeps its previous value if no
        // item template matches nType.
        BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(nType);
        if(itemTemplate != null)
        {
            string strIcon = BaseManager<ItemManager>.Instance.GetItemInfo(itemTemplate, eItemInfoDataType.ICON);
            m_spriteIcon.spriteName = strIcon;
        }
    }
}

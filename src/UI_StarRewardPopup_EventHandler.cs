/*
 * Fills a star-reward popup's message, item icon and count, and handles its post-box and OK
 * buttons.
 */
using UnityEngine;
using SimpleJSON;

public class UI_StarRewardPopup_EventHandler : MonoBehaviour
{
    [SerializeField]
    private UILabel m_RewardMessage;
    [SerializeField]
    private UISprite m_ItemIcon;
    [SerializeField]
    private UILabel m_ItemCount;


    public void SetData(string stageName, string difficulty, string starReq, string itemSpriteName, string itemCount)
    {
        if (m_RewardMessage != null)
        {
            // The label is cleared first so that a missing string-table entry leaves it empty
            // instead of keeping earlier text.
            m_RewardMessage.text = string.Empty;

            string message = BaseManager<StringTable>.Instance.GetString("STRING_ACHIEVE_STAR_REWARD_NOTICE");
            if (message != null)
            {
                // The three values are passed to StringUtils.Replace with '$' as the marker, in
                // the order stage, difficulty, star requirement.
                m_RewardMessage.text = StringUtils.Replace(message, '$', stageName, difficulty, starReq);
            }
        }

        if (m_ItemIcon != null)
        {
            m_ItemIcon.spriteName = itemSpriteName;
        }

        if (m_ItemCount != null)
        {
            m_ItemCount.text = itemCount;
        }
    }



    public void OnClickPostBox()
    {
        // UIManager.Next is called before the post box is opened as a stacked UI at priority 1.
        BaseManager<UIManager>.Instance.Next();

        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_PostBox, eUIPriority.Pf_Ui_Priority_1);
    }

    public void OnClickOK()
    {
        BaseManager<UIManager>.Instance.Next();
    }

}

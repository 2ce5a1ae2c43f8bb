/*
 * Popup that confirms a skill tree reset and shows its cost, which is RESET_COST_COUNT of the item
 * RESET_COST_ID from the template manager. Refresh runs on enable and whenever IsAbleReset is set.
 * OnClickReset checks that a reset is still allowed and that the user holds enough of the cost
 * item, then sends the reset for the selected character; the popup deletes itself on either
 * refusal and after the server's reply, which first runs the completion callback.
 */
using UnityEngine;

public class UI_Hero_SkillTree_Reset_Popup : BasePopup
{
    [SerializeField]
    private UISprite m_Icon_Enough;
    [SerializeField]
    private UILabel m_Label_Enough;
    [SerializeField]
    private UI_WealthColorEnable m_WealthColor;

    private CBComplete m_CB;
    public CBComplete CB_COMPLETE
    {
        set { m_CB = value; }
    }

    private bool m_ableReset = true;
    public bool IsAbleReset
    {
        get { return m_ableReset; }
        set
        {
            m_ableReset = value;

            // Redraws on every set, even when the value does not change.
            Refresh();
        }
    }

    protected override void OnEnable()
    {
        Refresh();
    }

    protected override void Refresh()
    {
        int itemId = BaseManager<SkillTreeTemplateManager>.Instance.RESET_COST_ID;
        int count = BaseManager<SkillTreeTemplateManager>.Instance.RESET_COST_COUNT;
        
        if (m_WealthColor != null)
        {
            m_WealthColor.SetWealthItem(itemId, count);
            m_WealthColor.Refresh();
        }
        
        if (m_Icon_Enough != null)
        {
            // The icon comes from the item table entry for the cost item.
            m_Icon_Enough.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(itemId, eItemInfoDataType.ICON);
        }
        if (m_Label_Enough != null)
        {
            m_Label_Enough.text = count.ToString("#,##0");
        }
    }

    public void OnClickDestroy()
    {
        DeleteSelfObject();
    }

    public void OnClickReset()
    {
        int itemId = BaseManager<SkillTreeTemplateManager>.Instance.RESET_COST_ID;
        int count = BaseManager<SkillTreeTemplateManager>.Instance.RESET_COST_COUNT;
        int myCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(itemId);

        // The already-reset check comes before the item count, so a disallowed reset shows that
        // message even when the user also lacks the item.
        if (IsAbleReset == false)
        {
            string str = "STRING_KEY_SKILLTREE_ALREADY_RESET";

            BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString(str));
            DeleteSelfObject();
            return;
        }
        else if (myCount < count)
        {
            BaseManager<PopupManager>.Instance.MakePopupNotEnoughObject(itemId);
            DeleteSelfObject();
            return;
        }
        // SelectTreeIndex is used as the character key; if no character matches, the method
        // returns and the popup stays open.
        int UUID = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
        CharacterInstanceData charInstData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(UUID);
        if (charInstData == null)
        {
            return;
        }

        BaseManager<NetworkManager>.Instance.SendSkillTreeInit(charInstData.UUID, OnReceivedReset);
    }

    private void OnReceivedReset(object objectData)
    {
        if (m_CB != null)
        {
            m_CB();
        }

        DeleteSelfObject();
    }
}

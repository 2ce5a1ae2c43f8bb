/*
 * Shows the first-clear reward popup. Init stores a close callback, plays a sound and adds one
 * FirstRewardGridItem under m_Grid for each non-null item; each grid item sets its icon grid,
 * count and localized name. Close runs the callback once, clears it and then calls the base
 * cancel. OnDestroy runs the callback only if it is still set, so it fires once whether the popup
 * is closed by the button or simply destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class FirstRewardGridItem : MonoBehaviour
{
    [SerializeField]
    UILabel m_ItemnameLabel;
    [SerializeField]
    CommonItemGrid m_ItemGrid;

    public void Init(ItemInstanceInfo itemInstanceInfo)
    {
        _Refresh(itemInstanceInfo);
    }

    /// <summary>
    /// Does nothing without a template or without a name label. The icon grid is optional.
    /// </summary>
    void _Refresh(ItemInstanceInfo itemInstanceInfo)
    {
        // 아이템 정보 없음
        if(itemInstanceInfo == null || itemInstanceInfo.Template == null)
        {
            return;
        }

        // 이름 오브젝트가 없음
        if(m_ItemnameLabel == null)
        {
            return;
        }

        // 그리드 초기화
        if(m_ItemGrid != null)
        {
            m_ItemGrid.SetData(itemInstanceInfo.Template, false);
            // The first argument turns count display on, showing the instance's Count.
            m_ItemGrid.SetCount(true, itemInstanceInfo.Count);
        }

        // 이름설정
        m_ItemnameLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(itemInstanceInfo.Template, eItemInfoDataType.NAME));
    }
}

//-------------------------------------
// Popup_FirstRewardItem_EventHandler
//-------------------------------------
public class Popup_FirstRewardItem_EventHandler : BasePopup
{
    [SerializeField]
    UIGrid m_Grid;

    [SerializeField]
    GameObject m_FirstRewardGridItemPrefab;

    System.Action m_CB_ClosePopUp;

    protected override void Refresh()
    {
    }

    public void Init(List<ItemInstanceInfo> itemInstanceInfoList,System.Action cb_ClosePopUp = null )
    {
        // An empty or null list closes the popup at once. The callback is stored first, so Close
        // calls it.
        m_CB_ClosePopUp = cb_ClosePopUp;
        if(itemInstanceInfoList == null || itemInstanceInfoList.Count <= 0)
        {
            Close();
            return;
        }

        HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.Content_Clear_Get_First_Clear_Item.ToString());

        m_CB_ClosePopUp = cb_ClosePopUp;

        for (int i = 0; i < itemInstanceInfoList.Count; ++i)
        {
            // Null entries are skipped, so the grid can end up with fewer children than the list
            // has items.
            if(itemInstanceInfoList[i] != null)
            {
                GameObject go = NGUITools.AddChild(m_Grid.gameObject, m_FirstRewardGridItemPrefab);
                if(go != null)
                {
                    FirstRewardGridItem firstReward = go.GetComponent<FirstRewardGridItem>();
                    if(firstReward != null)
                    {
                        firstReward.Init(itemInstanceInfoList[i]);
                    }
                }
            }
        }

        // Repositioning after all children are added lays out every item in one pass.
        m_Grid.Reposition();
    }

    void Close()
    {
        if(m_CB_ClosePopUp != null)
        {
            m_CB_ClosePopUp();

            // Clearing the callback keeps OnDestroy from calling it a second time.
            m_CB_ClosePopUp = null;
        }

        base.OnCancleClick();
    }

    public override void OnCancleClick()
    {
        Close();
    }

    void OnDestroy()
    {
        // Covers a popup that is destroyed without going through Close, so the callback still
        // fires.
        if(m_CB_ClosePopUp != null)
        {
            m_CB_ClosePopUp();
        }
    }
}

/*
 * Abstract popup base that exposes a popup type set in the inspector and by default closes by
 * having PopupManager delete its object.
 */
using UnityEngine;

public abstract class PopupWindow : CacheObject
{
    [SerializeField]
    protected ePopupType    m_PopupType = ePopupType.ITEM_REWARD_INFO;

    public ePopupType POPUP_TYPE
    {
        get { return m_PopupType; }
    }

    public virtual void ClosePopup()
    {
        BaseManager<PopupManager>.Instance.DeletePopupPrefab( this.SelfObject );
    }
}

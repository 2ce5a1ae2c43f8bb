/*
 * Drives one growth-item slot in the troop level-up UI: it shows an item's icon, owned count and
 * exp value, greys the slot when none are owned, and turns presses into exp-drink use. A short
 * press consumes one item on release. Holding past 0.25 seconds makes Update start the
 * ConsecutiveDrink coroutine, which keeps consuming in growing batches until the press ends or the
 * character can take no more exp. The running coroutine is stored in the shared TroopManager
 * DRINK_ROUTINE, which allows one hold routine across all nodes and tells the release handler
 * whether the hold already consumed items. All consumption goes through OnClickGrowItem into
 * TroopManager.
 */
using UnityEngine;
using System.Collections;
using System;


public class GrowItemNode: MonoBehaviour
{
    [UnityEngine.SerializeField]
    private eGrowItem m_itemType;

    [UnityEngine.SerializeField]
    private UISprite         m_icon;

    [UnityEngine.SerializeField]
    private UILabel         m_labelCount;

    [UnityEngine.SerializeField]
    private UISprite         m_disable;

    [UnityEngine.SerializeField]
    private UISprite         m_spriteMaxReinforce;

    [UnityEngine.SerializeField]
    private UILabel         m_expLabel;

    [UnityEngine.SerializeField]
    private GameObject      m_PressEffect;

    /// <summary>
    /// Starts true and is recalculated only by RefreshReinforceItem; read through CANNOT_REINFORCE.
    /// </summary>
    private bool            m_CannotReinforce = true;

    /// <summary>
    /// ORDER is added to m_nBaseID to pick the item this slot shows; an ORDER of 2 selects item ID
    /// DRINK_BASE_ID + 2.
    /// </summary>
    private int             m_nOrder = 0;
    private int m_nBaseID = 351;

    private BaseItemTemplate m_itemTemplate = null;
    private ItemInstanceInfo m_instInfo = null;

    /// <summary>
    /// m_IsPressed is true only while a press on a slot holding at least one item is down;
    /// m_fPressSec accumulates hold time in Update and is reset once the press ends.
    /// </summary>
    private bool m_IsPressed    = false;
    private float m_fPressSec   = 0.0f;

    public bool CANNOT_REINFORCE { get { return m_CannotReinforce; } }

    public int ORDER { get { return m_nOrder; } set { m_nOrder = value; } }

	/// <summary>
	/// Hides the press effect whenever the node is re-enabled, so a highlight left from an
	/// interrupted press does not show.
	/// </summary>
	void OnEnable()
	{
		if ( m_PressEffect != null )
		{
			m_PressEffect.SetActive(false);
		}
	}

    /// <summary>
    /// Looks up the template and writes "owned/needed", then sets m_CannotReinforce from that
    /// comparison. The owned count reads m_instInfo as last set by RefreshGrowDrink, because this
    /// method does not assign it.
    /// </summary>
    public void     RefreshReinforceItem( int index, CharacterEnhanceTemplate enhanceTemplate )
    {
        int nKeyID = 0;
        int nNeedCount = 0;
        int nCount = 0;

        m_itemTemplate = BaseManager< ItemManager >.Instance.GetItemTemplate(nKeyID);
        if( m_instInfo != null )
            nCount = m_instInfo.Count;

        Toggler.SetLabel(m_labelCount, nCount.ToString() + "/" + nNeedCount.ToString() );

        if( m_itemTemplate != null )
        {

            string strIcon = BaseManager< ItemManager >.Instance.GetItemInfo(m_itemTemplate, eItemInfoDataType.ICON);
            Toggler.SetSprite(m_icon, strIcon);
        }

        // Reaching the needed count exactly is enough: 3/3 clears m_CannotReinforce.
        if( nCount >= nNeedCount )
        { m_CannotReinforce = false;  }
        else
        { m_CannotReinforce = true; }

        RefreshDisable();
        RefreshMaxReinforce(enhanceTemplate, index);
    }

    /// <summary>
    /// When the character's current reinforce level is at or above the template maximum, the count
    /// label is cleared and the icon is swapped for the max-reinforce sprite; otherwise only the
    /// max marker is hidden.
    /// </summary>
    private void RefreshMaxReinforce(CharacterEnhanceTemplate enhanceTemplate, int index)
    {

        int nMaxReinforce = enhanceTemplate.MaxReinforce();
        int currReinforce = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.Reinforce;

        if( nMaxReinforce > currReinforce )
        {
            Toggler.ToggleObject(m_spriteMaxReinforce.gameObject, false);
            return;
        }
        else
        {
            Toggler.SetLabel(m_labelCount, string.Empty );
            Toggler.ToggleObject(m_spriteMaxReinforce.gameObject, true);

            int nMaxIconKeyID = 0;

            BaseItemTemplate itemTemplate = BaseManager< ItemManager >.Instance.GetItemTemplate(nMaxIconKeyID);
            string strIcon = BaseManager< ItemManager >.Instance.GetItemInfo(itemTemplate, eItemInfoDataType.ICON);
            Toggler.SetSprite(m_icon, strIcon);
        }
    }

    /// <summary>
    /// Binds both the owned instance and the template to item DRINK_BASE_ID + ORDER, then shows
    /// icon, count and per-item exp. A missing template leaves exp at 0 and the icon unchanged; a
    /// missing instance shows count 0.
    /// </summary>
    public void     RefreshGrowDrink()
    {
        m_nBaseID = TroopManager.DRINK_BASE_ID;

        m_instInfo = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem(m_nBaseID + ORDER);
        m_itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(m_nBaseID + ORDER);

        int nExp = 0;

        if( m_itemTemplate != null )
        {
            string strIcon = BaseManager< ItemManager >.Instance.GetItemInfo(m_itemTemplate, eItemInfoDataType.ICON);
            Toggler.SetSprite(m_icon, strIcon);
            nExp = m_itemTemplate.Exp;
        }

        int nCount = 0;
        if( m_instInfo != null )
        {
            nCount = m_instInfo.Count;
        }

        Toggler.SetLabel( m_labelCount, nCount.ToString() );

        Toggler.SetLabel(m_expLabel, nExp.ToString());

        RefreshDisable();
    }

    /// <summary>
    /// Shows the disable overlay when the item is not owned at all or its count is 0; slots without
    /// an overlay are skipped.
    /// </summary>
    private void    RefreshDisable()
    {
        if( m_disable == null )
            return;

		if (m_instInfo == null)
        {
			Toggler.ToggleObject(m_disable.gameObject, true);
        }
		else if( m_instInfo.Count == 0 )
		{
            Toggler.ToggleObject(m_disable.gameObject, true);
        }
		else
		{
            Toggler.ToggleObject(m_disable.gameObject, false);
		}
        
    }

    /// <summary>
    /// On press down, an empty slot is ignored and m_IsPressed stays false, so Update never starts
    /// a hold. On release, a single drink is used only if no hold routine ran; the routine
    /// reference is then cleared so the next press starts fresh.
    /// </summary>
    private void OnPress( bool isDown )
    {
        
        if( isDown == true )
        {
            if( m_instInfo == null || ( m_instInfo != null && m_instInfo.Count <= 0 ) )
            {
                m_IsPressed = false;

                if( m_PressEffect != null )
                {
                    m_PressEffect.SetActive( false );
                }

                return;
            }
                
                
            m_IsPressed = true;
            if( m_PressEffect != null && m_PressEffect.activeSelf == false )
            {
                m_PressEffect.SetActive( true );
            }
        }
        else
        {
			// A non-null DRINK_ROUTINE means the hold already consumed items, so the tap path
			// (no-potion popup, cannot-exp message or single use) is skipped.
			if( BaseManager<TroopManager>.Instance.DRINK_ROUTINE == null )
            {
				if (m_instInfo == null || (m_instInfo != null && m_instInfo.Count <= 0))
				{
					BaseManager<UIManager>.Instance.ShowVolatilePopup(HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_NO_POTION), null);
				}
				else if (!BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.CanGetMoreExpDrink(BaseManager<UserManager>.Instance.GetSelf().User_Instance.GetAccountLevel()))
				{	
					BaseManager<TroopManager>.Instance.ShowCannotExpMessage();
				}
				else
				{
					OnClickGrowItem(1);
				}

				if (BaseManager<TroopManager>.Instance.TROOP_LEVELUP_PAGE != null)
				{
					BaseManager<TroopManager>.Instance.TROOP_LEVELUP_PAGE.SignalButtonRefresh();
				}
			}

            // Clearing m_IsPressed ends the while loop in ConsecutiveDrink at its next resume.
            m_IsPressed = false;
            if( m_PressEffect != null )
            {
                m_PressEffect.SetActive( false );
            }

            BaseManager<TroopManager>.Instance.DRINK_ROUTINE = null;
        }
    }

    /// <summary>
    /// The hold timer resets once the press ends. The routine starts only when none is running, the
    /// hold exceeds 0.25 s and the character is below max level.
    /// </summary>
    private void Update()
    {
        if(m_IsPressed == true )
        {
            m_fPressSec += Time.deltaTime;
        }
        else
        {
            if( m_fPressSec > 0 )
            {
                m_fPressSec = 0f;
            }
        }

        // 버튼을 일정 시간 동안 누르고 있으면 드링크 실행
        if( BaseManager<TroopManager>.Instance.DRINK_ROUTINE == null )
        {
            if( m_fPressSec > 0.25f && BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.IsMaxLvl() == false )
            {
                BaseManager<TroopManager>.Instance.DRINK_ROUTINE = StartCoroutine(ConsecutiveDrink());
            }
        }
    }

    /// <summary>
    /// Every 0.08 s the accumulator grows by 0.1 and its floor is passed as the count. Roughly the
    /// first nine steps pass 0, then 1 from about step 10 and 2 from about step 20, so use ramps up
    /// the longer the press is held.
    /// </summary>
    IEnumerator ConsecutiveDrink()
    {
        float fCumulAmount = 0f;
        
        while(m_IsPressed == true )
        {
            if( BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.CanGetMoreExpDrink( BaseManager<UserManager>.Instance.GetSelf().User_Instance.GetAccountLevel() ) == false )
            { break; }

            fCumulAmount += 0.1f;
            int nCumulCount = (int) Mathf.Floor(fCumulAmount);

            if( BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.IsMaxLvl() == false )
            {
                OnClickGrowItem(nCumulCount);
			}
			yield return new WaitForSeconds(0.08f);
        }

		// The level-up page buttons are refreshed once after the loop ends, not on every step.
		if (BaseManager<TroopManager>.Instance.TROOP_LEVELUP_PAGE != null)
		{
			BaseManager<TroopManager>.Instance.TROOP_LEVELUP_PAGE.SignalButtonRefresh();
		}

	}

    /// <summary>
    /// Shared by tap and hold. Does nothing when CanGetMoreExpDrink for the account level returns
    /// false or the character is at max level; otherwise it hands type, template, instance and
    /// count to TroopManager and refreshes the detail view if one exists.
    /// </summary>
    public void OnClickGrowItem(int cumulCount)
    {
        if( BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.CanGetMoreExpDrink( BaseManager<UserManager>.Instance.GetSelf().User_Instance.GetAccountLevel() ) == false )
            return;

        if( BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.IsMaxLvl() == false )
        {
            BaseManager<TroopManager>.Instance.OnClickGrowItem(m_itemType, m_itemTemplate, m_instInfo, cumulCount);

            if (BaseManager<TroopManager>.Instance.TROOP_DETAIL_VIEW != null)
                BaseManager<TroopManager>.Instance.TROOP_DETAIL_VIEW.Refresh();
        }
    }
}

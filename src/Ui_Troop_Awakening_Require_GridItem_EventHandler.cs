/*
 * Shows one required awakening item as an icon and an owned/required count, tints the count by
 * whether the owned amount meets the requirement, and passes clicks to the parent panel to show a
 * route for getting the item. Init must run first: it resets the satisfied flag and stores the
 * item ID that the click handler checks.
 */
using UnityEngine;

public class Ui_Troop_Awakening_Require_GridItem_EventHandler : MonoBehaviour
{
	public GameObject m_NoExistObject;

	public UISprite m_IconSprite;

	public UILabel m_CountLabel;

	public Color m_SatisfiedColor;

	public Color m_NoSatisfiedColor;

	private CharacterInstanceData CHARACTER_INST_DATA
	{
		get;
		set;
	}

	public Troop_Awakening_EventHandler PARENT
	{
		get;
		set;
	}

	private bool m_IsSatisfied;

	private int m_requireItemID;

	public void Init(bool enabled, int requireItemID = 0, int requireItemCount = 0)
	{
		// The flag starts false, so a slot initialised with enabled false always reports not
		// satisfied.
		this.m_IsSatisfied = false;
		this.m_NoExistObject.SetActive(enabled);
		this.m_requireItemID = requireItemID;
		if (enabled)
		{
			this.m_IconSprite.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(requireItemID, eItemInfoDataType.ICON);
			int itemCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(requireItemID);
			this.m_CountLabel.text = string.Format("{0} / {1}", itemCount, requireItemCount);
			this.Refresh_Color(itemCount, requireItemCount);
		}
	}

	public void Refresh_Color(int haveItemCount, int requireItemCount)
	{
		// Equal counts count as satisfied: owning 5 of 5 picks the satisfied colour, while owning
		// 4 of 5 does not.
		if (haveItemCount < requireItemCount)
		{
			this.m_CountLabel.color = this.m_NoSatisfiedColor;
			this.m_IsSatisfied = false;
		}
		else
		{
			this.m_CountLabel.color = this.m_SatisfiedColor;
			this.m_IsSatisfied = true;
		}
	}

	public bool IsSatisfied()
	{
		return this.m_IsSatisfied;
	}

	public void OnClickRequireGridItem()
	{
		if (this.m_requireItemID == 0)
		{
			return;
		}
		BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(this.m_requireItemID);
		if (itemTemplate == null)
		{
			return;
		}
		if (this.PARENT != null)
		{
			this.PARENT.BASEPANEL_HANDLER.ShowEssenceShortcutRoute(itemTemplate);
		}
	}
}

/*
 * Creates an item on the client from m_MakeItemTemplateID and adds it to the local user's items.
 * On success, _ResultCB records it as a virtual tutorial item, shows it in the hero detail view if
 * that view exists and ends the step. If creation or adding fails, the step ends after the wait
 * loop.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("MovieAction/MovieAction_CREATEITEM_BY_CLIENT")]
public class MovieAction_CREATEITEM_BY_CLIENT : MovieAction_Base
{
	[SerializeField]
	private int m_MakeItemTemplateID;

	private ItemInstanceInfo newitem;

	private bool bwait = true;

	public int MAKE_ITEM_TEMPLATEID
	{
		get
		{
			return this.m_MakeItemTemplateID;
		}
		set
		{
			this.m_MakeItemTemplateID = value;
		}
	}

	private IEnumerator StartMovieAction_coroutine()
	{
		return base.StartMoiveAction();
	}

	public override IEnumerator StartMoiveAction()
	{
		yield return base.StartCoroutine(this.StartMovieAction_coroutine());
		this.newitem = BaseManager<ItemManager>.Instance.CreateItem(this.m_MakeItemTemplateID, true);
		bool bResult = false;
		if (this.newitem != null)
		{
			bResult = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.AddItem(this.newitem);
			if (bResult)
			{
				this._ResultCB();
			}
			else
			{
				this.bwait = false;
			}
		}
		else
		{
			this.bwait = false;
		}
		// Every path above has already cleared bwait, since _ResultCB runs synchronously, so this
		// loop does not wait.
		while (this.bwait)
		{
			yield return null;
		}
		// The failure case ends here; success already ended in _ResultCB, so EndMovieAction runs
		// once.
		if (!bResult)
		{
			this.EndMovieAction();
		}
		yield return null;
		this.OnGateKeeper();
		yield break;
	}

	public override void EndMovieAction()
	{
		base.EndMovieAction();
	}

	private void _ResultCB()
	{
		if (UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER != null && this.newitem != null)
		{
			BaseManager<UITutorialManager>.Instance.ListVirtualCreatedItem.Add(this.newitem);
			UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.AddVirtualItemInFront(this.newitem);
		}
		this.EndMovieAction();
		this.bwait = false;
	}
}

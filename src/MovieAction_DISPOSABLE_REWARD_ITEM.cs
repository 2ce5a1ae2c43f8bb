/*
 * Requests a one-time reward from the server for the template named by
 * DISPOSABLE_REWARD_ITEM_TEMPLATE and holds the start coroutine until the reply arrives. _ResultCB
 * passes the reply to an optional target method through SendMessage, refreshes an equip page if
 * the scene has one, ends the step and releases the wait. The gate opens one frame later.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("MovieAction/MovieAction_DISPOSABLE_REWARD_ITEM")]
public class MovieAction_DISPOSABLE_REWARD_ITEM : MovieAction_Base
{
	[SerializeField]
	private MonoBehaviour m_CallbackTarget;

	[SerializeField]
	private string m_DisposableRewardItemTemplate = string.Empty;

	[SerializeField]
	private string m_CallbackName = string.Empty;

	/// <summary>
	/// Cleared by either end path; the start coroutine checks it each frame.
	/// </summary>
	private bool bwait = true;

	public string DISPOSABLE_REWARD_ITEM_TEMPLATE
	{
		get
		{
			return this.m_DisposableRewardItemTemplate;
		}
		set
		{
			this.m_DisposableRewardItemTemplate = value;
		}
	}

	public MonoBehaviour CALLBACK_TARGET
	{
		get
		{
			return this.m_CallbackTarget;
		}
		set
		{
			this.m_CallbackTarget = value;
		}
	}

	public string CALLBACK_METHOD
	{
		get
		{
			return this.m_CallbackName;
		}
		set
		{
			this.m_CallbackName = value;
		}
	}

	private IEnumerator StartMovieAction_coroutine()
	{
		return base.StartMoiveAction();
	}

	public override IEnumerator StartMoiveAction()
	{
		yield return base.StartCoroutine(this.StartMovieAction_coroutine());
		stDisposableItemTemplate disposableTemplate;
		// When no template is found nothing is sent, and the step ends without waiting.
		bool bResult = BaseManager<DisposableItemRewardManager>.Instance.GetTemplate(this.DISPOSABLE_REWARD_ITEM_TEMPLATE, out disposableTemplate);
		if (bResult)
		{
			BaseManager<NetworkManager>.Instance.SendDisposableReward(ref disposableTemplate, new OnCBMethod(this._ResultCB));
		}
		else
		{
			this.EndMovieAction();
			this.bwait = false;
		}
		while (this.bwait)
		{
			yield return null;
		}
		yield return null;
		this.OnGateKeeper();
		yield break;
	}

	public override void EndMovieAction()
	{
		base.EndMovieAction();
	}

	private void _ResultCB(object objectData)
	{
		// Both a target and a method name are needed; without them the reply is not forwarded.
		if (this.CALLBACK_TARGET != null && !string.IsNullOrEmpty(this.CALLBACK_METHOD))
		{
			this.CALLBACK_TARGET.SendMessage(this.m_CallbackName, objectData);
		}
		// FindObjectOfType searches the loaded scene and returns null when no equip page exists.
		UI_Hero_EquipPage_EventHandler equipPageEventHandler = UnityEngine.Object.FindObjectOfType<UI_Hero_EquipPage_EventHandler>();
		if (equipPageEventHandler != null)
		{
			equipPageEventHandler.Refresh();
		}
		// The step ends before bwait is cleared, so EndMovieAction runs before the gate opens.
		this.EndMovieAction();
		this.bwait = false;
	}
}

/*
 * Holds one accumulate-log entry, made of a category, an action, a numeric value and an optional
 * label, and hands itself to the publisher manager when asked to send.
 */
using UnityEngine;

public class AccumulateLog
{
	public string		category;
	public string		action;
	public long			value;
	public string		label;

	public AccumulateLog(string sCategory, string sAction, long lValue, string sLabel = null)
	{
		SetData(sCategory, sAction, lValue, sLabel);
	}

	public void SetData(string sCategory, string sAction, long lValue, string sLabel = null)
	{
		category = sCategory;
		action = sAction;
		value = lValue;
		label = sLabel;
	}

	public void Send(eLogSendFlag sendTo)
	{
		// The test uses bits, so a flag set that combines PUBLISHER with other flags still sends,
		// and a set without PUBLISHER sends nothing.
		if((sendTo & eLogSendFlag.PUBLISHER) == eLogSendFlag.PUBLISHER)
			BaseManager<PublisherManager>.Instance.SendPublisherAccumulateLog(this);
	}
}

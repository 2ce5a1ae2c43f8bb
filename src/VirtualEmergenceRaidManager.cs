/*
 * Marks itself not ready, waits for _LoadEmergenceData (which sets READY), then calls _Save and
 * _Flush every five seconds for as long as the coroutine runs. Subclasses can override these
 * hooks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


internal class VirtualEmergenceRaidManager : BaseObject
{
	public VirtualEmergenceRaidManager()
	{

	}

	protected virtual IEnumerator _Load()
	{
		yield return null;
	}

	protected virtual void _Save()
	{
	}

	protected virtual void _Flush()
	{
	}

	public bool READY { get; set; }

	IEnumerator Start()
	{
		READY = false;
		yield return StartCoroutine(_LoadEmergenceData());
		StartCoroutine(_UpdateModifier());
	}

	protected virtual IEnumerator _LoadEmergenceData()
	{
		READY = true;

		yield break;
	}

	IEnumerator _UpdateModifier()
	{
		while (true)
		{
			_Save();
			_Flush();

			yield return new WaitForSeconds(5.0f);
		}
	}
}

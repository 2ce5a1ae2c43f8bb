/*
 * Wraps one playing MasterAudio variation so a caller can stop it, and recycles the wrappers
 * through a static queue. Dispose clears the variation and enqueues the object; GetNewController
 * dequeues one, marks it live again, and the public overload sets the new variation. disposedValue
 * keeps the same object from being enqueued twice per use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DarkTonic.MasterAudio;

public class HavanaSoundController : IDisposable
{
	#region Fix GarbageCollection	
	/// <summary> 오브젝트 풀에서 관리. </summary>
	private static Queue<HavanaSoundController>	m_SharedObjectPool	= new Queue<HavanaSoundController>();
	#endregion Fix GarbageCollection	

	private DarkTonic.MasterAudio.SoundGroupVariation	m_CurSoundVar;

	#region Constructor.

	private HavanaSoundController()
	{
		InitData();
	}

	/// <summary>
	/// 새로운 SoundController 생성해 반환해준다. 내부적으로는 ObjectPool 사용해 GC를 줄이도록 한다.
	/// </summary>
	/// <returns>새로 생성된 Controller.</returns>
	static private HavanaSoundController GetNewController()
	{
		if (null == m_SharedObjectPool)
		{
			m_SharedObjectPool = new Queue<HavanaSoundController>();
		}

		// Reuses a pooled object when one exists; a new one is built only when the queue is empty.
		if (m_SharedObjectPool.Count > 0)
		{
			HavanaSoundController Ret	= m_SharedObjectPool.Dequeue();
			Ret.disposedValue	= false;	// 유효한 객체로 세팅한다.
			return Ret;
		}
		else
			return new HavanaSoundController();
	}

	private void InitData()
	{
		m_CurSoundVar	= null;
	}

	/// <summary>
	/// HavanaSound 전용 Controller 객체 반환.
	/// </summary>
	/// <param name="soundVar"></param>
	/// <returns></returns>
	public static HavanaSoundController GetNewController(DarkTonic.MasterAudio.SoundGroupVariation soundVar)
	{
		HavanaSoundController newController	= GetNewController();
		if (null == newController)
		{
			return null;
		}

		// The variation is set after reuse, so a recycled object does not keep the previous
		// caller's sound.
		newController.m_CurSoundVar	= soundVar;
		return newController;
	}

	#endregion Constructor.

	#region Public Methods.
	/// <summary>
	/// After Dispose this does nothing, because InitData has cleared the variation.
	/// </summary>
	public void Stop()
	{
		if (null == m_CurSoundVar)
		{
			return;
		}

		m_CurSoundVar.Stop(false, false);
	}
	#endregion Public Methods.

	#region IDisposable 구현.

	#region IDisposable Support
	
	private bool disposedValue = false;
	
	/// <summary>
	/// Only the first call per lease clears and pools the object. A repeated Dispose sees
	/// disposedValue true and returns without enqueuing again.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if(!disposedValue)
		{
			if(disposing)
			{
				// 초기화.
				InitData();
			}
			
			if (null == m_SharedObjectPool)
			{
				m_SharedObjectPool = new Queue<HavanaSoundController>();
			}
			m_SharedObjectPool.Enqueue(this);
			disposedValue = true;
		}
	}

	public void Dispose()
	{
		Dispose(true);
	}
	#endregion
	#endregion IDisposable 구현.
}

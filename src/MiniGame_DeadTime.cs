/*
 * Gives a spawned effect a timed lifetime. While END is false and deadTime is nonzero, Update adds
 * Time.smoothDeltaTime to the elapsed time. Once the elapsed time passes deadTime, the object goes
 * back to the position and rotation captured in Awake, and deadTime returns to its Awake value.
 * The object is then handed to MiniGameHandler.Instance, or destroyed when there is no handler.
 * OnEnable clears the counter and END, so each enable starts a fresh countdown. InitData activates
 * child XWeaponTrail components and briefly overrides child TrailRenderer times.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Xft;
using UnityEngine;

public class MiniGame_DeadTime : CacheObject
{
	[SerializeField]
	private float deadTime;

	private float OriginalDeadTime;

	private float OriginDeadTime;

	private float m_fElapsedTime;

	private Animator[] m_arrAnimator;

	private Vector3 m_OriginalPosition = Vector3.one;

	private Quaternion m_OriginalRotation = Quaternion.identity;

	private List<float> m_listTrailTime = new List<float>();

	public bool END { get; set; }

	public float ELAPSED_TIME
	{
		get
		{
			return m_fElapsedTime;
		}
		set
		{
			m_fElapsedTime = value;
		}
	}

	public float DEAD_TIME
	{
		get
		{
			return deadTime;
		}
	}

	private void OnEnable()
	{
		m_fElapsedTime = 0f;
		END = false;
	}

	public void SetDeadTime(float fDeadTime)
	{
		deadTime = fDeadTime;
	}

	private void Awake()
	{
		// Keeps the inspector value so that a SetDeadTime override is undone on despawn and on
		// expiry.
		OriginalDeadTime = deadTime;
		m_OriginalPosition = base.SelfTransform.position;
		m_OriginalRotation = base.SelfTransform.rotation;
	}

	public void InitData()
	{
		XWeaponTrail[] componentsInChildren = base.SelfTransform.GetComponentsInChildren<XWeaponTrail>();
		if (componentsInChildren != null)
		{
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				if (!(componentsInChildren[i] == null))
				{
					componentsInChildren[i].Activate();
				}
			}
		}
		StartCoroutine(_InitData());
	}

	private IEnumerator _InitData()
	{
		TrailRenderer[] arrTrailRender = base.SelfTransform.GetComponentsInChildren<TrailRenderer>();
		if (arrTrailRender != null)
		{
			for (int i = 0; i < arrTrailRender.Length; i++)
			{
				if (!(arrTrailRender[i] == null))
				{
					// Each saved duration is restored after the end of the frame by matching
					// index. Until then every trail's time stays at -1.
					m_listTrailTime.Add(arrTrailRender[i].time);
					arrTrailRender[i].time = -1f;
				}
			}
			yield return new WaitForEndOfFrame();
			for (int j = 0; j < arrTrailRender.Length; j++)
			{
				if (!(arrTrailRender[j] == null))
				{
					arrTrailRender[j].time = m_listTrailTime[j];
				}
			}
			m_listTrailTime.Clear();
		}
	}

	public void DespawnEffect()
	{
		base.SelfTransform.position = m_OriginalPosition;
		base.SelfTransform.rotation = m_OriginalRotation;
		// Detaches from any parent before the handler or Destroy takes the object.
		base.SelfTransform.parent = null;
		deadTime = OriginalDeadTime;
		_DestroyData();
	}

	private void OnDestroy()
	{
		base.SelfTransform.parent = null;
	}

	private void _DestroyData()
	{
		m_fElapsedTime = 0f;
		if (m_arrAnimator != null)
		{
			for (int i = 0; i < m_arrAnimator.Length; i++)
			{
				if (!(m_arrAnimator[i] == null))
				{
					m_arrAnimator[i].updateMode = AnimatorUpdateMode.Normal;
				}
			}
		}
		m_arrAnimator = null;
		// Both branches stop ShakeCamera shaking first. Only the final step differs: a pooled
		// despawn through the handler, or plain destruction.
		if (MiniGameHandler.Instance != null)
		{
			ShakeCamera shakeCamera = base.SelfTransform.GetComponent<ShakeCamera>();
			if (shakeCamera != null)
			{
				shakeCamera.DestroyShaking();
			}
			MiniGameHandler.Instance.DespawnEffect(base.SelfTransform);
		}
		else
		{
			ShakeCamera shakeCamera = base.SelfTransform.GetComponent<ShakeCamera>();
			if (shakeCamera != null)
			{
				shakeCamera.DestroyShaking();
			}
			UnityEngine.Object.Destroy(base.SelfObject);
		}
	}

	private void Update()
	{
		// A deadTime of 0 disables expiry. For example, with deadTime 2 and about 0.016 s per
		// frame, the effect expires after roughly 125 frames.
		if (!END && !(deadTime == 0f))
		{
			m_fElapsedTime += Time.smoothDeltaTime;
			if (m_fElapsedTime > deadTime)
			{
				DespawnEffect();
				// END is set after despawning, so Update stays idle until OnEnable clears it.
				END = true;
				m_fElapsedTime = 0f;
				deadTime = OriginalDeadTime;
			}
		}
	}
}

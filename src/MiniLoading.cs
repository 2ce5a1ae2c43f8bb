/*
 * A loading overlay whose visibility is driven by named callers, each with its own timeline: a
 * hide delay, a fade-in, then a minimum full display. Update_MiniLoading is called from outside
 * each frame. It takes the highest progress of all callers as the alpha, switches the GameObject
 * on or off and scales every child widget from its captured original alpha. Init must run first to
 * capture those alphas. Finishing a caller only marks it: it ends when its timeline allows, and
 * its callback fires then.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// Called once with the stored parameters when a caller ends.
/// </summary>
public delegate void MiniLoadingCallBack(params object[] arrParams);
public class stMiniLoadingCBInfo
{
	public MiniLoadingCallBack miniCB;
	public object[] arrParams;
}
[Serializable]
public class MiniLoading : MonoBehaviour
{

    public eMiniLoadingType TYPE = eMiniLoadingType.UI;
    [SerializeField]
    private GameObject BACK_OBJECT;
    public bool isTurnedOn = false;

	[SerializeField]
	private List<stWidgetData> m_listWidget = new List<stWidgetData>();
	private Dictionary<string, MiniLoadingData> m_dict_caller = new Dictionary<string, MiniLoadingData>();



	/// <summary>
	/// An alpha of 0 only deactivates the object and leaves the widgets alone. Otherwise each
	/// widget gets its original alpha times this value, for example 0.8 × 0.5 = 0.4.
	/// </summary>
	public void SetAlpha(float m_alpha)
	{
		if(m_alpha == 0)
		{
			gameObject.SetActive(false);
			return;
		}
		else
			gameObject.SetActive(true);

		if (m_listWidget == null)
			return;

		foreach (stWidgetData stData in m_listWidget)
		{
			stData.WIDGET.alpha = stData.ORG_ALPHA * m_alpha;
		}
	}

	/// <summary>
	/// Null times count as 0. An existing key restarts with the new timeline and keeps any callback
	/// already attached.
	/// </summary>
	public void AddNewCaller(string strCaller, float? hTime, float? sTime, float? minTime)
	{
		MiniLoadingData miniData = null;
		if(m_dict_caller.TryGetValue(strCaller, out miniData) == false)
		{
			miniData = new MiniLoadingData();
			m_dict_caller.Add(strCaller, miniData);
		}
		miniData.KEY = strCaller;
		miniData.SetTimer(hTime.HasValue ? hTime.Value : 0f, sTime.HasValue ? sTime.Value : 0f, minTime.HasValue ? minTime.Value : 0f);
	}

	public void DisableAllCaller()
	{
		foreach(KeyValuePair<string, MiniLoadingData> data in m_dict_caller)
		{
			data.Value.SetFinished();
		}
	}

	public void DisableCaller(string strCaller)
	{
		if(!m_dict_caller.ContainsKey(strCaller))
			return;
		
		m_dict_caller[strCaller].SetFinished();
	}

	public void SetCallBack_for(string strCaller, stMiniLoadingCBInfo stCB)
	{
		if(!m_dict_caller.ContainsKey(strCaller))
			return;

		m_dict_caller[strCaller].SetCBmethod(stCB);
	}
	class stWidgetData
	{
		public float ORG_ALPHA;
		public UIWidget WIDGET;
	}

	/// <summary>
	/// Replaces both collections, which drops every registered caller. The background object is
	/// shown only for the UI type.
	/// </summary>
	public void Init()
	{
		m_listWidget = new List<stWidgetData>();
        m_dict_caller = new Dictionary<string, MiniLoadingData>();
		
		var widgets = GetComponentsInChildren<UIWidget>();
		if(widgets != null)
		{
			for(int i = 0; i < widgets.Length; i++)
			{
				stWidgetData stData = new stWidgetData();
				stData.ORG_ALPHA = widgets[i].alpha;
				stData.WIDGET = widgets[i];
				m_listWidget.Add(stData);
			}
		}
        bool active = TYPE == eMiniLoadingType.UI;
        if (BACK_OBJECT != null)
            BACK_OBJECT.SetActive(active);
    }
	/// <summary>
	/// Two callers at 0.3 and 1 give an alpha of 1. The method returns false when every caller
	/// reports 0.
	/// </summary>
	public bool Update_MiniLoading()
	{
		if(m_dict_caller == null)
			m_dict_caller = new Dictionary<string, MiniLoadingData>();
			
		float  alpha = 0;
		float  calc = 0;
		float curTime = Time.realtimeSinceStartup;	
		foreach(KeyValuePair<string, MiniLoadingData> data in m_dict_caller)
		{
			calc = data.Value.GetProgressFloat(curTime);
			if(calc > alpha)
				alpha = calc;
		}

		if(alpha == 0)
		{
			if(gameObject.activeSelf)
				gameObject.SetActive(false);
			return false;
		}
		else
		{
			if(!gameObject.activeSelf)
				gameObject.SetActive(true);
		}

		SetAlpha(alpha);

		return true;
	}

	/// <summary>
	/// Holds one caller's timeline as absolute times: hideTime, then showTime, then fullTime.
	/// </summary>
	private class MiniLoadingData
	{
		public string KEY = string.Empty;
		private bool isEnabled = false;
		private bool isFinished = true;
		private float nowTime;
		private float hideTime;
		private float showTime;
		private float fullTime;

		private stMiniLoadingCBInfo methodCB = null;
		public MiniLoadingData()
		{
			
		}

		public void SetCBmethod(stMiniLoadingCBInfo stCB)
		{
			methodCB = stCB;
		}

		void _StartTimer()
		{
			isEnabled = true;
			isFinished = false;
		}

		/// <summary>
		/// Called at t=10 with 0, 0.5 and 0.5, this gives hide 10, show 10.5 and full 11.
		/// </summary>
		public void SetTimer(float hTime, float sTime, float minTime)
		{
			nowTime = Time.realtimeSinceStartup;
			hideTime = nowTime + hTime;
			showTime = hideTime + sTime;
			fullTime = showTime + minTime;
			_StartTimer();
		}

		/// <summary>
		/// The callback runs at most once and is then cleared. While disabled, the caller reports 0
		/// until SetTimer starts it again.
		/// </summary>
		void _EndCaller()
		{

			if(methodCB != null)
			{
				methodCB.miniCB(methodCB.arrParams);
				methodCB = null;
			}
			isEnabled = false;
			isFinished = true;
		}

		/// <summary>
		/// During the fade the value climbs linearly, for example 0.5 at t=10.25 in the timeline
		/// above, unless the caller is already finished, in which case it ends at once. Between
		/// show and full it stays at 1 even when finished. After full it stays at 1 until marked
		/// finished.
		/// </summary>
		public float GetProgressFloat(float curTime)
		{
			if(!isEnabled)
				return 0;

			nowTime = curTime;
			if(nowTime < hideTime)
				return 0;

			if(nowTime < showTime)
			{
				if(isFinished)
				{
					_EndCaller();
					return 0;
				}

				if(showTime == hideTime)
					return 0;

				return (nowTime - hideTime) / (showTime - hideTime);
			}
			if(nowTime < fullTime)
				return 1;

			if(isFinished)
			{
				_EndCaller();
				return 0f;
			}
			
			return 1;

		}

		public void SetFinished()
		{
			isFinished = true;
		}
	}
}

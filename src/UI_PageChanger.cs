/*
 * Swaps two UI pages by playing paired tweens in opposite directions. Each serialized stTweenGroup
 * holds two tweeners and the endpoints for one kind of tween. Change rewinds both tweeners and
 * calls the handler that Awake registered for that kind. GetTween decides, from the requested
 * page, which tweener runs From→To. SetImmediatelyChange places objects at their end positions or
 * scales without animating.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_PageChanger : CacheObject {

	/// <summary>
	/// Decides which tweener of a group plays the From→To half: page one uses Tween_1, and page two
	/// uses Tween_2.
	/// </summary>
	public enum ePageType : int
	{
		E_PANG_ONE,
		E_PAGE_TWO
	};

	/// <summary>
	/// Values index m_Function, so their order must match the assignments in Awake, and E_TWEEN_MAX
	/// sizes the array.
	/// </summary>
	public enum eTweenType : int
	{
		E_TWEEN_POSITION,
		E_TWEEN_SCALE,
		E_TWEEN_ALPHA,
		E_TWEEN_MAX,
	}

	/// <summary>
	/// Only the endpoint fields for the group's TweenType are read, and the position handlers
	/// dereference Position_From and Position_To, so both markers must be assigned for position
	/// groups.
	/// </summary>
	[System.Serializable]
	public struct stTweenGroup
	{
		public eTweenType TweenType;

		public UITweener Tween_1;
		public UITweener Tween_2;

		[Header("[TweenPosition]")]
		public GameObject Position_From;
		public GameObject Position_To;

		[Header("[TweenScale]")]
		public Vector3 Scale_From;
		public Vector3 Scale_To;

		[Header("[TweenAlpha]")]
		public float Alpha_From;
		public float Alpha_To;
	}

	[SerializeField]
	List<stTweenGroup> m_listTweenGroup;

	delegate bool ChangeFunction(ePageType pageType, stTweenGroup tweenGroup);
	ChangeFunction[] m_Function = new ChangeFunction[(int)eTweenType.E_TWEEN_MAX];

	bool m_PlayForward = true;

	void Awake()
	{
		if(m_Function == null)
		{
			m_Function = new ChangeFunction[(int)eTweenType.E_TWEEN_MAX];
		}

		m_Function[0] = ChangePosition;
		m_Function[1] = ChangeScale;
		m_Function[2] = ChangeAlpha;
	}

	/// <summary>
	/// Sets end states at once. For page one, Tween_1's object takes the To value and Tween_2's
	/// object takes the From value, and page two swaps the objects. Positions are copied as world
	/// positions from the markers. Alpha groups only have their tween types checked.
	/// </summary>
	public void SetImmediatelyChange(ePageType pageType)
	{
		for(int i = 0;i<m_listTweenGroup.Count;i++)
		{
			UITweener tPage1 = null;
			UITweener tPage2 = null;

			GetTween(pageType, m_listTweenGroup[i], out tPage1, out tPage2);
			switch(m_listTweenGroup[i].TweenType)
			{
			case eTweenType.E_TWEEN_POSITION:
				{
					// position
					TweenPosition tPosPage1 = tPage1 as TweenPosition;
					TweenPosition tPosPage2 = tPage2 as TweenPosition;
					// A mismatched group returns from the whole method, so the groups after it are
					// left unchanged.
					if(tPosPage1 == null || tPosPage2 == null)
					{
						return;
					}

					tPosPage1.transform.position = m_listTweenGroup[i].Position_To.transform.position;
					tPosPage2.transform.position = m_listTweenGroup[i].Position_From.transform.position;
				}
				break;

			case eTweenType.E_TWEEN_ALPHA:
				{
					TweenAlpha tAlpage1 = tPage1 as TweenAlpha;
					TweenAlpha tAlpage2 = tPage2 as TweenAlpha;
					if(tAlpage1 == null || tAlpage2 == null)
					{
						return;
					}
				}


				break;
			case eTweenType.E_TWEEN_SCALE:
				{
					TweenScale tscalePage1 = tPage1 as TweenScale;
					TweenScale tscalePage2 = tPage2 as TweenScale;
					if(tscalePage1 == null || tscalePage2 == null)
					{
						return;
					}

					// Like position, the first tween takes Scale_To here, which is its end
					// value in ChangeScale.
					tscalePage1.transform.localScale = m_listTweenGroup[i].Scale_To;
					tscalePage2.transform.localScale = m_listTweenGroup[i].Scale_From;
				}
				break;

			}
		}
	}

	/// <summary>
	/// Returns false when there is no group list, or when a group's handler slot is empty, in which
	/// case it stops at that group. Groups that lack either tweener are skipped and do not affect
	/// the result.
	/// </summary>
	public bool Change(ePageType pageType)
	{
		if(m_listTweenGroup == null)
		{
			return false;
		}

		bool bSucc = true;

		for(int i = 0;i<m_listTweenGroup.Count;i++)
		{
			stTweenGroup tweenGroup = m_listTweenGroup[i];
			if(tweenGroup.Tween_1 == null || tweenGroup.Tween_2 == null)
			{
				continue;
			}

			if(m_Function[(int)tweenGroup.TweenType] == null)
			{
				return false;
			}

			// Rewinds both tweeners so that this play starts from the beginning, even if the
			// previous play finished or is still running.
			tweenGroup.Tween_1.ResetToBeginning();
			tweenGroup.Tween_2.ResetToBeginning();

			// Every handler returns true once its tweens start, so the result is false only when
			// a group fails.
			bSucc &= m_Function[(int)tweenGroup.TweenType](pageType, tweenGroup);
		}

		return bSucc;

	}

	/// <summary>
	/// The first tweener from GetTween runs From→To and the second runs To→From, so the two objects
	/// trade places. For example, with markers at local x=0 and x=500, tPos1 moves 0→500 while
	/// tPos2 moves 500→0.
	/// </summary>
	public bool ChangePosition(ePageType pageType, stTweenGroup tweenGroup)
	{
		UITweener tPage1 = null;
		UITweener tPage2 = null;


		GetTween(pageType, tweenGroup, out tPage1, out tPage2);

		TweenPosition tPos1 = tPage1 as TweenPosition;
		TweenPosition tPos2 = tPage2 as TweenPosition;
		if(tPos1 == null || tPos2 == null)
		{
			return false;
		}

		tPos1.from =		tweenGroup.Position_From.transform.localPosition;
		tPos1.to =			tweenGroup.Position_To.transform.localPosition;

		tPos2.from = 		tweenGroup.Position_To.transform.localPosition;
		tPos2.to =			tweenGroup.Position_From.transform.localPosition;

		tPos1.PlayForward();
		tPos2.PlayForward();

		return true;
	}

	/// <summary>
	/// Uses the same pairing for scale: with Scale_From (1,1,1) and Scale_To (0,0,0), the first
	/// tweener shrinks its object and the second grows its object.
	/// </summary>
	public bool ChangeScale(ePageType pageType, stTweenGroup tweenGroup)
	{
		UITweener tPage1 = null;
		UITweener tPage2 = null;
	
	
		GetTween(pageType, tweenGroup, out tPage1, out tPage2);

		TweenScale tScale1 = tPage1 as TweenScale;
		TweenScale tScale2 = tPage2 as TweenScale;
		if(tScale1 == null || tScale2 == null)
		{
			return false;
		}

		tScale1.from = 		tweenGroup.Scale_From;
		tScale1.to =		tweenGroup.Scale_To;
		
		tScale2.from = 		tweenGroup.Scale_To;
		tScale2.to =		tweenGroup.Scale_From;

		tScale1.PlayForward();
		tScale2.PlayForward();
		return true;
	}

	/// <summary>
	/// Uses the same pairing for alpha: with Alpha_From 0 and Alpha_To 1, the first tweener fades
	/// in and the second fades out.
	/// </summary>
	public bool ChangeAlpha(ePageType pageType, stTweenGroup tweenGroup)
	{
		UITweener tPage1 = null;
		UITweener tPage2 = null;
		
		
		GetTween(pageType, tweenGroup, out tPage1, out tPage2);

		TweenAlpha tAlpha1 = tPage1 as TweenAlpha;
		TweenAlpha tAlpha2 = tPage2 as TweenAlpha;
		if(tAlpha1 == null || tAlpha2 == null)
		{
			return false;
		}


		tAlpha1.from = 			tweenGroup.Alpha_From;
		tAlpha1.to = 			tweenGroup.Alpha_To;

		tAlpha2.from = 			tweenGroup.Alpha_To;
		tAlpha2.to = 			tweenGroup.Alpha_From;

		tAlpha1.PlayForward();
		tAlpha2.PlayForward();
		return true;
	}

	/// <summary>
	/// Page two swaps the tweeners, so the same group plays in the opposite direction. Any other
	/// value yields nulls, which the handlers turn into false.
	/// </summary>
	public void GetTween(ePageType pageType, stTweenGroup tweenGroup, out UITweener tween1, out UITweener tween2)
	{
		switch(pageType)
		{
		case ePageType.E_PANG_ONE:
			tween1 = tweenGroup.Tween_1;
			tween2 = tweenGroup.Tween_2;
			break;

		case ePageType.E_PAGE_TWO:
			tween1 = tweenGroup.Tween_2;
			tween2 = tweenGroup.Tween_1;
			break;

		default:
			tween1 = null;
			tween2 = null;
			break;
		}
	}
}

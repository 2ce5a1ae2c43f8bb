/*
 * Movie action that switches the "UI_TUTORIAL_EVENT_LOCK" gate: Play closes it when m_IsOnOff is
 * true and opens it otherwise. StartMoiveAction runs the base start, calls Play, ends the action,
 * and calls OnGateKeeper at the end of the frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



[AddComponentMenu("MovieAction/MovieAction_UICAMERA_IGNORE_EVENT")]
public class MovieAction_UICAMERA_IGNORE_EVENT : MovieAction_Base
{
	private const string s_Coroutiner = "Coroutiner";
	private Transform m_CoroutinerTransform;

	public bool m_IsOnOff;

	public override IEnumerator StartMoiveAction()
	{
		yield return StartCoroutine( base.StartMoiveAction() );

		Play();

		EndMovieAction();

		yield return new WaitForEndOfFrame();

		OnGateKeeper();

	}

	public override void EndMovieAction()
	{
		base.EndMovieAction();
	}

	public void SettingCoroutinerTransform()
	{
		
	}

	private void CreateCoroutinerGameObject()
	{
		// Creates an empty "Coroutiner" object as a sibling of this one and keeps its transform.
		GameObject go = new GameObject(s_Coroutiner);
		m_CoroutinerTransform = go.transform;
		m_CoroutinerTransform.SetParent( this.transform.parent );
	}

	public void Play()
	{
		if( m_IsOnOff )	// Off
		{
			UIGateKeeper.Close( "UI_TUTORIAL_EVENT_LOCK" );
		}
		else
		{
			UIGateKeeper.Open( "UI_TUTORIAL_EVENT_LOCK" );
		}
	}
}

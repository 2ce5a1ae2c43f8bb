/*
 * Runs only the shared base start (start callback, time scale, event sound), waits one frame and
 * opens the start gate. This step never calls EndMovieAction itself, so another path must end it.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("MovieAction/MovieAction_ACTION_DELAY_TIME")]
public class MovieAction_ACTION_DELAY_TIME : MovieAction_Base
{
	private IEnumerator StartMovieAction_coroutine()
	{
		return base.StartMoiveAction();
	}

	public override IEnumerator StartMoiveAction()
	{
		yield return base.StartCoroutine(this.StartMovieAction_coroutine());
		yield return null;
		this.OnGateKeeper();
		yield break;
	}

	public override void EndMovieAction()
	{
		base.EndMovieAction();
	}
}

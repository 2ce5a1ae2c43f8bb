/*
 * Ends the step m_DelayTime seconds after it starts. WaitForSeconds uses scaled time, so a changed
 * time scale stretches the wait; for example, 2 seconds at scale 0.5 takes 4 real seconds.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("MovieAction/MovieAction_DELAY_TIME")]
public class MovieAction_DELAY_TIME : MovieAction_Base
{
	public float m_DelayTime;

	private IEnumerator StartMovieAction_coroutine()
	{
		return base.StartMoiveAction();
	}

	public override IEnumerator StartMoiveAction()
	{
		yield return base.StartCoroutine(this.StartMovieAction_coroutine());
		this.PlayDelayTime();
		yield return null;
		this.OnGateKeeper();
		yield break;
	}

	public override void EndMovieAction()
	{
		base.EndMovieAction();
	}

	public void PlayDelayTime()
	{
		base.StartCoroutine(this.PlayDelayTime(this.m_DelayTime));
	}

	private IEnumerator PlayDelayTime(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		this.EndMovieAction();
		yield break;
	}
}

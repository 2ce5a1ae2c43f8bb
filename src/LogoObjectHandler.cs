/*
 * Shows one logo step and reports when it ends. Init hides the object and caches the SFX on/off
 * flag and volume. The StartPlay coroutine then activates the object, plays either a full-screen
 * movie or a one-shot clip, waits, hides the object and invokes the callback. Init must run first
 * for the option settings to apply; otherwise sound defaults to on at full volume.
 */
using UnityEngine;
using System.Collections;

public class LogoObjectHandler : MonoBehaviour
{
	[SerializeField]
	private eLogoPlayType						m_PlayType;

	[SerializeField]
	private AudioSource							m_AudioSrc;
	[SerializeField]
	private AudioClip							m_AudioClip;
	public float								PlayTime = 2f;
	[SerializeField]
	private string								m_Sound_PathUnderStreamingAssets = string.Empty;
	[SerializeField]
	private string								m_NoSound_PathUnderStreamingAssets = string.Empty;
	[SerializeField]
	private Color								m_BGColor = Color.black;

	bool										sfxOn = true;
	float										volumeScale = 1f;

	public void Init()
	{
		gameObject.SetActive(false);

		sfxOn = BaseManager<OptionManager>.Instance.SFX_ON;
		volumeScale = BaseManager<OptionManager>.Instance.SFX_VOL;
	}

	/// <summary>
	/// Starts the play.
	/// </summary>
	/// <returns>The play.</returns>
	/// <param name="cbAction">Cb action.</param>
	public IEnumerator StartPlay(System.Action cbAction)
	{
		gameObject.SetActive(true);

		if (m_PlayType == eLogoPlayType.HANDHELD_MOVIE)
		{
			// With SFX on, the sound variant of the movie plays; otherwise the silent variant
			// plays. Both wait one frame plus 0.3 seconds before the object is hidden.
			if (sfxOn == true)
			{
				Handheld.PlayFullScreenMovie(m_Sound_PathUnderStreamingAssets, m_BGColor, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.Fill);
				yield return new WaitForEndOfFrame();

				yield return new WaitForSeconds(0.3f);
			}
			else
			{
				Handheld.PlayFullScreenMovie(m_NoSound_PathUnderStreamingAssets, m_BGColor, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.Fill);
				yield return new WaitForEndOfFrame();

				yield return new WaitForSeconds(0.3f);
			}
		}
		else if (m_PlayType == eLogoPlayType.SPRITE_AND_AUDIO)
		{
			if (m_AudioSrc != null && m_AudioClip != null)
			{
				if (sfxOn == true)
				{
					m_AudioSrc.PlayOneShot(m_AudioClip, volumeScale);
				}
				else
				{
					m_AudioSrc.PlayOneShot(m_AudioClip, 0f);
				}
			}

			yield return new WaitForEndOfFrame();

			yield return new WaitForSeconds(PlayTime);
		}

		gameObject.SetActive(false);

		if (cbAction != null)
			cbAction();
	}
}

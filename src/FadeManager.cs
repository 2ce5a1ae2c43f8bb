/*
 * Creates the screen fade UI from an asset bundle and forwards fade requests to it. Init starts a
 * coroutine that loads the Pf_Ui_Fade prefab, instantiates it under this manager and caches its
 * UI_Fade. Until that finishes, every fade call does nothing because the cached reference is null.
 * LOAD_COUNT is raised while the load is pending, and INIT_LOADED turns true once the load ends,
 * whether or not the prefab was found. The coroutine helpers let callers yield for a delay plus
 * the fade duration.
 */
using System;
using System.Collections;
using UnityEngine;

public class FadeManager : BaseManager<FadeManager>
{
	private UI_Fade m_UI_Fade;

	public const float s_UI_FadeDurationTime = 0.5f;

	public const float s_UI_Tutorial_FadeDurationTime = 0.25f;

	public const float s_UI_EndSetting_StartDelay = 0.5f;

	public const float s_UI_EndSetting_Druation = 0.5f;

	public bool INIT_LOADED { get; set; }

	public void FadeOut(eFadeType _eFadeType = eFadeType.DEFAULT)
	{
		if (this.m_UI_Fade != null)
		{
			this.m_UI_Fade.FadeOut(_eFadeType);
		}
	}

	public void FadeIn()
	{
		if (this.m_UI_Fade != null)
		{
			this.m_UI_Fade.FadeIn();
		}
	}

	public void FadeOut(float duration, eFadeType _eFadeType = eFadeType.DEFAULT)
	{
		if (this.m_UI_Fade != null)
		{
			this.m_UI_Fade.FadeOut(0f, duration, _eFadeType);
		}
	}

	public void FadeIn(float duration)
	{
		if (this.m_UI_Fade != null)
		{
			this.m_UI_Fade.FadeIn(0f, duration);
		}
	}

	/// <summary>
	/// Waits startDelayTime, starts the fade with no extra tween delay, then waits duration, so the
	/// caller resumes once the fade should be done.
	/// </summary>
	public IEnumerator FadeOutCoroutine(float startDelayTime, float duration, eFadeType _eFadeType = eFadeType.DEFAULT)
	{
		yield return new WaitForSeconds(startDelayTime);
		if (this.m_UI_Fade != null)
		{
			this.m_UI_Fade.FadeOut(0f, duration, _eFadeType);
		}
		yield return new WaitForSeconds(duration);
		yield break;
	}

	public IEnumerator FadeInCoroutine(float startDelayTime, float duration)
	{
		yield return new WaitForSeconds(startDelayTime);
		if (this.m_UI_Fade != null)
		{
			this.m_UI_Fade.FadeIn(startDelayTime, duration);
		}
		yield return new WaitForSeconds(duration);
		yield break;
	}

	public void FadeOutImmediately(eFadeType _eFadeType = eFadeType.DEFAULT)
	{
		if (this.m_UI_Fade != null)
		{
			this.m_UI_Fade.FadeOutImmediately(_eFadeType);
		}
	}

	public void FadeInImmediately()
	{
		if (this.m_UI_Fade != null)
		{
			this.m_UI_Fade.FadeInImmediately();
		}
	}

	public void FadePingPong()
	{
	}

	public override void Init()
	{
		this.ShowFade();
	}

	private void ShowFade()
	{
		// Paired with the decrement at the end of _MakeLateUI.
		this.LOAD_COUNT++;
		base.StartCoroutine(this._MakeLateUI("Pf_Ui_Fade", new Action<GameObject, object[]>(this.SetFade), new object[0]));
	}

	private void SetFade(GameObject uiObject, object[] paramData)
	{
		uiObject.transform.parent = base.transform;
		this.m_UI_Fade = uiObject.GetComponent<UI_Fade>();
		if (this.m_UI_Fade == null)
		{
			DebugCustom.Log("UI_Fade == null", DebugColor.yellow);
		}
	}

	private IEnumerator _MakeLateUI(string uiName, Action<GameObject, object[]> callback, params object[] paramData)
	{
		GameObject uiObject = null;
		AssetBundleLoadAssetOperation lo = AssetBundleManager.LoadAssetAsync("ui_data", uiName, typeof(GameObject));
		if (lo != null)
		{
			while (!lo.IsDone())
			{
				yield return null;
			}
			uiObject = lo.GetAsset<GameObject>();
			if (uiObject != null)
			{
				uiObject = UnityEngine.Object.Instantiate<GameObject>(uiObject);
			}
			// The bundle is unloaded after the prefab has been instantiated.
			AssetBundleManager.UnloadAssetBundle("ui_data");
		}
		if (uiObject != null && callback != null)
		{
			callback(uiObject, paramData);
		}
		// Runs even when loading failed, so INIT_LOADED does not mean the fade UI exists.
		this.LOAD_COUNT--;
		this.INIT_LOADED = true;
		yield break;
	}

	/// <summary>
	/// Checks each frame until the fade UI exists and reports that its fade has finished.
	/// </summary>
	public IEnumerator WaitFadeEnd()
	{
		while (!(this.m_UI_Fade != null) || !this.m_UI_Fade.IS_FADE_END)
		{
			yield return null;
		}
		yield break;
	}

	public bool IsFadeEnd()
	{
		return this.m_UI_Fade != null && this.m_UI_Fade.IS_FADE_END;
	}

	/// <summary>
	/// Calls FadeOut for enum values 0 and 1; because each call hides every fade type before
	/// showing one, the type for 1 is left visible.
	/// </summary>
	public void AllFadeOut()
	{
		for (int i = 0; i < 2; i++)
		{
			this.FadeOut((eFadeType)i);
		}
	}
}

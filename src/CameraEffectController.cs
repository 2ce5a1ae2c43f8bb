/*
 * Runs a timed camera effect. When enabled, it gets the camera from CameraController and adds or
 * reuses hue/saturation, focus blur and RGB colour filter components on it for each effect whose
 * bOn is set. Each frame, Update samples the configured curves and gradient at elapsed time
 * divided by LifeTime and writes the results to the camera and filters, until LifeTime has passed.
 * Disabling turns off the filters this effect enabled and restores the field of view captured at
 * enable time. A DeadTime component on SelfObject, if there is one, is given LifeTime.
 */
using System;
using UnityEngine;
using Colorful;

public class CameraEffectController : CacheObject
{
	/// <summary>
	/// Length of the effect in seconds. Every curve is sampled over 0 to 1 of this time, so it must
	/// be above zero because the normalized time divides by it.
	/// </summary>
	[SerializeField] private float LifeTime = 1.0f;

	[SerializeField] private FovInfo m_fFovData = new FovInfo();
	[SerializeField] private HueSaturationInfo m_HueSaturationData = new HueSaturationInfo();
	[SerializeField] private CameraFilter_FocusInfo m_Filter_FocusData = new CameraFilter_FocusInfo();
	[SerializeField] private CameraFilter_ColorInfo m_Filter_ColorData = new CameraFilter_ColorInfo();

	private HueSaturationValue m_HueSaturation = null;
	private CameraFilterPack_Blur_Focus m_Filter_Focus = null;
	private CameraFilterPack_Color_RGB m_Filter_Color = null;

	private Camera m_Camera = null;
	private float m_fElapsedTime = 0.0f;
	/// <summary>
	/// Field of view that OnDisable puts back when the FOV effect is on. OnEnable overwrites it
	/// from CameraController.
	/// </summary>
	private float m_fPrevFov = 55.0f;
	private DeadTime m_selfDeadTime = null;

	/// <summary>
	/// Set only after OnEnable has found a camera and set up the filters. Update does nothing while
	/// it is false, and it drops back to false once LifeTime has elapsed.
	/// </summary>
	private bool bStart = false;

	private void OnEnable()
	{
		// Without a controller or a camera, bStart is never set and the effect stays idle.
		if( CameraController.Instance == null )
		{
			return;
		}

		m_Camera = CameraController.Instance.GetCamera();

		if( m_Camera == null )
		{
			return;
		}

		// Captured before any curve changes the FOV, so OnDisable can restore it.
		m_fPrevFov = CameraController.Instance.m_fPrevCameraFov;

		m_selfDeadTime = SelfObject.GetComponent<DeadTime>();

		if( m_selfDeadTime != null )
		{
			m_selfDeadTime.SetDeadTime( LifeTime );
		}

		// HueSaturation
		if( m_HueSaturationData.bOn == true )
		{
			// AddMissingComponent reuses a component already on the camera object, so effects that
			// use the same filter drive one shared instance.
			m_HueSaturation = NGUITools.AddMissingComponent<HueSaturationValue>( m_Camera.gameObject );

			// Looks up the shader by name when none is assigned. StartHueSaturation skips its work
			// while the shader is null.
			if( m_HueSaturation.Shader == null )
			{
				// 혹시 몰라서.
				m_HueSaturation.Shader = Shader.Find( "Hidden/Colorful/Hue Saturation Value" );
			}

			if( m_HueSaturation != null )
			{
				m_HueSaturation.enabled = m_HueSaturationData.bOn;
			}
		}

		// Filter_Focus
		if( m_Filter_FocusData.bOn == true )
		{
			m_Filter_Focus = NGUITools.AddMissingComponent<CameraFilterPack_Blur_Focus>( m_Camera.gameObject );

			if( m_Filter_Focus != null )
			{
				m_Filter_Focus.enabled = m_Filter_FocusData.bOn;
			}
		}

		// Filter_Color
		if( m_Filter_ColorData.bOn == true )
		{
			m_Filter_Color = NGUITools.AddMissingComponent<CameraFilterPack_Color_RGB>( m_Camera.gameObject );

			if( m_Filter_Color != null )
			{
				m_Filter_Color.enabled = m_Filter_ColorData.bOn;
			}
		}

		bStart = true;
	}

	private void OnDisable()
	{
		// Only filters whose flag is on are switched off, so a filter this effect never enabled is
		// left as it is.
		if( m_HueSaturation != null && m_HueSaturationData.bOn == true )
		{
			m_HueSaturation.enabled = false;
		}

		if( m_Filter_Focus != null && m_Filter_FocusData.bOn == true )
		{
			m_Filter_Focus.enabled = false;
		}

		if( m_Filter_Color != null && m_Filter_ColorData.bOn == true )
		{
			m_Filter_Color.enabled = false;
		}

		if( m_Camera != null && m_fFovData.bOn == true )
		{
			m_Camera.fieldOfView = m_fPrevFov;
		}

		// Resetting the elapsed time lets a re-enabled object replay the effect from time zero.
		bStart = false;

		m_fElapsedTime = 0.0f;
	}

	private void Update()
	{
		if( bStart == false )
		{
			return;
		}

		// All four steps sample the same normalized time before it advances, so the first frame
		// uses 0.
		StartFov();
		StartHueSaturation();
		StartFocus();
		StartColor_RGB( m_fElapsedTime / LifeTime );

		// Uses smoothDeltaTime, so a single long frame advances the effect less abruptly than
		// deltaTime would.
		m_fElapsedTime += Time.smoothDeltaTime;

		// The last sample falls just below 1.0, so curves may not reach their final key. For
		// example, with LifeTime 1 and 0.3 s frames, the samples are 0, 0.3, 0.6 and 0.9, then
		// elapsed reaches 1.2 and the effect stops.
		if( m_fElapsedTime >= LifeTime )
		{
			bStart = false;
		}
	}

	private void StartFov()
	{
		if( m_Camera != null )
		{
			if( m_fFovData.bOn == false )
			{
				return;
			}

			// The default curve goes from 55 to 40 at the halfway point and back to 55.
			m_Camera.fieldOfView = m_fFovData.m_fFov.Evaluate( m_fElapsedTime / LifeTime );
		}
	}

	private void StartHueSaturation()
	{
		if( m_HueSaturation != null && m_HueSaturation.Shader != null )
		{
			if( m_HueSaturationData.bOn == false )
			{
				return;
			}

			if( m_HueSaturation.Shader == null )
			{
				return;
			}

			// Each channel has its own curve, and all three are sampled at the same normalized
			// time.
			m_HueSaturation.MasterHue = m_HueSaturationData.m_fHue.Evaluate( m_fElapsedTime / LifeTime );
			m_HueSaturation.MasterSaturation = m_HueSaturationData.m_fSaturation.Evaluate( m_fElapsedTime / LifeTime );
			m_HueSaturation.MasterValue = m_HueSaturationData.m_fValue.Evaluate( m_fElapsedTime / LifeTime );
		}
	}

	private void StartBloomOptimized()
	{

	}

	private void StartFocus()
	{
		if( m_Filter_Focus != null )
		{
			if( m_Filter_FocusData.bOn == false )
			{
				return;
			}

			if( m_Filter_Focus.SCShader == null )
			{
				return;
			}

			// Centre, size and eyes are each written from their own curve every frame while the
			// filter's shader is present.
			m_Filter_Focus.CenterX = m_Filter_FocusData.m_fCenterX.Evaluate( m_fElapsedTime / LifeTime );
			m_Filter_Focus.CenterY = m_Filter_FocusData.m_fCenterY.Evaluate( m_fElapsedTime / LifeTime );
			m_Filter_Focus._Size = m_Filter_FocusData.m_fSize.Evaluate( m_fElapsedTime / LifeTime );
			m_Filter_Focus._Eyes = m_Filter_FocusData.m_fEyes.Evaluate( m_fElapsedTime / LifeTime );
		}
	}

	private void StartColor_RGB( float fTimeValue )
	{
		if( m_Filter_Color != null )
		{
			if( m_Filter_ColorData.bOn == false )
			{
				return;
			}

			if( m_Filter_Color.SCShader == null )
			{
				return;
			}

			// Takes the time fraction as a parameter instead of computing it, and samples the
			// gradient at that point.
			m_Filter_Color.ColorRGB = m_Filter_ColorData.m_RGB_Color.Evaluate( fTimeValue );
		}
	}

	#region sub_class
	/// <summary>
	/// Inspector-editable settings. Each bOn decides whether the matching filter is added in
	/// OnEnable and driven in Update.
	/// </summary>
	[Serializable]
	public class FovInfo
	{
		[SerializeField] public bool bOn = false;

		/// <summary>
		/// Keyframe times 0, 0.5 and 1 are positions in the normalized effect time, not seconds.
		/// </summary>
		public AnimationCurve m_fFov = new AnimationCurve( new Keyframe( 0.0f, 55.0f ), new Keyframe( 0.5f, 40.0f ), new Keyframe( 1.0f, 55.0f ) );
	}

	[Serializable]
	public class HueSaturationInfo
	{
		[SerializeField] public bool bOn = false;

		[SerializeField] public AnimationCurve m_fHue = new AnimationCurve( new Keyframe( 0.0f, 1.0f), new Keyframe( 0.5f, 100.0f ), new Keyframe( 1.0f, 1.0f ) );
		[SerializeField] public AnimationCurve m_fSaturation = new AnimationCurve( new Keyframe( 0.0f, 1.0f ), new Keyframe( 0.5f, 100.0f ), new Keyframe( 1.0f, 1.0f ) );
		[SerializeField] public AnimationCurve m_fValue = new AnimationCurve( new Keyframe( 0.0f, 1.0f ), new Keyframe( 0.5f, 50.0f ), new Keyframe( 1.0f, 1.0f ) );
	}

	[Serializable]
	public class BloomOptimizedInfo
	{
		[SerializeField] public bool bOn = false;

		[SerializeField] public AnimationCurve m_fThreshold = new AnimationCurve( new Keyframe( 0.0f, 0.25f ), new Keyframe( 0.5f, 0.25f ), new Keyframe( 1.0f, 0.25f ) );
		[SerializeField] public AnimationCurve m_fIntensity = new AnimationCurve( new Keyframe( 0.0f, 0.75f ), new Keyframe( 0.5f, 0.75f ), new Keyframe( 1.0f, 0.75f ) );
		[SerializeField] public AnimationCurve m_fBlurSize = new AnimationCurve( new Keyframe( 0.0f, 1.0f ), new Keyframe( 0.5f, 1.0f ), new Keyframe( 1.0f, 1.0f ) );
		[SerializeField] public AnimationCurve m_fBlurIterations = new AnimationCurve( new Keyframe( 0.0f, 1.0f ), new Keyframe( 0.5f, 1.0f ), new Keyframe( 1.0f, 1.0f ) );
	}

	[Serializable]
	public class CameraFilter_FocusInfo
	{
		[SerializeField] public bool bOn = false;

		[SerializeField] public AnimationCurve m_fCenterX = new AnimationCurve( new Keyframe( 0.0f, 0.0f ), new Keyframe( 0.5f, 0.0f ), new Keyframe( 1.0f, 0.0f ) );
		[SerializeField] public AnimationCurve m_fCenterY = new AnimationCurve( new Keyframe( 0.0f, 0.0f ), new Keyframe( 0.5f, 0.0f ), new Keyframe( 1.0f, 0.0f ) );
		[SerializeField] public AnimationCurve m_fSize = new AnimationCurve( new Keyframe( 0.0f, 5.0f ), new Keyframe( 0.5f, 5.0f ), new Keyframe( 1.0f, 5.0f ) );
		[SerializeField] public AnimationCurve m_fEyes = new AnimationCurve( new Keyframe( 0.0f, 2.0f ), new Keyframe( 0.5f, 2.0f ), new Keyframe( 1.0f, 2.0f ) );
	}

	[Serializable]
	public class CameraFilter_ColorInfo
	{
		[SerializeField] public bool bOn = false;

		/// <summary>
		/// Starts as a new Gradient, and its colours are set in the inspector.
		/// </summary>
		[SerializeField] public Gradient m_RGB_Color = new Gradient();
	}
	#endregion sub_class
}

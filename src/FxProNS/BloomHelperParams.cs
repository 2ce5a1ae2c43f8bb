using UnityEngine;
using UnityEngine.Rendering;
using System;

namespace FxProNS {
	[Serializable]
	public class BloomHelperParams {
		/// <summary>
		/// Has no initializer, so it starts at the enum's zero value.
		/// </summary>
		public EffectsQuality Quality;

		/// <summary>
		/// Allows constraining the bloom effect by color.
		/// </summary>
		public Color BloomTint;

		/// <summary>
		/// A threshold for which shader parts shall be affected by the effect. Only fragments above given threshold will bloom.
		/// </summary>
		[Range(0f, 0.99f)]
		public float BloomThreshold = 0.8f;

		/// <summary>
		/// Sets a multiplier in the blend shader with which overall bloom strength is controlled.
		/// </summary>
		[Range(0f, 3f)]
		public float BloomIntensity = 1.5f;

		/// <summary>
		/// Sets the amount of blur applied. With higher values bloom will spread wider.
		/// </summary>
		[Range(0.01f, 3.0f)]
		public float BloomSoftness = 0.5f;

		/// <summary>
		/// Color is a struct and would otherwise start as all zeros, so the tint is set to white
		/// here.
		/// </summary>
		public BloomHelperParams() {
			this.BloomTint = Color.white;
		}
	}
}

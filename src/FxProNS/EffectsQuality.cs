namespace FxProNS {
	/// <summary>Quality level of a screen effect (BloomHelperParams.Quality); the zero value is the highest.</summary>
	public enum EffectsQuality {
		High,
		Normal,
		Fast,
	}
}

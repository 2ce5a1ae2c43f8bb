namespace AnimationOrTween
{
	// Condition for it the target is enabled or not
	public enum EnableCondition
	{
		DoNothing = 0,        // Do not affect the state of the target
		EnableThenPlay = 1,   // The target will be set to enabled first
		/// <summary>
		/// Without this option a disabled target would not play.
		/// </summary>
		IgnoreDisabledState = 2,	// Animation will play even if the target is disabled
	}
}

namespace AnimationOrTween
{
	// Animation play direction
	public enum Direction
	{
		/// <summary>
		/// Values are signs, so the direction can multiply a time step.
		/// </summary>
		Reverse = -1,   // Animation will play toward the start (reverse)
		Toggle = 0,		// ....will play toward whichever side is currently inactive
		Forward = 1,	// ....will play toward the end (forward)
	}
}

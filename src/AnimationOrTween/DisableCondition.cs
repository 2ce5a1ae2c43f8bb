namespace AnimationOrTween
{
	public enum DisableCondition
	{
		/// <summary>
		/// Signs match Direction, so a condition can be compared with the play direction.
		/// </summary>
		DisableAfterReverse = -1,	// The game object will disable itself at the end of a reverse animation
		DoNotDisable = 0,
		DisableAfterForward = 1,	// The game object will disable itself at the end of a forward animation
	}
}

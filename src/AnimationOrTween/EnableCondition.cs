namespace AnimationOrTween
{
	/// <summary>
	/// What to do if the tween's target game object is disabled.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing = 0,
		/// <summary>
		/// Numbered out of declaration order; stored values depend on these numbers, not on
		/// position.
		/// </summary>
		IgnoreDisabledState = 2,
		EnableThenPlay = 1,
	}
}

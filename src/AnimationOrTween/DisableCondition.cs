/*
 * Uses the same signs as Direction: disable after a reverse run (-1), after a forward run (+1), or
 * never.
 */
namespace AnimationOrTween
{
	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}

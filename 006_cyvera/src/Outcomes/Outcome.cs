/*
 * Lists outcome states; None is fixed at zero and the rest count upward.
 */
namespace Outcomes
{
	internal enum Outcome
	{
		None = 0,
		Pending,
		Success,
		Failure
	}
}

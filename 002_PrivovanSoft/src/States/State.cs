/*
 * Five states, with Idle as zero and so the default of any State field.
 */
namespace States
{
	internal enum State
	{
		Idle,

		Loading,

		Ready,

		Failed,

		Cancelled
	}
}

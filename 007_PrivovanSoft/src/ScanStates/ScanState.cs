/*
 * Three states, with Idle as the default value 0.
 */
namespace ScanStates
{
	internal enum ScanState
	{
		Idle,
		Active,
		Finished
	}
}

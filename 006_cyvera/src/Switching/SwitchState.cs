/*
 * Names three switch states: None, Active and Inactive.
 */
namespace Switching
{
	internal enum SwitchState
	{
		None,
		Active,
		Inactive
	}
}

/*
 * Declares a delegate that maps an int index and an object value to an int result.
 */
namespace StyleCallbacks
{
	internal delegate int XfValueCallback(int xfindex, object value);
}

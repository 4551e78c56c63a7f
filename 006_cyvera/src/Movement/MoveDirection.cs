/*
 * Lists the four movement directions plus None, which UnitState uses as its default Mode.
 */
namespace Movement
{
	internal enum MoveDirection
	{
		None,
		Up,
		Down,
		Left,
		Right
	}
}

/*
 * Orders sizes from Tiny upward; None is UnitState's default slot value.
 */
namespace Visuals
{
	internal enum PartSize
	{
		None,
		Tiny,
		Small,
		Medium,
		Large,
		Huge,
		Giant,
		Colossal,
		Massive,
		Vast,
		Immense,
		Boundless
	}
}

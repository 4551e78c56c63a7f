/*
 * Mutable record of an active flag, size, offset span, name and description; strings stay null
 * until set.
 */
namespace Records
{
	internal class ValueRecord
	{
		internal bool IsActive;

		internal int Width;

		internal int Height;

		internal int Offset;

		internal int Length;

		internal string Name;

		internal string Description;
	}
}

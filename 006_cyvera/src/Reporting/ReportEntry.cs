/*
 * Holds one report row: code, index, flags, priority, label, group and lock state.
 */
namespace Reporting
{
	internal class ReportEntry
	{
		public int Code;

		public int Index;

		public bool IsActive;

		public bool IsVisible;

		public int Priority;

		public string Label;

		public int Group;

		public bool IsLocked;
	}
}

/*
 * Holds queued egx records. TakeRecords drains them lazily, so stopping enumeration early leaves
 * the rest queued.
 */
using System.Collections.Generic;

namespace PrivovanSoft.Document
{
	[om("MutationObserver")]
	internal sealed class RecordQueue
	{
		#region Members
		private Queue<egx> msp = new Queue<egx>();
		#endregion

		internal IEnumerable<egx> TakeRecords()
		{
			while (msp.Count > 0)
			{
				yield return msp.Dequeue();
			}
		}
	}
}

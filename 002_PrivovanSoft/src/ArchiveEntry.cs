/*
 * Lazily yields ArchiveEntry objects read through a ByteReader on qrx. The first MoveNext checks a
 * lower-cased string read by kcg against a looked-up constant, skips ahead with kch(4), reads a
 * count into qsg and then that many ints into qsh. Each call after that yields one entry built
 * from the reader and the stored int at index qsi. The sequence ends once qsi reaches qsg, or
 * earlier when the first check or the count fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

internal sealed partial class ArchiveEntry : ResourceBase
{
	private sealed partial class ArchiveEntryEnumerator : IEnumerable<ArchiveEntry>, IEnumerable, IEnumerator<ArchiveEntry>, IDisposable, IEnumerator
	{
		[DebuggerHidden]
		public ArchiveEntryEnumerator(int state)
		{
			qru = state;
			qrw = Environment.CurrentManagedThreadId;
		}

		bool IEnumerator.MoveNext()
		{
			bool rel = false;
			try
			{
				switch (qru)
				{
				case 0:
					qru = -1;
					qsf = new ByteReader(qrx, !qrz);
					qru = -3;
					// A mismatch here, or a count of zero below, calls qsj before returning false,
					// so the reader's cleanup still runs on an early exit.
					if (!qsf.kcg(4, Encoding.ASCII.EncodingName).ToLower().Equals(TextLookup.olx(-2074015760)))
					{
						qsj();
						rel = true;
						return false;
					}
					qsf.kch(4L);
					qsg = qsf.kcl();
					if (qsg == 0)
					{
						qsj();
						rel = true;
						return false;
					}
					qsh = new int[qsg];
					for (int index = 0; index < qsg; index++)
					{
						qsh[index] = qsf.kcl();
					}
					qsi = 0;
					break;
				case 1:
					qru = -3;
					qsi++;
					break;
				default:
					rel = true;
					return false;
				}
				if (qsi < qsg)
				{
					qsf.kcg(qsh[qsi]);
					// The entry name joins qsb with the index: qsb "part" and qsi 2 give "part2".
					// A null or empty qsb gives a null name.
					ArchiveEntry entry = new ArchiveEntry(qsf, string.IsNullOrEmpty(qsb) ? null : (qsb + qsi));
					entry.qqw = new Uri(qrx);
					entry.qqx = qsh[qsi];
					entry.qra = qsd;
					// The second kcg call and the three further reads happen only when qrz is
					// false, and only that path sets qqv to true.
					if (!qrz)
					{
						qsf.kcg(qsh[qsi]);
						entry.qrq(qsf);
						entry.qrr(qsf);
						entry.qrs(qsf);
						entry.qqv = true;
					}
					qrv = entry;
					qru = 1;
					rel = true;
					return true;
				}
				qsh = null;
				qsj();
				rel = true;
				return false;
			}
			finally
			{
				// rel stays false only when an exception leaves the try block, and then Dispose
				// runs.
				if (!rel)
				{
					((IDisposable)this).Dispose();
				}
			}
		}
	}
}

/*
 * Walks a flat byte stream of nested records, each an 8-byte header followed either by data or by
 * child records, and builds a tree of DrawingParserItem nodes while firing callbacks. Each node
 * keeps its declared length and a running count of bytes consumed. ParseItems reads a header,
 * attaches it under the current node, and copies data for leaf or skipped records. Whenever a
 * node's consumed count reaches its length, ParseItems fires the data and end callbacks and climbs
 * to the parent. Reaching above the root fires the finish callback. LDataLeth and FCurrent are
 * shared across the loop and carry the parse position.
 */
using System.Collections;
using System.Runtime.CompilerServices;

namespace cyvera.Core.Escher
{
	public class DrawingParserItem
	{
		private DrawingParserItem FParent;
		private MSOHeader FHeader;
		private Blob FData;
		private int FDataLeth;
		/// <summary>
		/// Bytes of this record's body accounted for so far; the record is complete when this
		/// equals FDataLeth.
		/// </summary>
		private int FCurLength;
		private int FLevel;
		private ArrayList FItems;

		private bool FSkip;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DrawingParserItem(DrawingParserItem AParent, MSOHeader AHeader)
		{
			RuntimeInitializer.Initialize();
			FHeader = AHeader;
			FParent = AParent;
			FDataLeth = (int)FHeader.Length;
			FSkip = false;
			FItems = null;
			if (FParent != null)
			{
				FLevel = FParent.Level + 1;
			}
			else
			{
				FLevel = 0;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private DrawingParserItem GetItem(int index)
		{
			if (FItems == null)
			{
				return null;
			}
			// Child indices are one-based: index 1 returns the first child, and 0 or anything past
			// ChildCount returns null.
			if (index <= FItems.Count && index > 0)
			{
				return FItems[index - 1] as DrawingParserItem;
			}
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DrawingParserItem AddChild(MSOHeader AHeader)
		{
			if (FItems == null)
			{
				FItems = new ArrayList();
			}
			// The parent is credited with the child's full size, body plus its 8-byte header, as
			// soon as the child is created.
			FCurLength += (int)AHeader.Length + 8;
			DrawingParserItem drawingParserItem = new DrawingParserItem(this, AHeader);
			FItems.Add(drawingParserItem);
			return drawingParserItem;
		}

		public int ChildCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (FItems == null)
				{
					return 0;
				}
				return FItems.Count;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void InitData()
		{
			// The buffer is sized once from the header length and only for records whose data is
			// kept.
			if (FData == null)
			{
				FData = new Blob(FDataLeth);
			}
		}

		public DrawingParserItem this[int index]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return GetItem(index);
			}
		}

		public int Length
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return FDataLeth;
			}
		}

		public int CurLength
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return FCurLength;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				FCurLength = value;
			}
		}

		public bool Skip
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return FSkip;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				FSkip = value;
			}
		}

		public int Level
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return FLevel;
			}
		}

		public DrawingParserItem Parent
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return FParent;
			}
		}

		public MSOHeader Header
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return FHeader;
			}
		}

		public Blob Data
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return FData;
			}
		}
	}
	public class DrawingParser
	{
		/// <summary>
		/// Bytes left to parse; each pass of ParseItems subtracts 8 for a header plus any body
		/// bytes consumed.
		/// </summary>
		private int LDataLeth;
		private DrawingParserItem FRoot;
		private DrawingParserItem FCurrent;
		private DrawingHeaderHandler FOnHeader;
		private DrawingDataHandler FOnData;
		private DrawingEndHandler FOnEnd;
		private DrawingFinishHandler FOnFinish;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DrawingParser()
		{
			RuntimeInitializer.Initialize();
		}

		internal DrawingHeaderHandler OnHeader
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return FOnHeader;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				FOnHeader = value;
			}
		}

		internal DrawingDataHandler OnData
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return FOnData;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				FOnData = value;
			}
		}

		internal DrawingEndHandler OnEnd
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return FOnEnd;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				FOnEnd = value;
			}
		}

		internal DrawingFinishHandler OnFinish
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return FOnFinish;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				FOnFinish = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ParseItems(BlobList datalist, ref uint Index)
		{
			if (!RuntimeCheck.IsValid(2880))
			{
				return;
			}
			MSOHeader mSOHeader = new MSOHeader(datalist, ref Index);
			uint num = 0u;
			while (LDataLeth > 0)
			{
				LDataLeth -= 8;
				if (FCurrent == null)
				{
					// After a finished top-level record, the next header starts a new root, but
					// FRoot keeps the first one.
					FCurrent = new DrawingParserItem(null, mSOHeader);
					if (FRoot == null)
					{
						FRoot = FCurrent;
					}
				}
				else
				{
					FCurrent = FCurrent.AddChild(mSOHeader);
				}
				FCurrent.Skip = false;
				if (FOnHeader != null)
				{
					bool Skip = FCurrent.Skip;
					// The header callback can set Skip; a skipped record is then consumed as one
					// opaque body, children included.
					FOnHeader(mSOHeader, mSOHeader.IsFolder, ref Skip);
					FCurrent.Skip = Skip;
				}
				if (!mSOHeader.IsFolder || FCurrent.Skip)
				{
					// The bytes taken are capped at what remains, so a truncated stream leaves
					// CurLength short of Length and no end callbacks fire for that record.
					if ((uint)LDataLeth < mSOHeader.Length)
					{
						num = (uint)LDataLeth;
					}
					else
					{
						num = mSOHeader.Length;
					}
					FCurrent.CurLength += (int)num;
					if (!FCurrent.Skip)
					{
						FCurrent.InitData();
						datalist.CopyData(Index, num, FCurrent.Data);
					}
					LDataLeth -= (int)num;
					Index += num;
				}
				// Example: a folder of length 20 holding one 12-byte leaf. The leaf's 12 bytes
				// complete it, then AddChild's 12+8 completes the folder, so both end callbacks
				// fire and then finish. A folder of length 0 completes as soon as it is read.
				while (FCurrent.Length == FCurrent.CurLength)
				{
					if (!FCurrent.Header.IsFolder && FOnData != null && !FCurrent.Skip)
					{
						FOnData(FCurrent.Header, FCurrent.Data);
					}
					if (FOnEnd != null && !FCurrent.Skip)
					{
						FOnEnd(FCurrent.Header, FCurrent.Header.IsFolder);
					}
					FCurrent = FCurrent.Parent;
					if (FCurrent == null)
					{
						if (FOnFinish != null)
						{
							FOnFinish();
						}
						break;
					}
				}
				if (LDataLeth > 0)
				{
					// The next header is read only while bytes remain, so the loop stops cleanly
					// at the end of the stream.
					mSOHeader = new MSOHeader(datalist, ref Index);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Parse(BlobList datalist)
		{
			uint Index = 0u;
			LDataLeth = (int)datalist.TotalSize;
			ParseItems(datalist, ref Index);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Parse(BlobList datalist, int StartIndex)
		{
			uint Index = 0u;
			LDataLeth = (int)datalist.TotalSize;
			if (StartIndex > 0)
			{
				// Skips the first StartIndex blobs by summing their lengths into Index and
				// removing those bytes from the remaining count.
				for (int i = 0; i < StartIndex; i++)
				{
					Index += (uint)datalist[i].DataLength;
				}
				LDataLeth -= (int)Index;
			}
			ParseItems(datalist, ref Index);
		}
	}
}

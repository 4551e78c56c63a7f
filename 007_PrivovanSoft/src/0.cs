/*
 * Holds several unrelated pieces: a stream state object that hands header and body work to
 * separate state objects and moves bytes between its buffers, a reference count that detaches an
 * object from its owning pool at zero, static default settings, a text formatter for collections
 * of writable items, and an implementation of the Unicode Bidirectional Algorithm.
 * BlockEncoder.Encode turns an array of code points into one embedding level per code point. It
 * classifies each code point and resolves explicit levels with a directional stack. It then groups
 * positions into isolating run sequences and resolves each sequence's weak, bracket and neutral
 * types and implicit levels before writing the results back. The passes must run in that order,
 * since each reads the kinds the previous one rewrote.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Carries the buffers, offsets and counters that the header and body state objects read and update
/// on each call. Each public method forwards to one of those objects and returns -2 when the one it
/// needs has not been started or has already been finished.
/// </summary>
internal sealed class InflateStream
{
	/// <summary>
	/// Source bytes for ReadOutput, which copies from InputOffset onward, moves InputOffset forward
	/// and lowers InputAvailable by the same amount.
	/// </summary>
	public byte[] InputBuffer;

	public int InputOffset;

	public int InputAvailable;

	/// <summary>
	/// Running count of bytes taken out by ReadOutput.
	/// </summary>
	public long TotalOutput;

	/// <summary>
	/// Destination for CopyWindowOutput, filled from WindowPosition onward; Remaining is the room
	/// left there and TotalWritten the running total copied in.
	/// </summary>
	public byte[] Window;

	public int WindowPosition;

	public int Remaining;

	public long TotalWritten;

	public string Tag;

	internal BodyDecoder ActiveState;

	internal HeaderParser HeaderState;

	internal int Flags;

	/// <summary>
	/// Running value passed back into ChecksumState on each ReadOutput call while ActiveState.M is
	/// 0.
	/// </summary>
	public long Checksum;

	internal Checksummer ChecksumState = new Checksummer();

	public InflateStream()
	{
	}

	/// <summary>
	/// Starts header handling with the window bits fixed at 15.
	/// </summary>
	public int InitHeader()
	{
		return this.StartHeader(15);
	}

	public int ParseHeader()
	{
		if (this.HeaderState == null)
		{
			return -2;
		}
		return this.HeaderState.Z(this);
	}

	/// <summary>
	/// Replaces any previous HeaderState with a new one, so earlier header progress is dropped.
	/// </summary>
	public int StartHeader(int windowBits)
	{
		this.HeaderState = new HeaderParser();
		return this.HeaderState.Z(this, windowBits);
	}

	public int ParseHeaderBits(int flush)
	{
		if (this.HeaderState == null)
		{
			return -2;
		}
		return this.HeaderState.u(this, flush);
	}

	/// <summary>
	/// Clears HeaderState after delegating, so later header calls return -2 until StartHeader runs
	/// again.
	/// </summary>
	public int FinishHeader()
	{
		if (this.HeaderState == null)
		{
			return -2;
		}
		int result = this.HeaderState.u(this);
		this.HeaderState = null;
		return result;
	}

	public int ValidateHeader()
	{
		if (this.HeaderState == null)
		{
			return -2;
		}
		return this.HeaderState.C(this);
	}

	public int ReadHeaderData(byte[] dictionary, int length)
	{
		if (this.HeaderState == null)
		{
			return -2;
		}
		return this.HeaderState.Z(this, dictionary, length);
	}

	public int BeginBody(int level)
	{
		return this.StartBody(level, 15);
	}

	/// <summary>
	/// Replaces any previous ActiveState. CopyWindowOutput and ReadOutput read ActiveState
	/// directly, so they need a call here first and no FinishBody in between.
	/// </summary>
	public int StartBody(int level, int windowBits)
	{
		this.ActiveState = new BodyDecoder();
		return this.ActiveState.Z(this, level, windowBits);
	}

	public int ReadBody(int flush)
	{
		if (this.ActiveState == null)
		{
			return -2;
		}
		return this.ActiveState.u(this, flush);
	}

	/// <summary>
	/// Clears ActiveState after delegating, so later body calls return -2.
	/// </summary>
	public int FinishBody()
	{
		if (this.ActiveState == null)
		{
			return -2;
		}
		int result = this.ActiveState.kxa();
		this.ActiveState = null;
		return result;
	}

	public int ReadBodyChunk(int level, int strategy)
	{
		if (this.ActiveState == null)
		{
			return -2;
		}
		return this.ActiveState.u(this, level, strategy);
	}

	public int WriteBodyChunk(byte[] dictionary, int length)
	{
		if (this.ActiveState == null)
		{
			return -2;
		}
		return this.ActiveState.Z(this, dictionary, length);
	}

	/// <summary>
	/// Moves as many pending bytes as fit from ActiveState.drt, starting at drv, into Window.
	/// Example: drw 10 and Remaining 4 copy 4 bytes, leaving drw 6, drv advanced by 4 and Remaining
	/// 0.
	/// </summary>
	internal void CopyWindowOutput()
	{
		int count = this.ActiveState.drw;
		if (count > this.Remaining)
		{
			count = this.Remaining;
		}
		// Nothing pending or no room left makes this a no-op.
		if (count == 0)
		{
			return;
		}
		Buffer.BlockCopy(this.ActiveState.drt, this.ActiveState.drv, this.Window, this.WindowPosition, count);
		this.WindowPosition += count;
		this.ActiveState.drv += count;
		this.TotalWritten += (long)count;
		this.Remaining -= count;
		this.ActiveState.drw -= count;
		// Once every pending byte is taken, the read position goes back to 0 to match the
		// now-empty pending buffer.
		if (this.ActiveState.drw == 0)
		{
			this.ActiveState.drv = 0;
		}
	}

	/// <summary>
	/// Copies up to size bytes from InputBuffer at InputOffset into buffer at offset and returns
	/// the count, which is 0 when there is no input or size is 0.
	/// </summary>
	internal int ReadOutput(byte[] buffer, int offset, int size)
	{
		int count = this.InputAvailable;
		if (count > size)
		{
			count = size;
		}
		if (count == 0)
		{
			return 0;
		}
		this.InputAvailable -= count;
		// The checksum covers exactly the bytes about to be copied. InputOffset moves only after
		// both the checksum and the copy have used it.
		if (this.ActiveState.M == 0)
		{
			this.Checksum = this.ChecksumState.Z(this.Checksum, this.InputBuffer, this.InputOffset, count);
		}
		Buffer.BlockCopy(this.InputBuffer, this.InputOffset, buffer, offset, count);
		this.InputOffset += count;
		this.TotalOutput += (long)count;
		return count;
	}

	/// <summary>
	/// Drops the references to the input buffer, window, tag and checksum state; HeaderState and
	/// ActiveState are left as they are.
	/// </summary>
	public void Release()
	{
		this.InputBuffer = null;
		this.Window = null;
		this.Tag = null;
		this.ChecksumState = null;
	}
}

internal abstract partial class ReferenceCounted
{
	/// <summary>
	/// Never goes below zero, because ReleaseRef decrements only while the count is positive.
	/// </summary>
	private int referenceCount;

	protected ReferenceCounted()
	{
		this.referenceCount = 0;
		this.cal = null;
	}

	public InternPool GetOwner()
	{
		return this.cal;
	}

	public void SetOwner(InternPool owner)
	{
		this.cal = owner;
	}

	public void Retain()
	{
		this.referenceCount++;
	}

	/// <summary>
	/// When the count is zero after this step and an owner is set, the object removes itself from
	/// that pool and forgets it. A call on an object that was never retained therefore detaches it
	/// at once, and a later Retain does not register it again.
	/// </summary>
	public void ReleaseRef()
	{
		if (this.referenceCount > 0)
		{
			this.referenceCount--;
		}
		if (this.referenceCount == 0 && this.cal != null)
		{
			this.cal.Remove(this);
			this.cal = null;
		}
	}
}

/// <summary>
/// Static settings taken from StringTable, RuleSets and PropertyDefaults when the type initialises;
/// as public fields, any caller can replace them.
/// </summary>
internal static class DefaultOptions
{
	public static string DefaultName = StringTable.eh;

	public static IResolver DefaultMode = RuleSets.NodeRuleAD;

	public static INode DefaultHandler = PropertyDefaults.PropertyDefault067;

	/// <summary>
	/// default gives the zero value of DisplayMode2.
	/// </summary>
	public static DisplayMode2 DefaultLevel = default(DisplayMode2);
}

/// <summary>
/// A stateless formatter used through the shared Instance. The list methods rent a StringBuilder
/// from BuilderPool, write the items into it through a StringWriter and hand it back with
/// ReturnBuilder, whose return value is the result string.
/// </summary>
internal sealed class NodeFormatter : WriteContext
{
	public NodeFormatter()
	{
	}

	public static readonly WriteContext Instance = new NodeFormatter();

	/// <summary>
	/// Puts each item on its own line. Example: items a and b write a, newline, b, newline, and the
	/// trailing newline is then cut. With no items the builder stays empty and nothing is removed.
	/// </summary>
	string WriteContext.RAFgZ(IEnumerable<IWritable> items)
	{
		StringBuilder stringBuilder = BuilderPool.RentBuilder();
		string newLine = Environment.NewLine;
		using (StringWriter stringWriter = new StringWriter(stringBuilder))
		{
			foreach (IWritable current in items)
			{
				current.YTFgZ(stringWriter, this);
				stringWriter.Write(newLine);
			}
			if (stringBuilder.Length > 0)
			{
				stringBuilder.Remove(stringBuilder.Length - newLine.Length, newLine.Length);
			}
		}
		return BuilderPool.ReturnBuilder(stringBuilder);
	}

	/// <summary>
	/// Builds a brace-wrapped, space-separated list: items a and b give "{ a b }", and no items
	/// give "{ }".
	/// </summary>
	string WriteContext.RAFgC(IEnumerable<IWritable> items)
	{
		StringBuilder stringBuilder = BuilderPool.RentBuilder().Append('{');
		using (StringWriter stringWriter = new StringWriter(stringBuilder))
		{
			foreach (IWritable current in items)
			{
				stringWriter.Write(' ');
				current.YTFgZ(stringWriter, this);
			}
		}
		return BuilderPool.ReturnBuilder(stringBuilder.Append(' ').Append('}'));
	}

	/// <summary>
	/// Joins prefix and name with a fixed separator and appends a marker only when marked is true.
	/// </summary>
	string WriteContext.RAFgZ(string prefix, string name, bool marked)
	{
		return string.Concat(new string[]
		{
			prefix,
			EmbeddedStrings.GetString(-1352013325),
			name,
			marked ? EmbeddedStrings.GetString(-1352013336) : string.Empty
		});
	}

	/// <summary>
	/// Like the brace list above, but each item ends with a semicolon and the final one is cut:
	/// items a and b give "{ a; b }".
	/// </summary>
	string WriteContext.RAFgu(IEnumerable<IWritable> items)
	{
		StringBuilder stringBuilder = BuilderPool.RentBuilder().Append('{');
		using (StringWriter stringWriter = new StringWriter(stringBuilder))
		{
			foreach (IWritable current in items)
			{
				stringWriter.Write(' ');
				current.YTFgZ(stringWriter, this);
				stringWriter.Write(';');
			}
			// A length above 1 means at least one item was written after the opening brace; with
			// no items only the brace is present and nothing is removed.
			if (stringBuilder.Length > 1)
			{
				stringBuilder.Remove(stringBuilder.Length - 1, 1);
			}
		}
		return BuilderPool.ReturnBuilder(stringBuilder.Append(' ').Append('}'));
	}

	string WriteContext.RAFgZ(string prefix, string name)
	{
		return string.Concat(new string[]
		{
			prefix,
			EmbeddedStrings.GetString(-1352011435),
			name,
			EmbeddedStrings.GetString(-1352013802)
		});
	}

	/// <summary>
	/// The scope and its following separator are added only when scope is non-empty, so a missing
	/// scope leaves no doubled separator.
	/// </summary>
	string WriteContext.RAFgZ(string prefix, string scope, string name)
	{
		return string.Concat(new string[]
		{
			prefix,
			EmbeddedStrings.GetString(-1352011435),
			string.IsNullOrEmpty(scope) ? string.Empty : (scope + EmbeddedStrings.GetString(-1352011435)),
			name
		});
	}

	string WriteContext.RAFgZ(string prefix)
	{
		return string.Join(EmbeddedStrings.GetString(-1352013810), new string[]
		{
			prefix,
			EmbeddedStrings.GetString(-1352013817)
		});
	}
}

/// <summary>
/// A second set of static settings; FallbackNames is a one-element array that any caller can change
/// in place.
/// </summary>
internal static class ExtraOptions
{
	public static string FallbackName = StringTable.dg;

	public static string[] FallbackNames = new string[] { StringTable.Ig };

	public static IResolver FallbackMatchMode = RuleSets.TimeRule;

	public static INode FallbackHandler = PropertyDefaults.PropertyDefault117;

	public static DisplayMode2 FallbackLevel = (DisplayMode2)8;
}

internal struct EntryRecord
{
	public short Code;

	public short Index;

	public ulong Payload;

	public short Depth;

	public short Width;

	/// <summary>
	/// Returns 16 when wide is true and 8 otherwise; the struct's own fields are not consulted.
	/// </summary>
	public static int SizeFor(bool wide)
	{
		if (wide)
		{
			return 16;
		}
		return 8;
	}
}

/// <summary>
/// Computes per-code-point embedding levels with the Unicode Bidirectional Algorithm; all helpers
/// are private and run in the order Encode sets.
/// </summary>
internal static class BlockEncoder
{
	/// <summary>
	/// Takes length code points from offset and returns one level per code point, where an odd
	/// level means right-to-left. A null baseLevel is taken from the first strong type outside
	/// isolates and defaults to 0.
	/// </summary>
	public static byte[] Encode(int[] text, int offset, int length, byte? baseLevel)
	{
		int index;
		byte[] result;
		Opcode[] kinds = new Opcode[length];
		byte[] levels = new byte[length];
		BlockEncoder.Classify(text, offset, length, ref kinds);
		int[] matchingEnds;
		List<List<int>> runs;
		// Copied before explicit resolution and embedding removal rewrite kinds, because the
		// bracket pass needs the types as first classified.
		Opcode[] originalKinds = (Opcode[])kinds.Clone();
		int[] matchingStarts;
		int[] runIndex;
		BlockEncoder.FindMatchingIsolates(kinds, out matchingEnds, out matchingStarts);
		if (!baseLevel.HasValue)
		{
			baseLevel = new byte?(BlockEncoder.FindBaseLevel(kinds, matchingEnds, -1, -1));
		}
		// Every position starts at the base level; explicit resolution then raises the positions
		// inside embeddings, overrides and isolates.
		BlockEncoder.Fill(ref levels, baseLevel.Value);
		BlockEncoder.ResolveExplicitLevels(baseLevel.Value, kinds, ref levels, matchingEnds);
		// Embedding and override codes become BoundaryNeutral only after the explicit pass has
		// used them to build its stack.
		BlockEncoder.RemoveEmbeddingCodes(ref kinds);
		runs = BlockEncoder.SplitLevelRuns(levels);
		runIndex = BlockEncoder.BuildRunIndex(runs, length);
		// Each isolating run sequence is resolved on its own copy of the kinds, and the results
		// are then copied back into the shared arrays.
		foreach (BlockEncoder.Block block in BlockEncoder.BuildBlocks(baseLevel.Value, kinds, levels, runs, matchingStarts, matchingEnds, runIndex))
		{
			BlockEncoder.ResolveWeakKinds(block);
			BlockEncoder.ResolveBrackets(block, text, offset, length, originalKinds);
			BlockEncoder.ResolveNeutralKinds(block);
			BlockEncoder.ResolveImplicitLevels(block);
			BlockEncoder.ApplyTo(block, ref kinds, ref levels);
		}
		result = BlockEncoder.ResetSeparatorLevels(baseLevel.Value, kinds, levels);
		// A leading run of even levels becomes 0. If the first level was even it is now 0, so the
		// next loop stops at once; that loop only turns a leading run of odd levels into 1.
		// Example: 2,2,1 becomes 0,0,1, and 3,1,0 becomes 1,1,0.
		index = 0;
		while (index < result.Length && (result[index] & 1) == 0)
		{
			result[index] = 0;
			index++;
		}
		index = 0;
		while (index < result.Length && (result[index] & 1) == 1)
		{
			result[index] = 1;
			index++;
		}
		return result;
	}

	/// <summary>
	/// Maps each code point through the OpcodeLengths.Z table, and code points at or past the
	/// table's length get kind 0. The array passed in is replaced by a fresh one of the same
	/// length.
	/// </summary>
	private static void Classify(int[] text, int offset, int length, ref Opcode[] kinds)
	{
		kinds = new Opcode[length];
		int position = 0;
		while (length > 0)
		{
			int code = text[offset++];
			int kind;
			if (code < OpcodeLengths.Z.Length)
			{
				kind = (int)OpcodeLengths.Z[code];
			}
			else
			{
				kind = 0;
			}
			kinds[position++] = (Opcode)((byte)kind);
			length--;
		}
	}

	/// <summary>
	/// Scans from start up to end, where -1 means the whole array, for the first strong type.
	/// LeftToRight gives 0, ArabicLetter or RightToLeft gives 1, and no strong type gives 0.
	/// </summary>
	private static byte FindBaseLevel(Opcode[] kinds, int[] matchingEnds, int start, int end)
	{
		int first = (start != -1) ? start : 0;
		int last = (end != -1) ? end : kinds.Length;
		for (int i = first; i < last; i++)
		{
			Opcode kind = kinds[i];
			if (kind == Opcode.LeftToRight || kind == Opcode.ArabicLetter || kind == Opcode.RightToLeft)
			{
				if (kind == Opcode.LeftToRight)
				{
					return 0;
				}
				return 1;
			}
			if (kind == Opcode.LeftToRightIsolate || kind == Opcode.RightToLeftIsolate || kind == Opcode.FirstStrongIsolate)
			{
				// Skips the isolate's content; an unmatched initiator's end is the array length,
				// which ends the scan.
				i = matchingEnds[i];
			}
		}
		return 0;
	}

	/// <summary>
	/// Walks the kinds once with a stack of levels whose bottom frame holds the base level.
	/// Embeddings, overrides and isolates push the next odd or even level while it stays at most
	/// 125 and nothing has overflowed, and otherwise count as overflow embeddings. Ordinary
	/// characters take the top frame's level and, under an override, its direction as their kind.
	/// </summary>
	private static void ResolveExplicitLevels(byte baseLevel, Opcode[] kinds, ref byte[] levels, int[] matchingEnds)
	{
		Stack<BlockEncoder.StackFrame> stack = new Stack<BlockEncoder.StackFrame>(127);
		BlockEncoder.StackFrame initial = new BlockEncoder.StackFrame
		{
			Value = baseLevel,
			Kind = Opcode.OtherNeutral,
			IsOpen = false
		};
		stack.Push(initial);
		int overflowIsolates = 0;
		int overflowEmbeddings = 0;
		int validIsolates = 0;
		for (int i = 0; i < kinds.Length; i++)
		{
			Opcode kind = kinds[i];
			switch (kind)
			{
			case Opcode.LeftToRightEmbedding:
			case Opcode.LeftToRightOverride:
			case Opcode.RightToLeftEmbedding:
			case Opcode.RightToLeftOverride:
			case Opcode.LeftToRightIsolate:
			case Opcode.RightToLeftIsolate:
			case Opcode.FirstStrongIsolate:
			{
				// LRI, RLI and FSI get the outer level here. An FSI is rewritten to one of them
				// below, after this test.
				bool isolate = kind == Opcode.RightToLeftIsolate || kind == Opcode.LeftToRightIsolate || kind == Opcode.FirstStrongIsolate;
				if (isolate)
				{
					levels[i] = stack.Peek().Value;
				}
				if (kind == Opcode.FirstStrongIsolate)
				{
					// An FSI looks at the text up to its matching PDI: if that text's first strong
					// type is right-to-left it acts as RLI, otherwise as LRI.
					kind = ((BlockEncoder.FindBaseLevel(kinds, matchingEnds, i + 1, matchingEnds[i]) == 1) ? Opcode.RightToLeftIsolate : Opcode.LeftToRightIsolate);
				}
				byte level;
				if (kind == Opcode.RightToLeftEmbedding || kind == Opcode.RightToLeftOverride || kind == Opcode.RightToLeftIsolate)
				{
					// Example: from level 0, a right-to-left code gives 1 and a left-to-right one
					// gives 2; from level 1 they give 3 and 2.
					level = (byte)BlockEncoder.NextOddLevel((int)stack.Peek().Value);
				}
				else
				{
					level = (byte)BlockEncoder.NextEvenLevel((int)stack.Peek().Value);
				}
				if (level <= 125 && overflowIsolates == 0 && overflowEmbeddings == 0)
				{
					if (isolate)
					{
						validIsolates++;
					}
					// An override records the direction it forces on the characters inside it;
					// embeddings and isolates record OtherNeutral, which leaves those characters'
					// kinds alone.
					Opcode overrideKind = (kind == Opcode.RightToLeftOverride) ? Opcode.RightToLeft : ((kind == Opcode.LeftToRightOverride) ? Opcode.LeftToRight : Opcode.OtherNeutral);
					stack.Push(new BlockEncoder.StackFrame
					{
						Value = level,
						Kind = overrideKind,
						IsOpen = isolate
					});
				}
				else if (overflowIsolates == 0)
				{
					overflowEmbeddings++;
				}
				continue;
			}
			case Opcode.PopDirectionalFormat:
				// A PDF is ignored while an overflowed isolate is open and first cancels an
				// overflowed embedding. Otherwise it pops only a non-isolate frame and never the
				// bottom one.
				if (overflowIsolates <= 0)
				{
					if (overflowEmbeddings > 0)
					{
						overflowEmbeddings--;
					}
					else if (!stack.Peek().IsOpen)
					{
						if (stack.Count >= 2)
						{
							stack.Pop();
						}
					}
				}
				continue;
			// A paragraph separator closes everything, returning the counters and the stack to
			// their starting state.
			case Opcode.ParagraphSeparator:
				overflowEmbeddings = 0;
				overflowIsolates = 0;
				validIsolates = 0;
				stack.Clear();
				stack.Push(initial);
				levels[i] = baseLevel;
				continue;
			case Opcode.PopDirectionalIsolate:
				// A matched PDI pops every embedding frame above the nearest isolate frame and
				// then that frame itself. It then takes the top frame's level, which is the level
				// outside the isolate.
				if (overflowIsolates > 0)
				{
					overflowIsolates--;
				}
				else if (validIsolates > 0)
				{
					overflowEmbeddings = 0;
					while (!stack.Peek().IsOpen)
					{
						stack.Pop();
					}
					stack.Pop();
					validIsolates--;
				}
				levels[i] = stack.Peek().Value;
				continue;
			}
			levels[i] = stack.Peek().Value;
			if (stack.Peek().Kind != Opcode.OtherNeutral)
			{
				kinds[i] = stack.Peek().Kind;
			}
		}
	}

	/// <summary>
	/// Resolves weak types within one sequence in fixed passes; each pass sees the previous pass's
	/// output, so their order matters.
	/// </summary>
	private static void ResolveWeakKinds(this BlockEncoder.Block block)
	{
		for (int i = 0; i < block.Size; i++)
		{
			Opcode kind = block.Kinds[i];
			Opcode previous = (i == 0) ? block.FirstKind : block.Kinds[i - 1];
			// A nonspacing mark copies the type before it, or the sequence's start type at
			// position 0; after an isolate initiator or PDI it becomes OtherNeutral.
			if (kind == Opcode.NonspacingMark)
			{
				Opcode resolved = (previous == Opcode.LeftToRightIsolate || previous == Opcode.RightToLeftIsolate || previous == Opcode.FirstStrongIsolate || previous == Opcode.PopDirectionalIsolate) ? Opcode.OtherNeutral : previous;
				block.Kinds[i] = resolved;
			}
		}
		for (int i = 0; i < block.Size; i++)
		{
			if (block.Kinds[i] == Opcode.EuropeanNumber)
			{
				// Searches back for the nearest strong type and turns European digits after an
				// Arabic letter into Arabic numbers; with no strong type before them they stay
				// European. Arabic letters are still present here because the pass that turns them
				// into RightToLeft runs next.
				for (int j = i - 1; j >= 0; j--)
				{
					Opcode strong = block.Kinds[j];
					if (strong == Opcode.RightToLeft || strong == Opcode.ArabicLetter || strong == Opcode.LeftToRight)
					{
						if (strong == Opcode.ArabicLetter)
						{
							block.Kinds[i] = Opcode.ArabicNumber;
						}
						break;
					}
				}
			}
		}
		for (int i = 0; i < block.Size; i++)
		{
			if (block.Kinds[i] == Opcode.ArabicLetter)
			{
				block.Kinds[i] = Opcode.RightToLeft;
			}
		}
		// A single separator between two numbers of the same kind joins them; the first and last
		// slots are skipped because both neighbours are needed. Example: EN ES EN gives EN EN EN,
		// while AN ES AN is left as it is.
		for (int i = 1; i < block.Size - 1; i++)
		{
			Opcode current = block.Kinds[i];
			Opcode before = block.Kinds[i - 1];
			Opcode after = block.Kinds[i + 1];
			if (current == Opcode.EuropeanSeparator && before == Opcode.EuropeanNumber && after == Opcode.EuropeanNumber)
			{
				block.Kinds[i] = Opcode.EuropeanNumber;
			}
			else if (current == Opcode.CommonSeparator)
			{
				if ((before == Opcode.EuropeanNumber && after == Opcode.EuropeanNumber) || (before == Opcode.ArabicNumber && after == Opcode.ArabicNumber))
				{
					block.Kinds[i] = before;
				}
			}
		}
		Opcode[] terminators = new Opcode[]
		{
			Opcode.EuropeanTerminator
		};
		// A run of European terminators that touches a European number on either side, or the
		// sequence edge type there, becomes European numbers, and i jumps to the end of the run.
		// Example: ET ET EN gives EN EN EN.
		for (int i = 0; i < block.Size; i++)
		{
			if (block.Kinds[i] == Opcode.EuropeanTerminator)
			{
				int start = i;
				int end = BlockEncoder.SkipKinds(block, start, block.Size, terminators);
				Opcode neighbour = (start > 0) ? block.Kinds[start - 1] : block.FirstKind;
				if (neighbour != Opcode.EuropeanNumber)
				{
					neighbour = ((end < block.Size) ? block.Kinds[end] : block.LastKind);
				}
				if (neighbour == Opcode.EuropeanNumber)
				{
					BlockEncoder.SetKinds(block, start, end, Opcode.EuropeanNumber);
				}
				i = end;
			}
		}
		// Separators and terminators still left fall back to OtherNeutral.
		for (int i = 0; i < block.Size; i++)
		{
			Opcode kind = block.Kinds[i];
			if (kind == Opcode.EuropeanTerminator || kind == Opcode.EuropeanSeparator || kind == Opcode.CommonSeparator)
			{
				block.Kinds[i] = Opcode.OtherNeutral;
			}
		}
		// A European number becomes LeftToRight when the nearest strong type before it is
		// LeftToRight, or when there is none and the sequence starts left-to-right.
		for (int i = 0; i < block.Size; i++)
		{
			if (block.Kinds[i] == Opcode.EuropeanNumber)
			{
				Opcode strong = block.FirstKind;
				for (int j = i - 1; j >= 0; j--)
				{
					Opcode kind = block.Kinds[j];
					if (kind == Opcode.RightToLeft || kind == Opcode.LeftToRight || kind == Opcode.ArabicLetter)
					{
						strong = kind;
						break;
					}
				}
				if (strong == Opcode.LeftToRight)
				{
					block.Kinds[i] = Opcode.LeftToRight;
				}
			}
		}
	}

	/// <summary>
	/// Builds, over the whole input range, a bracket kind per position (1 opening, 2 closing, 0
	/// none) and a group number shared by each of three code point pairs. It passes these to
	/// BlockWriter.Run with the sequence's positions, original and current kinds, start type and
	/// level.
	/// </summary>
	private static void ResolveBrackets(this BlockEncoder.Block block, int[] text, int offset, int length, Opcode[] originalKinds)
	{
		byte[] bracketKinds = new byte[length];
		int[] bracketGroups = new int[length];
		for (int i = 0; i < length; i++)
		{
			int code = text[offset + i];
			byte bracket = 0;
			byte group = 0;
			switch (code)
			{
			case 40:
			case 41:
				bracket = ((code == 40) ? ((byte)1) : ((byte)2));
				group = 1;
				break;
			case 91:
			case 93:
				bracket = ((code == 91) ? ((byte)1) : ((byte)2));
				group = 2;
				break;
			case 123:
			case 125:
				bracket = ((code == 123) ? ((byte)1) : ((byte)2));
				group = 3;
				break;
			}
			bracketKinds[i] = bracket;
			bracketGroups[i] = (int)group;
		}
		BlockWriter writer = new BlockWriter();
		writer.Run(block.Indices, originalKinds, block.Kinds, bracketKinds, bracketGroups, block.FirstKind, (int)block.Level);
	}

	/// <summary>
	/// Each maximal run of neutrals and isolate marks takes the direction on both sides when they
	/// agree, and otherwise the sequence's embedding direction. Numbers on either side count as
	/// RightToLeft, and the start and end types stand in at the edges. Example: R ON EN gives R R
	/// EN, and L ON R at level 0 gives L L R.
	/// </summary>
	private static void ResolveNeutralKinds(this BlockEncoder.Block block)
	{
		Opcode[] neutrals = new Opcode[]
		{
			Opcode.ParagraphSeparator,
			Opcode.SegmentSeparator,
			Opcode.Whitespace,
			Opcode.OtherNeutral,
			Opcode.LeftToRightIsolate,
			Opcode.RightToLeftIsolate,
			Opcode.FirstStrongIsolate,
			Opcode.PopDirectionalIsolate
		};
		for (int i = 0; i < block.Size; i++)
		{
			Opcode kind = block.Kinds[i];
			Opcode before;
			Opcode after;
			if (kind == Opcode.ParagraphSeparator || kind == Opcode.SegmentSeparator || kind == Opcode.Whitespace || kind == Opcode.OtherNeutral || kind == Opcode.LeftToRightIsolate || kind == Opcode.RightToLeftIsolate || kind == Opcode.FirstStrongIsolate || kind == Opcode.PopDirectionalIsolate)
			{
				before = Opcode.LeftToRight;
				after = Opcode.LeftToRight;
				int start = i;
				int end = BlockEncoder.SkipKinds(block, start, block.Size, neutrals);
				if (start == 0)
				{
					before = block.FirstKind;
				}
				else
				{
					before = block.Kinds[start - 1];
					if (before == Opcode.ArabicNumber || before == Opcode.EuropeanNumber)
					{
						before = Opcode.RightToLeft;
					}
				}
				if (end == block.Size)
				{
					after = block.LastKind;
				}
				else
				{
					after = block.Kinds[end];
					if (after == Opcode.ArabicNumber || after == Opcode.EuropeanNumber)
					{
						after = Opcode.RightToLeft;
					}
				}
				if (before == after)
				{
					BlockEncoder.SetKinds(block, start, end, before);
				}
				else
				{
					Opcode direction = BlockEncoder.DirectionOfLevel(block.Level);
					BlockEncoder.SetKinds(block, start, end, direction);
				}
				// i jumps to the end of the run, and the loop increment then passes the
				// non-neutral there, which needs no change.
				i = end;
			}
		}
	}

	/// <summary>
	/// Stores the final levels in Widths, starting from the sequence level. At even levels
	/// RightToLeft adds 1 and numbers add 2; at odd levels LeftToRight and numbers add 1. Example:
	/// a EuropeanNumber ends at 2 from both level 0 and level 1.
	/// </summary>
	private static void ResolveImplicitLevels(this BlockEncoder.Block block)
	{
		int level = (int)block.Level;
		block.Widths = new byte[block.Size];
		BlockEncoder.Fill(ref block.Widths, block.Level);
		for (int i = 0; i < block.Size; i++)
		{
			Opcode kind = block.Kinds[i];
			if (!BlockEncoder.IsOdd(level))
			{
				if (kind == Opcode.RightToLeft)
				{
					block.Widths[i] += 1;
				}
				else if (kind == Opcode.ArabicNumber || kind == Opcode.EuropeanNumber)
				{
					block.Widths[i] += 2;
				}
			}
			else if (kind == Opcode.LeftToRight || kind == Opcode.ArabicNumber || kind == Opcode.EuropeanNumber)
			{
				block.Widths[i] += 1;
			}
		}
	}

	/// <summary>
	/// Copies the sequence results back through Indices, which map each sequence slot to its
	/// position in the shared arrays.
	/// </summary>
	private static void ApplyTo(this BlockEncoder.Block block, ref Opcode[] kinds, ref byte[] levels)
	{
		for (int i = 0; i < block.Size; i++)
		{
			int position = block.Indices[i];
			// Paragraph and segment separators and isolate initiators keep their class in the
			// shared array so ResetSeparatorLevels can still find them.
			Opcode original = kinds[position];
			if (original != Opcode.ParagraphSeparator && original != Opcode.SegmentSeparator && original != Opcode.LeftToRightIsolate && original != Opcode.RightToLeftIsolate && original != Opcode.FirstStrongIsolate)
			{
				kinds[position] = block.Kinds[i];
			}
			levels[position] = block.Widths[i];
		}
	}

	/// <summary>
	/// For each isolate initiator, scans forward counting nested initiators and PDIs to find the
	/// matching PDI. ends holds that PDI's position, or the array length when there is none, and
	/// starts holds the initiator for each matched PDI; other positions keep -1. Example: LRI a PDI
	/// gives ends[0] = 2 and starts[2] = 0.
	/// </summary>
	private static void FindMatchingIsolates(Opcode[] kinds, out int[] matchingEnds, out int[] matchingStarts)
	{
		int[] ends = new int[kinds.Length];
		int[] starts = new int[kinds.Length];
		for (int i = 0; i < starts.Length; i++)
		{
			starts[i] = -1;
		}
		for (int i = 0; i < kinds.Length; i++)
		{
			Opcode kind = kinds[i];
			if (kind != Opcode.LeftToRightIsolate && kind != Opcode.RightToLeftIsolate && kind != Opcode.FirstStrongIsolate)
			{
				ends[i] = -1;
				if (kind != Opcode.PopDirectionalIsolate)
				{
					starts[i] = -1;
				}
			}
			else
			{
				int depth = 1;
				bool found = false;
				for (int j = i + 1; j < kinds.Length; j++)
				{
					kind = kinds[j];
					if (kind == Opcode.LeftToRightIsolate || kind == Opcode.RightToLeftIsolate || kind == Opcode.FirstStrongIsolate)
					{
						depth++;
					}
					else if (kind == Opcode.PopDirectionalIsolate)
					{
						depth--;
						if (depth == 0)
						{
							found = true;
							ends[i] = j;
							starts[j] = i;
							break;
						}
					}
				}
				if (!found)
				{
					ends[i] = kinds.Length;
				}
			}
		}
		matchingEnds = ends;
		matchingStarts = starts;
	}

	private static void RemoveEmbeddingCodes(ref Opcode[] kinds)
	{
		for (int i = 0; i < kinds.Length; i++)
		{
			Opcode kind = kinds[i];
			if (kind == Opcode.LeftToRightEmbedding || kind == Opcode.RightToLeftEmbedding || kind == Opcode.LeftToRightOverride || kind == Opcode.RightToLeftOverride)
			{
				kinds[i] = Opcode.BoundaryNeutral;
			}
		}
	}

	/// <summary>
	/// Groups consecutive positions with equal levels into runs, in order; empty input gives no
	/// runs. currentLevel starts at -1 so the first position opens a run without closing an empty
	/// one. Example: levels 0,0,1,0 give runs [0,1], [2] and [3].
	/// </summary>
	private static List<List<int>> SplitLevelRuns(byte[] levels)
	{
		List<int> run = new List<int>();
		List<List<int>> runs = new List<List<int>>();
		sbyte currentLevel = -1;
		for (int i = 0; i < levels.Length; i++)
		{
			if ((sbyte)levels[i] != currentLevel)
			{
				if (currentLevel >= 0)
				{
					runs.Add(run);
					run = new List<int>();
				}
				currentLevel = (sbyte)levels[i];
			}
			run.Add(i);
		}
		if (run.Count > 0)
		{
			runs.Add(run);
		}
		return runs;
	}

	/// <summary>
	/// Maps each position to the number of its run, so BuildBlocks can find the run holding a
	/// matching PDI.
	/// </summary>
	private static int[] BuildRunIndex(List<List<int>> runs, int length)
	{
		int[] runIndex = new int[length];
		for (int i = 0; i < runs.Count; i++)
		{
			for (int j = 0; j < runs[i].Count; j++)
			{
				int position = runs[i][j];
				runIndex[position] = i;
			}
		}
		return runIndex;
	}

	/// <summary>
	/// Chains level runs into isolating run sequences. A run that starts with a matched PDI is
	/// skipped because it is appended to its initiator's sequence. While a sequence ends with a
	/// matched isolate initiator, the run holding that PDI is appended and the check repeats on the
	/// new end.
	/// </summary>
	private static List<BlockEncoder.Block> BuildBlocks(byte baseLevel, Opcode[] kinds, byte[] levels, List<List<int>> runs, int[] matchingStarts, int[] matchingEnds, int[] runIndex)
	{
		List<BlockEncoder.Block> blocks = new List<BlockEncoder.Block>(runs.Count);
		foreach (List<int> run in runs)
		{
			int first = run[0];
			if (kinds[first] != Opcode.PopDirectionalIsolate || matchingStarts[first] == -1)
			{
				List<int> indices = new List<int>(run);
				int last = indices[indices.Count - 1];
				Opcode lastKind = kinds[last];
				bool isolate = lastKind == Opcode.RightToLeftIsolate || lastKind == Opcode.LeftToRightIsolate || lastKind == Opcode.FirstStrongIsolate;
				int match = matchingEnds[last];
				while (isolate && match != kinds.Length)
				{
					int runNumber = runIndex[match];
					List<int> next = runs[runNumber];
					indices.AddRange(next);
					last = indices[indices.Count - 1];
					lastKind = kinds[last];
					isolate = lastKind == Opcode.RightToLeftIsolate || lastKind == Opcode.LeftToRightIsolate || lastKind == Opcode.FirstStrongIsolate;
					match = matchingEnds[last];
				}
				blocks.Add(new BlockEncoder.Block(baseLevel, indices, kinds, levels));
			}
		}
		return blocks;
	}

	/// <summary>
	/// Copies the sequence's kinds and takes its level from the first position. The start type is
	/// the direction of the higher of that level and the level just before, or the base level at
	/// the text start. The end type uses the level just after, or the base level at the text end or
	/// after a PDI. Example: level 2 after level 1 starts as LeftToRight.
	/// </summary>
	private static void Initialize(this BlockEncoder.Block block, byte baseLevel, List<int> indices, Opcode[] kinds, byte[] levels)
	{
		block.Size = indices.Count;
		block.Indices = indices.ToArray();
		block.Kinds = new Opcode[indices.Count];
		for (int i = 0; i < block.Size; i++)
		{
			block.Kinds[i] = kinds[indices[i]];
		}
		byte level = levels[indices[0]];
		block.Level = level;
		int before = indices[0] - 1;
		byte beforeLevel;
		if (before >= 0)
		{
			beforeLevel = levels[before];
		}
		else
		{
			beforeLevel = baseLevel;
		}
		block.FirstKind = BlockEncoder.DirectionOfLevel(Math.Max(level, beforeLevel));
		Opcode lastKind = block.Kinds[block.Size - 1];
		int last = indices[block.Size - 1];
		byte lastLevel = levels[last];
		byte afterLevel = (last + 1 < kinds.Length && lastKind != Opcode.PopDirectionalIsolate) ? levels[last + 1] : baseLevel;
		block.LastKind = BlockEncoder.DirectionOfLevel(Math.Max(lastLevel, afterLevel));
	}

	private static void Fill(ref byte[] values, byte value)
	{
		for (int i = 0; i < values.Length; i++)
		{
			values[i] = value;
		}
	}

	/// <summary>
	/// Returns the first position from start that comes before end and whose kind is not in the
	/// list, or end if every kind there is in it.
	/// </summary>
	private static int SkipKinds(this BlockEncoder.Block block, int start, int end, Opcode[] kinds)
	{
		while (start < end)
		{
			Opcode kind = block.Kinds[start];
			bool matched = false;
			for (int i = 0; i < kinds.Length; i++)
			{
				if (kind == kinds[i])
				{
					matched = true;
					break;
				}
			}
			if (!matched)
			{
				return start;
			}
			start++;
		}
		return end;
	}

	private static void SetKinds(this BlockEncoder.Block block, int start, int end, Opcode kind)
	{
		for (int i = start; i < end; i++)
		{
			block.Kinds[i] = kind;
		}
	}

	/// <summary>
	/// Example: 0 gives 1 and 1 gives 3.
	/// </summary>
	private static int NextOddLevel(int level)
	{
		if (!BlockEncoder.IsOdd(level))
		{
			return level + 1;
		}
		return level + 2;
	}

	/// <summary>
	/// Example: 0 gives 2 and 1 gives 2.
	/// </summary>
	private static int NextEvenLevel(int level)
	{
		if (BlockEncoder.IsOdd(level))
		{
			return level + 1;
		}
		return level + 2;
	}

	private static bool IsOdd(int level)
	{
		return (level & 1) != 0;
	}

	private static Opcode DirectionOfLevel(byte level)
	{
		if ((level & 1) != 0)
		{
			return Opcode.RightToLeft;
		}
		return Opcode.LeftToRight;
	}

	/// <summary>
	/// Works in place on levels. Segment and paragraph separators return to the base level, and any
	/// run of isolate initiators directly before a position also gets the base level.
	/// </summary>
	private static byte[] ResetSeparatorLevels(byte baseLevel, Opcode[] kinds, byte[] levels)
	{
		byte[] result = levels;
		for (int i = 0; i < result.Length; i++)
		{
			Opcode kind = kinds[i];
			if (kind == Opcode.SegmentSeparator || kind == Opcode.ParagraphSeparator)
			{
				result[i] = baseLevel;
			}
			for (int j = i - 1; j >= 0; j--)
			{
				kind = kinds[j];
				if (kind != Opcode.LeftToRightIsolate && kind != Opcode.RightToLeftIsolate && kind != Opcode.FirstStrongIsolate && kind != Opcode.FirstStrongIsolate)
				{
					break;
				}
				result[j] = baseLevel;
			}
		}
		return result;
	}

	/// <summary>
	/// One isolating run sequence: its positions in the text, plus working copies of their kinds
	/// and resolved levels.
	/// </summary>
	private sealed class Block
	{
		public byte Level;

		/// <summary>
		/// Direction assumed before the first slot, set by Initialize; LastKind plays the same role
		/// after the last slot.
		/// </summary>
		public Opcode FirstKind;

		public Opcode LastKind;

		public int Size;

		/// <summary>
		/// Text positions in sequence order, which can jump across isolated content.
		/// </summary>
		public int[] Indices;

		public Opcode[] Kinds;

		/// <summary>
		/// Resolved level per slot, filled by ResolveImplicitLevels.
		/// </summary>
		public byte[] Widths;

		public Block(byte baseLevel, List<int> indices, Opcode[] kinds, byte[] levels)
		{
			BlockEncoder.Initialize(this, baseLevel, indices, kinds, levels);
		}
	}

	/// <summary>
	/// Value is the level and Kind is the override direction or OtherNeutral; IsOpen marks frames
	/// pushed by isolates, so a PDI knows where to stop popping.
	/// </summary>
	private struct StackFrame
	{
		public byte Value;

		public Opcode Kind;

		public bool IsOpen;
	}
}

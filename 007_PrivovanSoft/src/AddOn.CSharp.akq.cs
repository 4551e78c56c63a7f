/*
 * Pairs up brackets within one run and assigns them a direction. Run stores the arrays for the
 * run. LocatePairs then finds opener/closer pairs, and ResolvePairs visits the pairs in order of
 * opening position, setting each from the strong types inside it or before it. The types and
 * indexes arrays are indexed by position in the run, and types is rewritten in place as the
 * output. The originalTypes, bracketTypes and scripts arrays are read through indexes by logical
 * position.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SkiaSharp;

/// <summary>
/// Resolves the direction of paired brackets in bidirectional text.
/// </summary>
internal sealed class BlockWriter
{
	/// <summary>
	/// CompareTo looks only at the start position. The sorted set therefore holds at most one pair
	/// per opener and yields pairs from left to right.
	/// </summary>
	private readonly struct BracketPair : IComparable<BracketPair>
	{
		private readonly int start;

		private readonly int end;

		public BracketPair(int start, int end)
		{
			this.start = start;
			this.end = end;
		}

		public override bool Equals(object other)
		{
			if (other is BracketPair)
			{
				BracketPair pair = (BracketPair)other;
				return start == pair.start && end == pair.end;
			}
			return false;
		}

		public int CompareTo(BracketPair other)
		{
			if (start == other.start)
			{
				return 0;
			}
			if (start < other.start)
			{
				return -1;
			}
			return 1;
		}

		public override string ToString()
		{
			return EmbeddedStrings.GetString(-1352013637) + start.ToString() + EmbeddedStrings.GetString(-1352013694) + end.ToString() + EmbeddedStrings.GetString(-1352013645);
		}

		public int Start()
		{
			return start;
		}

		public int End()
		{
			return end;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static bool operator ==(BracketPair left, BracketPair right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(BracketPair left, BracketPair right)
		{
			return !(left == right);
		}

		public static bool operator <(BracketPair left, BracketPair right)
		{
			return left.CompareTo(right) < 0;
		}

		public static bool operator <=(BracketPair left, BracketPair right)
		{
			return left.CompareTo(right) <= 0;
		}

		public static bool operator >(BracketPair left, BracketPair right)
		{
			return left.CompareTo(right) > 0;
		}

		public static bool operator >=(BracketPair left, BracketPair right)
		{
			return left.CompareTo(right) >= 0;
		}
	}

	/// <summary>
	/// Run positions of openers that are still unmatched, with the newest first.
	/// </summary>
	private LinkedList<int> openers;

	private SortedSet<BracketPair> pairs;

	/// <summary>
	/// The direction used when no strong type appears before a pair's opener.
	/// </summary>
	private Opcode startOfSequence;

	private Opcode[] originalTypes;

	private Opcode[] types;

	/// <summary>
	/// Maps each run position to its logical index into the per-character tables.
	/// </summary>
	private int[] indexes;

	/// <summary>
	/// Constructor
	/// </summary>
	public BlockWriter()
	{
	}

	/// <summary>
	/// Returns true if Script of Run is same. </summary>
	/// <param name="scripts">Table of Scripts.</param>
	/// <param name="first">Index in logical indexes</param>
	/// <param name="second">Other Index in logical indexes.</param>
	/// <returns></returns>
	private bool SameScript(int[] scripts, int first, int second)
	{
		return scripts[indexes[first]] == scripts[indexes[second]];
	}

	/// <summary>
	/// Only brackets whose current type is OtherNeutral take part; a bracket type of 1 opens and 2
	/// closes. On a closer, the openers are searched from newest to oldest for one with the same
	/// script value. On a match, the pair is recorded and that opener is dropped together with
	/// every newer one. Example: openers [5, 3] and a closer at 8 that matches 3 gives the pair (3,
	/// 8) and empties the list. A closer with no match is ignored.
	/// </summary>
	private void LocatePairs(byte[] bracketTypes, int[] scripts)
	{
		openers = new LinkedList<int>();
		pairs = new SortedSet<BracketPair>();
		for (int i = 0; i < indexes.Length; i++)
		{
			if (bracketTypes[indexes[i]] != 0 && types[i] == Opcode.OtherNeutral)
			{
				switch (bracketTypes[indexes[i]])
				{
				case 1:
					// Reaching 63 open brackets stops the search for this run. Pairs found so far
					// are kept and still resolved.
					if (openers.Count == 63)
					{
						openers.Clear();
						return;
					}
					openers.AddFirst(i);
					break;
				case 2:
				{
					if (openers.Count == 0)
					{
						break;
					}
					LinkedListNode<int> node = openers.First;
					while (node != null)
					{
						int opener = node.Value;
						if (SameScript(scripts, opener, i))
						{
							pairs.Add(new BracketPair(opener, i));
							LinkedListNode<int> next = node.Next;
							LinkedListNode<int> removed = openers.First;
							while (removed != null && removed != next)
							{
								LinkedListNode<int> following = removed.Next;
								openers.Remove(removed);
								removed = following;
							}
							break;
						}
						node = node.Next;
					}
					break;
				}
				}
			}
		}
	}

	/// <summary>
	/// EuropeanNumber and ArabicNumber count as right-to-left here. Every type that is not strong
	/// reports OtherNeutral.
	/// </summary>
	private Opcode StrongDirection(int index)
	{
		switch (types[index])
		{
		case Opcode.LeftToRight:
			return Opcode.LeftToRight;
		case Opcode.RightToLeft:
		case Opcode.ArabicLetter:
		case Opcode.EuropeanNumber:
		case Opcode.ArabicNumber:
			return Opcode.RightToLeft;
		default:
			return Opcode.OtherNeutral;
		}
	}

	/// <summary>
	/// The embedding direction is returned as soon as it is seen inside the pair. Otherwise the
	/// last opposite strong type is returned, or OtherNeutral if nothing strong lies inside.
	/// </summary>
	private Opcode DirectionInside(BracketPair pair, Opcode embedding)
	{
		Opcode direction = Opcode.OtherNeutral;
		for (int i = pair.Start() + 1; i < pair.End(); i++)
		{
			Opcode strong = StrongDirection(i);
			if (strong == Opcode.OtherNeutral)
			{
				continue;
			}
			if (strong == embedding)
			{
				return strong;
			}
			direction = strong;
		}
		return direction;
	}

	/// <summary>
	/// The backward scan reads types, which earlier pairs have already rewritten. A pair resolved
	/// before this one can therefore set the context for this one.
	/// </summary>
	private Opcode DirectionBefore(BracketPair pair)
	{
		for (int index = pair.Start() - 1; index >= 0; index--)
		{
			Opcode direction = StrongDirection(index);
			if (direction != Opcode.OtherNeutral)
			{
				return direction;
			}
		}
		return startOfSequence;
	}

	/// <summary>
	/// Example with a left-to-right embedding: if only right-to-left types lie inside and
	/// right-to-left comes before, the pair becomes right-to-left. If left-to-right or nothing
	/// strong comes before, the pair takes the embedding direction. A pair with no strong type
	/// inside is left unchanged.
	/// </summary>
	private void ResolvePair(BracketPair pair, Opcode embedding)
	{
		Opcode direction = DirectionInside(pair, embedding);
		if (direction == Opcode.OtherNeutral)
		{
			return;
		}
		if (direction != embedding)
		{
			direction = DirectionBefore(pair);
			if (direction == embedding || direction == Opcode.OtherNeutral)
			{
				direction = embedding;
			}
		}
		SetPairDirection(pair, direction);
	}

	/// <summary>
	/// Nonspacing marks that directly follow either bracket (judged by original type) take the
	/// bracket's new direction. Each scan stops at the first character that is not such a mark.
	/// </summary>
	private void SetPairDirection(BracketPair pair, Opcode direction)
	{
		types[pair.Start()] = direction;
		types[pair.End()] = direction;
		for (int i = pair.Start() + 1; i < pair.End(); i++)
		{
			int logical = indexes[i];
			if (originalTypes[logical] != Opcode.NonSpacingMark)
			{
				break;
			}
			types[i] = direction;
		}
		for (int index = pair.End() + 1; index < indexes.Length; index++)
		{
			int logical = indexes[index];
			if (originalTypes[logical] != Opcode.NonSpacingMark)
			{
				break;
			}
			types[index] = direction;
		}
	}

	private void ResolvePairs(Opcode embedding)
	{
		foreach (BracketPair item in pairs)
		{
			ResolvePair(item, embedding);
		}
	}

	/// <summary>
	/// An odd level means a right-to-left embedding. The arrays are kept by reference, so the
	/// caller sees the resolved types in its own array.
	/// </summary>
	public void Run(int[] indexes, Opcode[] originalTypes, Opcode[] types, byte[] bracketTypes, int[] scripts, Opcode startOfSequence, int level)
	{
		Opcode embedding = ((level & 1) == 1) ? Opcode.RightToLeft : Opcode.LeftToRight;
		this.startOfSequence = startOfSequence;
		this.indexes = indexes;
		this.types = types;
		this.originalTypes = originalTypes;
		LocatePairs(bracketTypes, scripts);
		ResolvePairs(embedding);
	}
}

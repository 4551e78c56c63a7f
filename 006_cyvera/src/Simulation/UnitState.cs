/*
 * Holds mutable per-unit values, mostly ints, floats and four-element arrays, with -1 marking
 * unset entries. The constructor sets those sentinels and defaults. TakeTargetIfSet adopts another
 * state's target and mode only when that state has a target. CopyFrom copies every field element
 * by element, so the two states keep their own arrays.
 */
using Visuals;
using Movement;

namespace Simulation
{
	internal class UnitState
	{
		public int Multiplier;

		public int Factor;

		public float Weight;

		public float Offset;

		public int Phase;

		public int Cycles;

		public int TargetId;

		public int TargetSlot;

		public int Owner;

		public int Anchor;

		public float Spread;

		public float Timer;

		public MoveDirection Mode;

		public int Ordinal;

		public int[] Counters = new int[4];

		public PartSize[] Slots = new PartSize[4];

		public int Sequence;

		public double[] Amounts = new double[4];

		public double[] Thresholds = new double[4];

		public double Elapsed;

		public int Bonus;

		public int Scale;

		public int Rank;

		public int Tier;

		public Connection PrimaryLink;

		public Connection SecondaryLink;

		/// <summary>
		/// Uses -1 as unset for ids, counters, amounts, thresholds, Timer and Sequence. Multiplier,
		/// Factor, Scale, Rank and Tier start at 1, and Weight, Offset, Elapsed and Bonus start at
		/// 0.
		/// </summary>
		public UnitState()
		{
			Thresholds[0] = -1.0;
			Thresholds[1] = -1.0;
			Thresholds[2] = -1.0;
			Thresholds[3] = -1.0;
			Multiplier = 1;
			Factor = 1;
			Weight = 0f;
			Offset = 0f;
			Phase = 0;
			Cycles = 0;
			TargetId = -1;
			TargetSlot = -1;
			Timer = -1f;
			Owner = -1;
			Anchor = -1;
			Mode = MoveDirection.None;
			Ordinal = -1;
			Slots[0] = PartSize.None;
			Slots[1] = PartSize.None;
			Slots[2] = PartSize.None;
			Slots[3] = PartSize.None;
			Counters[0] = -1;
			Counters[1] = -1;
			Counters[2] = -1;
			Counters[3] = -1;
			Sequence = -1;
			Amounts[0] = -1.0;
			Amounts[1] = -1.0;
			Amounts[2] = -1.0;
			Amounts[3] = -1.0;
			Elapsed = 0.0;
			Bonus = 0;
			Scale = 1;
			Rank = 1;
			Tier = 1;
			PrimaryLink = Connection.nhp8JSBC4;
			SecondaryLink = Connection.ptW6lqnR0;
		}

		/// <summary>
		/// Copies TargetId and Mode together and only when b has a target. For example, b.TargetId
		/// of -1 leaves this state unchanged, while 7 replaces both fields.
		/// </summary>
		public void TakeTargetIfSet(ref UnitState b)
		{
			if (b.TargetId != -1)
			{
				TargetId = b.TargetId;
				Mode = b.Mode;
			}
		}

		/// <summary>
		/// Copies array contents into this instance's own arrays instead of sharing b's, so later
		/// edits to either state stay separate. Each of b's arrays must hold at least four
		/// elements.
		/// </summary>
		public void CopyFrom(ref UnitState b)
		{
			Weight = b.Weight;
			Offset = b.Offset;
			Phase = b.Phase;
			Cycles = b.Cycles;
			Timer = b.Timer;
			TargetId = b.TargetId;
			TargetSlot = b.TargetSlot;
			Owner = b.Owner;
			Anchor = b.Anchor;
			Mode = b.Mode;
			Ordinal = b.Ordinal;
			Slots[0] = b.Slots[0];
			Slots[1] = b.Slots[1];
			Slots[2] = b.Slots[2];
			Slots[3] = b.Slots[3];
			Counters[0] = b.Counters[0];
			Counters[1] = b.Counters[1];
			Counters[2] = b.Counters[2];
			Counters[3] = b.Counters[3];
			Sequence = b.Sequence;
			Amounts[0] = b.Amounts[0];
			Amounts[1] = b.Amounts[1];
			Amounts[2] = b.Amounts[2];
			Amounts[3] = b.Amounts[3];
			Elapsed = b.Elapsed;
			Bonus = b.Bonus;
			Scale = b.Scale;
			Rank = b.Rank;
			Tier = b.Tier;
			Thresholds[0] = b.Thresholds[0];
			Thresholds[1] = b.Thresholds[1];
			Thresholds[2] = b.Thresholds[2];
			Thresholds[3] = b.Thresholds[3];
			Multiplier = b.Multiplier;
			Factor = b.Factor;
			PrimaryLink = b.PrimaryLink;
			SecondaryLink = b.SecondaryLink;
		}
	}
}

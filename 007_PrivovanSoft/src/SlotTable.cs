/*
 * A growable array of slots, each holding a key, an index, a value and fixed and temporary flags.
 * It starts empty and RemoveUnused clears the temporary ones.
 */
using System;
internal sealed class SlotTable {
	private SlotTable.Slot[] slots;
	public SlotTable() {
		this.Clear();
	}
	public SlotTable.Slot this[int index] {
		get {
			// Reading at or past the end returns null, but writing there hits the array's bounds
			// check, so EnsureCapacity must come first.
			if (index < this.Count()) {
				return this.slots[index];
			}
			return null;
		}
		set {
			this.slots[index] = value;
		}
	}
	public int Count() {
		return this.slots.Length;
	}
	public void EnsureCapacity(int capacity) {
		if (capacity > this.Count()) {
			// Growth at least doubles: 4 slots asked to hold 5 become 8, asked to hold 20 become
			// 20, and from empty the requested size is used.
			SlotTable.Slot[] grown = new SlotTable.Slot[Math.Max(this.slots.Length << 1, capacity)];
			Array.Copy(this.slots, 0, grown, 0, this.Count());
			this.slots = grown;
		}
	}
	public void RemoveUnused() {
		for (int index = 0; index < this.Count(); index++) {
			if (this.slots[index] != null && this.slots[index].IsTemporary) {
				this.slots[index] = null;
			}
		}
	}
	public void Clear() {
		this.slots = new SlotTable.Slot[0];
	}
	public int FindLastUsed() {
		for (int index = this.Count() - 1; index > 0; index--) {
			if (this.slots[index] != null) {
				return index;
			}
		}
		// Slot 0 is not tested, so 0 comes back both when slot 0 is the last one used and when
		// every slot is null.
		return 0;
	}
	public sealed class Slot {
		public long Key;
		public int Index;
		public object Value;
		public bool IsFixed;
		public bool IsTemporary;
	}
}

/*
 * Exposes ten preset values as static fields of an abstract base class, each assigned once from a
 * matching member of PresetSource.Presets2 when the type is first used.
 */
namespace App.Presets {
	internal abstract class PresetBase {
		/// <summary>
		/// The slots are readonly, so each keeps the value set by the static constructor for the
		/// rest of the program.
		/// </summary>
		public static readonly PresetValue PresetSlot1;
		public static readonly PresetValue PresetSlot2;
		public static readonly PresetValue PresetSlot3;
		public static readonly PresetValue PresetSlot4;
		public static readonly PresetValue PresetSlot5;
		public static readonly PresetValue PresetSlot6;
		public static readonly PresetValue PresetSlot7;
		public static readonly PresetValue PresetSlot8;
		public static readonly PresetValue PresetSlot9;
		public static readonly PresetValue PresetSlot10;

		/// <summary>Initializes a new instance of the PresetBase class.</summary>
		protected PresetBase() {
		}

		/// <summary>
		/// Runs once before any slot is first read, so callers never see an unassigned slot; each
		/// slot takes exactly one source member, in the order listed.
		/// </summary>
		static PresetBase() {
			PresetBase.PresetSlot1 = PresetSource.Presets2.UFgdEYBGW;
			PresetBase.PresetSlot2 = PresetSource.Presets2.tsA6NphaF;
			PresetBase.PresetSlot3 = PresetSource.Presets2.tC4JyxLHg;
			PresetBase.PresetSlot4 = PresetSource.Presets2.KaoG63Lr5;
			PresetBase.PresetSlot5 = PresetSource.Presets2.alh;
			PresetBase.PresetSlot6 = PresetSource.Presets2.QV6kbkWn4;
			PresetBase.PresetSlot7 = PresetSource.Presets2.Pt0VCD8Ajh;
			PresetBase.PresetSlot8 = PresetSource.Presets2.YPdVm90HVZ;
			PresetBase.PresetSlot9 = PresetSource.Presets2.SFeVDR49fE;
			PresetBase.PresetSlot10 = PresetSource.Presets2.QV3VM6sQeO;
		}
	}
}

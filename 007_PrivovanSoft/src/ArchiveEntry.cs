/*
 * Holds a record body made of a three-value header followed by a 32-bit unsigned length. Its
 * start, code and name all come from one registry entry that every instance shares.
 */
using System.IO;
internal sealed class ArchiveEntry : BiffRecord {
	public UShortTriple Header;
	public uint Length;
	public ArchiveEntry(int id, BinaryReader reader, BiffRecord parent, Binding2 binding) {
		this.Header = new UShortTriple(reader);
		this.Length = reader.ReadUInt32();
	}
	public ArchiveEntry(UShortTriple header, uint length) {
		this.Header = header;
		this.Length = length;
	}
	private static ErrorRecord Record = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351986576));
	internal override int Start {
		get {
			return ArchiveEntry.Record.Start;
		}
	}
	protected override int Code {
		get {
			return ArchiveEntry.Record.Code;
		}
	}
	/// <summary>
	/// Writes the header and then the length, in the same order the reading constructor reads them,
	/// so the two must change together.
	/// </summary>
	protected override void WriteBody(BinaryWriter writer) {
		this.Header.WriteTo(writer);
		writer.Write(this.Length);
	}
	public override string Name {
		get {
			return ArchiveEntry.Record.Name;
		}
	}
	public override string Description {
		get {
			return this.Header.ToString() + EmbeddedStrings.GetString(-1351986583) + this.Length.ToString();
		}
	}
}

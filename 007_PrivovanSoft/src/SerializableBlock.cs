/*
 * Adds a one-byte character-count prefix to a compact Unicode string, and wraps its text in fixed
 * strings for display.
 */
using System.IO;

internal sealed class SerializableBlock : CompactUnicodeString {
    public SerializableBlock() {
    }

    public SerializableBlock(string text)
        : base(text) {
    }

    public SerializableBlock(BinaryReader reader) {
        // The length byte is read first and passed, along with a budget of 8224, to the base
        // reader, which takes both by reference.
        int remaining = 8224;
        int length = reader.ReadByte();
        Read(reader, ref remaining, ref length);
    }

    public override int GetSize() {
        // The extra 1 accounts for the one-byte length prefix that WriteTo emits before the base
        // content.
        return 1 + base.GetSize();
    }

    public override void WriteTo(BinaryWriter writer) {
        writer.Write((byte)Text.Length);
        base.WriteTo(writer);
    }

    public override string ToString() {
        return EmbeddedStrings.GetString(-1351981200) + Sanitize() + EmbeddedStrings.GetString(-1352013645);
    }
}

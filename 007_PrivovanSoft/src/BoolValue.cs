/*
 * Stores one Boolean field value, fills it from an object array or a byte buffer, writes it after
 * the first byte of the base buffer, and shows it as shared true or false text.
 */
using System;

internal sealed class BoolValue : FieldBase
{
    private bool _arg;

    public BoolValue() : base(FieldKind2.Boolean, 2, FieldFlags.Persistent)
    {
    }

    public static System.String TrueText = EmbeddedStrings.GetString(-1351879533);
    public static System.String FalseText = EmbeddedStrings.GetString(-1351913337);

    public override void SetFromValues(System.Object[] args)
    {
        // An element that is not a boxed bool throws InvalidCastException, and an empty array
        // throws IndexOutOfRangeException.
        _arg = (bool)args[0];
    }

    public override void ReadFrom(byte[] args, int position)
    {
        _arg = BitConverter.ToBoolean(args, position);
    }

    public override byte[] ToBytes()
    {
        var tmp = base.ToBytes();
        // BitConverter writes a bool as one byte, so the flag goes at offset 1 and byte 0 keeps
        // what the base class wrote.
        BitConverter.GetBytes(_arg).CopyTo(tmp, 1);
        return tmp;
    }

    public override System.String ToString()
    {
        if (_arg)
            return TrueText;
        return FalseText;
    }
}

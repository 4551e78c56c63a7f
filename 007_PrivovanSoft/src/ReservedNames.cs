/*
 * Field whose value is one byte chosen from seven fixed names. The static constructor fills two
 * hashtables mapping codes to names and back, plus Names in code order. Instances load the code
 * from a name or a byte and write it back through GetSize.
 */
using System.Collections;

internal sealed class ReservedNames : FieldBase
{
    public static readonly Hashtable CodeToName = new Hashtable();

    public static readonly Hashtable NameToCode = new Hashtable();

    public static readonly System.Collections.ArrayList Names = new System.Collections.ArrayList();

    private byte code;

    static ReservedNames()
    {
        // Keys here are boxed bytes, so a lookup must pass a byte; a boxed int with the same value
        // would not match.
        CodeToName[(byte)0] = EmbeddedStrings.GetString(-1351972816);
        CodeToName[(byte)7] = EmbeddedStrings.GetString(-1351972827);
        CodeToName[(byte)15] = EmbeddedStrings.GetString(-1351972777);
        CodeToName[(byte)23] = EmbeddedStrings.GetString(-1351972791);
        CodeToName[(byte)29] = EmbeddedStrings.GetString(-1351972739);
        CodeToName[(byte)36] = EmbeddedStrings.GetString(-1351972754);
        CodeToName[(byte)42] = EmbeddedStrings.GetString(-1351972766);
        NameToCode[EmbeddedStrings.GetString(-1351972816)] = (byte)0;
        NameToCode[EmbeddedStrings.GetString(-1351972827)] = (byte)7;
        NameToCode[EmbeddedStrings.GetString(-1351972777)] = (byte)15;
        NameToCode[EmbeddedStrings.GetString(-1351972791)] = (byte)23;
        NameToCode[EmbeddedStrings.GetString(-1351972739)] = (byte)29;
        NameToCode[EmbeddedStrings.GetString(-1351972754)] = (byte)36;
        NameToCode[EmbeddedStrings.GetString(-1351972766)] = (byte)42;
        Names.AddRange(new string[7]
        {
            EmbeddedStrings.GetString(-1351972816),
            EmbeddedStrings.GetString(-1351972827),
            EmbeddedStrings.GetString(-1351972777),
            EmbeddedStrings.GetString(-1351972791),
            EmbeddedStrings.GetString(-1351972739),
            EmbeddedStrings.GetString(-1351972754),
            EmbeddedStrings.GetString(-1351972766)
        });
    }

    public ReservedNames()
        : base((FieldKind2)28, 2, (FieldFlags)3)
    {
    }

    public override void LoadArguments(object[] arguments)
    {
        // A name not in NameToCode yields null, and unboxing that null to byte throws
        // NullReferenceException.
        code = (byte)NameToCode[(string)arguments[0]];
    }

    public override void LoadBytes(byte[] bytes, int offset)
    {
        code = bytes[offset];
    }

    public override byte[] GetSize()
    {
        byte[] array = base.GetSize();
        // The code is written into the second byte of the array the base class builds.
        array[1] = code;
        return array;
    }

    public override string ToString()
    {
        // Returns null for a code with no entry, such as one loaded from a byte outside the seven.
        return CodeToName[code] as string;
    }
}

/*
 * Maps between fixed names and F8 codes in both directions, using two dictionaries filled once by
 * the static constructor. A lookup of an unregistered name or code falls back to F8.q or to a
 * fixed StringTable string instead of failing.
 */
using System.Collections.Generic;

internal static class CodeLookup
{
    static Dictionary<string, F8> codesByName = new Dictionary<string, F8>();
    static Dictionary<F8, string> namesByCode = new Dictionary<F8, string>();
    /// <summary>
    /// Sixteen pairs are registered here. A repeated name or code would make Dictionary.Add throw,
    /// and the type would then fail to initialize.
    /// </summary>
    static CodeLookup()
    {
        CodeLookup.Register(StringTable.Z(401680325), F8.bpa);
        CodeLookup.Register(StringTable.Z(401680362), F8.bpb);
        CodeLookup.Register(StringTable.Z(401692685), F8.bpd);
        CodeLookup.Register(StringTable.Z(401693232), F8.p);
        CodeLookup.Register(StringTable.Z(401693747), F8.I);
        CodeLookup.Register(StringTable.Z(401694462), F8.v);
        CodeLookup.Register(StringTable.Z(401690733), F8.H);
        CodeLookup.Register(StringTable.Z(401690704), F8.N);
        CodeLookup.Register(StringTable.Z(401742538), F8.U);
        CodeLookup.Register(StringTable.Z(401742549), F8.b);
        CodeLookup.Register(StringTable.Z(401742564), F8.t);
        CodeLookup.Register(StringTable.Z(401742580), F8.M);
        CodeLookup.Register(StringTable.Z(401742474), F8.e);
        CodeLookup.Register(StringTable.Z(401742484), F8.m);
        CodeLookup.Register(StringTable.Z(401742501), F8.D);
        CodeLookup.Register(StringTable.Z(401742516), F8.O);
    }
    /// <summary>
    /// Names match by the dictionary's default comparison, which is ordinal and case-sensitive.
    /// F8.q is not registered, so NameOf(ParseCode(unknownName)) returns the fallback string.
    /// </summary>
    public static F8 ParseCode(string name)
    {
        F8 result;
        if (CodeLookup.codesByName.TryGetValue(name, out result))
            return result;
        return F8.q;
    }
    public static string NameOf(F8 code)
    {
        string result;
        if (CodeLookup.namesByCode.TryGetValue(code, out result))
            return result;
        return StringTable.Z(401675493);
    }
    public static bool ContainsName(string name)
    {
        return CodeLookup.codesByName.ContainsKey(name);
    }
    public static bool ContainsCode(F8 code)
    {
        return CodeLookup.namesByCode.ContainsKey(code);
    }
    /// <summary>
    /// Both maps are written together so that each stays the exact inverse of the other.
    /// </summary>
    static void Register(string name, F8 code)
    {
        CodeLookup.codesByName.Add(name, code);
        CodeLookup.namesByCode.Add(code, name);
    }
}

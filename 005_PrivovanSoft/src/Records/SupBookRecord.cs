/*
 * Carries one unsigned 16-bit sheet count for a record whose descriptor is looked up once, by the
 * name "SUPBOOK", when the type is first used. The count can only be set from outside. The
 * k4vDjB3MRxm override hands it to jddun0uWhb as the only element of an object array.
 */
namespace Records;

using mabumvqBeEmDxKm9mPI;
using yT4upeWvgZ7SiYgDZQ;

internal class SupBookRecord : pQF9rrIggImbVZGROE
{
    private static Uo9uotqMJuM8YpDoIZW descriptor;

    /// <summary>
    /// Stays 0 until SheetCount is set.
    /// </summary>
    private ushort sheetCount;

    public ushort SheetCount
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            sheetCount = value;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected override void k4vDjB3MRxm()
    {
        jddun0uWhb(new object[] { sheetCount });
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static SupBookRecord()
    {
        UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
        descriptor = GTajxUHijwHfCNbF1VZ.afKflNHZU29lNwZ3Sc5.DsIIV6e7yX("SUPBOOK");
    }
}

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Paper size of a page.
    /// </summary>
    internal enum PaperType
    {
        Custom,
        Letter,
        Legal,
        Executive,
        A0,
        A1,
        A2,
        A3,
        A4,
        A5,
        A6,
        A7,
        B0,
        B1,
        B2,
        B3,
        B4,
        B5,
        B6,
        B7,
        C0,
        C1,
        C2,
        C3,
        C4,
        C5,
        C6,
        C7,
        EnvelopeC5,
        EnvelopeC6,
        EnvelopeDL,
        Paper11x17,
        LedgerTabloid
    }
}

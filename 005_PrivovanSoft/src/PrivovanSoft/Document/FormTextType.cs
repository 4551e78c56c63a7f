namespace PrivovanSoft.Document
{
    /// <summary>
    /// Kind of a text form field (RTF \fftypetxt 0 to 5).
    /// </summary>
    internal enum FormTextType
    {
        Regular,
        Number,
        Date,
        CurrentDate,
        CurrentTime,
        Calculation,
        RegularText = Regular
    }
}

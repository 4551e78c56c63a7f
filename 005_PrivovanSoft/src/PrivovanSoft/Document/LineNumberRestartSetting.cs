namespace PrivovanSoft.Document
{
    /// <summary>
    /// When line numbering restarts.
    /// </summary>
    internal enum LineNumberRestartSetting
    {
        None,
        NewPage,
        NewSection,
        Continuous
    }
}

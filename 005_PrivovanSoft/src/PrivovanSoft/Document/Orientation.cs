namespace PrivovanSoft.Document
{
    /// <summary>
    /// Page orientation.
    /// </summary>
    internal enum Orientation
    {
        Portrait,
        Landscape
    }
}

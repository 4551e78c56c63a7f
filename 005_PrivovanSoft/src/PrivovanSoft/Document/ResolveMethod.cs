namespace PrivovanSoft.Document
{
    /// <summary>
    /// Reads one property of a format: returns true and the value when the format holds it, else
    /// false, and the caller goes on to the format's owner (style, parent, document default).
    /// </summary>
    internal delegate bool ResolveMethod<T>(Format format, out T value, object[] args);
}

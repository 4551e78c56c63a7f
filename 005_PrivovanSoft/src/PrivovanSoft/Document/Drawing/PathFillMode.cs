namespace PrivovanSoft.Document.Drawing
{
    /// <summary>
    /// How a path region is filled; None leaves it unfilled, and the other values set normal,
    /// lightened or darkened shading of the fill.
    /// </summary>
    internal enum PathFillMode
    {
    /// <summary>
    /// No fill.
    /// </summary>
    None, 

    /// <summary>
    /// Patch is filled without any cahnges.
    /// </summary>
    Normal, 

    /// <summary>
    /// Path is filled with no lighting.
    /// </summary>
    Lighten, 

    /// <summary>
    /// Path is filled with no lighting.
    /// </summary>
    LightenLess, 

    /// <summary>
    /// Path is filled with no darkening.
    /// </summary>
    Darken,

    /// <summary>
    /// Path is filled with no darkening.
    /// </summary>
    DarkenLess
    }
}

/// <summary>
/// Two transparency states, transparent and opaque, stored as int values 1 and 2.
/// </summary>
internal enum ImageTransparency : int {
 TRANSPARENT = 1, 
 OPAQUE = 2
}

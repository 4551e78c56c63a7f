/// <summary>
/// Two flood fill modes held as int values: border is 0 and surface is 1.
/// </summary>
internal enum FloodFillMode : int {
 FLOODFILLBORDER = 0, 
 FLOODFILLSURFACE = 1
}

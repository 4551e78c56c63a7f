/// <summary>
/// Planar configuration choices: unknown is 0, contiguous is 1 and separate is 2.
/// </summary>
internal enum PlanarConfiguration : int {
 UNKNOWN = 0, 
 CONTIG = 1, 
 SEPARATE = 2
}

/// <summary>
/// A grid layout that maps a sample format forward or backward at an x, y and depth within a quad
/// node.
/// </summary>
internal interface IRangeMapper : Grid, Layout {
 SampleFormat MapForward(int x, int y, int depth, QuadNode node, SampleFormat format); 
 SampleFormat MapBackward(int x, int y, int depth, QuadNode node, SampleFormat format);
}

/// <summary>
/// A codec that maps an index and converts a sample format forward or back using an integer value.
/// </summary>
internal interface ICellTransform : ICodec2 {
 int ComputeIndex(int index); 
 SampleFormat Transform(SampleFormat format, int value); 
 SampleFormat InverseTransform(SampleFormat format, int value); 
}

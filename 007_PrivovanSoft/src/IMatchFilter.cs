/// <summary>
/// A writable filter that tests whether a given box's metrics match it.
/// </summary>
internal interface IMatchFilter : IWritable {
 bool Matches(IBoxMetrics box);
}

/// <summary>
/// A resource that reports both a start index and an end index.
/// </summary>
internal interface IIndexRange : Resource {
 int GetStartIndex();
 int GetEndIndex();
}

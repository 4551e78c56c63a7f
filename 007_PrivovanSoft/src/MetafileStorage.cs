/// <summary>
/// A choice between memory and disk metafile storage, numbered 1 and 2.
/// </summary>
internal enum MetafileStorage : int {
 MEMORYMETAFILE = 1, 
 DISKMETAFILE = 2
}

// Stand-in for the document's data cache, which no part holds; nothing on the paths built here
// reads from it.
internal sealed class DocumentDataCache
{
}

/// <summary>
/// Declares a static class that holds no members.
/// </summary>
static class StreamChunks {
}

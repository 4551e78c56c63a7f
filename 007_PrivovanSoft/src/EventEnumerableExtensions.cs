internal static class EventEnumerableExtensions
{
}

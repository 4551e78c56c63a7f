internal static partial class EventEnumerableExtensions
{
}

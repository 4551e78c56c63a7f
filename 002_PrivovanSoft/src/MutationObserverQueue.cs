/// <summary>
/// Empty sealed class tagged with an ObserverAttribute naming MutationObserver.
/// </summary>
[ObserverAttribute("MutationObserver")]
internal sealed class MutationObserverQueue
{
}

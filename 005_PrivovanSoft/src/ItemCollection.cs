using System.Collections.ObjectModel;

/// <summary>
/// Collection of uj items with no behavior beyond the base Collection.
/// </summary>
internal sealed class ItemCollection : System.Collections.ObjectModel.Collection<uj>
{
    internal ItemCollection()
    {
    }
}

/// <summary>
/// Joins several rules: a pair matches only when each contained rule matches it, and the key joins
/// the contained rules' key strings in list order.
/// </summary>
internal sealed class CompositeRule : ItemCollection4, IRule
{
    public CompositeRule()
    {
    }

    public bool Matches(IMeasurable first, IMeasurable second)
    {
        // Stops at the first rule that fails; with no items, every pair matches.
        for (int i = 0; i < this.items.Count; i++)
        {
            if (!this.items[i].Matches(first, second))
            {
                return false;
            }
        }
        return true;
    }

    public void iTFgZ(ElementWriter writer)
    {
        writer.h2Fgu(this.items);
    }

    protected override string BuildKey()
    {
        string[] array = new string[this.items.Count];
        for (int i = 0; i < this.items.Count; i++)
        {
            array[i] = this.items[i].iTFgZ();
        }
        return string.Concat(array);
    }
}

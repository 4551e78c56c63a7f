/*
 * Yields the FieldNode children of a field in content order; when recursive is set, each child is
 * followed at once by its own descendants, so the walk is depth-first.
 */
using System.Collections.Generic;
using System.Linq;

internal static partial class FormFieldRenderer
{
    internal static IEnumerable<FieldNode> EnumerateFieldItems(FieldNode field, bool recursive)
    {
        foreach (FieldNode child in field.GetContent().OfType<FieldNode>())
        {
            yield return child;
            if (recursive)
            {
                foreach (FieldNode descendant in FormFieldRenderer.EnumerateFieldItems(child, true))
                {
                    yield return descendant;
                }
            }
        }
    }
}

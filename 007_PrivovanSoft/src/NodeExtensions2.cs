using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Extension methods for document nodes.
/// </summary>
internal static class NodeExtensions2
{
    /// <summary>
    /// Gets the owning element of the node.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <returns>The owning element, or null when the node has no window.</returns>
    public static ElementKind2 GetOwner(this IMeasurable node) {
        // A null node throws; a node with no window returns null.
        node = node ?? throw new ArgumentNullException(@"node");
        IWindow window = ((CompletionOption)node).Owner?.Window;
        if (window == null) {
            return null;
        }
        return NodeFactory3.Create(window, node, (string)null);
    }

    /// <summary>
    /// Sets an attribute on every styled node of the collection.
    /// </summary>
    /// <typeparam name="T">The node collection type.</typeparam>
    /// <param name="nodes">The node collection.</param>
    /// <param name="name">The attribute name.</param>
    /// <param name="value">The attribute value.</param>
    /// <returns>The same node collection.</returns>
    public static T SetAttribute<T>(this T nodes, string name, string value) where T : class, IEnumerable<IMeasurable> {
        // Only StyledNode items are changed; other nodes are passed over silently.
        if (nodes is null) throw new ArgumentNullException(@"This IEnumerable is null");
        name = name ?? throw new ArgumentNullException(@"Value");
        // A null value is passed through to the element rather than rejected.
        foreach (StyledNode node in nodes.OfType<StyledNode>()) {
            ((ElementWrapper2)NodeAccess.GetElement(node))?.SetAttributeValue(name, value, (string)null);
        }
        return nodes;
    }

    /// <summary>
    /// Sets the given attributes on every styled node of the collection.
    /// </summary>
    /// <typeparam name="T">The node collection type.</typeparam>
    /// <param name="nodes">The node collection.</param>
    /// <param name="attributes">The attribute names and values.</param>
    /// <returns>The same node collection.</returns>
    public static T SetAttributes<T>(this T nodes, IEnumerable<KeyValuePair<string, string>> attributes) where T : class, IEnumerable<IMeasurable> {
        // The attribute sequence is read again for each node, so it must be safe to enumerate more
        // than once.
        if (nodes is null) throw new ArgumentNullException(@"This IEnumerable is null");
        attributes = attributes ?? throw new ArgumentNullException(@"Value");
        // For a duplicate key, the later pair is applied after the earlier one on the same node.
        foreach (StyledNode node in nodes.OfType<StyledNode>()) {
            foreach (KeyValuePair<string, string> el in attributes) {
                ((ElementWrapper2)NodeAccess.GetElement(node))?.SetAttributeValue(el.Key, el.Value, (string)null);
            }
        }
        return nodes;
    }

    /// <summary>
    /// Sets the properties of an object as attributes on every styled node of the collection.
    /// </summary>
    /// <typeparam name="T">The node collection type.</typeparam>
    /// <param name="nodes">The node collection.</param>
    /// <param name="value">The object whose properties are used.</param>
    /// <returns>The same node collection.</returns>
    public static T SetAttributesFromObject<T>(this T nodes, object value) where T : class, IEnumerable<IMeasurable> {
        // Property names become attribute names; the work is left to SetAttributes.
        Dictionary<string, string> attributes = CollectionExtensions.ToDictionary(value);
        return NodeExtensions2.SetAttributes(nodes, (IEnumerable<KeyValuePair<string, string>>)attributes);
    }
}

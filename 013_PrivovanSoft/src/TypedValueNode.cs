/// <summary>
/// Represents a node that carries a typed value.
/// </summary>
internal sealed class TypedValueNode : BindingBase
{
    /// <summary>
    /// Priority is kept only in this field; it is not passed to the base or added as an attribute.
    /// </summary>
    private int priority;

    /// <summary>Initializes a new instance of the <see cref="TypedValueNode"/> class.</summary>
    /// <param name="name">The name of the node.</param>
    /// <param name="required">Whether the node is required.</param>
    /// <param name="value">The value stored on the node.</param>
    /// <param name="priority">The priority of the node.</param>
    /// <param name="annotation">The annotation stored on the node.</param>
    internal TypedValueNode(string name, bool required, int value, int priority, Annotation annotation)
        : base(name, required ? ConditionKind.Required : ConditionKind.Optional)
    {
        // The value goes in before the annotation. The required flag only chooses between Required
        // and Optional.
        this.AddAttribute(value);
        this.AddAttribute(annotation);
        this.priority = priority;
    }

    internal TypedValueNode() :
        base()
    {
    }
    internal TypedValueNode(string name, ConditionKind kind) :
        base(name, kind)
    {
    }

    /// <summary>Create a new <see cref="TypedValueNode"/> instance.</summary>
    /// <param name="name">The name of the node.</param>
    /// <param name="annotation">The annotation stored on the node.</param>
    /// <param name="offset">Offset where the content begins.</param>
    /// <param name="length">Length of the content.</param>
    internal static TypedValueNode CreateWithAnnotation(string name, Annotation annotation, long offset, long length)
    {
        TypedValueNode alternateContent1 = new TypedValueNode(name, ConditionKind.Composite);

        // The name is used twice: as the composite node's own name and as a child.
        alternateContent1.AddChild(name);
        alternateContent1.AddAttribute(annotation);
        alternateContent1.AddAttribute(offset);
        // Offset is an ordinary attribute, but length goes through AddLength.
        alternateContent1.AddLength(length);
        return alternateContent1;
    }

    /// <summary>
    /// Creates a new <see cref="TypedValueNode"/> instance.
    /// </summary>
    /// <param name="name">The name of the node.</param>
    internal static TypedValueNode CreatePlain(string name)
    {
        // Carries only a name and kind, with no attributes or children.
        return new TypedValueNode(name, ConditionKind.Plain);
    }

    internal static TypedValueNode CreateMarked(string name)
    {
        return new TypedValueNode(name, ConditionKind.Marked);
    }
}

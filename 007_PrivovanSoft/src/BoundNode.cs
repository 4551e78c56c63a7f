/*
 * Base for nodes that hang off a parent context and may carry a binding; both setters check that
 * context and binding belong to the same document before storing. Lookups go through Evaluate,
 * which asks the node's own getter first and then hands the request to the context, so a value
 * resolves up the parent chain.
 */
using System;

internal abstract class BoundNode
{
    private Context context;
    protected Binding binding;

    protected BoundNode()
    {
        context = null;
        binding = null;
    }

    internal Context GetContext()
    {
        return context;
    }

    internal void SetContext(Context value)
    {
        // Null clears the context at any time; a non-null context may only replace null, and it
        // must share the document that an existing binding points to.
        if (value != null)
		{
			if (context != null)
			{
				throw new InvalidOperationException("Can't assign non-null on non-null.");
            }
            if (!(this is IndexedSlot) && value is Binding)
			{
                if (binding != null)
				{
					throw new InvalidOperationException("Can't assign font on font.");
                }
            }
            if (binding != null && binding.kld() != value.X8FgZ())
			{
				throw new InvalidOperationException("Can't assign font on unrelated parent.");
            }
        }

        context = value;

        // Runs after the field is stored, so overrides see the new context, including after it is
        // cleared.
        OnContextChanged();
    }

    protected virtual void SetBinding(Binding value)
	{
        if (value != null)
		{
			// Cell2 instances never accept a binding, nor do nodes other than IndexedSlot whose
			// context is itself a Binding.
			if ((!(this is IndexedSlot) && context is Binding) || this is Cell2)
			{
				throw new InvalidOperationException("Can't set ParentFont for a font's subordinate.");
            }
            if (context is StyleBundle && (context as StyleBundle).GetDocument() != value.kld())
			{
				throw new InvalidOperationException("Can't assign font on unrelated parent.");
            }
            if (value.kld() == null || (this.GetDocument() != null && value.kld() != this.GetDocument()))
			{
				throw new InvalidOperationException("Inconsistent parent fonts.");
            }
        }

        binding = value;
    }

    public DocumentModel GetDocument()
	{
		if (context != null)
		{
			return context.X8FgZ();
        }

		return null;
    }

    public virtual void ClearBinding()
	{
        binding = null;
    }

    internal virtual void OnContextChanged()
	{

    }

    internal virtual BoundNode Bind(ReferenceResolver resolver)
	{
		throw new NotSupportedException();
    }

    internal T1 Evaluate<T1>(CacheGetter<T1> getter, object[] args)
	{
		T1 result;
        if (getter(this, out result, args))
        {
            return result;
        }

        // When the node's own getter gives no answer, the request passes to the context; with no
        // context the type's default is returned.
        if (context != null)
		{
			return context.X8FgZ<T1>(this, getter, args);
        }

        return default(T1);
    }

    internal System.Nullable<bool> Evaluate(CacheGetter<System.Nullable<bool>> getter, object[] args)
	{
		System.Nullable<bool> result;

        // Try our own method.
        if (getter(this, out result, args))
        {
            return result;
        }

        if (context != null)
        {
            return context.X8FgZ(this, getter, args);
        }

        return default(System.Nullable<bool>);
    }

    internal T1 TryEvaluate<T1>(CacheGetter<T1> getter, object[] args)
	{
        // Unlike Evaluate, this never consults the context.
        T1 result;

        // Try our own method.
        if (getter(this, out result, args))
        {
            return result;
        }

        return default(T1);
    }

    internal virtual ReferenceCounted AsReferenceCounted()
	{
		throw new NotSupportedException();
    }
}

/*
 * Extension methods that read and write a per-symbol value on the element that hosts a
 * PathAppearance, using getter and setter pairs from ChangeSet.PropertyAccessors. TryGetHandler
 * returns the getter's result on the host key's Changes, or on ChangeSet.Default when that result
 * is null. RegisterHandler stamps the value with the host's key. It then passes the host a style
 * action whose closure calls the setter on the given properties' Changes.
 */
using System;
using SkiaSharp;

internal static class NodeFactory2
{
    
    public static VisitableNode GetContext(this GlyphRun run)
    {
        return run.GetNode();
    }

    public static bool RegisterHandler(this PathAppearance appearance, Symbol symbol, VisitableNode value)
    {
        NodeFactory2.HandlerClosure closure = new NodeFactory2.HandlerClosure();
        closure.context = value;
        if (appearance == null)
        {
            throw new ArgumentNullException("P_0");
        }
        if (symbol == null)
        {
            throw new ArgumentNullException("P_1");
        }
        if (closure.context == null)
        {
            throw new ArgumentNullException("value");
        }
        // Both branches return false, even after the action has been queued, so the result does
        // not show whether the symbol had accessors.
        if (ChangeSet.PropertyAccessors.TryGetValue(symbol, out closure.handlers))
        {
            // The cast to LayoutNode3 throws InvalidCastException if the host is any other type.
            closure.context = NodeKeyExtensions.AssignKey(closure.context, ((LayoutNode3)appearance.Host()).Key());
            appearance.Host().ApplyStyleAction(new Action<StyledObject2, ElementProperties>(closure.Dispatch), true);
            return false;
        }
        return false;
    }

    
    public static bool TryGetHandler(this PathAppearance appearance, Symbol symbol, out VisitableNode handler)
    {
        if (appearance == null)
        {
            throw new ArgumentNullException("cf");
        }
        if (symbol == null)
        {
            throw new ArgumentNullException("prop");
        }
        ValueTuple<Func<ChangeSet, VisitableNode>, Action<ChangeSet, VisitableNode>> accessors;
        if (ChangeSet.PropertyAccessors.TryGetValue(symbol, out accessors))
        {
            // Returns true whenever the symbol has accessors, even if the fallback to
            // ChangeSet.Default also yields null.
            handler = accessors.Item1(appearance.Host().Key().Changes);
            if (handler == null)
            {
                handler = accessors.Item1(ChangeSet.Default);
            }
            return true;
        }
        handler = null;
        return false;
    }

    
    /// <summary>
    /// Holds the accessor pair and the keyed value for the deferred Dispatch call; only Item2, the
    /// setter, is used.
    /// </summary>
    private sealed class HandlerClosure
    {
        
        public ValueTuple<Func<ChangeSet, VisitableNode>, Action<ChangeSet, VisitableNode>> handlers;

        
        public VisitableNode context;

        
        internal void Dispatch(StyledObject2 owner, ElementProperties properties)
        {
            this.handlers.Item2(properties.Changes, this.context);
        }
    }
}

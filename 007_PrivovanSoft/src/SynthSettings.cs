using System;
using System.Collections.Generic;

internal sealed partial class SynthSettings
{
    private int bufferSize;

    private DqKind mode;

    private double gain;

    private bool isBypassed;

    private bool isEnabled;

    private F8Kind filterType;

    private bool isMuted;

    private bool isSoloed;

    private int channelCount;

    private bool isInverted;

    private StrokeStyle2 primaryEnvelope;

    private StrokeStyle2 secondaryEnvelope;

    private ek metadata;

    private bool isDirty;

    internal SynthSettings(DocumentModel document)
    {
        ControlNode firstNode = new ControlNode(document, new NodeAxis[]
        {
            new LineBreak(document, (BreakKind)6)
        });
        firstNode.PrimaryLink().y(0.0);
        firstNode.PrimaryLink().Z((AlignmentMode)2);
        firstNode.PrimaryLink().u(1.0);
        ControlNode secondNode = new ControlNode(document, new NodeAxis[]
        {
            new LineBreak(document, (BreakKind)7)
        });
        secondNode.PrimaryLink().y(0.0);
        secondNode.PrimaryLink().Z((AlignmentMode)2);
        secondNode.PrimaryLink().u(1.0);
        this.primaryEnvelope = new StrokeStyle2((LoadMode)1);
        this.k = new ScopeList(document, new NodeKind[0]);
        this.k.Add(firstNode);
        this.p = new ScopeList(document, new NodeKind[0]);
        this.p.Add(secondNode);
        this.secondaryEnvelope = new StrokeStyle2((LoadMode)0);
        this.I = new ScopeList(document, new NodeKind[0]);
        this.I.Add(firstNode.Ancestors(true));
        this.d = new ScopeList(document, new NodeKind[0]);
        this.d.Add(secondNode.Ancestors(true));
        this.metadata = new ek();
        // Defaults go through the setters, so BufferSize is clamped here like any other value. 100
        // is inside the range and stays 100.
        this.BufferSize(100);
        this.Mode((DqKind)0);
        this.Gain(UnitConverter2.ConvertUnits(720.0, (UnitKind)6, (UnitKind)0));
        this.FilterType((F8Kind)0);
        this.IsBypassed(false);
        this.IsEnabled(true);
        this.IsMuted(true);
        this.IsInverted(false);
        this.IsSoloed(false);
        this.ChannelCount(15);
        this.IsDirty(false);
    }

    public int BufferSize()
    {
        return this.bufferSize;
    }

    public void BufferSize(int value)
    {
        // Clamps to 10..500: 5 becomes 10, 800 becomes 500 and 250 stays 250.
        this.bufferSize = Math.Max(10, Math.Min(500, value));
    }

    public DqKind Mode()
    {
        return this.mode;
    }

    public void Mode(DqKind value)
    {
        this.mode = value;
    }

    public double Gain()
    {
        return this.gain;
    }

    public void Gain(double value)
    {
        this.gain = value;
    }

    public bool IsBypassed()
    {
        return this.isBypassed;
    }

    public void IsBypassed(bool value)
    {
        this.isBypassed = value;
    }

    public bool IsEnabled()
    {
        return this.isEnabled;
    }

    public void IsEnabled(bool value)
    {
        this.isEnabled = value;
    }

    public F8Kind FilterType()
    {
        return this.filterType;
    }

    public void FilterType(F8Kind value)
    {
        this.filterType = value;
    }

    public bool IsMuted()
    {
        return this.isMuted;
    }

    public void IsMuted(bool value)
    {
        this.isMuted = value;
    }

    public bool IsSoloed()
    {
        return this.isSoloed;
    }

    public void IsSoloed(bool value)
    {
        this.isSoloed = value;
    }

    public int ChannelCount()
    {
        return this.channelCount;
    }

    public void ChannelCount(int value)
    {
        // Unlike BufferSize, no range is applied here.
        this.channelCount = value;
    }

    public bool IsInverted()
    {
        return this.isInverted;
    }

    public void IsInverted(bool value)
    {
        this.isInverted = value;
    }

    public StrokeStyle2 PrimaryEnvelope()
    {
        return this.primaryEnvelope;
    }

    public ScopeList PrimaryChain()
    {
        return this.k;
    }

    public ScopeList SecondaryChain()
    {
        return this.p;
    }

    public StrokeStyle2 SecondaryEnvelope()
    {
        return this.secondaryEnvelope;
    }

    public ScopeList TertiaryChain()
    {
        return this.I;
    }

    public ScopeList QuaternaryChain()
    {
        return this.d;
    }

    public ek Metadata()
    {
        return this.metadata;
    }

    public bool IsDirty()
    {
        return this.isDirty;
    }

    public void IsDirty(bool value)
    {
        this.isDirty = value;
    }

    internal SynthSettings CloneWithContext(ReferenceResolver context)
    {
        // The clone is built on context.GetTarget(), the same document the nodes are mapped into
        // below.
        SynthSettings clone = new SynthSettings(context.GetTarget());
        clone.BufferSize(this.BufferSize());
        clone.Mode(Mode());
        clone.Gain(Gain());
        clone.IsBypassed(IsBypassed());
        clone.IsEnabled(this.IsEnabled());
        clone.FilterType(FilterType());
        clone.IsMuted(this.IsMuted());
        clone.IsSoloed(this.IsSoloed());
        clone.ChannelCount(ChannelCount());
        clone.IsInverted(this.IsInverted());
        // Every scalar goes through its setter. BufferSize was clamped when it was stored, so
        // copying it changes nothing.
        clone.IsDirty(this.IsDirty());
        // Each envelope is taken from Clone() on the source envelope rather than assigned
        // directly.
        clone.primaryEnvelope = this.primaryEnvelope.Clone();
        clone.secondaryEnvelope = this.secondaryEnvelope.Clone();
        clone.k.Clear();
        foreach (ElementNode2 node in this.k)
        {
            // Each node is mapped with MapToContext on the target document, passing true and the
            // context. Mapped nodes are appended in source order, so list order is kept.
            ElementNode2 value = context.GetTarget().MapToContext<ElementNode2>(node, true, context);
            clone.k.Add(value);
        }
        clone.p.Clear();
        foreach (ElementNode2 node2 in this.p)
        {
            ElementNode2 value2 = context.GetTarget().MapToContext<ElementNode2>(node2, true, context);
            clone.p.Add(value2);
        }
        clone.I.Clear();
        foreach (ElementNode2 node3 in this.I)
        {
            ElementNode2 value3 = context.GetTarget().MapToContext<ElementNode2>(node3, true, context);
            clone.I.Add(value3);
        }
        clone.d.Clear();
        foreach (ElementNode2 node4 in this.d)
        {
            ElementNode2 value4 = context.GetTarget().MapToContext<ElementNode2>(node4, true, context);
            clone.d.Add(value4);
        }
        // Metadata pairs are added one by one to the ek created by the clone's constructor.
        foreach (KeyValuePair<string, string> keyValuePair in this.metadata)
        {
            clone.metadata.Add(keyValuePair.Key, keyValuePair.Value);
        }
        return clone;
    }
}

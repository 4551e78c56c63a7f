/*
 * Holds an element's properties in the map tyr and reads most of them through PropertyLookup.acdq,
 * which yields a sequence of nodes; getters take the first node in that sequence that has the key.
 * Value and flag setters write back into that same sequence, falling back to FindFirstChild or
 * tyr. FillDefaults and MoveTo copy the iha, iey and iaz keys between nodes. CopyFrom copies
 * properties from another element into this context. CreateFromBag picks the concrete subtype from
 * iha and the iey flag bits.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal abstract partial class ChartElement : ChartLayer
{
    private protected ChartElement(ChainedHashMap source) : base(source)
    {
        // mlm is created once per element and handed out by GetScope.
        mlm = new ProfileSet(this);
    }

    public ProfileSet GetScope()
    {
        return mlm;
    }

    public sealed override NodeKind3 GetKind()
    {
        return (NodeKind3)0x14;
    }

    public SourceNode GetSourceNode()
    {
        return (SourceNode)tys;
    }

    private protected virtual object FindFirstValue()
    {
        // Returns the idk value of the first node in the sequence that has one, or null when none
        // does.
        return PropertyLookup.acdq(tyr, true).Select(node => node.ContainsKey(PropertyKey.idk) ? node[PropertyKey.idk] : null).OfType<DataValue>().FirstOrDefault();
    }

    private protected virtual void WriteFirstValue(object value)
    {
        var node = PropertyLookup.acdq(tyr, true).FirstOrDefault();
        // Null or the DataValue.tlo() value clears idk from the first node instead of storing it.
        if (value == null || value == DataValue.tlo())
        {
            node?.Remove(PropertyKey.idk);
            return;
        }
        if (node == null)
        {
            // With no node in the sequence, the value goes into FindFirstChild(), or into tyr when
            // that is null.
            node = FindFirstChild() ?? tyr;
        }
        node[PropertyKey.idk] = (DataValue)value;
    }

    public object GetValue()
    {
        return FindFirstValue();
    }

    public void SetValue(object value)
    {
        WriteFirstValue(value);
    }

    public bool IsFlagTwoSet()
    {
        return tyu(2);
    }

    public void SetFlagTwo(bool value)
    {
        tyu(value, 2);
    }

    public string GetQualifiedName()
    {
        bool needsSeparator = false;
        var builder = new System.Text.StringBuilder();
        // Each part is inserted at the front, so the result runs from the last node in the
        // sequence to the first. Nodes giving "c", "b", "a" produce "a.b.c".
        foreach (var node in PropertyLookup.acdq(tyr, true))
        {
            var partialName = (StringValue)PropertyLookup.acds(node, PropertyKey.ixr, true, ValueKind.String);
            if (needsSeparator)
            {
                builder.Insert(0, '.');
            }
            // After a node where mcl() is true, a separator follows only if that node supplied a
            // part. Other nodes always request one.
            if (node.mcl())
            {
                needsSeparator = partialName != null;
            }
            else
            {
                needsSeparator = true;
            }
            if (partialName != null)
            {
                builder.Insert(0, partialName.ToString());
            }
        }
        return builder.ToString();
    }

    public void ValidateName(string value)
    {
        // Null is checked as an empty string.
        if (value == null)
        {
            value = string.Empty;
        }
        // akez result 1 or 2 throws InvalidOperationException with different messages. Any other
        // result accepts the name.
        switch (akez(value))
        {
            case 1:
                throw new InvalidOperationException(Messages.qrh(-835454391));
            case 2:
                throw new InvalidOperationException(Messages.qrh(-835454366));
        }
    }

    public bool IsFlagFourSet()
    {
        return tyu(4);
    }

    public void SetFlagFour(bool value)
    {
        tyu(value, 4);
    }

    public bool IsFlagOneSet()
    {
        return HasFlagBits(1);
    }

    public void SetFlagOne(bool value)
    {
        SetFlagBits(value, 1);
    }

    public string GetDescription()
    {
        if (PropertyLookup.acds(tyr, PropertyKey.izn, true, ValueKind.String) is StringValue description)
        {
            return description.ToString();
        }
        return null;
    }

    public void SetDescription(string value)
    {
        if (value == null)
        {
            tyr.Remove(PropertyKey.izn);
            return;
        }
        tyr[PropertyKey.izn] = StringValue.pjm(value);
    }

    private protected virtual object FindContent()
    {
        // Returns the first node in the sequence that is itself a DataValue, or null.
        return PropertyLookup.acdq(tyr, true).Select(node => node as DataValue).OfType<DataValue>().FirstOrDefault();
    }

    private protected virtual void RejectContentWrite(object value)
    {
        // By default content is read-only: every write throws unless a subclass overrides this.
        throw new InvalidOperationException();
    }

    public object GetContent()
    {
        return FindContent();
    }

    public void SetContent(object value)
    {
        RejectContentWrite(value);
    }

    public override string ToString()
    {
        return string.Format(Messages.qrh(-835468383), GetQualifiedName(), GetContent());
    }

    private protected ChainedHashMap FindFirstChild()
    {
        var child = PropertyLookup.acdq(tyr, false).FirstOrDefault();
        if (child == null)
        {
            return null;
        }
        return child;
    }

    private protected bool HasFlagBits(int mask)
    {
        // Only the first iey that is a NumberValue is used. If that value is not an AlignmentCode,
        // the result is false.
        AlignmentCode flags = PropertyLookup.acdq(tyr, true).Select(node => node.ContainsKey(PropertyKey.iey) ? node[PropertyKey.iey] : null).OfType<NumberValue>().FirstOrDefault() as AlignmentCode;
        return flags != null && (flags.pmw() & mask) != 0;
    }

    private protected void SetFlagBits(bool value, int mask)
    {
        // The bits are updated on the first node holding an iey AlignmentCode, wherever it sits in
        // the sequence. Existing 5 with mask 2 set gives 7, and with mask 4 cleared gives 1.
        var entry = PropertyLookup.acdq(tyr, true).Select(node => new bfn<ChainedHashMap, AlignmentCode>(node, node.ContainsKey(PropertyKey.iey) ? node[PropertyKey.iey] as AlignmentCode : null)).FirstOrDefault(pair => pair.qgj() != null);
        if (entry != null)
        {
            entry.qgi()[PropertyKey.iey] = AlignmentCode.pmw(value ? (entry.qgj().pmw() | mask) : (entry.qgj().pmw() & ~mask));
            return;
        }
        // With no flags anywhere, clearing does nothing, while setting writes just the mask.
        if (value)
        {
            (FindFirstChild() ?? tyr)[PropertyKey.iey] = AlignmentCode.pmw(mask);
        }
    }

    internal virtual void FillDefaults()
    {
        // Each of iha, iey and iaz that tyr lacks is copied in from the first node of acdq(tyr,
        // false) that has it.
        if (!tyr.ContainsKey(PropertyKey.iha))
        {
            var fieldType = PropertyLookup.acdq(tyr, false).Select(node => node.ContainsKey(PropertyKey.iha) ? node[PropertyKey.iha] : null).OfType<PropertyKey>().FirstOrDefault();
            if (fieldType != null)
            {
                tyr[PropertyKey.iha] = fieldType;
            }
        }
        if (!tyr.ContainsKey(PropertyKey.iey))
        {
            var flags = PropertyLookup.acdq(tyr, false).Select(node => node.ContainsKey(PropertyKey.iey) ? node[PropertyKey.iey] : null).OfType<AlignmentCode>().FirstOrDefault();
            // Zero flags are not copied, so tyr keeps no explicit iey of 0.
            if (flags != null && flags.pmw() != 0)
            {
                tyr[PropertyKey.iey] = flags;
            }
        }
        if (!tyr.ContainsKey(PropertyKey.iaz))
        {
            var appearance = PropertyLookup.acdq(tyr, false).Select(node => node.ContainsKey(PropertyKey.iaz) ? node[PropertyKey.iaz] : null).OfType<StringValue>().FirstOrDefault();
            if (appearance != null)
            {
                tyr[PropertyKey.iaz] = appearance;
            }
        }
        // After the defaults, tyr is handed to almd.
        tyr.__nf4d0480e335075e9089aa0a7().alxj().ackg().almd(tyr);
    }

    private protected virtual void MoveTo(ChainedHashMap target)
    {
        // Each of iha, iey and iaz is always removed from tyr. It is written to target only if no
        // node of acdq(target, true) already has that key, so values already there win.
        if (tyr.TryGetValue(PropertyKey.iha, out var fieldType))
        {
            tyr.Remove(PropertyKey.iha);
            if (!PropertyLookup.acdq(target, true).Any(node => node.ContainsKey(PropertyKey.iha)))
            {
                target[PropertyKey.iha] = fieldType;
            }
        }
        if (tyr.TryGetValue(PropertyKey.iey, out var flags))
        {
            tyr.Remove(PropertyKey.iey);
            if (!PropertyLookup.acdq(target, true).Any(node => node.ContainsKey(PropertyKey.iey)))
            {
                target[PropertyKey.iey] = flags;
            }
        }
        if (tyr.TryGetValue(PropertyKey.iaz, out var appearance))
        {
            tyr.Remove(PropertyKey.iaz);
            if (!PropertyLookup.acdq(target, true).Any(node => node.ContainsKey(PropertyKey.iaz)))
            {
                // A PdfNode appearance is copied through __nf4d0480e335075e9089aa0a7(true) before
                // storing. Other values are stored directly.
                target[PropertyKey.iaz] = appearance is PdfNode pdfNode ? pdfNode.__nf4d0480e335075e9089aa0a7(true) : appearance;
            }
        }
        // Once the keys have moved, toe receives both tyr and target.
        tyr.__nf4d0480e335075e9089aa0a7().alxj().ackg().toe(tyr, target);
    }

    private protected override void CopyFrom(ChartLayer other)
    {
        // The base copy runs first. The keys below then overwrite whatever it set for them.
        base.CopyFrom(other);
        ChartContext context = PropertyAccess.mfh((ChartNode)this).__nf4d0480e335075e9089aa0a7();
        if (PropertyLookup.acds(PropertyAccess.mfh((ChartNode)other), PropertyKey.iht, true, ValueKind.Name) is PropertyKey highlight)
        {
            PropertyAccess.mfh((ChartNode)this)[PropertyKey.iht] = highlight;
        }
        if (PropertyLookup.acds(PropertyAccess.mfh((ChartNode)other), PropertyKey.imx, true, ValueKind.Dictionary) is ChainedHashMap appearanceCharacteristics)
        {
            // Both imx and hxz dictionaries pass through ValueMapper.mdb into this element's
            // context before being stored.
            PropertyAccess.mfh((ChartNode)this)[PropertyKey.imx] = ValueMapper.mdb(appearanceCharacteristics, context).__nf4d0480e335075e9089aa0a7(false);
        }
        if (PropertyLookup.acds(PropertyAccess.mfh((ChartNode)other), PropertyKey.hxz, true, ValueKind.Dictionary) is ChainedHashMap actions)
        {
            PropertyAccess.mfh((ChartNode)this)[PropertyKey.hxz] = ValueMapper.mdb(actions, context).__nf4d0480e335075e9089aa0a7(false);
        }
        var defaultAppearance = PropertyLookup.acdq(PropertyAccess.mfh((ChartNode)other), true).Select(node => node.ContainsKey(PropertyKey.iaz) ? node[PropertyKey.iaz] : null).OfType<StringValue>().FirstOrDefault();
        if (defaultAppearance != null)
        {
            var sourceContext = PropertyAccess.mfh((ChartNode)other).__nf4d0480e335075e9089aa0a7();
            // Resources are copied only when the other element has a context that differs from
            // this one and that context has resources.
            if (sourceContext != null && sourceContext != context && sourceContext.alxj().amib(false) is dmh sourceResources)
            {
                var parsed = new bff();
                // The appearance string is parsed, and its first qcc entry names the style whose
                // resource must exist in the target.
                Canvas.pzb(sourceContext, defaultAppearance.ToString(), parsed, sourceResources);
                if (parsed.qey.qcc != null)
                {
                    var style = StyledElement.FromNode((ChainedHashMap)TagHelpers.mht(parsed.qey.qcc, 0, ValueKind.Dictionary));
                    var targetResources = context.alxj().amib(true);
                    var styleKey = (from entry in sourceResources.amgq()
                                    where entry.Value == style
                                    select entry.Key).FirstOrDefault();
                    // The style is copied in under its key only when the target lacks that key, so
                    // existing target entries are kept.
                    if (styleKey != null && !targetResources.amgq().mcv(styleKey))
                    {
                        var copiedStyle = StyledElement.FromNode((ChainedHashMap)ValueMapper.mdb((PdfNode)((ChartNode)style).__n1758cd16148759d64e129660(), context));
                        targetResources.amgq().mcw(styleKey, copiedStyle);
                    }
                }
            }
            // The appearance string itself is copied in every case where one was found, even if no
            // resource was copied.
            PropertyAccess.mfh((ChartNode)this)[PropertyKey.iaz] = defaultAppearance;
        }
        var fieldType = PropertyLookup.acdq(PropertyAccess.mfh((ChartNode)other), true).Select(node => node.ContainsKey(PropertyKey.iha) ? node[PropertyKey.iha] : null).OfType<PropertyKey>().FirstOrDefault();
        if (fieldType != null)
        {
            PropertyAccess.mfh((ChartNode)this)[PropertyKey.iha] = fieldType;
        }
        var partialName = PropertyLookup.acdq(PropertyAccess.mfh((ChartNode)other), true).Select(node => node.ContainsKey(PropertyKey.ixr) ? node[PropertyKey.ixr] : null).OfType<StringValue>().FirstOrDefault();
        if (partialName != null)
        {
            PropertyAccess.mfh((ChartNode)this)[PropertyKey.ixr] = partialName;
        }
        if (PropertyLookup.acds(PropertyAccess.mfh((ChartNode)other), PropertyKey.izn, true, ValueKind.String) is StringValue description)
        {
            PropertyAccess.mfh((ChartNode)this)[PropertyKey.izn] = description;
        }
        if (PropertyLookup.acds(PropertyAccess.mfh((ChartNode)other), PropertyKey.iys, true, ValueKind.String) is StringValue mappingName)
        {
            PropertyAccess.mfh((ChartNode)this)[PropertyKey.iys] = mappingName;
        }
        var flags = PropertyLookup.acdq(PropertyAccess.mfh((ChartNode)other), true).Select(node => node.ContainsKey(PropertyKey.iey) ? node[PropertyKey.iey] : null).OfType<AlignmentCode>().FirstOrDefault();
        // Zero flags are skipped, as in FillDefaults.
        if (flags != null && flags.pmw() != 0)
        {
            PropertyAccess.mfh((ChartNode)this)[PropertyKey.iey] = flags;
        }
    }

    internal static ChartElement CreateFromBag(ChainedHashMap source)
    {
        var fieldType = PropertyLookup.acdq(source, true).Select(node => node.ContainsKey(PropertyKey.iha) ? node[PropertyKey.iha] as PropertyKey : null).FirstOrDefault(kind => kind != null);
        // A missing iha and izs both produce a TextAnnotation.
        if (fieldType == null || fieldType.Equals(PropertyKey.izs))
        {
            return TextAnnotation.mrq(source);
        }
        if (fieldType.Equals(PropertyKey.hya))
        {
            int flags = (PropertyLookup.acdq(source, true).Select(node => node.ContainsKey(PropertyKey.iey) ? node[PropertyKey.iey] as AlignmentCode : null).FirstOrDefault(value => value != null) as AlignmentCode)?.pmw() ?? 0;
            // The 0x10000 bit is tested before 0x8000, so flags 0x18000 yield TitleLabel. Flags
            // absent count as 0, which gives LabelShape.
            if ((flags & 0x10000) != 0)
            {
                return TitleLabel.afxe(source);
            }
            if ((flags & 0x8000) != 0)
            {
                return SeriesLabel.afxh(source);
            }
            return LabelShape.trn(source);
        }
        if (fieldType.Equals(PropertyKey.hza))
        {
            // For hza, the 0x20000 bit selects WidgetAnnotation, and otherwise ChartSeries is
            // built.
            if ((((PropertyLookup.acdq(source, true).Select(node => node.ContainsKey(PropertyKey.iey) ? node[PropertyKey.iey] as AlignmentCode : null).FirstOrDefault(value => value != null) as AlignmentCode)?.pmw() ?? 0) & 0x20000) != 0)
            {
                return WidgetAnnotation.afwa(source);
            }
            return ChartSeries.mjb(source);
        }
        if (fieldType.Equals(PropertyKey.ivj))
        {
            return SignatureTimestamper.acnj(source);
        }
        // Any other iha value throws an unsupported-value TagException, reported against ixk.
        throw TagException.CreateUnsupported(source, PropertyKey.ixk, fieldType, ValueKind.Name);
    }
}

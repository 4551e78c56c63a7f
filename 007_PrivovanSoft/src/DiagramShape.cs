/*
 * Wraps a dictionary-backed field of kind RadioButton. It keeps a shared value under Symbol.fU,
 * either on itself or on the dictionary returned by GetFirstEntry, and keeps its own name under
 * Symbol.RA. SetLinkedState writes that shared name and resets the other children of the first
 * entry. ReadAlternateValue and WriteAlternateValue map between that name and the string at the
 * same index of the first Symbol.JL array found up the parent chain. TransferMetadata renames
 * appearance entries so the name is unique under a new parent. BuildAppearance draws one stream
 * under the field's own name and one under NameToken.PrimaryName, and GetKind rebuilds Normal and
 * then Down.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class DiagramShape : StyledObject {
    /// <summary>
    /// Passes the same EmbeddedStrings entry that BuildAppearance compares against jjp() to choose
    /// the dot-based drawing.
    /// </summary>
    private DiagramShape(HashDictionary node) : base(node, EmbeddedStrings.GetString(-1351755842)) {
    }

    public string GetNodeSet() {
        return GetValue2();
    }

    public void ValidateName(string value) {
        SetTextValue(value);
    }

    public override FieldKind FieldType {
        get {
            return FieldKind.RadioButton;
        }
    }

    /// <summary>
    /// Tests bit 33554432. EnsureDefaults uses this bit to decide whether an ancestor keeps its fU
    /// entry.
    /// </summary>
    public bool IsFlagSet() {
        return HasFlags(33554432);
    }

    /// <summary>
    /// Sets or clears the same bit 33554432 that IsFlagSet reads.
    /// </summary>
    public void SetFlagTwo(bool value) {
        SetFlags(value, 33554432);
    }

    internal override void EnsureDefaults() {
        // Acts only when GetFlag is true and this dictionary has no fU of its own.
        if (GetFlag() && !frd.ContainsKey(Symbol.fU)) {
            // Copies the value resolved by base.ReadAlternateValue into this dictionary, but only
            // if it is a Symbol.
            Symbol value = base.ReadAlternateValue() as Symbol;
            if (value != null) {
                frd[Symbol.fU] = value;
            }
            // Unless bit 33554432 is set, the first dictionary from WalkParents(frd, false) that
            // holds fU loses that entry.
            if (!IsFlagSet()) {
                HashDictionary parent = DictionaryChain.WalkParents(frd, false).FirstOrDefault((HashDictionary d) => d.ContainsKey(Symbol.fU));
                if (parent != null) {
                    parent.Remove(Symbol.fU);
                }
            }
        }
        base.EnsureDefaults();
    }

    /// <summary>
    /// Makes the field's appearance name unique among the children of node, calls
    /// base.TransferMetadata, then rewrites fU and this field's RA relative to node.
    /// </summary>
    private protected override void TransferMetadata(HashDictionary node) {
        // Evaluated first, before frd is changed by the key removals below.
        bool linked = IsLinkedToMaster();
        IEnumerable<KeyValuePair<NameToken, ShapeFeature>> entries = ((AnnotationBase)base.GetNodeSet()).GetAppearanceEntries(AppearanceKind.Normal);
        // The first Normal appearance name other than PrimaryName, or null when only PrimaryName
        // exists.
        string text = entries.Where((KeyValuePair<NameToken, ShapeFeature> e) => e.Key != NameToken.PrimaryName).Select((KeyValuePair<NameToken, ShapeFeature> e) => e.Key.GetValue()).FirstOrDefault();
        KeyNode[] array = ElementCollection3.EnumerateChildren(node).ToArray();
        bool flag = false;
        Func<KeyNode, IEnumerable<KeyValuePair<NameToken, ShapeFeature>>> childEntries = (KeyNode y) => ((AnnotationBase)y.GetRoot()).GetAppearanceEntries(AppearanceKind.Normal);
        // The lambda captures the variable text, so the loop below rechecks each new candidate
        // rather than the original name.
        Func<KeyValuePair<NameToken, ShapeFeature>, bool> sameName = (KeyValuePair<NameToken, ShapeFeature> z) => string.Equals(z.Key.GetValue(), text);
        // A rename is needed when there is no name or a child of node already uses it. Candidates
        // are decimal strings counting up from the child count. For example, with 2 children where
        // one is named "2", it tries "2" and then settles on "3".
        if (string.IsNullOrEmpty(text) || array.SelectMany(childEntries).Any(sameName)) {
            flag = true;
            int index = array.Length;
            do {
                text = index.ToString();
                index++;
            } while (array.SelectMany(childEntries).Any(sameName));
        }
        // In the Normal, Down and Rollover entries, every key except PrimaryName is re-stored
        // under the new name with its stream unchanged.
        if (flag) {
            NameToken sI = new NameToken(text);
            foreach (KeyValuePair<NameToken, ShapeFeature> item in ((AnnotationBase)base.GetNodeSet()).GetAppearanceEntries(AppearanceKind.Normal)) {
                base.GetNodeSet().SetAppearanceEntry(AppearanceKind.Normal, NameToken.PrimaryName.Equals(item.Key) ? NameToken.PrimaryName : sI, item.Value);
            }
            foreach (KeyValuePair<NameToken, ShapeFeature> item in ((AnnotationBase)base.GetNodeSet()).GetAppearanceEntries(AppearanceKind.Down)) {
                base.GetNodeSet().SetAppearanceEntry(AppearanceKind.Down, NameToken.PrimaryName.Equals(item.Key) ? NameToken.PrimaryName : sI, item.Value);
            }
            foreach (KeyValuePair<NameToken, ShapeFeature> item in ((AnnotationBase)base.GetNodeSet()).GetAppearanceEntries(AppearanceKind.Rollover)) {
                base.GetNodeSet().SetAppearanceEntry(AppearanceKind.Rollover, NameToken.PrimaryName.Equals(item.Key) ? NameToken.PrimaryName : sI, item.Value);
            }
        }
        base.TransferMetadata(node);
        // Both keys are dropped after the base call so the shared value can be re-established
        // below.
        frd.Remove(Symbol.fU);
        frd.Remove(Symbol.HB);
        if (linked) {
            // Linked: text goes to the nearest dictionary in node's chain that already holds fU,
            // or to node itself, and also becomes this field's RA.
            node = DictionaryChain.WalkParents(node, true).FirstOrDefault((HashDictionary y) => y.ContainsKey(Symbol.fU)) ?? node;
            node[Symbol.fU] = Symbol.FromText(text);
            frd[Symbol.RA] = Symbol.FromText(text);
            return;
        }
        // Not linked: fU is set to vL at node only when no dictionary in the chain has it, so an
        // existing shared value is kept. This field's RA becomes vL.
        if (!DictionaryChain.WalkParents(node, true).Any((HashDictionary y) => y.ContainsKey(Symbol.fU))) {
            node[Symbol.fU] = Symbol.vL;
        }
        frd[Symbol.RA] = Symbol.vL;
    }

    /// <summary>
    /// True only when base.ReadAlternateValue yields a Symbol other than vL and the RA resolved
    /// through the dictionary chain equals it. A null, non-Symbol or vL value gives false.
    /// </summary>
    private protected override bool IsLinkedToMaster() {
        Symbol sH = base.ReadAlternateValue() as Symbol;
        if (sH != null && !Symbol.vL.Equals(sH)) {
            Symbol sH2 = DictionaryChain.GetResolvedValue(frd, Symbol.RA, true, ValueKind.Name) as Symbol;
            if (sH2 != null) {
                return sH2.Equals(sH);
            }
        }
        return false;
    }

    /// <summary>
    /// With linked true, this field's name becomes the shared fU value. With false, fU is removed
    /// and RA is reset to vL. Both paths end by calling Release on the affected appearance roots.
    /// </summary>
    private protected override void SetLinkedState(bool linked) {
        HashDictionary sN;
        if (linked) {
            IEnumerable<KeyValuePair<NameToken, ShapeFeature>> entries = ((AnnotationBase)base.GetNodeSet()).GetAppearanceEntries(AppearanceKind.Normal);
            // Falls back to the same EmbeddedStrings entry that BuildAppearance uses when no
            // non-primary name exists.
            string name = entries.Where((KeyValuePair<NameToken, ShapeFeature> y) => y.Key != NameToken.PrimaryName).Select((KeyValuePair<NameToken, ShapeFeature> z) => z.Key.GetValue()).FirstOrDefault() ?? EmbeddedStrings.GetString(-1351755849);
            Symbol sH = Symbol.FromText(name);
            bool flag = false;
            sN = GetFirstEntry();
            if (sN != null) {
                // When bit 33554432 is set, other children whose name equals this one also get RA
                // set to the name. Otherwise every other child's RA becomes vL.
                bool flag2 = IsFlagSet();
                // IsOtherField compares by reference, so this field itself is skipped here.
                foreach (KeyNode item in ElementCollection3.EnumerateChildren(sN).Where(IsOtherField)) {
                    ElementExtensions2.AsYhElement(item).Remove(Symbol.fU);
                    IEnumerable<KeyValuePair<NameToken, ShapeFeature>> itemEntries = ((AnnotationBase)item.GetRoot()).GetAppearanceEntries(AppearanceKind.Normal);
                    if (flag2 && string.Equals(name, itemEntries.Where((KeyValuePair<NameToken, ShapeFeature> m) => m.Key != NameToken.PrimaryName).Select((KeyValuePair<NameToken, ShapeFeature> k) => k.Key.GetValue()).FirstOrDefault())) {
                        ElementExtensions2.AsYhElement(item)[Symbol.RA] = sH;
                    } else {
                        ElementExtensions2.AsYhElement(item)[Symbol.RA] = Symbol.vL;
                    }
                    // Records that the first entry has at least one other child.
                    flag = true;
                }
            }
            // With other children, the shared fU lives on the first entry and is removed here.
            // Otherwise it is stored on this field, and sN becomes frd so the release step handles
            // only this field.
            if (flag) {
                frd.Remove(Symbol.fU);
                sN[Symbol.fU] = sH;
            } else {
                sN?.Remove(Symbol.fU);
                frd[Symbol.fU] = sH;
                sN = frd;
            }
            // The linked path always sets this field's RA to the shared name, and IsLinkedToMaster
            // later compares against that.
            frd[Symbol.RA] = sH;
        } else if (GetFlag()) {
            // Unlinking does nothing when bit 16384 is set. The else branch below also returns
            // when GetFlag is false.
            if (HasFlags(16384)) {
                return;
            }
            // Removes fU from the first entry and from each of its children, this field included,
            // and sets each child's RA to vL. Without a first entry, the same reset applies to
            // this field alone.
            sN = GetFirstEntry();
            if (sN != null) {
                sN.Remove(Symbol.fU);
                foreach (KeyNode item2 in ElementCollection3.EnumerateChildren(sN)) {
                    ElementExtensions2.AsYhElement(item2).Remove(Symbol.fU);
                    ElementExtensions2.AsYhElement(item2)[Symbol.RA] = Symbol.vL;
                }
            } else {
                frd.Remove(Symbol.fU);
                frd[Symbol.RA] = Symbol.vL;
                sN = frd;
            }
        } else {
            return;
        }
        // Reference comparison. Either this field's own node set is released, or the root of each
        // child under sN is.
        if ((object)sN == frd) {
            base.GetNodeSet().Release();
            return;
        }
        foreach (KeyNode item3 in ElementCollection3.EnumerateChildren(sN)) {
            item3.GetRoot().Release();
        }
    }

    /// <summary>
    /// After copying, fU and RA are removed so the copy does not carry the source's link values.
    /// </summary>
    private protected override void CopyFrom(ClonedObject source) {
        base.CopyFrom(source);
        ElementExtensions2.AsYhElement(this).Remove(Symbol.fU);
        ElementExtensions2.AsYhElement(this).Remove(Symbol.RA);
    }

    /// <summary>
    /// Returns the string from the first JL array up the chain at the index of the first child of
    /// the first entry whose resolved RA equals the base value. For example, with base value X, qH
    /// holding three strings, and children with RA vL then X, it returns qH[1]. The scan stops once
    /// the index reaches qH.Count. Without a first entry, only this field's own RA can match,
    /// giving qH[0]. Otherwise it returns null.
    /// </summary>
    private protected override object ReadAlternateValue() {
        Symbol sH = base.ReadAlternateValue() as Symbol;
        if (sH != null && !Symbol.vL.Equals(sH)) {
            NodeList2 qH = DictionaryChain.WalkParents(frd, true).Select((HashDictionary o) => DictionaryChain.GetResolvedValue(o, Symbol.JL, true, ValueKind.Array)).OfType<NodeList2>().FirstOrDefault();
            if (qH != null && qH.Count > 0) {
                HashDictionary sN = GetFirstEntry();
                if (sN != null) {
                    int num = 0;
                    foreach (KeyNode item in ElementCollection3.EnumerateChildren(sN)) {
                        Symbol x2 = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(item), Symbol.RA, true, ValueKind.Name) as Symbol;
                        if (x2 != null && x2.Equals(sH)) {
                            return ValueHelpers.Z<StringValue>(qH, num, StringValue.bth).ToString();
                        }
                        if (++num >= qH.Count) {
                            break;
                        }
                    }
                } else {
                    Symbol x = DictionaryChain.GetResolvedValue(frd, Symbol.RA, true, ValueKind.Name) as Symbol;
                    if (x != null && x.Equals(sH)) {
                        return ValueHelpers.Z<StringValue>(qH, 0, StringValue.bth).ToString();
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Reverse of ReadAlternateValue: finds the first index in qH holding the given string and
    /// links the field at that position. Non-string values and strings not in qH change nothing.
    /// </summary>
    private protected override void WriteAlternateValue(object value) {
        string text = value as string;
        if (text == null) {
            return;
        }
        NodeList2 qH = DictionaryChain.WalkParents(frd, true).Select((HashDictionary o) => DictionaryChain.GetResolvedValue(o, Symbol.JL, true, ValueKind.Array)).OfType<NodeList2>().FirstOrDefault();
        if (qH != null) {
            for (int i = 0; i < qH.Count; i++) {
                if (string.Equals(ValueHelpers.Z<StringValue>(qH, i, StringValue.bth).ToString(), text)) {
                    HashDictionary sN = GetFirstEntry();
                    if (sN != null) {
                        // With a first entry, the child at index i is linked. If no child is
                        // there, or it is not a DiagramShape, nothing is changed.
                        DiagramShape widget = ElementCollection3.EnumerateChildren(sN).Skip(i).FirstOrDefault() as DiagramShape;
                        if (widget == null) {
                            break;
                        }
                        widget.SetLinkedState(true);
                        return;
                    }
                    // Without a first entry, only index 0 can refer to this field.
                    if (i != 0) {
                        break;
                    }
                    SetLinkedState(true);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Builds a fresh default field, applies document to its node, then copies this field into it,
    /// so CopyFrom's removal of fU and RA applies to the result.
    /// </summary>
    internal override ClonedObject Clone(Document4 document) {
        fre.u();
        DiagramShape yN = CreateDefault();
        ((ClonableNode)ElementExtensions2.AsYhElement(yN)).GetEmpty().ApplyValue(document);
        yN.CopyFrom(this);
        return yN;
    }

    /// <summary>
    /// Rebuilds both streams for kind. fF holds background, border and a centre mark and is stored
    /// under the field's own name. fF2 holds only background and border and is stored under
    /// PrimaryName. Both are sized from meq().U() and meq().b().
    /// </summary>
    private void BuildAppearance(AppearanceKind kind) {
        ShapeFeature fF = new ShapeFeature(((ClonableNode)GetOrCreateResult()).ValidateWritable(), new Size2D2(meq().U(), meq().b()));
        Document3 xf = fF.GetStyle();
        xf.MarkDirty();
        Rectangle os = Rectangle.Z(fF.GetRoot());
        double borderInset;
        // inner is os shrunk by the border, and borderInset receives that amount. The centre mark
        // is drawn only while inner keeps a positive width and height, but both streams are still
        // committed.
        Rectangle inner = base.GetNodeSet().InsetRectangle(os, out borderInset);
        if (inner.U() > 0d && inner.b() > 0d) {
            // Round drawing: the radius is half the smaller side and the centre is the middle of
            // os. For example, a 20x14 box at the origin gives radius 7 centred at (10, 7).
            if (string.Equals(base.GetNodeSet().jjp(), EmbeddedStrings.GetString(-1351755842))) {
                double num7 = Math.Min(os.U(), os.b()) / 2.0;
                double num8 = os.kuj() + os.U() / 2.0;
                double num9 = os.kuk() + os.b() / 2.0;
                // Down with a style other than Inset fills with the background at 75% brightness,
                // e.g. 0.8 becomes 0.6. With no background, or if the HSB conversion fails, no
                // fill is drawn. Inset keeps the colour unchanged.
                if (kind == AppearanceKind.Down) {
                    if (base.GetNodeSet().jjm() != AlignmentKind2.Inset) {
                        ColorValue? background = base.GetNodeSet().Z();
                        if (background.HasValue) {
                            double hue, saturation, brightness;
                            if (background.Value.Z(out hue, out saturation, out brightness)) {
                                ColorValue ze = ColorValue.u(hue, saturation, brightness * 0.75);
                                ShapeDrawingExtensions.DrawDot(xf, num8, num9, num7, ze);
                            }
                        }
                    } else {
                        ShapeDrawingExtensions.DrawDot(xf, num8, num9, num7, base.GetNodeSet().Z());
                    }
                    // The true argument is what marks the border as the Down variant. The other
                    // branch passes false.
                    ShapeDrawingExtensions.DrawArrowHead(xf, num8, num9, num7, base.GetNodeSet().jjm(), base.GetNodeSet().jjl(), base.GetNodeSet().u(), base.GetNodeSet().jjn(), true, base.GetNodeSet().Z());
                } else {
                    ShapeDrawingExtensions.DrawDot(xf, num8, num9, num7, base.GetNodeSet().Z());
                    ShapeDrawingExtensions.DrawArrowHead(xf, num8, num9, num7, base.GetNodeSet().jjm(), base.GetNodeSet().jjl(), base.GetNodeSet().u(), base.GetNodeSet().jjn(), false, base.GetNodeSet().Z());
                }
                // The centre dot's radius is half of the radius minus the border inset. For
                // example, radius 7 with inset 1 gives 3.
                ShapeDrawingExtensions.DrawDot(xf, num8, num9, (num7 - borderInset) * 0.5, PresetVectors.Z);
            } else {
                if (kind == AppearanceKind.Down) {
                    if (base.GetNodeSet().jjm() != AlignmentKind2.Inset) {
                        ColorValue? background = base.GetNodeSet().Z();
                        if (background.HasValue) {
                            double hue, saturation, brightness;
                            if (background.Value.Z(out hue, out saturation, out brightness)) {
                                ColorValue ze2 = ColorValue.u(hue, saturation, brightness * 0.75);
                                ShapeDrawingExtensions.DrawOutline(xf, os, ze2);
                            }
                        }
                    } else {
                        ShapeDrawingExtensions.DrawOutline(xf, os, base.GetNodeSet().Z());
                    }
                    ShapeDrawingExtensions.Z(xf, os, base.GetNodeSet().jjm(), base.GetNodeSet().jjl(), base.GetNodeSet().u(), base.GetNodeSet().jjn(), true, base.GetNodeSet().Z());
                } else {
                    ShapeDrawingExtensions.DrawOutline(xf, os, base.GetNodeSet().Z());
                    ShapeDrawingExtensions.Z(xf, os, base.GetNodeSet().jjm(), base.GetNodeSet().jjl(), base.GetNodeSet().u(), base.GetNodeSet().jjn(), false, base.GetNodeSet().Z());
                }
                if (string.Equals(base.GetNodeSet().jjp(), EmbeddedStrings.GetString(-1351755860))) {
                    double num10 = Math.Min(inner.U(), inner.b());
                    inner = Rectangle.Z(inner.kuj() + (inner.U() - num10) / 2.0, inner.kuk() + (inner.b() - num10) / 2.0, num10, num10);
                    PathBuilder4 nC = ((ChartLayout)xf).Key().kvx((LayoutNode3)null);
                    nC.Z(inner.kuj(), inner.kuk());
                    nC.u(inner.kul(), inner.kum());
                    nC.Z(inner.kuj(), inner.kum());
                    nC.u(inner.kul(), inner.kuk());
                    nC.GetStyleAccessor().kko().u(1.0);
                    nC.GetStyleAccessor().kko().Z(PresetVectors.Z);
                    nC.GetStyleAccessor().kko().Z(true);
                } else if (!string.IsNullOrEmpty(base.GetNodeSet().jjp())) {
                    // Any other non-empty jjp() text is laid out by af2, which is disposed in the
                    // finally block even if layout throws.
                    af af2 = new af();
                    try {
                        af2.SetEngine(Ps.Default);
                        ChartLayout tP = ((ChartLayout)xf).Key().kvw((LayoutNode3)null);
                        af2.SetConverter(base.GetNodeSet().jjo());
                        // When jjq() is 0, the text is measured at size 10, scaled uniformly to
                        // fill at most 70% of inner's width or height, then centred. For example,
                        // inner 20x20 with text 10 wide and 8 high scales by min(14/10, 14/8) =
                        // 1.4, giving a width of 14 and a left offset of 3.
                        if (base.GetNodeSet().jjq() == 0.0) {
                            af2.SetStyle(new TextMeasurer(base.GetNodeSet().krf().Font(), 10.0));
                            af2.AppendText(base.GetNodeSet().jjp());
                            TextLine2 tP2 = af2.ApplyFormatAt(0, 0.0);
                            double num11 = tP2.Offset();
                            double num12 = base.GetNodeSet().krf().Font().Z().Z().X() * 10.0;
                            if (num11 > 0.0 && num12 > 0.0) {
                                tP.DrawLineAt(tP2, new PageSize(0.0, (0.0 - tP2.Height()) + tP2.Baseline()));
                                double num13 = inner.U() * 0.7;
                                double num14 = inner.b() * 0.7;
                                double num15 = Math.Min(num13 / num11, num14 / num12);
                                double num16 = inner.kuj() + Math.Max(0.0, (inner.U() - num11 * num15) / 2.0);
                                double num17 = inner.kuk() + Math.Max(0.0, (inner.b() - num12 * num15) / 2.0);
                                // Down with Inset multiplies the placement coordinates by 1.1 and
                                // 0.9.
                                if (kind == AppearanceKind.Down && base.GetNodeSet().jjm() == AlignmentKind2.Inset) {
                                    tP.SetFormat(new Matrix2D(num15, 0.0, 0.0, num15, num16 * 1.1, num17 * 0.9));
                                } else {
                                    tP.SetFormat(new Matrix2D(num15, 0.0, 0.0, num15, num16, num17));
                                }
                            }
                        } else {
                            // A non-zero jjq() uses krf() as given. The text is centred without
                            // scaling, after a rectangle covering inner is added to tP3.
                            af2.SetStyle(base.GetNodeSet().krf());
                            af2.AppendText(base.GetNodeSet().jjp());
                            PathBuilder4 tP3 = tP.Key().kvx((LayoutNode3)null);
                            tP3.GetStyleAccessor().kkp().Z(true);
                            tP3.Z(inner.kuj(), inner.kuk(), inner.U(), inner.b());
                            TextLine2 tP2 = af2.ApplyFormatAt(0, 0.0);
                            double num18 = tP2.Offset();
                            double num19 = base.GetNodeSet().krf().Font().Z().Z().X() * af2.GetStyle().FontSize();
                            if (num18 > 0.0 && num19 > 0.0) {
                                double num20 = inner.kuj() + Math.Max(0.0, (inner.U() - num18) / 2.0);
                                double num21 = inner.kuk() + Math.Max(0.0, (inner.b() - num19) / 2.0);
                                if (kind == AppearanceKind.Down && base.GetNodeSet().jjm() == AlignmentKind2.Inset) {
                                    num20 *= 1.1;
                                    num21 *= 0.9;
                                }
                                tP.DrawLineAt(tP2, new PageSize(num20, (0.0 - tP2.Height()) + tP2.Baseline() + num21));
                            }
                        }
                    } finally {
                        ((IDisposable)af2).Dispose();
                    }
                }
            }
        }
        // The first stream is committed before a new ShapeFeature is created for the second, and
        // xf and os are reused for it.
        xf.Commit(false);
        ShapeFeature fF2 = new ShapeFeature(((ClonableNode)GetOrCreateResult()).ValidateWritable(), new Size2D2(meq().U(), meq().b()));
        xf = fF2.GetStyle();
        xf.MarkDirty();
        os = Rectangle.Z(fF2.GetRoot());
        // The second stream repeats the background and border logic but draws no centre mark.
        if (string.Equals(base.GetNodeSet().jjp(), EmbeddedStrings.GetString(-1351755842))) {
            double num22 = Math.Min(os.U(), os.b()) / 2.0;
            double num23 = os.kuj() + os.U() / 2.0;
            double num24 = os.kuk() + os.b() / 2.0;
            if (kind == AppearanceKind.Down) {
                if (base.GetNodeSet().jjm() != AlignmentKind2.Inset) {
                    ColorValue? background = base.GetNodeSet().Z();
                    if (background.HasValue) {
                        double hue, saturation, brightness;
                        if (background.Value.Z(out hue, out saturation, out brightness)) {
                            ColorValue ze4 = ColorValue.u(hue, saturation, brightness * 0.75);
                            ShapeDrawingExtensions.DrawDot(xf, num23, num24, num22, ze4);
                        }
                    }
                } else {
                    ShapeDrawingExtensions.DrawDot(xf, num23, num24, num22, base.GetNodeSet().Z());
                }
                ShapeDrawingExtensions.DrawArrowHead(xf, num23, num24, num22, base.GetNodeSet().jjm(), base.GetNodeSet().jjl(), base.GetNodeSet().u(), base.GetNodeSet().jjn(), true, base.GetNodeSet().Z());
            } else {
                ShapeDrawingExtensions.DrawDot(xf, num23, num24, num22, base.GetNodeSet().Z());
                ShapeDrawingExtensions.DrawArrowHead(xf, num23, num24, num22, base.GetNodeSet().jjm(), base.GetNodeSet().jjl(), base.GetNodeSet().u(), base.GetNodeSet().jjn(), false, base.GetNodeSet().Z());
            }
        } else if (kind == AppearanceKind.Down) {
            if (base.GetNodeSet().jjm() != AlignmentKind2.Inset) {
                ColorValue? background = base.GetNodeSet().Z();
                if (background.HasValue) {
                    double hue, saturation, brightness;
                    if (background.Value.Z(out hue, out saturation, out brightness)) {
                        ColorValue ze5 = ColorValue.u(hue, saturation, brightness * 0.75);
                        ShapeDrawingExtensions.DrawOutline(xf, os, ze5);
                    }
                }
            } else {
                ShapeDrawingExtensions.DrawOutline(xf, os, base.GetNodeSet().Z());
            }
            ShapeDrawingExtensions.Z(xf, os, base.GetNodeSet().jjm(), base.GetNodeSet().jjl(), base.GetNodeSet().u(), base.GetNodeSet().jjn(), true, base.GetNodeSet().Z());
        } else {
            ShapeDrawingExtensions.DrawOutline(xf, os, base.GetNodeSet().Z());
            ShapeDrawingExtensions.Z(xf, os, base.GetNodeSet().jjm(), base.GetNodeSet().jjl(), base.GetNodeSet().u(), base.GetNodeSet().jjn(), false, base.GetNodeSet().Z());
        }
        xf.Commit(false);
        // The name is read from the Normal entries before the entries for kind are cleared, so
        // rebuilding Normal keeps an existing name.
        IEnumerable<KeyValuePair<NameToken, ShapeFeature>> entries = ((AnnotationBase)base.GetNodeSet()).GetAppearanceEntries(AppearanceKind.Normal);
        NameToken sI = new NameToken(entries.Where((KeyValuePair<NameToken, ShapeFeature> y) => y.Key != NameToken.PrimaryName).Select((KeyValuePair<NameToken, ShapeFeature> z) => z.Key.GetValue()).FirstOrDefault() ?? EmbeddedStrings.GetString(-1351755849));
        ((AnnotationBase)base.GetNodeSet()).SetAppearanceEntries(kind, (ICollection<KeyValuePair<NameToken, ShapeFeature>>)null);
        base.GetNodeSet().SetAppearanceEntry(kind, sI, fF);
        base.GetNodeSet().SetAppearanceEntry(kind, NameToken.PrimaryName, fF2);
    }

    /// <summary>
    /// Normal runs first so the name lookup in the Down call, which reads Normal entries, sees the
    /// entry just written. Rollover is not rebuilt here.
    /// </summary>
    internal override void GetKind() {
        BuildAppearance(AppearanceKind.Normal);
        BuildAppearance(AppearanceKind.Down);
    }

    internal static DiagramShape Create(HashDictionary node) {
        // The factory builds a new DiagramShape only when GetOrCreate calls it.
        return ElementExtensions2.GetOrCreate<DiagramShape>(node, () => new DiagramShape(node));
    }

    /// <summary>
    /// Fills a new dictionary with fixed keys, a fresh GUID string under w2 on every call, and an
    /// empty dictionary under x2, then wraps it through Create.
    /// </summary>
    internal static DiagramShape CreateDefault() {
        HashDictionary yH = HashDictionary.CreateDefault();
        yH.GetFrameOrDefault();
        yH[Symbol.bw] = Symbol.xd;
        yH[Symbol.vn] = Symbol.Yh;
        yH[Symbol.kT] = IntegerValue.Create(49152);
        yH[Symbol.w2] = StringValue.Z(Guid.NewGuid().ToString());
        yH[Symbol.x2] = HashDictionary.CreateDefault();
        return Create(yH);
    }

    private bool IsOtherField(KeyNode node) {
        // Reference comparison, so only this exact field is excluded.
        return (object)node != this;
    }
}

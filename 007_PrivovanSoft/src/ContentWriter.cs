/*
 * Serializes a document tree into a stream of content operators and builds the named resource
 * dictionaries those operators refer to. WriteSpace is the entry point: it clears the resource
 * tables in the document's Options, writes the document matrix and state, then walks the tree
 * through WriteGroup. WriteGroup dispatches each child to the Write* helper for its kind and
 * tracks the current matrix, the text-block state and the last written properties, so that only
 * differences are emitted. Colours, fonts, images, forms, shadings and extra state get generated
 * names in the per-writer tables along the way. At the end, each non-empty table is published into
 * Options under its own key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed partial class ContentWriter : BitPacker
{
    /// <summary>
    /// Root of the walk: WriteSpace passes it to WriteStateChanges and WriteGroup, and its Options
    /// receive every generated resource table.
    /// </summary>
    private readonly Document3 _document;
    /// <summary>
    /// Shared by WriteImage and WriteForm, so generated image and form names are checked against
    /// each other; published under Symbol.Kd.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<DataNode, Symbol> _namedPdfResources;
    /// <summary>
    /// Maps the value from ColorValue.Z() to a generated name that WriteColor writes; published
    /// under Symbol.w9.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<TypedValue, Symbol> _namedGraphicsStates;
    /// <summary>
    /// Keyed by the Key() of a FontContainerItem; WriteShading appends each new key's count as the
    /// name suffix, and WriteSpace publishes the map under Symbol.wS.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<FeatureValue, Symbol> _namedPatterns;
    /// <summary>
    /// Distinct extra-state sets collected by WriteStateChanges; an entry's list index is its name
    /// suffix, so entries are only appended, never removed or reordered.
    /// </summary>
    private readonly System.Collections.Generic.List<ChangeSet> _shadings;

    /// <summary>
    /// fvd and U are created here with the other tables, so every lookup in the Write* helpers can
    /// assume a non-null map.
    /// </summary>
    public ContentWriter(System.IO.Stream stream, Document3 document) : base(stream)
    {
        _document = document;
        fvd = new System.Collections.Generic.Dictionary<StyleBase, Symbol>();
        this._namedGraphicsStates = new System.Collections.Generic.Dictionary<TypedValue, Symbol>();
        this.U = new System.Collections.Generic.Dictionary<ValueNode2, Symbol>();
        this._namedPatterns = new System.Collections.Generic.Dictionary<FeatureValue, Symbol>();
        this._namedPdfResources = new System.Collections.Generic.Dictionary<DataNode, Symbol>();
        this._shadings = new System.Collections.Generic.List<ChangeSet>();
    }

    /// <summary>
    /// Writes a line feed only once the output already has bytes, unless force is set; the first
    /// operator of an empty stream therefore gets no leading blank line.
    /// </summary>
    public override void WriteLine(bool force = false)
    {
        if (base.Output.Length > 0L | force)
        {
            base.Output.WriteByte((byte)10);
        }
    }

    /// <summary>
    /// Writes the six matrix values in the fixed order M11, M12, M21, M22, OffsetX, OffsetY as one
    /// number sequence; the operator after it decides how they are read.
    /// </summary>
    private void WriteMatrix(Matrix2D matrix)
    {
        this.WriteNumberArray(new double[]
        {
            matrix.M11(),
            matrix.M12(),
            matrix.M21(),
            matrix.M22(),
            matrix.OffsetX(),
            matrix.OffsetY()
        });
    }

    /// <summary>
    /// Writes the operators that set a fill colour (stroke false) or stroke colour (stroke true);
    /// the component count written depends on the kind from color.Z().GetDefault().
    /// </summary>
    private void WriteColor(ColorValue color, bool stroke)
    {
        // When ksh() is true nothing at all is written, not even the line break.
        if (color.ksh())
        {
            return;
        }
        this.WriteLine(false);
        if (color.Z().GetDefault() == ColorSpaceKind2.DeviceGray)
        {
            // Gray writes only component 0, RGB components 0 to 2 and CMYK 0 to 3; each ksg()
            // array must hold at least that many values or indexing throws.
            base.WriteNumber(color.ksg()[0]);
            this.WriteText(stroke ? EmbeddedStrings.GetString(-1351760634) : EmbeddedStrings.GetString(-1351760623));
            return;
        }
        if (color.Z().GetDefault() == ColorSpaceKind2.DeviceRGB)
        {
            this.WriteNumberArray(new double[]
            {
                color.ksg()[0],
                color.ksg()[1],
                color.ksg()[2]
            });
            this.WriteText(stroke ? EmbeddedStrings.GetString(-1351760587) : EmbeddedStrings.GetString(-1351760577));
            return;
        }
        if (color.Z().GetDefault() == ColorSpaceKind2.DeviceCMYK)
        {
            this.WriteNumberArray(new double[]
            {
                color.ksg()[0],
                color.ksg()[1],
                color.ksg()[2],
                color.ksg()[3]
            });
            this.WriteText(stroke ? EmbeddedStrings.GetString(-1351760608) : EmbeddedStrings.GetString(-1351760597));
            return;
        }
        if (color.Z().GetDefault() == ColorSpaceKind2.Pattern)
        {
            // Pattern names are cached in U by the ksi() value, with the map size as suffix, so
            // the first pattern gets suffix 0 and a repeated pattern reuses its name.
            if (!this.U.TryGetValue(color.ksi(), out Symbol patternName))
            {
                this.U[color.ksi()] = patternName = Symbol.FromText(EmbeddedStrings.GetString(-1352028883) + this.U.Count);
            }
            if (color.Z().GetDefault() == ColorSpaceKind2.DeviceGray)
            {
                Symbol.Oy.Visit(this);
                this.WriteText(stroke ? EmbeddedStrings.GetString(-1351760561) : EmbeddedStrings.GetString(-1351760551));
                this.WriteLine(false);
            }
            else
            {
                // The colour-space name comes from the same _namedGraphicsStates table as the
                // general branch below, so one space value maps to one name across all branches.
                if (!this._namedGraphicsStates.TryGetValue(color.Z(), out Symbol colorSpaceName))
                {
                    this._namedGraphicsStates[color.Z()] = colorSpaceName = Symbol.FromText(EmbeddedStrings.GetString(-1351760571) + this._namedGraphicsStates.Count);
                }
                colorSpaceName.Visit(this);
                this.WriteText(stroke ? EmbeddedStrings.GetString(-1351760561) : EmbeddedStrings.GetString(-1351760551));
                this.WriteLine(false);
                // The components go out after the space operator and before the pattern name, so
                // they are written ahead of the name they belong with.
                this.WriteNumberArray(color.ksg());
            }
            patternName.Visit(this);
            this.WriteText(stroke ? EmbeddedStrings.GetString(-1351760527) : EmbeddedStrings.GetString(-1351760518));
            return;
        }
        // Any kind not handled above goes through a generated name: first the space name and its
        // operator, then the components only when ksg() is non-empty. With an empty array only the
        // space operator is written.
        if (!this._namedGraphicsStates.TryGetValue(color.Z(), out Symbol spaceName))
        {
            this._namedGraphicsStates[color.Z()] = spaceName = Symbol.FromText(EmbeddedStrings.GetString(-1351760571) + this._namedGraphicsStates.Count);
        }
        spaceName.Visit(this);
        this.WriteText(stroke ? EmbeddedStrings.GetString(-1351760561) : EmbeddedStrings.GetString(-1351760551));
        if (color.ksg().Length != 0)
        {
            this.WriteLine(false);
            this.WriteNumberArray(color.ksg());
            this.WriteText(stroke ? EmbeddedStrings.GetString(-1351760527) : EmbeddedStrings.GetString(-1351760518));
        }
    }

    /// <summary>
    /// Writes only the state operators whose values differ between the previous and the current
    /// element and returns true if anything was written. The caller then treats the current
    /// properties as the new baseline (for a non-text element, through KeepTextState); on false
    /// the baseline is kept.
    /// </summary>
    private bool WriteStateChanges(ElementProperties previous, StyledObject2 element)
    {
        // Each property below is written when the previous value was null and the current one is
        // not, or when the two differ after nulls are replaced by the defaults in
        // ElementProperties.gzk or ChangeSet.dxv. Example: previous unset and current explicitly
        // equal to the default is still written, while previous equal to the default and current
        // unset writes nothing.
        ElementProperties current = element.Key();
        bool flag = false;
        if ((previous.C == null && current.C != null) || !object.Equals(previous.C.GetValueOrDefault(ElementProperties.gzk.C.Value), current.C.GetValueOrDefault(ElementProperties.gzk.C.Value)))
        {
            this.WriteColor(current.C.GetValueOrDefault(ElementProperties.gzk.C.Value), false);
            flag = true;
        }
        if ((previous.y == null && current.y != null) || !object.Equals(previous.y.GetValueOrDefault(ElementProperties.gzk.y.Value), current.y.GetValueOrDefault(ElementProperties.gzk.y.Value)))
        {
            this.WriteColor(current.y.GetValueOrDefault(ElementProperties.gzk.y.Value), true);
            flag = true;
        }
        // The line-state values below go out in a fixed order, each on its own line; some use
        // WriteNumber and others WriteIntValue, matching whether Z() yields a real or an integer.
        if ((previous.u.dxy == null && current.u.dxy != null) || !object.Equals(previous.u.dxy ?? ChangeSet.dxv.dxy, current.u.dxy ?? ChangeSet.dxv.dxy))
        {
            this.WriteLine(false);
            base.WriteNumber((current.u.dxy ?? ChangeSet.dxv.dxy).Z());
            this.WriteText(EmbeddedStrings.GetString(-1351760540));
            flag = true;
        }
        if ((previous.u.dxz == null && current.u.dxz != null) || !object.Equals(previous.u.dxz ?? ChangeSet.dxv.dxz, current.u.dxz ?? ChangeSet.dxv.dxz))
        {
            this.WriteLine(false);
            this.WriteIntValue((current.u.dxz ?? ChangeSet.dxv.dxz).Z());
            this.WriteText(EmbeddedStrings.GetString(-1351760483));
            flag = true;
        }
        if ((previous.u.dya == null && current.u.dya != null) || !object.Equals(previous.u.dya ?? ChangeSet.dxv.dya, current.u.dya ?? ChangeSet.dxv.dya))
        {
            this.WriteLine(false);
            this.WriteIntValue((current.u.dya ?? ChangeSet.dxv.dya).Z());
            this.WriteText(EmbeddedStrings.GetString(-1351760494));
            flag = true;
        }
        if ((previous.u.dyb == null && current.u.dyb != null) || !object.Equals(previous.u.dyb ?? ChangeSet.dxv.dyb, current.u.dyb ?? ChangeSet.dxv.dyb))
        {
            this.WriteLine(false);
            base.WriteNumber((current.u.dyb ?? ChangeSet.dxv.dyb).Z());
            this.WriteText(EmbeddedStrings.GetString(-1351950021));
            flag = true;
        }
        // The dash value is compared with ChangeSet.Z instead of object.Equals, then written as
        // element 0, which must be an array, and element 1, which must be a number. ValueHelpers.C
        // is given those kinds for each element.
        if ((previous.u.dyc == null && current.u.dyc != null) || !ChangeSet.Z(previous.u.dyc ?? ChangeSet.dxv.dyc, current.u.dyc ?? ChangeSet.dxv.dyc))
        {
            this.WriteLine(false);
            NodeList2 dashPattern = current.u.dyc ?? ChangeSet.dxv.dyc;
            ((NodeList2)ValueHelpers.C(dashPattern, 0, new ValueKind[] { ValueKind.Array })).Visit(this);
            ((NumericValue)ValueHelpers.C(dashPattern, 1, new ValueKind[] { ValueKind.Number })).Visit(this);
            this.WriteText(EmbeddedStrings.GetString(-1351760501));
            flag = true;
        }
        if ((previous.u.dyd == null && current.u.dyd != null) || !object.Equals(previous.u.dyd ?? ChangeSet.dxv.dyd, current.u.dyd ?? ChangeSet.dxv.dyd))
        {
            this.WriteLine(false);
            (current.u.dyd ?? ChangeSet.dxv.dyd).Visit(this);
            this.WriteText(EmbeddedStrings.GetString(-1351760512));
            flag = true;
        }
        if ((previous.u.dye == null && current.u.dye != null) || !object.Equals(previous.u.dye ?? ChangeSet.dxv.dye, current.u.dye ?? ChangeSet.dxv.dye))
        {
            this.WriteLine(false);
            base.WriteNumber((current.u.dye ?? ChangeSet.dxv.dye).Z());
            this.WriteText(EmbeddedStrings.GetString(-1351760458));
            flag = true;
        }
        // Text-state values are only compared and written for a PathLengthTable; for any other
        // element they are skipped, which is why callers rebuild the baseline with KeepTextState.
        if (element is PathLengthTable)
        {
            if ((previous.U == null && current.U != null) || !object.Equals(previous.U ?? ElementProperties.gzk.U, current.U ?? ElementProperties.gzk.U))
            {
                this.WriteLine(false);
                base.WriteNumber((current.U ?? ElementProperties.gzk.U).Z());
                this.WriteText(EmbeddedStrings.GetString(-1351760465));
                flag = true;
            }
            if ((previous.b == null && current.b != null) || !object.Equals(previous.b ?? ElementProperties.gzk.b, current.b ?? ElementProperties.gzk.b))
            {
                this.WriteLine(false);
                base.WriteNumber((current.b ?? ElementProperties.gzk.b).Z());
                this.WriteText(EmbeddedStrings.GetString(-1351760475));
                flag = true;
            }
            if ((previous.D == null && current.D != null) || !object.Equals(previous.D ?? ElementProperties.gzk.D, current.D ?? ElementProperties.gzk.D))
            {
                this.WriteLine(false);
                // The stored value is scaled by 100 before writing, so a stored 0.8 is written as
                // 80.
                base.WriteNumber((current.D ?? ElementProperties.gzk.D).Z() * 100.0);
                this.WriteText(EmbeddedStrings.GetString(-1351760421));
                flag = true;
            }
            if ((previous.t == null && current.t != null) || !object.Equals(previous.t ?? ElementProperties.gzk.t, current.t ?? ElementProperties.gzk.t))
            {
                this.WriteLine(false);
                base.WriteNumber((current.t ?? ElementProperties.gzk.t).Z());
                this.WriteText(EmbeddedStrings.GetString(-1351760431));
                flag = true;
            }
            if ((previous.M == null && current.M != null) || !object.Equals(previous.M ?? ElementProperties.gzk.M, current.M ?? ElementProperties.gzk.M))
            {
                this.WriteLine(false);
                this.WriteIntValue((current.M ?? ElementProperties.gzk.M).Z());
                this.WriteText(EmbeddedStrings.GetString(-1351760441));
                flag = true;
            }
            if ((previous.e == null && current.e != null) || !object.Equals(previous.e ?? ElementProperties.gzk.e, current.e ?? ElementProperties.gzk.e))
            {
                this.WriteLine(false);
                base.WriteNumber((current.e ?? ElementProperties.gzk.e).Z());
                this.WriteText(EmbeddedStrings.GetString(-1351760387));
                flag = true;
            }
        }
        // Font and size are written together whenever ChangeSet.u reports the pair changed and the
        // current pair is set; clearing the pair to null writes nothing.
        if (!ChangeSet.u(previous.u.dyf, current.u.dyf) && current.u.dyf != null)
        {
            double fontSize = ((NumericValue)ValueHelpers.C(current.u.dyf, 1, new ValueKind[] { ValueKind.Number })).GetEmpty();
            // Element 0 of the pair must be a dictionary and element 1 a number. The font object
            // built from the dictionary is the cache key, and a new font gets fvd's size as
            // suffix, starting at 0.
            StyleBase font = StyleBase.FromNode((HashDictionary)ValueHelpers.C(current.u.dyf, 0, new ValueKind[] { ValueKind.Dictionary }));
            font.Release();
            if (!fvd.TryGetValue(font, out Symbol fontName))
            {
                fvd[font] = fontName = Symbol.FromText(EmbeddedStrings.GetString(-1351760397) + fvd.Count);
            }
            this.WriteLine(false);
            fontName.Visit(this);
            base.WriteSpace();
            base.WriteNumber(fontSize);
            this.WriteText(EmbeddedStrings.GetString(-1351756400));
            flag = true;
        }
        // Keys reported by kzu that have a getter/setter pair in ChangeSet.dxx are copied into one
        // new ChangeSet. Each takes the current value or, if that is null, the default from
        // ChangeSet.dxv.
        ChangeSet extraState = null;
        foreach (Symbol key in previous.u.kzu(current.u))
        {
            if (ChangeSet.dxx.TryGetValue(key, out System.ValueTuple<System.Func<ChangeSet, VisitableNode>, System.Action<ChangeSet, VisitableNode>> accessor))
            {
                if (extraState == null)
                {
                    extraState = new ChangeSet();
                }
                accessor.Item2(extraState, accessor.Item1(current.u) ?? accessor.Item1(ChangeSet.dxv));
            }
        }
        if (extraState != null)
        {
            // An equal set already in _shadings (by kzv) is reused, so identical extra state gets
            // one name. Example: with two stored sets and no match, the new set is appended at
            // index 2 and written with suffix 2.
            int index = _shadings.FindIndex(state => state.kzv(extraState));
            if (index == -1)
            {
                index = _shadings.Count;
                _shadings.Add(extraState);
            }
            this.WriteLine(false);
            Symbol.FromText(EmbeddedStrings.GetString(-1351760405) + index).Visit(this);
            this.WriteText(EmbeddedStrings.GetString(-1351760416));
            flag = true;
        }
        return flag;
    }

    /// <summary>
    /// A copy of current that keeps the text-state values of baseline, because WriteStateChanges
    /// writes no text-state values for a non-text element.
    /// </summary>
    private static ElementProperties KeepTextState(ElementProperties current, ElementProperties baseline)
    {
        // Replaces the six text-state values that WriteStateChanges only writes for a
        // PathLengthTable, so a later text run still compares against the values actually in
        // effect.
        ElementProperties written = current.Z();
        written.U = baseline.U;
        written.b = baseline.b;
        written.D = baseline.D;
        written.t = baseline.t;
        written.M = baseline.M;
        written.e = baseline.e;
        return written;
    }

    /// <summary>
    /// Positions one text run. When both the previous and the current run matrices have an exact
    /// 1,0,0,1 linear part, only the offset difference is written with the shorter operator.
    /// Otherwise, including when previous is null, the full matrix is written.
    /// </summary>
    private void WriteGlyphRun(PathLengthTable run, System.Nullable<Matrix2D> previous)
    {
        this.WriteLine(false);
        // Exact floating comparisons: a factor such as 0.9999999 already falls back to the
        // full-matrix form.
        if (previous != null && previous.Value.M11() == 1.0 && previous.Value.M12() == 0.0 && previous.Value.M21() == 0.0 && previous.Value.M22() == 1.0 && run.jfc().M11() == 1.0 && run.jfc().M12() == 0.0 && run.jfc().M21() == 0.0 && run.jfc().M22() == 1.0)
        {
            // Example: previous offset (72, 700) and current (72, 686) writes the pair 0 -14.
            this.WriteNumberArray(new double[]
            {
                run.jfc().OffsetX() - previous.Value.OffsetX(),
                run.jfc().OffsetY() - previous.Value.OffsetY()
            });
            this.WriteText(EmbeddedStrings.GetString(-1351760874));
        }
        else
        {
            this.WriteMatrix(run.jfc());
            this.WriteText(EmbeddedStrings.GetString(-1351760884));
        }
        this.WriteLine(false);
        // The run content is either a single string, written with one show operator, or any other
        // node, which is cast to NodeList2 and written with the array form.
        VisitableNode content = NodeFactory2.Z(run.Z());
        StringValue text = content as StringValue;
        if (text != null)
        {
            text.Visit(this);
            this.WriteText(EmbeddedStrings.GetString(-1351760894));
            return;
        }
        ((NodeList2)content).Visit(this);
        this.WriteText(EmbeddedStrings.GetString(-1351760837));
    }

    /// <summary>
    /// A locked image is written inline as key/value pairs followed by its raw bytes. Any other
    /// image is referred to by a name registered in _namedPdfResources.
    /// </summary>
    private void WriteImage(ImagePage imagePage)
    {
        ImageResource image = imagePage.Key();
        if (imagePage.IsLocked())
        {
            this.WriteLine(false);
            Symbol.x3.Visit(this);
            // The Symbol.Bx entry is only written when the image's Symbol.O0 value resolves to an
            // integer.
            IntegerValue mask = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(image), Symbol.O0, true, new ValueKind[] { ValueKind.Number }) as IntegerValue;
            if (mask != null)
            {
                Symbol.Bx.Visit(this);
                base.WriteSpace();
                mask.Visit(this);
            }
            Symbol.Md.Visit(this);
            base.WriteSpace();
            IntegerValue.Create(image.mae()).Visit(this);
            Symbol.Wn.Visit(this);
            base.WriteSpace();
            IntegerValue.Create(image.u()).Visit(this);
            // When mah() is true only the Symbol.Hx flag is written. Otherwise a colour-space key
            // follows, chosen by the runtime type of maf(), then Symbol.ih with mag(), or 8 when
            // mag() is null.
            if (image.mah())
            {
                Symbol.Hx.Visit(this);
                base.WriteSpace();
                BooleanValue.u().Visit(this);
            }
            else
            {
                Symbol.tg.Visit(this);
                if (image.maf() is GrayColorSpace)
                {
                    Symbol.Pn.Visit(this);
                }
                else if (image.maf() is CmykColorSpace)
                {
                    Symbol.P9.Visit(this);
                }
                else if (image.maf() is SampledLookupFunction)
                {
                    Symbol.Mx.Visit(this);
                }
                else
                {
                    Symbol.BR.Visit(this);
                }
                Symbol.ih.Visit(this);
                base.WriteSpace();
                IntegerValue.Create(image.mag() ?? 8).Visit(this);
            }
            bool separate = true;
            // Only the first filter of the stream is written. Filter types not listed in the
            // switch write no filter entry and keep the data separated by spaces.
            FilterBase2 filter = ElementExtensions2.AsYhElement(image).GetEmpty().jfs().FirstOrDefault<FilterBase2>();
            if (filter != null)
            {
                switch (filter.ZNFgZ())
                {
                    case FilterType.ASCII85Decode:
                        // For the two ASCII filters separate becomes false, so no space is written
                        // before or after the data bytes.
                        Symbol.eT.Visit(this);
                        Symbol.v.Visit(this);
                        separate = false;
                        break;
                    case FilterType.ASCIIHexDecode:
                        Symbol.eT.Visit(this);
                        Symbol.tA.Visit(this);
                        separate = false;
                        break;
                    case FilterType.CCITTFaxDecode:
                        Symbol.eT.Visit(this);
                        Symbol.m9.Visit(this);
                        break;
                    case FilterType.DCTDecode:
                        Symbol.eT.Visit(this);
                        Symbol.xg.Visit(this);
                        break;
                    case FilterType.FlateDecode:
                        Symbol.eT.Visit(this);
                        Symbol.sT.Visit(this);
                        break;
                    case FilterType.LZWDecode:
                        Symbol.eT.Visit(this);
                        Symbol.w0.Visit(this);
                        break;
                    case FilterType.RunLengthDecode:
                        Symbol.eT.Visit(this);
                        Symbol.US.Visit(this);
                        break;
                }
            }
            base.WriteSpace();
            Symbol.E3.Visit(this);
            if (separate)
            {
                base.WriteSpace();
            }
            using (Stream data = ElementExtensions2.AsYhElement(image).GetEmpty().Z(StreamMode.Source, StreamAccess.Binary))
            {
                // The buffer is sized from data.Length, so the stream must report its length; the
                // bytes are then written unchanged between the two markers.
                byte[] array = new byte[data.Length];
                data.Read(array, 0, array.Length);
                this.WriteBytes(array);
            }
            if (separate)
            {
                base.WriteSpace();
            }
            Symbol.v3.Visit(this);
            return;
        }
        if (!this._namedPdfResources.TryGetValue(image, out Symbol name))
        {
            // A name already in jom() is reused only if its value is this very image object
            // (reference equality); an equal but distinct object gets a new name.
            Symbol existing = _document.Options().jom().Where((KeyValuePair<Symbol, DataNode> entry) => object.ReferenceEquals(entry.Value, image)).Select((KeyValuePair<Symbol, DataNode> entry) => entry.Key).FirstOrDefault();
            if (existing != null)
            {
                name = existing;
            }
            else
            {
                // The search starts at the count of images already named and skips any suffix used
                // by any entry in _namedPdfResources or in jom(). Example: two images named and
                // suffix 2 taken in jom() gives suffix 3.
                int n = this._namedPdfResources.Where(entry => entry.Key is ImageResource).Count();
                do
                {
                    name = Symbol.FromText(EmbeddedStrings.GetString(-1351760848) + n++);
                }
                while (this._namedPdfResources.Any(entry => name.Equals(entry.Value)) || _document.Options().jom().y(name));
            }
            this._namedPdfResources[image] = name;
        }
        this.WriteLine(false);
        name.Visit(this);
        this.WriteText(EmbeddedStrings.GetString(-1351760855));
    }

    /// <summary>
    /// Writes each edge as a start point followed by its segments, then one painting operator
    /// chosen from the path's style.
    /// </summary>
    private void WritePath(PathBuilder4 path)
    {
        foreach (Edge edge in path.Z())
        {
            this.WriteLine(false);
            // A closed edge of exactly three straight segments is tested for a single rectangle
            // form.
            if (edge.jrh() && edge.jrf().Count == 3 && edge.jrf().All(segment => segment.ocq()))
            {
                PageSize start = edge.jrg();
                PageSize first = edge.jrf()[0].Z();
                PageSize second = edge.jrf()[1].Z();
                PageSize third = edge.jrf()[2].Z();
                // The test only accepts one point order. Example: start (0,0), then (100,0),
                // (100,50), (0,50) passes and writes 0 0 100 50. The same box traced (0,0),
                // (0,50), (100,50), (100,0) fails the first check and takes the general branch.
                if (start.GetWidth() == third.GetWidth() && first.GetWidth() == second.GetWidth() && start.GetHeight() == first.GetHeight() && third.GetHeight() == second.GetHeight())
                {
                    this.WriteNumberArray(new double[]
                    {
                        start.GetWidth(),
                        start.GetHeight(),
                        first.GetWidth() - start.GetWidth(),
                        second.GetHeight() - first.GetHeight()
                    });
                    this.WriteText(EmbeddedStrings.GetString(-1351760801));
                }
                else
                {
                    this.WriteNumberArray(new double[]
                    {
                        edge.jrg().GetWidth(),
                        edge.jrg().GetHeight()
                    });
                    this.WriteText(EmbeddedStrings.GetString(-1351760811));
                    foreach (PathSegment segment in edge.jrf())
                    {
                        this.WriteLine(false);
                        if (segment.ocq())
                        {
                            // A straight segment writes only its Z() point. The six-number form
                            // writes u(), C() and then Z(), so Z() is the end point in both forms.
                            this.WriteNumberArray(new double[]
                            {
                                segment.Z().GetWidth(),
                                segment.Z().GetHeight()
                            });
                            this.WriteText(EmbeddedStrings.GetString(-1351760822));
                        }
                        else
                        {
                            this.WriteNumberArray(new double[]
                            {
                                segment.u().GetWidth(),
                                segment.u().GetHeight(),
                                segment.C().GetWidth(),
                                segment.C().GetHeight(),
                                segment.Z().GetWidth(),
                                segment.Z().GetHeight()
                            });
                            this.WriteText(EmbeddedStrings.GetString(-1351760829));
                        }
                    }
                    // Inside this branch the edge is always closed, so this always writes the
                    // closing operator.
                    if (edge.jrh())
                    {
                        this.WriteLine(false);
                        this.WriteText(EmbeddedStrings.GetString(-1351910483));
                    }
                }
            }
            else
            {
                this.WriteNumberArray(new double[]
                {
                    edge.jrg().GetWidth(),
                    edge.jrg().GetHeight()
                });
                this.WriteText(EmbeddedStrings.GetString(-1351760811));
                foreach (PathSegment segment in edge.jrf())
                {
                    this.WriteLine(false);
                    if (segment.ocq())
                    {
                        this.WriteNumberArray(new double[]
                        {
                            segment.Z().GetWidth(),
                            segment.Z().GetHeight()
                        });
                        this.WriteText(EmbeddedStrings.GetString(-1351760822));
                    }
                    else
                    {
                        this.WriteNumberArray(new double[]
                        {
                            segment.u().GetWidth(),
                            segment.u().GetHeight(),
                            segment.C().GetWidth(),
                            segment.C().GetHeight(),
                            segment.Z().GetWidth(),
                            segment.Z().GetHeight()
                        });
                        this.WriteText(EmbeddedStrings.GetString(-1351760829));
                    }
                }
                if (edge.jrh())
                {
                    this.WriteLine(false);
                    this.WriteText(EmbeddedStrings.GetString(-1351910483));
                }
            }
        }
        // When kkp().oge() holds, an extra operator chosen by its fill rule goes out before the
        // painting operator; both are always written.
        if (path.GetStyleAccessor().kkp().oge())
        {
            this.WriteLine(false);
            this.WriteText((path.GetStyleAccessor().kkp().ogf() == jf.EvenOdd) ? EmbeddedStrings.GetString(-1351760784) : EmbeddedStrings.GetString(-1351760776));
        }
        // The branches are checked in order: stroke and fill together, stroke only, fill only.
        // When none applies, a final operator is written so that each path still ends with one.
        if (path.GetStyleAccessor().kko().olp() && path.GetStyleAccessor().kkn().muc())
        {
            this.WriteLine(false);
            this.WriteText((path.GetStyleAccessor().kkn().muf() == jf.EvenOdd) ? EmbeddedStrings.GetString(-1351760799) : EmbeddedStrings.GetString(-1351760791));
            return;
        }
        if (path.GetStyleAccessor().kko().olp())
        {
            this.WriteLine(false);
            this.WriteText(EmbeddedStrings.GetString(-1352122078));
            return;
        }
        if (path.GetStyleAccessor().kkn().muc())
        {
            this.WriteLine(false);
            this.WriteText((path.GetStyleAccessor().kkn().muf() == jf.EvenOdd) ? EmbeddedStrings.GetString(-1351760746) : EmbeddedStrings.GetString(-1351920001));
            return;
        }
        this.WriteLine(false);
        this.WriteText(EmbeddedStrings.GetString(-1352019634));
    }

    /// <summary>
    /// Uses the same naming scheme as WriteImage but counts only ShapeFeature keys for the starting
    /// suffix, while still checking collisions against every entry in the shared table.
    /// </summary>
    private void WriteForm(LinkedShape form)
    {
        DataNode resource = form.Key();
        if (!this._namedPdfResources.TryGetValue(resource, out Symbol name))
        {
            Symbol existing = _document.Options().jom().Where((KeyValuePair<Symbol, DataNode> entry) => object.ReferenceEquals(entry.Value, resource)).Select((KeyValuePair<Symbol, DataNode> entry) => entry.Key).FirstOrDefault();
            if (existing != null)
            {
                name = existing;
            }
            else
            {
                int n = this._namedPdfResources.Where(entry => entry.Key is ShapeFeature).Count();
                do
                {
                    name = Symbol.FromText(EmbeddedStrings.GetString(-1351760753) + n++);
                }
                while (this._namedPdfResources.Any(entry => name.Equals(entry.Value)) || _document.Options().jom().y(name));
            }
            this._namedPdfResources[resource] = name;
        }
        this.WriteLine(false);
        name.Visit(this);
        this.WriteText(EmbeddedStrings.GetString(-1351760855));
    }

    /// <summary>
    /// Writes a named reference plus one operator; the name comes from _namedPatterns keyed by
    /// shading.Key(), with the table size as suffix.
    /// </summary>
    private void WriteShading(FontContainerItem shading)
    {
        Symbol name;
        if (!this._namedPatterns.TryGetValue(shading.Key(), out name))
        {
            this._namedPatterns[shading.Key()] = name = Symbol.FromText(EmbeddedStrings.GetString(-1351760764) + this._namedPatterns.Count);
        }
        this.WriteLine(false);
        name.Visit(this);
        this.WriteText(EmbeddedStrings.GetString(-1351760707));
    }

    /// <summary>
    /// An End marker writes a single operator. Other markers write their tag and then one of three
    /// forms, each with a Point and a non-Point variant.
    /// </summary>
    private void WriteMarkedContent(ContainerState marker)
    {
        this.WriteLine(false);
        if (marker.Key() == ContainerKind.End)
        {
            this.WriteText(EmbeddedStrings.GetString(-1351760717));
            return;
        }
        marker.GetValue().Z().Visit(this);
        // With no properties, only the tag and the marker operator are written.
        if (marker.GetContainer().GetOrCreateResult().Count == 0)
        {
            this.WriteText((marker.Key() == ContainerKind.Point) ? EmbeddedStrings.GetString(-1351760676) : EmbeddedStrings.GetString(-1351760727));
            return;
        }
        HashDictionary properties = marker.GetContainer().GetOrCreateResult() as HashDictionary;
        if (properties != null)
        {
            // A properties dictionary without indirect references is locked and written inline.
            // One that has them is unlocked and registered by name like any non-dictionary value.
            if (!properties.ContainsIndirectReference())
            {
                properties.SetLocked(true);
                properties.Visit(this);
                this.WriteText((marker.Key() == ContainerKind.Point) ? EmbeddedStrings.GetString(-1351760696) : EmbeddedStrings.GetString(-1351760686));
                return;
            }
            properties.SetLocked(false);
        }
        // The name suffix is joo()'s count before the value is added, so names run 0, 1, 2 within
        // one call of WriteSpace, which clears joo() first. Dictionaries and other values use
        // different prefixes but share the counter.
        Symbol name = marker.GetContainer().GetOrCreateResult() is HashDictionary ? Symbol.FromText(EmbeddedStrings.GetString(-1351760650) + _document.Options().joo().Count) : Symbol.FromText(EmbeddedStrings.GetString(-1351760703) + _document.Options().joo().Count);
        _document.Options().joo().C(name, marker.GetContainer());
        name.Visit(this);
        this.WriteText((marker.Key() == ContainerKind.Point) ? EmbeddedStrings.GetString(-1351760670) : EmbeddedStrings.GetString(-1351760657));
    }

    /// <summary>
    /// Walks the children of one group. It tracks the current matrix, whether a text block is open
    /// and the last run matrix, so that only changes are written; outer is the state in effect when
    /// the group starts.
    /// </summary>
    private void WriteGroup(ChartLayout group, ElementProperties outer)
    {
        ElementProperties properties = KeepTextState(((StyledObject2)group).Key(), outer);
        // Each group starts from identity because a nested group is written between the save and
        // restore operators by the caller.
        Matrix2D current = Matrix2D.Identity();
        bool inText = false;
        System.Nullable<Matrix2D> lastTextMatrix = null;
        for (LayoutNode3 node = group.Key().kvr(); node != null; node = node.NextSibling())
        {
            StyledObject2 styled = node as StyledObject2;
            if (styled != null)
            {
                PathLengthTable run = node as PathLengthTable;
                if (run != null)
                {
                    // The matrix written is current.MultiplyOrIdentity(format), and current then
                    // becomes the element's own format, so later checks compare absolute formats.
                    // A matrix change closes an open text block first and forgets the last run
                    // matrix.
                    if (!current.Equals(styled.GetFormat()))
                    {
                        if (inText)
                        {
                            this.WriteLine(false);
                            this.WriteText(EmbeddedStrings.GetString(-1351760104));
                            inText = false;
                        }
                        this.WriteLine(false);
                        this.WriteMatrix(current.MultiplyOrIdentity(styled.GetFormat()));
                        this.WriteText(EmbeddedStrings.GetString(-1351760111));
                        current = styled.GetFormat();
                        lastTextMatrix = null;
                    }
                    if (!inText)
                    {
                        this.WriteLine(false);
                        this.WriteText(EmbeddedStrings.GetString(-1351760121));
                        inText = true;
                    }
                    // After a state change the baseline becomes the run's full properties,
                    // including text state. lastTextMatrix is reset, so the next glyph run writes
                    // its full matrix.
                    if (this.WriteStateChanges(properties, styled))
                    {
                        lastTextMatrix = null;
                        properties = styled.Key();
                    }
                    this.WriteGlyphRun(run, lastTextMatrix);
                    lastTextMatrix = new System.Nullable<Matrix2D>(run.jfc());
                    continue;
                }
                // A non-text element breaks the relative-offset chain, and any open text block is
                // closed before its matrix or state is written.
                lastTextMatrix = null;
                if (inText)
                {
                    this.WriteLine(false);
                    this.WriteText(EmbeddedStrings.GetString(-1351760104));
                    inText = false;
                }
                if (!current.Equals(styled.GetFormat()))
                {
                    this.WriteLine(false);
                    this.WriteMatrix(current.MultiplyOrIdentity(styled.GetFormat()));
                    this.WriteText(EmbeddedStrings.GetString(-1351760111));
                    current = styled.GetFormat();
                }
                ChartLayout child = node as ChartLayout;
                if (child != null)
                {
                    // A nested group is wrapped in the save and restore operators. The baseline
                    // passed down is not updated afterwards because the restore brings back the
                    // outer state. Its state changes are written inside the wrapper.
                    this.WriteLine(false);
                    this.WriteText(EmbeddedStrings.GetString(-1352034684));
                    this.WriteStateChanges(properties, child);
                    this.WriteGroup(child, properties);
                    this.WriteLine(false);
                    this.WriteText(EmbeddedStrings.GetString(-1351760068));
                    continue;
                }
                // For non-text elements the baseline keeps the old text state via KeepTextState,
                // because WriteStateChanges did not write those values here.
                if (this.WriteStateChanges(properties, styled))
                {
                    properties = KeepTextState(styled.Key(), properties);
                }
                // Only the four listed kinds produce output; any other StateKind writes nothing
                // beyond the state changes above.
                switch (node.Refresh())
                {
                    case StateKind.Image:
                        this.WriteImage((ImagePage)node);
                        break;
                    case StateKind.Path:
                        this.WritePath((PathBuilder4)node);
                        break;
                    case StateKind.Form:
                        this.WriteForm((LinkedShape)node);
                        break;
                    case StateKind.Shading:
                        this.WriteShading((FontContainerItem)node);
                        break;
                }
                continue;
            }
            ContainerState marker = node as ContainerState;
            if (marker != null)
            {
                lastTextMatrix = null;
                if (marker.Key() == ContainerKind.Start)
                {
                    // Looks ahead from a Start marker through following siblings, counting nested
                    // Start/End markers, and stops at the first element that is neither a marker
                    // nor a text run. Example: Start, run, End gives depth 0 with text, so a text
                    // block is opened before the marker. Start followed by a path stops at depth
                    // 1.
                    int depth = 1;
                    bool hasText = false;
                    for (LayoutNode3 next = marker.NextSibling(); depth != 0 && next != null; next = next.NextSibling())
                    {
                        ContainerState nested = next as ContainerState;
                        if (nested != null)
                        {
                            switch (nested.Key())
                            {
                                case ContainerKind.Start:
                                    depth++;
                                    break;
                                case ContainerKind.End:
                                    depth--;
                                    break;
                            }
                            continue;
                        }
                        if (!(next is PathLengthTable))
                        {
                            break;
                        }
                        hasText = true;
                    }
                    if (!inText)
                    {
                        if (depth == 0 && hasText)
                        {
                            this.WriteLine(false);
                            this.WriteText(EmbeddedStrings.GetString(-1351760121));
                            inText = true;
                        }
                    }
                    else if (depth != 0)
                    {
                        this.WriteLine(false);
                        this.WriteText(EmbeddedStrings.GetString(-1351760104));
                        inText = false;
                    }
                }
                this.WriteMarkedContent(marker);
            }
        }
        // A text block still open after the last child is closed here, so every opened block is
        // closed.
        if (inText)
        {
            this.WriteLine(false);
            this.WriteText(EmbeddedStrings.GetString(-1351760104));
        }
    }

    /// <summary>
    /// Writes the whole document, despite the name. It first removes Symbol.MT and Symbol.CR and
    /// clears Options' resource tables, so Options ends up holding only what this pass generates.
    /// jom() is not cleared, so WriteImage and WriteForm can still reuse names from it.
    /// </summary>
    public new void WriteSpace()
    {
        ElementExtensions2.AsYhElement(_document.Options()).Remove(Symbol.MT);
        ElementExtensions2.AsYhElement(_document.Options()).Remove(Symbol.CR);
        _document.Options().Z().Clear();
        _document.Options().jok().Clear();
        _document.Options().jol().Clear();
        _document.Options().jon().Clear();
        _document.Options().joo().Clear();
        // The document matrix is only written when it differs from identity; WriteGroup then
        // starts from identity inside it.
        if (!_document.GetFormat().Equals(Matrix2D.Identity()))
        {
            this.WriteLine(false);
            this.WriteMatrix(_document.GetFormat());
            this.WriteText(EmbeddedStrings.GetString(-1351760111));
        }
        // The document's own state is compared against empty properties, so every explicitly set
        // value is written once up front. WriteGroup then starts from empty properties, not from
        // what was just written.
        this.WriteStateChanges(new ElementProperties(), _document);
        this.WriteGroup(_document, new ElementProperties());
        // Each table is published only when non-empty. Every value is the key's
        // GetOrCreateResult() marked read-only, stored under the name used in the operators.
        if (fvd.Count > 0)
        {
            ElementExtensions2.AsYhElement(_document.Options())[Symbol.aT] = HashDictionary.FromEntries(fvd.Select(entry => new NamedValue3(entry.Value, (VisitableNode)entry.Key.GetOrCreateResult().WithReadOnly(true))));
        }
        if (this._namedPdfResources.Count > 0)
        {
            ElementExtensions2.AsYhElement(_document.Options())[Symbol.Kd] = HashDictionary.FromEntries(this._namedPdfResources.Select(entry => new NamedValue3(entry.Value, (VisitableNode)entry.Key.GetOrCreateResult().WithReadOnly(true))));
        }
        if (this._namedGraphicsStates.Count > 0)
        {
            ElementExtensions2.AsYhElement(_document.Options())[Symbol.w9] = HashDictionary.FromEntries(this._namedGraphicsStates.Select(entry => new NamedValue3(entry.Value, (VisitableNode)entry.Key.GetOrCreateResult().WithReadOnly(true))));
        }
        if (this.U.Count > 0)
        {
            ElementExtensions2.AsYhElement(_document.Options())[Symbol.Oy] = HashDictionary.FromEntries(this.U.Select(entry => new NamedValue3(entry.Value, (VisitableNode)entry.Key.GetOrCreateResult().WithReadOnly(true))));
        }
        if (this._namedPatterns.Count > 0)
        {
            ElementExtensions2.AsYhElement(_document.Options())[Symbol.wS] = HashDictionary.FromEntries(this._namedPatterns.Select(entry => new NamedValue3(entry.Value, (VisitableNode)entry.Key.GetOrCreateResult().WithReadOnly(true))));
        }
        if (this._shadings.Count > 0)
        {
            // The extra-state sets are passed in list order, so each set's index matches the
            // suffix WriteStateChanges wrote for it.
            _document.Options().Z(this._shadings);
        }
    }
}

/*
 * Turns an in-memory document tree into PDF output on the session's stream, either as a complete
 * file through WriteDocument or as an appended section through WriteIncrementalUpdate. Both paths
 * first adjust metadata and, for PDF/A targets, add catalog entries and generated metadata text.
 * They then give object numbers to nodes in a SlotTable held by the session (NumberObjects) and
 * may pack small objects into container streams (BuildObjectStreams). Output then follows a fixed
 * order: header, each numbered object, a cross-reference table or stream, then the closing
 * trailer. The session holds the shared state: slot table, output version, previous
 * cross-reference offset (the limit), and an optional sink that is told about each object before
 * it is written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class PdfWriter : BitPacker {
    /// <summary>
    /// Tree being written. NumberObjects starts from its root element, and its metadata and file
    /// identifier are changed before any output.
    /// </summary>
    private readonly Document4 document;

    /// <summary>
    /// Shared with the caller and kept across writes. WriteIncrementalUpdate reads the slot table
    /// and limit left by an earlier write.
    /// </summary>
    private readonly OutputSession session;

    private readonly ExportOptions options;

    /// <summary>
    /// Highest object number in the session's slot table. Each numbering step pre-increments it, so
    /// numbers start at 1 and slot 0 stays reserved.
    /// </summary>
    private int lastObjectNumber;

    /// <summary>
    /// The base BitPacker writes to the same stream whose Position is later recorded as object and
    /// cross-reference offsets.
    /// </summary>
    public PdfWriter(Document4 document, OutputSession session, ExportOptions options) : base(session.GetStream())
    {
        this.document = document;
        this.session = session;
        this.options = options;
    }

    /// <summary>
    /// WriteHeader indexes this by the session version, so any version stored there must be a key,
    /// or the Dictionary indexer throws KeyNotFoundException. The PDF/A entries reuse the same
    /// string ids as Pdf14 (part 1), Pdf17 (parts 2 and 3) and Pdf20 (part 4).
    /// </summary>
    public static readonly System.Collections.Generic.Dictionary<ObjectType, string> ConformanceNames = new System.Collections.Generic.Dictionary<ObjectType, string>
    {
        { ObjectType.Pdf10, EmbeddedStrings.GetString(-1352031837) },
        { ObjectType.Pdf11, EmbeddedStrings.GetString(-1351760076) },
        { ObjectType.Pdf12, EmbeddedStrings.GetString(-1351757194) },
        { ObjectType.Pdf13, EmbeddedStrings.GetString(-1351760086) },
        { ObjectType.Pdf14, EmbeddedStrings.GetString(-1351760096) },
        { ObjectType.Pdf15, EmbeddedStrings.GetString(-1351760042) },
        { ObjectType.Pdf16, EmbeddedStrings.GetString(-1351760052) },
        { ObjectType.Pdf17, EmbeddedStrings.GetString(-1351760062) },
        { ObjectType.Pdf20, EmbeddedStrings.GetString(-1352031783) },
        { ObjectType.PdfA1a, EmbeddedStrings.GetString(-1351760096) },
        { ObjectType.PdfA1b, EmbeddedStrings.GetString(-1351760096) },
        { ObjectType.PdfA2a, EmbeddedStrings.GetString(-1351760062) },
        { ObjectType.PdfA2b, EmbeddedStrings.GetString(-1351760062) },
        { ObjectType.PdfA2u, EmbeddedStrings.GetString(-1351760062) },
        { ObjectType.PdfA3a, EmbeddedStrings.GetString(-1351760062) },
        { ObjectType.PdfA3b, EmbeddedStrings.GetString(-1351760062) },
        { ObjectType.PdfA3u, EmbeddedStrings.GetString(-1351760062) },
        { ObjectType.PdfA4f, EmbeddedStrings.GetString(-1352031783) },
        { ObjectType.PdfA4e, EmbeddedStrings.GetString(-1352031783) }
    };

    /// <summary>
    /// Keeps no state of its own; it returns whatever sink the session holds at the moment.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override OwnedNodeBase GetPage()
    {
        return session.GetSink();
    }

    /// <summary>
    /// Only ever raises the session version, comparing enum values as integers. For example, a
    /// current Pdf17 with a request for Pdf15 stays Pdf17.
    /// </summary>
    private void RaiseVersion(ObjectType version)
    {
        session.SetOptions((ObjectType)System.Math.Max((int)session.GetOptions(), (int)version));
    }

    /// <summary>
    /// Reads the session version, so every RaiseVersion call must happen before this runs.
    /// </summary>
    private void WriteHeader()
    {
        WriteText(EmbeddedStrings.GetString(-1351760008));
        WriteText(ConformanceNames[session.GetOptions()]);
        WriteLine(false);
        // A fixed seven-byte sequence written raw through WriteBytes, on its own line after the
        // version text.
        WriteBytes(new byte[7] { 37, 206, 188, 225, 191, 166, 32 });
        WriteLine(false);
    }

    /// <summary>
    /// Writes one numbered object at the current stream position and records that position as the
    /// object's offset in its slot. The sink is restored in the finally block, even if writing
    /// fails.
    /// </summary>
    private void WriteObject(LazyNode node)
    {
        // Slots are indexed by the node's width, which NumberObjects sets to the object number.
        session.GetWriter()[node.Info().GetWidth()].Key = session.GetStream().Position;
        OwnedNodeBase sink = session.GetSink();
        try
        {
            if (sink != null)
            {
                // When the sink's own result is the value being written, the sink is cleared for
                // this object so that it does not process itself. When the sink is a PdfSecurity,
                // it is told the object's number and second value first.
                if ((object)((DeferredBase)sink).GetOrCreateResult() == (object)node.EnsureValue())
                {
                    session.SetSink((OwnedNodeBase)null);
                }
                else if (sink is PdfSecurity)
                {
                    ((PdfSecurity)sink).Visit(node.Info());
                }
            }
            // Emits the width and height of the node's info separated by spaces, then the zd
            // symbol, the value, and the Bd symbol, each followed by a line break.
            WriteText(node.Info().GetWidth().ToString());
            base.WriteSpace();
            WriteText(node.Info().GetHeight().ToString());
            base.WriteSpace();
            Symbol.zd.Visit((BitPacker)this);
            WriteLine(false);
            node.EnsureValue().Visit((BitPacker)this);
            WriteLine(false);
            Symbol.Bd.Visit((BitPacker)this);
            WriteLine(false);
        }
        finally
        {
            session.SetSink(sink);
        }
    }

    /// <summary>
    /// Object 0 is never written. Slots marked IsFixed were packed by BuildObjectStreams into a
    /// container stream, so only their container is written here.
    /// </summary>
    private void WriteObjects()
    {
        for (int i = 1; i <= lastObjectNumber; i++)
        {
            if (session.GetWriter()[i] != null && !session.GetWriter()[i].IsFixed && session.GetWriter()[i].Value is LazyNode node)
            {
                WriteObject(node);
            }
        }
    }

    /// <summary>
    /// Must run after WriteXrefTable or WriteXrefStream, because those store the new
    /// cross-reference offset as the session limit that is printed here.
    /// </summary>
    private void WriteTrailerEnd()
    {
        Symbol.Zt.Visit((BitPacker)this);
        WriteLine(false);
        WriteText(session.GetLimit().ToString());
        WriteLine(false);
        WriteText(EmbeddedStrings.GetString(-1351760020));
        WriteLine(false);
    }

    /// <summary>
    /// Packs eligible objects into new container streams of up to 101 members each, numbered after
    /// the current last object. For example, with 250 eligible objects, containers 251, 252 and 253
    /// hold 101, 101 and 48 members, and lastObjectNumber ends at 253. Containers are never
    /// themselves packed, because the scan stops at the old lastObjectNumber.
    /// </summary>
    private void BuildObjectStreams()
    {
        HashDictionary root = document.GetRootDictionary();
        // Container numbers grow from here, while the scan bound stays at the old
        // lastObjectNumber.
        int lastNumber = lastObjectNumber;
        int i = 1;
        while (i <= lastObjectNumber)
        {
            PdfStreamObject streamObject = PdfStreamObject.CreateEmpty();
            LazyNode streamNode = LazyNode.Create(streamObject);
            // The number is reserved in the node's info but only registered in the slot table if
            // at least one object is packed.
            streamNode.Info(new Size2(lastNumber + 1, 0));
            Stream stream = streamObject.OpenStream(StreamMode.Write, StreamAccess.Plain);
            try
            {
                // The offset list goes straight into the container stream, while bodies collect in
                // a separate buffer. This makes offsets relative to the start of the bodies and
                // lets the list's length be known before the bodies follow.
                BitPacker indexWriter = new BitPacker(stream);
                System.IO.MemoryStream buffer = new System.IO.MemoryStream();
                BitPacker bodyWriter = new BitPacker(buffer);
                int j = 0;
                // j counts packed members. The check happens before each slot, so a container can
                // reach 101 members.
                while (i <= lastObjectNumber && j <= 100)
                {
                    if (session.GetWriter()[i] != null)
                    {
                        LazyNode node = (LazyNode)session.GetWriter()[i].Value;
                        // Stream objects and the root dictionary always stay as top-level objects.
                        if (!(node.EnsureValue() is PdfStreamObject) && (object)node.EnsureValue() != (object)root)
                        {
                            Size2 info = node.Info();
                            // Only nodes with a height of zero or less are packed.
                            if (info.GetHeight() <= 0)
                            {
                                // For a packed slot, Key becomes the container's object number and
                                // Index its position inside the container. WriteXrefStream writes
                                // this pair with type 2.
                                session.GetWriter()[i].IsFixed = true;
                                SlotTable.Slot slot = session.GetWriter()[i];
                                info = streamNode.Info();
                                slot.Key = info.GetWidth();
                                session.GetWriter()[i].Index = j;
                                if (j > 0)
                                {
                                    indexWriter.WriteSpace();
                                }
                                BitPacker writer = indexWriter;
                                info = node.Info();
                                writer.WriteText(info.GetWidth().ToString());
                                indexWriter.WriteSpace();
                                // Values that cannot merge get a separating space before the
                                // offset is measured, so the recorded offset points just past that
                                // space.
                                if (!node.EnsureValue().CanMerge())
                                {
                                    bodyWriter.WriteSpace();
                                }
                                indexWriter.WriteText(buffer.Length.ToString());
                                node.EnsureValue().Visit(bodyWriter);
                                node.SetLocked(false);
                                j++;
                            }
                        }
                    }
                    int next = i + 1;
                    i = next;
                }
                // No eligible object remained in this pass. The container is discarded and its
                // number is never consumed.
                if (j == 0)
                {
                    break;
                }
                lastNumber++;
                session.GetWriter().EnsureCapacity(lastNumber + 1);
                session.GetWriter()[lastNumber] = new SlotTable.Slot
                {
                    Value = streamNode
                };
                streamObject.GetDictionary()[Symbol.IU] = Symbol.eL;
                streamObject.GetDictionary()[Symbol.G2] = IntegerValue.Create(j);
                // Only the offset list has been written to the stream at this point, so PT holds
                // its length and the bodies start right after it.
                streamObject.GetDictionary()[Symbol.PT] = IntegerValue.Create((int)stream.Length);
                stream.Write(buffer.GetBuffer(), 0, (int)buffer.Length);
                streamObject.GetFilters().Z(FilterType.Flate);
                continue;
            }
            finally
            {
                if (stream != null)
                {
                    ((System.IDisposable)stream).Dispose();
                }
            }
        }
        // Container numbers now extend the object range, so later writing and cross-reference
        // steps include them.
        lastObjectNumber = lastNumber;
    }

    /// <summary>
    /// Writes a plain-text cross-reference table for slots from start onward, then the trailer
    /// dictionary. Consecutive non-null slots form one subsection.
    /// </summary>
    private void WriteXrefTable(int start)
    {
        // Captured before any table text, so it becomes the offset WriteTrailerEnd prints.
        long position = session.GetStream().Position;
        Symbol.od.Visit((BitPacker)this);
        for (int i = start; i <= lastObjectNumber; i++)
        {
            SlotTable.Slot slot = session.GetWriter()[i];
            if (slot == null)
            {
                continue;
            }
            // Finds the end of the run of non-null slots. For example, with slots 0–5 and 7–8
            // filled, this writes subsections "0 6" and "7 2". The for-loop's increment skips the
            // null slot that ended each run.
            int end = i;
            int next;
            do
            {
                next = end + 1;
                end = next;
            }
            while (next <= lastObjectNumber && session.GetWriter()[end] != null);
            WriteLine(false);
            WriteText(i.ToString());
            base.WriteSpace();
            WriteText((end - i).ToString());
            while (i < end)
            {
                slot = session.GetWriter()[i];
                WriteLine(false);
                WriteText(slot.Key.ToString(EmbeddedStrings.GetString(-1351760032)));
                base.WriteSpace();
                // Only the low 16 bits of Index are printed, so reserved slot 0 (Index 65535)
                // prints its full value.
                WriteText((slot.Index & 0xFFFF).ToString(EmbeddedStrings.GetString(-1351759978)));
                base.WriteSpace();
                // Slots without a value, such as slot 0, get the bt marker. Every other slot gets
                // Ut.
                if (slot.Value == null)
                {
                    Symbol.bt.Visit((BitPacker)this);
                }
                else
                {
                    Symbol.Ut.Visit((BitPacker)this);
                }
                base.WriteSpace();
                i++;
            }
        }
        WriteLine(false);
        Symbol.yt.Visit((BitPacker)this);
        WriteLine(false);
        HashDictionary trailer = ElementExtensions2.AsYhElement((DeferredBase)document).SetLocked(true);
        // Counts slot 0 as well, so it is one more than the highest object number.
        trailer[Symbol.yC] = IntegerValue.Create(lastObjectNumber + 1);
        // A positive limit is the offset of an earlier cross-reference section. It is carried into
        // the new trailer before being replaced.
        if (session.GetLimit() > 0)
        {
            trailer[Symbol.Fy] = NumericValue.FromDouble(session.GetLimit());
        }
        session.SetLimit(position);
        if (session.GetSink() != null)
        {
            trailer[Symbol.rB] = ((ClonableNode)ElementExtensions2.AsYhElement((DeferredBase)session.GetSink())).GetEmpty();
        }
        // The trailer is written with no sink, so the sink does not process it.
        OwnedNodeBase sink = session.GetSink();
        try
        {
            session.SetSink((OwnedNodeBase)null);
            trailer.Visit((BitPacker)this);
        }
        finally
        {
            session.SetSink(sink);
        }
        WriteLine(false);
    }

    /// <summary>
    /// Writes the cross-reference data as a compressed stream object that lists itself. Each entry
    /// is a one-byte type, then Key in width bytes, then Index in indexWidth bytes.
    /// </summary>
    private void WriteXrefStream(int start, int indexWidth)
    {
        // The cross-reference stream takes the next number and registers its own offset before the
        // entries are built, so its own slot appears in the data it contains.
        lastObjectNumber++;
        session.GetWriter().EnsureCapacity(lastObjectNumber + 1);
        PdfStreamObject xrefObject = new PdfStreamObject(ElementExtensions2.AsYhElement((DeferredBase)document).SetLocked(true));
        LazyNode xrefNode = LazyNode.Create(xrefObject);
        xrefNode.Info(new Size2(lastObjectNumber, 0));
        long position = session.GetStream().Position;
        session.GetWriter()[lastObjectNumber] = new SlotTable.Slot
        {
            Key = position,
            Value = xrefNode
        };
        // Two bytes suffice when both this offset and the highest object number are at most 65535;
        // otherwise four are used. For example, an offset of 70000 gives 4. Key holds either a
        // file offset or a container number, so both limits matter.
        int width = System.Math.Max((position <= 65535) ? 2 : 4, (lastObjectNumber <= 65535) ? 2 : 4);
        NodeList2 sections = NodeList2.GetEmpty();
        xrefObject.GetFilters().Z(FilterType.Flate);
        using (Stream stream = xrefObject.OpenStream(StreamMode.Write, StreamAccess.Plain))
        {
            BitPacker writer = new BitPacker(stream);
            for (int i = start; i <= lastObjectNumber; i++)
            {
                if (session.GetWriter()[i] == null)
                {
                    continue;
                }
                // The sections list is filled with pairs of first object number and count, one
                // pair per run of non-null slots.
                sections.Add(IntegerValue.Create(i));
                int count = 0;
                int next;
                do
                {
                    count++;
                    SlotTable.Slot slot = session.GetWriter()[i];
                    // Type 0 for slots without a value, 2 for objects packed into a container, and
                    // 1 for top-level objects.
                    writer.WriteByte((slot.Value == null) ? 0 : (slot.IsFixed ? 2 : 1));
                    writer.WriteInteger(slot.Key, width);
                    writer.WriteInteger(slot.Index, indexWidth);
                    next = i + 1;
                    i = next;
                }
                while (next <= lastObjectNumber && session.GetWriter()[i] != null);
                sections.Add(IntegerValue.Create(count));
            }
        }
        xrefObject.GetDictionary()[Symbol.IU] = Symbol.Jd;
        xrefObject.GetDictionary()[Symbol.yC] = IntegerValue.Create(lastObjectNumber + 1);
        // Px is omitted only when there is exactly one run, starting at 0 and covering every
        // number up to lastObjectNumber.
        if (sections.Count != 2 || ((IntegerValue)(object)sections[0]).GetEmpty() != 0 || ((IntegerValue)(object)sections[1]).GetEmpty() != lastObjectNumber + 1)
        {
            xrefObject.GetDictionary()[Symbol.Px] = sections;
        }
        if (session.GetLimit() > 0)
        {
            xrefObject.GetDictionary()[Symbol.Fy] = NumericValue.FromDouble(session.GetLimit());
        }
        session.SetLimit(position);
        // Records the three field widths that were just used to encode each entry.
        xrefObject.GetDictionary()[Symbol.Md] = NodeList2.FromArray<IntegerValue>(new IntegerValue[] { IntegerValue.Create(1), IntegerValue.Create(width), IntegerValue.Create(indexWidth) });
        if (session.GetSink() != null)
        {
            xrefObject.GetDictionary()[Symbol.rB] = ((ClonableNode)ElementExtensions2.AsYhElement((DeferredBase)session.GetSink())).GetEmpty();
        }
        OwnedNodeBase sink = session.GetSink();
        try
        {
            session.SetSink((OwnedNodeBase)null);
            // Written with no sink, like the plain-text trailer.
            WriteObject(xrefNode);
        }
        finally
        {
            session.SetSink(sink);
        }
    }

    /// <summary>
    /// When created is true, the current time goes through Z and u is cleared with null. Otherwise
    /// only u gets the current time.
    /// </summary>
    private void UpdateDates(bool created)
    {
        if (created)
        {
            document.GetMetadata().Z(System.DateTime.Now);
            document.GetMetadata().u(null);
        }
        else
        {
            document.GetMetadata().u(System.DateTime.Now);
        }
    }

    private void UpdateProducer()
    {
        document.GetMetadata().y(Document4.GetAssemblyDescription());
    }

    /// <summary>
    /// Replaces the identifier with a fresh random value on every call, creating one if the
    /// document has none. WriteDocument later needs it to initialise a PdfSecurity sink.
    /// </summary>
    private void UpdateFileIdentifier()
    {
        // The Guid constructor requires exactly 16 bytes, which is what is requested here.
        System.Guid id = new System.Guid(EntropySource.NextRandomBytes(16));
        if (document.GetFileIdentifier() == null)
        {
            document.AssignFileIdentifier(id);
        }
        else
        {
            document.GetFileIdentifier().Z(id);
        }
    }

    /// <summary>
    /// Normalises every StyledObject2 in a form before PDF/A output, recursing into nested forms.
    /// MarkDirty and Commit(false) bracket all changes.
    /// </summary>
    private static void PrepareContent(Document3 form, ObjectType type)
    {
        form.MarkDirty();
        foreach (StyledObject2 item in ((ChartLayout)form).Key().kvt().OfType<StyledObject2>())
        {
            double value;
            StyleBase style = item.GetStyleAccessor().kkq().Z(out value);
            if (style != null && style is TrueTypeFont)
            {
                TrueTypeFont font = (TrueTypeFont)style;
                // Only applies when the font root's QsFgU check is false and the Kg entry resolves
                // to an array. Each dictionary inside that lacks H9 gets Ix, and existing H9
                // values are kept.
                if (!((StyleBase)font).GetRoot().QsFgU() && ElementExtensions2.AsYhElement((DeferredBase)style).TryGetValue(Symbol.Kg, out var widths))
                {
                    object resolved = widths.CanMerge();
                    if (resolved is NodeList2)
                    {
                        foreach (HashDictionary entry in ((NodeList2)resolved).Select(((VisitableNode c) => c.CanMerge())).OfType<HashDictionary>())
                        {
                            if (!entry.ContainsKey(Symbol.H9))
                            {
                                entry[Symbol.H9] = Symbol.Ix;
                            }
                        }
                    }
                }
            }
            if (style != null)
            {
                style.GetFallback();
            }
            // Both style values are forced to 1.0, written only when they differ.
            if (item.GetStyleAccessor().kkn().mue() != 1.0)
            {
                item.GetStyleAccessor().kkn().Z(1.0);
            }
            if (item.GetStyleAccessor().kko().olr() != 1.0)
            {
                item.GetStyleAccessor().kko().Z(1.0);
            }
            // Nested forms are handled recursively and skip the image step below for this item.
            if (item is LinkedShape && ((LinkedShape)item).Key().mnb() is Document3 nested)
            {
                PrepareContent(nested, type);
                continue;
            }
            // Relies on the enum order: only PdfA1a and PdfA1b targets remove DC from images.
            if (item is ImagePage && type >= ObjectType.PdfA1a && type <= ObjectType.PdfA1b)
            {
                ElementExtensions2.AsYhElement((DeferredBase)((ImagePage)item).Key()).Remove(Symbol.DC);
            }
        }
        form.Commit(false);
    }

    /// <summary>
    /// Splits a PDF/A target into its part number and level letter. For example, PdfA2u gives (2,
    /// 'U'). Any non-PDF/A type throws InvalidOperationException.
    /// </summary>
    private static (int, char) GetConformanceLevel(ObjectType type)
    {
        switch (type)
        {
            case ObjectType.PdfA1a:
                return (1, 'A');
            case ObjectType.PdfA1b:
                return (1, 'B');
            case ObjectType.PdfA2a:
                return (2, 'A');
            case ObjectType.PdfA2b:
                return (2, 'B');
            case ObjectType.PdfA2u:
                return (2, 'U');
            case ObjectType.PdfA3a:
                return (3, 'A');
            case ObjectType.PdfA3b:
                return (3, 'B');
            case ObjectType.PdfA3u:
                return (3, 'U');
            case ObjectType.PdfA4e:
                return (4, 'E');
            case ObjectType.PdfA4f:
                return (4, 'F');
            default:
                throw new System.InvalidOperationException();
        }
    }

    /// <summary>
    /// Prepares every page, then makes sure the catalog has S0 and lC dictionaries. It replaces YL
    /// with a single intent backed by an embedded profile, and writes generated metadata text built
    /// from the document metadata and the part and level.
    /// </summary>
    private void ApplyConformance(ObjectType type)
    {
        (int, char) tuple = GetConformanceLevel(type);
        int part = tuple.Item1;
        char level = tuple.Item2;
        foreach (RotatedElement page in document.GetPageCollection())
        {
            PrepareContent(page.GetCachedView(), type);
            foreach (ClonedObject child in page.GetParent())
            {
                // Every child of each page's parent gets Z(true, 4).
                child.Z(true, 4);
            }
        }
        HashDictionary root;
        // The S0 dictionary is created and attached to the catalog when it is missing or is not a
        // dictionary.
        HashDictionary markInfo = DictionaryChain.GetResolvedValue(root = document.GetRootDictionary(), Symbol.S0, true, new ValueKind[] { ValueKind.Dictionary }) as HashDictionary;
        if (markInfo == null)
        {
            markInfo = HashDictionary.CreateDefault();
            root[Symbol.S0] = markInfo;
        }
        // L0 is set through BooleanValue.u() unless the existing value passes mvf(). A missing
        // entry is tested through the BooleanValue.Z() default.
        if (!DictionaryChain.GetValueOrDefault<BooleanValue>(markInfo, Symbol.L0, BooleanValue.Z()).mvf())
        {
            markInfo[Symbol.L0] = BooleanValue.u();
        }
        // A new lC dictionary is added only when none resolves. It is typed with its own key and
        // marked read-only.
        if (!(DictionaryChain.GetResolvedValue(root, Symbol.lC, true, new ValueKind[] { ValueKind.Dictionary }) is HashDictionary))
        {
            HashDictionary structTree = HashDictionary.CreateDefault();
            structTree[Symbol.IU] = Symbol.lC;
            root[Symbol.lC] = structTree.WithReadOnly(true);
        }
        // An existing YL array is cleared rather than replaced, so it ends up holding only the
        // intent added below.
        if (!(DictionaryChain.GetResolvedValue(root, Symbol.YL, true, new ValueKind[] { ValueKind.Array }) is NodeList2 intents))
        {
            intents = NodeList2.GetEmpty();
            root[Symbol.YL] = intents;
        }
        else
        {
            intents.Clear();
        }
        HashDictionary intent = HashDictionary.CreateDefault();
        intents.Add(intent);
        intent[Symbol.IU] = Symbol.WL;
        intent[Symbol.GS] = Symbol.@in;
        intent[Symbol.iL] = StringValue.Z(EmbeddedStrings.GetString(-1351759985));
        intent[Symbol.hR] = StringValue.Z(EmbeddedStrings.GetString(-1351759998));
        intent[Symbol.Kx] = StringValue.Z(EmbeddedStrings.GetString(-1351759959));
        PdfStreamObject profileStream = PdfStreamObject.CreateEmpty();
        // The G2 count of 3 is set before the profile bytes are copied in.
        profileStream.GetDictionary()[Symbol.G2] = IntegerValue.Create(3);
        intent[Symbol.Qg] = profileStream.WithReadOnly(true);
        profileStream.GetFilters().Z(FilterType.Flate);
        using (Stream stream = profileStream.OpenStream(StreamMode.Write, StreamAccess.Filtered))
        {
            // The embedded resource is copied into the filtered profile stream and disposed in the
            // finally block.
            Stream resource = PrivovanSoft.Common.ResourceUtils.GetEmbeddedStream(EmbeddedStrings.GetString(-1351759886));
            try
            {
                resource.CopyTo(stream);
                // Lines are collected in order and joined with one separator at the end. Dates
                // appear only when present, and null metadata strings become empty strings.
                List<string> list = new List<string>();
                list.Add(EmbeddedStrings.GetString(-1351759899));
                list.Add(string.Format(EmbeddedStrings.GetString(-1351760343)));
                list.Add(EmbeddedStrings.GetString(-1351760260));
                list.Add(EmbeddedStrings.GetString(-1351760203));
                DateTimeOffset? created = document.GetMetadata().kug();
                if (created.HasValue)
                {
                    list.Add(EmbeddedStrings.GetString(-1351760155) + string.Format(EmbeddedStrings.GetString(-1351761637), created.Value.ToString(EmbeddedStrings.GetString(-1351761618))));
                }
                DateTimeOffset? modified = document.GetMetadata().kui();
                if (modified.HasValue)
                {
                    list.Add(EmbeddedStrings.GetString(-1351760155) + string.Format(EmbeddedStrings.GetString(-1351761581), modified.Value.ToString(EmbeddedStrings.GetString(-1351761618))));
                }
                list.Add(EmbeddedStrings.GetString(-1351760155) + string.Format(EmbeddedStrings.GetString(-1351761562), (document.GetMetadata().u() != null) ? document.GetMetadata().u() : string.Empty));
                list.Add(EmbeddedStrings.GetString(-1351761477));
                list.Add(EmbeddedStrings.GetString(-1351761442));
                list.Add(EmbeddedStrings.GetString(-1351761907));
                list.Add(EmbeddedStrings.GetString(-1351761863));
                list.Add(string.Format(EmbeddedStrings.GetString(-1351761883), (document.GetMetadata().b() != null) ? document.GetMetadata().b() : string.Empty));
                list.Add(EmbeddedStrings.GetString(-1351761810));
                list.Add(EmbeddedStrings.GetString(-1351761765));
                list.Add(EmbeddedStrings.GetString(-1351761788));
                list.Add(EmbeddedStrings.GetString(-1351761746));
                list.Add(string.Format(EmbeddedStrings.GetString(-1351761883), (document.GetMetadata().Z() != null) ? document.GetMetadata().Z() : string.Empty));
                list.Add(EmbeddedStrings.GetString(-1351761702));
                list.Add(EmbeddedStrings.GetString(-1351761721));
                list.Add(EmbeddedStrings.GetString(-1351761682));
                list.Add(EmbeddedStrings.GetString(-1351761863));
                list.Add(string.Format(EmbeddedStrings.GetString(-1351761883), (document.GetMetadata().U() != null) ? document.GetMetadata().U() : string.Empty));
                list.Add(EmbeddedStrings.GetString(-1351761810));
                list.Add(EmbeddedStrings.GetString(-1351761132));
                list.Add(EmbeddedStrings.GetString(-1351761477));
                list.Add(EmbeddedStrings.GetString(-1351761093));
                list.Add(string.Format(EmbeddedStrings.GetString(-1351761045), (document.GetMetadata().y() != null) ? document.GetMetadata().y() : string.Empty));
                list.Add(string.Format(EmbeddedStrings.GetString(-1351761023), (document.GetMetadata().C() != null) ? document.GetMetadata().C() : string.Empty));
                list.Add(EmbeddedStrings.GetString(-1351761477));
                list.Add(EmbeddedStrings.GetString(-1351760937));
                // The part number and level letter from GetConformanceLevel go into their own
                // lines.
                list.Add(string.Format(EmbeddedStrings.GetString(-1351761407), part));
                list.Add(string.Format(EmbeddedStrings.GetString(-1351761319), level));
                list.Add(EmbeddedStrings.GetString(-1351761477));
                list.Add(EmbeddedStrings.GetString(-1351761309));
                list.Add(EmbeddedStrings.GetString(-1351761263));
                list.Add(EmbeddedStrings.GetString(-1351761220));
                string s = string.Join(EmbeddedStrings.GetString(-1352016235), list);
                using Stream metadataStream = ElementExtensions2.GetYhOrDefault((DeferredBase)((DeferredBase)document).GetOrCreateResult()).GetEmpty().OpenStream(StreamMode.Write, StreamAccess.Filtered);
                // Encoded through the CMapType.u() codec, which differs from the UTF-8 encoding
                // used by the attachment variant.
                byte[] array = EncodingExtensions.GetBytes((ICodec)CMapType.u(), s);
                metadataStream.Write(array, 0, array.Length);
            }
            finally
            {
                if (resource != null)
                {
                    ((System.IDisposable)resource).Dispose();
                }
            }
        }
    }

    /// <summary>
    /// Same steps as ApplyConformance, plus an embedded file entry and a larger metadata block that
    /// describes the attachment.
    /// </summary>
    private void ApplyConformanceWithAttachment(ObjectType type, MetadataXmlParser.ParsedEntry attachment)
    {
        (int, char) tuple = GetConformanceLevel(type);
        int part = tuple.Item1;
        char level = tuple.Item2;
        // Non-null attachment fields overwrite document metadata first, so the generated text
        // below already reflects them.
        if (attachment.FileName != null)
        {
            document.GetMetadata().b(attachment.FileName);
        }
        if (attachment.Name != null)
        {
            document.GetMetadata().Z(attachment.Name);
        }
        if (attachment.Link != null)
        {
            document.GetMetadata().U(attachment.Link);
        }
        if (attachment.Identifier != null)
        {
            document.GetMetadata().C(attachment.Identifier);
        }
        foreach (RotatedElement page in document.GetPageCollection())
        {
            PrepareContent(page.GetCachedView(), type);
            foreach (ClonedObject child in page.GetParent())
            {
                child.Z(true, 4);
            }
        }
        HashDictionary root;
        HashDictionary markInfo = DictionaryChain.GetResolvedValue(root = document.GetRootDictionary(), Symbol.S0, true, new ValueKind[] { ValueKind.Dictionary }) as HashDictionary;
        if (markInfo == null)
        {
            markInfo = HashDictionary.CreateDefault();
            root[Symbol.S0] = markInfo;
        }
        if (!DictionaryChain.GetValueOrDefault<BooleanValue>(markInfo, Symbol.L0, BooleanValue.Z()).mvf())
        {
            markInfo[Symbol.L0] = BooleanValue.u();
        }
        if (!(DictionaryChain.GetResolvedValue(root, Symbol.lC, true, new ValueKind[] { ValueKind.Dictionary }) is HashDictionary))
        {
            HashDictionary structTree = HashDictionary.CreateDefault();
            structTree[Symbol.IU] = Symbol.lC;
            root[Symbol.lC] = structTree.WithReadOnly(true);
        }
        if (!(DictionaryChain.GetResolvedValue(root, Symbol.YL, true, new ValueKind[] { ValueKind.Array }) is NodeList2 intents))
        {
            intents = NodeList2.GetEmpty();
            root[Symbol.YL] = intents;
        }
        else
        {
            intents.Clear();
        }
        HashDictionary intent = HashDictionary.CreateDefault();
        intents.Add(intent);
        intent[Symbol.IU] = Symbol.WL;
        intent[Symbol.GS] = Symbol.@in;
        intent[Symbol.iL] = StringValue.Z(EmbeddedStrings.GetString(-1351759985));
        intent[Symbol.hR] = StringValue.Z(EmbeddedStrings.GetString(-1351759998));
        intent[Symbol.Kx] = StringValue.Z(EmbeddedStrings.GetString(-1351759959));
        PdfStreamObject profileStream = PdfStreamObject.CreateEmpty();
        profileStream.GetDictionary()[Symbol.G2] = IntegerValue.Create(3);
        intent[Symbol.Qg] = profileStream.WithReadOnly(true);
        profileStream.GetFilters().Z(FilterType.Flate);
        using (Stream stream = profileStream.OpenStream(StreamMode.Write, StreamAccess.Filtered))
        {
            Stream resource = PrivovanSoft.Common.ResourceUtils.GetEmbeddedStream(EmbeddedStrings.GetString(-1351759886));
            try
            {
                resource.CopyTo(stream);
                NodeList2 files = NodeList2.GetEmpty();
                // yA is replaced with a new one-element array holding the file specification.
                root[Symbol.yA] = files.WithReadOnly(true);
                HashDictionary fileSpec = HashDictionary.CreateDefault();
                files.Add(fileSpec.WithReadOnly(true));
                // Basic mode maps to Ig, Extended to dC, and any other mode to EA.
                fileSpec[Symbol.UA] = (attachment.Mode == MetadataXmlParser.SignatureLevel.Basic) ? Symbol.Ig
                    : ((attachment.Mode == MetadataXmlParser.SignatureLevel.Extended) ? Symbol.dC
                    : Symbol.EA);
                // Primary kind selects one pair of fixed strings and any other kind selects the
                // other. The same choice recurs for every name written below.
                fileSpec[Symbol.ng] = StringValue.Z(string.Format(EmbeddedStrings.GetString(-1352100247), (attachment.Kind == MetadataXmlParser.SignatureKind.Primary) ? EmbeddedStrings.GetString(-1351761206) : EmbeddedStrings.GetString(-1351761246)));
                fileSpec[Symbol.IU] = Symbol.ET;
                fileSpec[Symbol.eT] = StringValue.Z(string.Format(EmbeddedStrings.GetString(-1352100247), (attachment.Kind == MetadataXmlParser.SignatureKind.Primary) ? EmbeddedStrings.GetString(-1351761184) : EmbeddedStrings.GetString(-1351761163)));
                HashDictionary embeddedFiles = HashDictionary.CreateDefault();
                fileSpec[Symbol.XB] = embeddedFiles;
                PdfStreamObject fileStream = PdfStreamObject.CreateEmpty();
                // eT and AU both refer to the same file stream.
                embeddedFiles[Symbol.eT] = fileStream.WithReadOnly(true);
                embeddedFiles[Symbol.AU] = fileStream.WithReadOnly(true);
                fileSpec[Symbol.AU] = StringValue.Z(string.Format(EmbeddedStrings.GetString(-1352100247), (attachment.Kind == MetadataXmlParser.SignatureKind.Primary) ? EmbeddedStrings.GetString(-1351761184) : EmbeddedStrings.GetString(-1351761163)));
                // The embedded content is the UTF-8 bytes of the options' file name string. Its
                // byte count is stored in O0 and, in the parameter dictionary, in yC.
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(options.GetFileName());
                fileStream.GetDictionary()[Symbol.O0] = IntegerValue.Create(bytes.Length);
                fileStream.GetDictionary()[Symbol.IU] = Symbol.TB;
                HashDictionary parameters = HashDictionary.CreateDefault();
                fileStream.GetDictionary()[Symbol.ty] = parameters;
                parameters[Symbol.q2] = StringValue.Z(string.Format(EmbeddedStrings.GetString(-1352100247), System.DateTimeOffset.Now.ToString(EmbeddedStrings.GetString(-1351761618))));
                parameters[Symbol.yC] = IntegerValue.Create(bytes.Length);
                fileStream.GetDictionary()[Symbol.bw] = Symbol.FromText(EmbeddedStrings.GetString(-1352088748));
                using (Stream content = fileStream.OpenStream(StreamMode.Write, StreamAccess.Filtered))
                {
                    System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(bytes);
                    try
                    {
                        memoryStream.CopyTo(content);
                        HashDictionary names = HashDictionary.CreateDefault();
                        // The catalog's g2 entry is replaced outright by a new dictionary whose
                        // only name array holds the single name and file specification pair.
                        root[Symbol.g2] = names;
                        HashDictionary nameTree = HashDictionary.CreateDefault();
                        names[Symbol.JB] = nameTree;
                        NodeList2 nameArray = NodeList2.GetEmpty();
                        nameTree[Symbol.g2] = nameArray;
                        nameArray.Add(StringValue.Z(string.Format(EmbeddedStrings.GetString(-1352100247), (attachment.Kind == MetadataXmlParser.SignatureKind.Primary) ? EmbeddedStrings.GetString(-1351761184) : EmbeddedStrings.GetString(-1351761163))));
                        nameArray.Add(fileSpec.WithReadOnly(true));
                        root[Symbol.Zy] = Symbol.jU;
                        List<string> list = new List<string>();
                        list.Add(EmbeddedStrings.GetString(-1351759899));
                        list.Add(string.Format(EmbeddedStrings.GetString(-1351760343)));
                        list.Add(EmbeddedStrings.GetString(-1351760260));
                        list.Add(EmbeddedStrings.GetString(-1351760203));
                        System.DateTimeOffset? created = document.GetMetadata().kug();
                        if (created.HasValue)
                        {
                            list.Add(EmbeddedStrings.GetString(-1351760155) + string.Format(EmbeddedStrings.GetString(-1351761637), created.Value.ToString(EmbeddedStrings.GetString(-1351761618))));
                        }
                        System.DateTimeOffset? modified = document.GetMetadata().kui();
                        if (modified.HasValue)
                        {
                            list.Add(EmbeddedStrings.GetString(-1351760155) + string.Format(EmbeddedStrings.GetString(-1351761581), modified.Value.ToString(EmbeddedStrings.GetString(-1351761618))));
                        }
                        list.Add(EmbeddedStrings.GetString(-1351760155) + string.Format(EmbeddedStrings.GetString(-1351761562), (document.GetMetadata().u() != null) ? document.GetMetadata().u() : string.Empty));
                        list.Add(EmbeddedStrings.GetString(-1351761477));
                        list.Add(EmbeddedStrings.GetString(-1351761442));
                        list.Add(EmbeddedStrings.GetString(-1351761907));
                        list.Add(EmbeddedStrings.GetString(-1351761863));
                        list.Add(string.Format(EmbeddedStrings.GetString(-1351761883), (document.GetMetadata().b() != null) ? document.GetMetadata().b() : string.Empty));
                        list.Add(EmbeddedStrings.GetString(-1351761810));
                        list.Add(EmbeddedStrings.GetString(-1351761765));
                        list.Add(EmbeddedStrings.GetString(-1351761788));
                        list.Add(EmbeddedStrings.GetString(-1351761746));
                        list.Add(string.Format(EmbeddedStrings.GetString(-1351761883), (document.GetMetadata().Z() != null) ? document.GetMetadata().Z() : string.Empty));
                        list.Add(EmbeddedStrings.GetString(-1351761702));
                        list.Add(EmbeddedStrings.GetString(-1351761721));
                        list.Add(EmbeddedStrings.GetString(-1351761682));
                        list.Add(EmbeddedStrings.GetString(-1351761863));
                        list.Add(string.Format(EmbeddedStrings.GetString(-1351761883), (document.GetMetadata().U() != null) ? document.GetMetadata().U() : string.Empty));
                        list.Add(EmbeddedStrings.GetString(-1351761810));
                        list.Add(EmbeddedStrings.GetString(-1351761132));
                        list.Add(EmbeddedStrings.GetString(-1351761477));
                        list.Add(EmbeddedStrings.GetString(-1351761093));
                        list.Add(string.Format(EmbeddedStrings.GetString(-1351761045), (document.GetMetadata().y() != null) ? document.GetMetadata().y() : string.Empty));
                        list.Add(string.Format(EmbeddedStrings.GetString(-1351761023), (document.GetMetadata().C() != null) ? document.GetMetadata().C() : string.Empty));
                        list.Add(EmbeddedStrings.GetString(-1351761477));
                        list.Add(EmbeddedStrings.GetString(-1351760937));
                        list.Add(string.Format(EmbeddedStrings.GetString(-1351761407), part));
                        list.Add(string.Format(EmbeddedStrings.GetString(-1351761319), level));
                        list.Add(EmbeddedStrings.GetString(-1351761477));
                        string text = ((attachment.Kind == MetadataXmlParser.SignatureKind.Primary) ? (EmbeddedStrings.GetString(-1351758578)) : (EmbeddedStrings.GetString(-1351758499)));
                        // Identifier and Category must be non-null here, because this line splits
                        // and upper-cases them. Only the part of Identifier before the first comma
                        // is used.
                        list.Add(string.Join(EmbeddedStrings.GetString(-1352016235), EmbeddedStrings.GetString(-1351758496), EmbeddedStrings.GetString(-1351758799), EmbeddedStrings.GetString(-1351758770), EmbeddedStrings.GetString(-1351758726), EmbeddedStrings.GetString(-1351758705), EmbeddedStrings.GetString(-1351758595) + string.Format(EmbeddedStrings.GetString(-1351758610), text), EmbeddedStrings.GetString(-1351758029), EmbeddedStrings.GetString(-1351757955), EmbeddedStrings.GetString(-1351757925), EmbeddedStrings.GetString(-1351757950), EmbeddedStrings.GetString(-1351757870), EmbeddedStrings.GetString(-1351758323), EmbeddedStrings.GetString(-1351758266), EmbeddedStrings.GetString(-1351758207), EmbeddedStrings.GetString(-1351759593), EmbeddedStrings.GetString(-1351757950), EmbeddedStrings.GetString(-1351759553), EmbeddedStrings.GetString(-1351758323), EmbeddedStrings.GetString(-1351758266), EmbeddedStrings.GetString(-1351759494), EmbeddedStrings.GetString(-1351759593), EmbeddedStrings.GetString(-1351757950), EmbeddedStrings.GetString(-1351759380), EmbeddedStrings.GetString(-1351758323), EmbeddedStrings.GetString(-1351758266), EmbeddedStrings.GetString(-1351759826), EmbeddedStrings.GetString(-1351759593), EmbeddedStrings.GetString(-1351757950), EmbeddedStrings.GetString(-1351759709), EmbeddedStrings.GetString(-1351758323), EmbeddedStrings.GetString(-1351758266), EmbeddedStrings.GetString(-1351759078), EmbeddedStrings.GetString(-1351759593), EmbeddedStrings.GetString(-1351759003), EmbeddedStrings.GetString(-1351758963), EmbeddedStrings.GetString(-1351758936), EmbeddedStrings.GetString(-1351758891), EmbeddedStrings.GetString(-1351758850), EmbeddedStrings.GetString(-1351761477), EmbeddedStrings.GetString(-1351759332) + string.Format(EmbeddedStrings.GetString(-1351759339), text), EmbeddedStrings.GetString(-1351760155) + string.Format(EmbeddedStrings.GetString(-1351759327), attachment.Identifier.Split(',')[0].ToUpper().Replace(EmbeddedStrings.GetString(-1351759246), EmbeddedStrings.GetString(-1351759257))), EmbeddedStrings.GetString(-1351760155) + string.Format(EmbeddedStrings.GetString(-1351759207), (attachment.Kind == MetadataXmlParser.SignatureKind.Primary) ? EmbeddedStrings.GetString(-1351761184) : EmbeddedStrings.GetString(-1351761163)), EmbeddedStrings.GetString(-1351760155) + string.Format(EmbeddedStrings.GetString(-1351759198), EmbeddedStrings.GetString(-1352031837)), EmbeddedStrings.GetString(-1351760155) + string.Format(EmbeddedStrings.GetString(-1351759167), attachment.Category.ToUpper().Replace(EmbeddedStrings.GetString(-1351764726), EmbeddedStrings.GetString(-1351764736))), EmbeddedStrings.GetString(-1351761477)));
                        list.Add(EmbeddedStrings.GetString(-1351761309));
                        list.Add(EmbeddedStrings.GetString(-1351761263));
                        list.Add(EmbeddedStrings.GetString(-1351761220));
                        string s = string.Join(EmbeddedStrings.GetString(-1352016235), list);
                        using Stream metadataStream = ElementExtensions2.GetYhOrDefault((DeferredBase)((DeferredBase)document).GetOrCreateResult()).GetEmpty().OpenStream(StreamMode.Write, StreamAccess.Filtered);
                        // This variant encodes the metadata text as UTF-8.
                        byte[] array = System.Text.Encoding.UTF8.GetBytes(s);
                        metadataStream.Write(array, 0, array.Length);
                    }
                    finally
                    {
                        ((System.IDisposable)memoryStream).Dispose();
                    }
                }
            }
            finally
            {
                if (resource != null)
                {
                    ((System.IDisposable)resource).Dispose();
                }
            }
        }
    }

    /// <summary>
    /// Walks the children of a dictionary, a stream's dictionary, or an array, and gives the next
    /// object number to each LazyNode the filter accepts. The parent must be one of these three, or
    /// the cast to NodeList2 throws.
    /// </summary>
    private void NumberObjects(ClonableNode parent, System.Predicate<LazyNode> filter)
    {
        System.Collections.Generic.IEnumerable<VisitableNode> enumerable;
        if (!(parent is HashDictionary dictionary))
        {
            if (!(parent is PdfStreamObject streamObject))
            {
                System.Collections.Generic.IEnumerable<VisitableNode> list = (NodeList2)(object)parent;
                enumerable = (System.Collections.Generic.IEnumerable<VisitableNode>)list;
            }
            else
            {
                enumerable = streamObject.GetDictionary().GetValueCollection();
            }
        }
        else
        {
            enumerable = dictionary.GetValueCollection();
        }
        System.Collections.Generic.IEnumerable<VisitableNode> children = enumerable;
        foreach (ClonableNode item in children.OfType<ClonableNode>())
        {
            if (item is LazyNode)
            {
                LazyNode node = (LazyNode)item;
                if (filter(node))
                {
                    VisitableNode value = node.EnsureValue();
                    // The number is assigned and registered before recursing. A cycle back to this
                    // node therefore fails the filter, and the walk ends.
                    node.Info(new Size2(++lastObjectNumber, 0));
                    session.GetWriter().EnsureCapacity(lastObjectNumber + 1);
                    session.GetWriter()[lastObjectNumber] = new SlotTable.Slot
                    {
                        Value = node
                    };
                    // The node is unlocked here. WriteIncrementalUpdate later skips unlocked nodes
                    // unless something locks them again.
                    node.SetLocked(false);
                    if (value is ClonableNode)
                    {
                        NumberObjects((ClonableNode)value, filter);
                    }
                }
            }
            else
            {
                // Containers that are not LazyNode, such as inline dictionaries or arrays, are
                // walked without getting a number.
                NumberObjects(item, filter);
            }
        }
    }

    /// <summary>
    /// Writes a complete file. It picks the output version and conformance mode, prepares the
    /// security sink and metadata, numbers every reachable object into a new slot table, then emits
    /// the header, objects, cross-reference data and trailer.
    /// </summary>
    public void WriteDocument()
    {
        bool flag = false;
        // With no target version in the options, Pdf16 is used.
        ObjectType value = options.GetTargetVersion() ?? ObjectType.Pdf16;
        MetadataXmlParser.ParsedEntry? attachment = null;
        if (!string.IsNullOrWhiteSpace(options.GetFileName()) && (attachment = MetadataXmlParser.Parse(options.GetFileName(), MetadataXmlParser.SignatureKind.Auto, EmbeddedStrings.GetString(-1352009300), EmbeddedStrings.GetString(-1352009300), MetadataXmlParser.SignatureLevel.Basic)).HasValue)
        {
            // A parsed attachment lifts the target to at least PdfA3b. For example, PdfA2b becomes
            // PdfA3b with session version Pdf17, while a PdfA4 target yields Pdf20.
            value = (ObjectType)System.Math.Max((int)ObjectType.PdfA3b, (int)value);
            session.SetOptions((value <= ObjectType.PdfA3u) ? ObjectType.Pdf17 : ObjectType.Pdf20);
            flag = true;
        }
        else if (value <= ObjectType.Pdf20)
        {
            // Plain versions are used as given. A target above PdfA4f matches no branch, leaving
            // the version and the conformance flag unchanged.
            session.SetOptions(value);
        }
        else if (value <= ObjectType.PdfA1b)
        {
            flag = true;
            session.SetOptions(ObjectType.Pdf14);
        }
        else if (value <= ObjectType.PdfA3u)
        {
            flag = true;
            session.SetOptions(ObjectType.Pdf17);
        }
        else if (value <= ObjectType.PdfA4f)
        {
            flag = true;
            session.SetOptions(ObjectType.Pdf20);
        }
        if (!flag)
        {
            // A sink is set only outside conformance mode. A PdfSecurity with both passwords empty
            // is dropped, so nothing is encrypted.
            OwnedNodeBase profile = options.GetProfile();
            if (profile is PdfSecurity security)
            {
                if (string.IsNullOrEmpty(security.GetUserPassword()) && string.IsNullOrEmpty(security.GetOwnerPassword()))
                {
                    profile = null;
                }
                else if (((DeferredBase)profile).GetOrCreateResult().IsReadOnly)
                {
                    // A read-only profile is replaced by a copy with the same method, permissions,
                    // flags and user password. The owner password is copied only when it differs
                    // from the user password.
                    PdfSecurity copy = PdfSecurity.CreateForMethod(security.GetEncryptionMethod());
                    copy.SetPermissions(security.GetPermissions());
                    copy.SetFlags(security.GetFlags());
                    copy.SetUserPassword(security.GetUserPassword());
                    if (!string.Equals(security.GetUserPassword(), security.GetOwnerPassword()))
                    {
                        copy.SetOwnerPassword(security.GetOwnerPassword());
                    }
                    profile = copy;
                }
            }
            session.SetSink(profile);
        }
        // These run before numbering, so any nodes they create are reached by the walk below.
        if (options.GetIncludeMetadata())
        {
            UpdateDates(true);
        }
        if (options.GetIncludeHeaders())
        {
            UpdateProducer();
        }
        if (options.GetCompressData())
        {
            UpdateFileIdentifier();
        }
        // Conformance steps add catalog entries and streams, so they must also come before
        // numbering.
        if (flag)
        {
            if (attachment.HasValue)
            {
                ApplyConformanceWithAttachment(value, attachment.Value);
            }
            else
            {
                ApplyConformance(value);
            }
        }
        session.SetWriter(new SlotTable());
        session.GetWriter().EnsureCapacity(1);
        // Reserved slot 0 has no value and Index 65535. It is written as a free entry and needs
        // two bytes in the stream form.
        session.GetWriter()[0] = new SlotTable.Slot
        {
            Index = 65535
        };
        lastObjectNumber = 0;
        // Numbers nodes that have never been numbered, and nodes that carry a number but are not yet
        // registered under it. This prevents revisiting a shared node from assigning it a second slot.
        NumberObjects((ClonableNode)ElementExtensions2.AsYhElement((DeferredBase)document), (LazyNode node) => node.Info() == Size2.Empty || (session.GetWriter()[node.Info().GetWidth()] == null || session.GetWriter()[node.Info().GetWidth()].Value != (object)node));
        // Packing requires at least Pdf15, so the version is raised first.
        if (options.GetFormatMode() == Mr.Default)
        {
            RaiseVersion(ObjectType.Pdf15);
            BuildObjectStreams();
        }
        // The sink's frame node is numbered after packing, so it is never put inside a container
        // stream. It is registered with Index 0.
        if (session.GetSink() != null)
        {
            RaiseVersion(ObjectType.Pdf11);
            LazyNode encryptNode = ElementExtensions2.AsYhElement((DeferredBase)session.GetSink()).GetFrameOrDefault();
            encryptNode.Info(new Size2(++lastObjectNumber, 0));
            encryptNode.SetLocked(false);
            session.GetWriter().EnsureCapacity(lastObjectNumber + 1);
            session.GetWriter()[lastObjectNumber] = new SlotTable.Slot
            {
                Index = 0,
                Value = encryptNode
            };
            if (session.GetSink() is PdfSecurity sinkSecurity)
            {
                // Requires a file identifier. It exists when one was already present or
                // UpdateFileIdentifier ran.
                sinkSecurity.InitializeHandler(document.GetFileIdentifier().ntb());
                CipherSpec method = sinkSecurity.GetEncryptionMethod();
                // AES-256 needs Pdf17, AES-128 needs Pdf16, and RC4-128 needs Pdf15 with
                // non-standard flags or Pdf14 otherwise. Other methods keep the Pdf11 minimum set
                // above.
                if (method.Equals(CipherSpec.Aes256))
                {
                    RaiseVersion(ObjectType.Pdf17);
                }
                else
                {
                    method = sinkSecurity.GetEncryptionMethod();
                    if (method.Equals(CipherSpec.Aes128))
                    {
                        RaiseVersion(ObjectType.Pdf16);
                    }
                    else
                    {
                        method = sinkSecurity.GetEncryptionMethod();
                        if (method.Equals(CipherSpec.Rc4With128))
                        {
                            RaiseVersion((sinkSecurity.GetFlags() != PdfImageFormat.Standard) ? ObjectType.Pdf15 : ObjectType.Pdf14);
                        }
                    }
                }
            }
        }
        // The header reads the final version, objects record their offsets, the cross-reference
        // data lists them, and the trailer end prints its offset. This order cannot change.
        WriteHeader();
        WriteObjects();
        if (options.GetFormatMode() == Mr.Default)
        {
            // Two bytes per index, because slot 0 with Index 65535 is included when starting at 0.
            WriteXrefStream(0, 2);
        }
        else
        {
            WriteXrefTable(0);
        }
        WriteTrailerEnd();
    }

    /// <summary>
    /// Appends a section to an already written stream, holding only nodes that are locked, plus new
    /// nodes reached from them. If the options' profile is no longer the session's sink, it falls
    /// back to a full WriteDocument.
    /// </summary>
    public void WriteIncrementalUpdate()
    {
        if ((object)options.GetProfile() != (object)session.GetSink())
        {
            WriteDocument();
            return;
        }
        if (options.GetIncludeMetadata())
        {
            UpdateDates(false);
        }
        if (options.GetIncludeHeaders())
        {
            UpdateProducer();
        }
        if (options.GetCompressData())
        {
            UpdateFileIdentifier();
        }
        if (options.GetFormatMode() == Mr.Default)
        {
            // Packing needs at least Pdf15. GetPdfVersion() must have a value here.
            document.SetPdfVersion((ObjectType)System.Math.Max((int)document.GetPdfVersion().Value, (int)ObjectType.Pdf15));
        }
        SlotTable previous = session.GetWriter();
        // New numbers continue after the highest one used previously.
        lastObjectNumber = previous.FindLastUsed();
        session.SetWriter(new SlotTable());
        session.GetWriter().EnsureCapacity(lastObjectNumber + 1);
        int maxIndex = 0;
        for (int i = 1; i <= lastObjectNumber; i++)
        {
            // Only slots whose LazyNode reports IsLocked are carried over, keeping their old
            // number and Index.
            if (previous[i] == null || !(previous[i].Value is LazyNode) || !((LazyNode)previous[i].Value).IsLocked())
            {
                continue;
            }
            maxIndex = System.Math.Max(maxIndex, previous[i].Index);
            session.GetWriter()[i] = new SlotTable.Slot
            {
                Value = (LazyNode)previous[i].Value,
                Index = previous[i].Index
            };
            if (((LazyNode)previous[i].Value).EnsureValue() is ClonableNode child)
            {
                // Only nodes that never got a number receive one, so nodes already in the file are
                // not renumbered.
                NumberObjects(child, (LazyNode node) => node.Info() == Size2.Empty);
            }
        }
        if (options.GetFormatMode() == Mr.Default)
        {
            BuildObjectStreams();
        }
        // The section is appended after all existing content, so earlier offsets stay valid.
        session.GetStream().Seek(0L, System.IO.SeekOrigin.End);
        WriteObjects();
        if (options.GetFormatMode() == Mr.Default)
        {
            // Slot 0 is excluded when starting at 1. One byte is used for indexes when the largest
            // carried-over Index fits in it; for example, 300 needs 2 bytes.
            WriteXrefStream(1, (maxIndex > 255) ? 2 : 1);
        }
        else
        {
            WriteXrefTable(1);
        }
        WriteTrailerEnd();
        // Gaps in the new table are filled from the previous one, so the session again describes
        // the whole file for a later update.
        for (int j = 0; j <= lastObjectNumber; j++)
        {
            if (session.GetWriter()[j] == null)
            {
                session.GetWriter()[j] = previous[j];
            }
        }
    }
}

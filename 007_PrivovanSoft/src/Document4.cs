/*
 * Holds a document as a tree of dictionaries. The constructor builds a top dictionary (gwi) whose
 * mS entry lazily holds a root dictionary with an empty page collection under Cy, and most getters
 * and setters read or write named entries of that root through DictionaryChain. An OutputSession
 * (the engine) ties the document to a stream. LoadFromStream and LoadFromFile build documents
 * through CrossRefReader, Save writes an incremental update to the engine, and SaveToStream hands
 * the document to the writer delegate of the options. Save, SaveToStream and Clone first call
 * ResetState, and while the shared compatibility state is nonzero both saves stamp a watermark on
 * each page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

internal sealed class Document4 : DeferredBase, IDisposable
{
	internal static readonly Size2D2 A4Size = new Size2D2(595.32, 841.92);
	/// <summary>
	/// Shared by every instance, so a value set through IsCompatibleWith or SetCompatibility
	/// affects all documents in the process. It starts at state 2, which is nonzero, so Save and
	/// SaveToStream add a watermark until it becomes 0.
	/// </summary>
	private static LicenseValidator.LicenseState compatibility = (LicenseValidator.LicenseState)2;

	/// <summary>
	/// Null for a document built by the constructor and after Close. Most save and cleanup paths
	/// check it before use.
	/// </summary>
	private OutputSession engine;

	/// <summary>
	/// One-shot patcher. Save runs it after flushing and clears it afterwards, even if the patch
	/// throws.
	/// </summary>
	private SectionPatcher afterSave;

	private readonly EntryCache resources;

	private bool suspended;

	/// <summary>
	/// Pages whose cached views ResetState turns off before it empties the set. Because this is a
	/// set, each page is tracked at most once.
	/// </summary>
	private readonly HashSet<RotatedElement> pages;

	/// <summary>
	/// ResetState detaches this writer and clears the field.
	/// </summary>
	private AnnotationBase writer;

	private readonly FontSettingsProvider fontTable;

	private readonly Or metadata;

	private readonly FileExporter annotations;

	/// <summary>
	/// Never null, because it is initialised here and SetSaveOptions rejects null. SaveByExtension
	/// uses it for extensions it does not recognise.
	/// </summary>
	private ExportOptions saveOptions = new ExportOptions();

	private readonly BlobCollections signatures;

	private readonly OptionSet layers;

	/// <summary>
	/// Builds the minimal tree the accessors rely on: the root gets IU set to C9 and an empty page
	/// collection under Cy, and the root is stored lazily under mS, where GetRootDictionary finds
	/// it. The wrapper objects are created after the tree exists, and the metadata receives the
	/// assembly description. DictionaryList and NodeList receive read, create and remove callbacks,
	/// so they can add or drop their root entries on demand.
	/// </summary>
	public Document4()
	{
		gwi = HashDictionary.CreateWithCapacity(10);
		((TreeNodeBase)gwi).Owner(this);
		HashDictionary root = HashDictionary.CreateDefault();
		root[Symbol.IU] = Symbol.C9;
		gwi[Symbol.mS] = LazyNode.Create(root);
		NodeCollection2 pageTree = NodeCollection2.Z(true);
		// Stores the node behind the new page collection under Cy. GetPageCollection later reads
		// that node back and wraps it again.
		root[Symbol.Cy] = ((ClonableNode)ElementExtensions2.AsYhElement(pageTree)).GetEmpty();
		metadata = new Or(this);
		GetMetadata().y(GetAssemblyDescription());
		annotations = new FileExporter(this);
		layers = new OptionSet(this);
		metadataStore = new DictionaryList(new Func<NodeList2>(GetMetadataArray), new Func<TreeNodeBase>(CreateMetadataArray), new Action(RemoveMetadataArray));
		fontTable = new FontSettingsProvider(this);
		bookmarks = new Er(this);
		documentInfo = new NodeList(new Func<cr>(GetInfoDictionary), new Func<cr>(CreateInfoDictionary), new Action(RemoveInfoDictionary));
		signatures = new BlobCollections(this);
		resources = new EntryCache();
		pages = new HashSet<RotatedElement>();
		gvd = new XmlSettingsStore(new Func<HashDictionary>(GetInitialSettingsRoot));
	}

	internal static LicenseValidator.LicenseState GetCompatibility()
	{
		return compatibility;
	}

	internal static void SetCompatibility(LicenseValidator.LicenseState state)
	{
		compatibility = state;
	}

	internal override TreeNodeBase GetOrCreateResult()
	{
		return gwi;
	}

	internal HashDictionary GetRootDictionary()
	{
		// Reads the mS entry of the top dictionary as a dictionary. Every root-level accessor in
		// this class, as well as Clone, goes through this method.
		return (HashDictionary)DictionaryChain.GetRequiredValue(ElementExtensions2.AsYhElement(this), Symbol.mS, ValueKind.Dictionary);
	}

	internal OutputSession GetEngine()
	{
		return engine;
	}

	internal void SetEngine(OutputSession value)
	{
		engine = value;
	}

	internal SectionPatcher GetAfterSave()
	{
		return afterSave;
	}

	internal void SetAfterSave(SectionPatcher value)
	{
		afterSave = value;
	}

	internal EntryCache GetResources()
	{
		return resources;
	}

	internal bool IsSuspended()
	{
		return suspended;
	}

	internal void SetSuspended(bool value)
	{
		suspended = value;
	}

	internal HashSet<RotatedElement> GetPages()
	{
		return pages;
	}

	internal AnnotationBase GetWriter()
	{
		return writer;
	}

	internal void SetWriter(AnnotationBase value)
	{
		writer = value;
	}

	public DictionaryList GetMetadataStore()
	{
		return metadataStore;
	}

	/// <summary>
	/// Returns null unless the root Ey entry is a dictionary that itself holds a dictionary under
	/// ZB. Only that inner dictionary is wrapped.
	/// </summary>
	public ScriptArray GetEncryptionInfo()
	{
		HashDictionary encrypt = DictionaryChain.GetResolvedValue(GetRootDictionary(), Symbol.Ey, true, ValueKind.Dictionary) as HashDictionary;
		if (encrypt != null)
		{
			HashDictionary info = DictionaryChain.GetTypedValue(encrypt, Symbol.ZB, true, ValueKind.Dictionary) as HashDictionary;
			if (info != null)
			{
				return ScriptArray.Z(info);
			}
		}
		return null;
	}

	/// <summary>
	/// Only clearing is supported. Any non-null value throws, and null removes Ey from the root.
	/// </summary>
	public void SetEncryptionInfo(ScriptArray value)
	{
		if (value != null)
		{
			throw new InvalidOperationException(EmbeddedStrings.GetString(-1351774270));
		}
		GetRootDictionary().Remove(Symbol.Ey);
	}

	public FontSettingsProvider GetFontTable()
	{
		return fontTable;
	}

	public Er GetBookmarks()
	{
		return bookmarks;
	}

	public GuidPair GetFileIdentifier()
	{
		// Looks in the top dictionary rather than the root, which is where AssignFileIdentifier
		// and Clone store kx.
		NodeList2 qH = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.kx, true, ValueKind.Array) as NodeList2;
		if (qH == null)
		{
			return null;
		}
		return GuidPair.Create(qH);
	}

	public Or GetMetadata()
	{
		return metadata;
	}

	/// <summary>
	/// The declared version comes from matching the root aU name in typeByKeyword, and an engine
	/// can only raise it. Example: a declared value of 4 with engine options 7 returns 7. With no
	/// engine, 4 is returned. With no recognised aU and no engine, the default 6 is returned.
	/// </summary>
	public ObjectType? GetPdfVersion()
	{
		Symbol sH = DictionaryChain.GetResolvedValue(GetRootDictionary(), Symbol.aU, true, ValueKind.Name) as Symbol;
		if (sH != null && CrossRefReader.typeByKeyword.TryGetValue(sH.GetEmpty(), out ObjectType value))
		{
			if (GetEngine() != null)
			{
				return (ObjectType)Math.Max((int)GetEngine().GetOptions(), (int)value);
			}
			return value;
		}
		return (ObjectType)((GetEngine() != null) ? (int)GetEngine().GetOptions() : 6);
	}

	/// <summary>
	/// Values 9 through 18 are rejected. Other values are stored as a name taken from
	/// ConformanceNames, and null removes aU so that GetPdfVersion falls back to the engine or to
	/// 6.
	/// </summary>
	public void SetPdfVersion(ObjectType? version)
	{
		if (version.HasValue)
		{
			if ((int)version.Value >= 9 && (int)version.Value <= 18)
			{
				throw new NotSupportedException();
			}
			GetRootDictionary()[Symbol.aU] = Symbol.FromText(PdfWriter.ConformanceNames[version.Value]);
		}
		else
		{
			GetRootDictionary().Remove(Symbol.aU);
		}
	}

	public FileExporter GetAnnotations()
	{
		return annotations;
	}

	/// <summary>
	/// Recreates the store lazily if gvd was cleared. This store and the constructor's store both
	/// read the root dictionary through their callbacks.
	/// </summary>
	public override XmlSettingsStore GetSettingsStore()
	{
		XmlSettingsStore store = gvd;
		if (store == null)
		{
			XmlSettingsStore obj = new XmlSettingsStore(new Func<HashDictionary>(GetSettingsRoot));
			store = obj;
			gvd = obj;
		}
		return store;
	}

	public NodeList GetCustomInfo()
	{
		return documentInfo;
	}

	public NodeCollection2 GetPageCollection()
	{
		return NodeCollection2.Z((HashDictionary)DictionaryChain.GetRequiredValue(GetRootDictionary(), Symbol.Cy, ValueKind.Dictionary));
	}

	/// <summary>
	/// Maps the oL name to a Kr value, and a missing or unknown name gives Unspecified.
	/// SetPageLayout removes oL for Unspecified and any unlisted value, so reading and then writing
	/// back keeps an absent entry absent.
	/// </summary>
	public Kr GetPageLayout()
	{
		Symbol sH = (Symbol)DictionaryChain.GetResolvedValue(GetRootDictionary(), Symbol.oL, true, ValueKind.Name);
		if (Symbol.NL.Equals(sH))
		{
			return Kr.Transparent;
		}
		if (Symbol.eU.Equals(sH))
		{
			return Kr.Multiply;
		}
		if (Symbol.mU.Equals(sH))
		{
			return Kr.Screen;
		}
		if (Symbol.kU.Equals(sH))
		{
			return Kr.Overlay;
		}
		if (Symbol.pU.Equals(sH))
		{
			return Kr.Normal;
		}
		return Kr.Unspecified;
	}

	public void SetPageLayout(Kr layout)
	{
		switch (layout)
		{
		case Kr.Transparent:
			GetRootDictionary()[Symbol.oL] = Symbol.NL;
			break;
		case Kr.Multiply:
			GetRootDictionary()[Symbol.oL] = Symbol.eU;
			break;
		case Kr.Screen:
			GetRootDictionary()[Symbol.oL] = Symbol.mU;
			break;
		case Kr.Overlay:
			GetRootDictionary()[Symbol.oL] = Symbol.kU;
			break;
		case Kr.Normal:
			GetRootDictionary()[Symbol.oL] = Symbol.pU;
			break;
		default:
			GetRootDictionary().Remove(Symbol.oL);
			break;
		}
	}

	/// <summary>
	/// A missing or unknown Zy yields Once. SetPageMode treats Once as the default case and removes
	/// Zy, so a read followed by a write leaves the entry absent.
	/// </summary>
	public Tr GetPageMode()
	{
		Symbol sH = (Symbol)DictionaryChain.GetResolvedValue(GetRootDictionary(), Symbol.Zy, true, ValueKind.Name);
		if (Symbol.sU.Equals(sH))
		{
			return Tr.Days;
		}
		if (Symbol.wU.Equals(sH))
		{
			return Tr.Cycle;
		}
		if (Symbol.qn.Equals(sH))
		{
			return Tr.Always;
		}
		if (Symbol.YU.Equals(sH))
		{
			return Tr.Load;
		}
		if (Symbol.jU.Equals(sH))
		{
			return Tr.Custom;
		}
		return Tr.Once;
	}

	public void SetPageMode(Tr mode)
	{
		switch (mode)
		{
		case Tr.Days:
			GetRootDictionary()[Symbol.Zy] = Symbol.sU;
			break;
		case Tr.Cycle:
			GetRootDictionary()[Symbol.Zy] = Symbol.wU;
			break;
		case Tr.Always:
			GetRootDictionary()[Symbol.Zy] = Symbol.qn;
			break;
		case Tr.Load:
			GetRootDictionary()[Symbol.Zy] = Symbol.YU;
			break;
		case Tr.Custom:
			GetRootDictionary()[Symbol.Zy] = Symbol.jU;
			break;
		default:
			GetRootDictionary().Remove(Symbol.Zy);
			break;
		}
	}

	/// <summary>
	/// Returns null when the root has no T9 dictionary. ResetViewerPreferences installs a default
	/// one.
	/// </summary>
	public PdfMarkupStyle GetViewerPreferences()
	{
		HashDictionary yH = DictionaryChain.GetResolvedValue(GetRootDictionary(), Symbol.T9, true, ValueKind.Dictionary) as HashDictionary;
		if (yH == null)
		{
			return null;
		}
		return PdfMarkupStyle.CreateFrom(yH);
	}

	public ExportOptions GetSaveOptions()
	{
		return saveOptions;
	}

	public void SetSaveOptions(ExportOptions options)
	{
		if (options == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351774703));
		}
		saveOptions = options;
	}

	public BlobCollections GetSignatures()
	{
		return signatures;
	}

	public OptionSet GetLayers()
	{
		return layers;
	}
	/// <summary>
	/// Makes every lazy slot from index 1 up to the writer's Count hold its value. Slot 0 is
	/// skipped, and null slots and slots that already hold a value are left alone. Count is re-read
	/// on every pass, so slots added while values load are also visited. Nothing happens when there
	/// is no engine.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
	public void CloseStreams()
	{
		if (GetEngine() == null)
		{
			return;
		}
		for (int i = 1; i < GetEngine().GetWriter().Count(); i++)
		{
			SlotTable.Slot slot = GetEngine().GetWriter()[i];
			if (slot != null)
			{
				LazyNode fH = slot.Value as LazyNode;
				if (fH != null && !fH.HasValue())
				{
					fH.EnsureValue();
				}
			}
		}
	}

	/// <summary>
	/// Resets the values of lazy slots 1 through the last used index, inclusive, and then forces a
	/// full garbage collection. It does nothing when there is no engine or no writer.
	/// </summary>
	public void CollectResources()
	{
		if (GetEngine() != null && GetEngine().GetWriter() != null)
		{
			int num = GetEngine().GetWriter().FindLastUsed();
			for (int i = 1; i <= num; i++)
			{
				SlotTable.Slot slot = GetEngine().GetWriter()[i];
				if (slot == null)
				{
					continue;
				}
				LazyNode fH = slot.Value as LazyNode;
				if (fH != null)
				{
					fH.ResetValue();
				}
			}
			GC.Collect();
		}
	}

	/// <summary>
	/// The engine is cleared even if disposing it throws, so a second Close does nothing.
	/// </summary>
	public void Close()
	{
		if (GetEngine() != null)
		{
			try
			{
				GetEngine().Dispose();
			}
			finally
			{
				SetEngine((OutputSession)null);
			}
		}
	}

	public void Dispose()
	{
		Close();
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Calls ResetState on this document, then empties the new document's top dictionary, dropping
	/// the defaults its constructor made. Afterwards it holds only this root under mS and, when
	/// present, Kx and kx, each taken through SetLocked(false).
	/// </summary>
	public Document4 Clone()
	{
		ResetState();
		Document4 document = new Document4();
		HashDictionary root = document.gwi;
		root.Clear();
		root[Symbol.mS] = GetRootDictionary().SetLocked(false).WithReadOnly(true);
		if (DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.Kx, true, ValueKind.Dictionary) is HashDictionary yH)
		{
			root[Symbol.Kx] = yH.SetLocked(false).WithReadOnly(true);
		}
		if (DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.kx, true, ValueKind.Array) is NodeList2 qH)
		{
			root[Symbol.kx] = qH.SetLocked(false);
		}
		return document;
	}

	public override string ToString()
	{
		if (GetEngine() != null && GetEngine().GetLocation() != null)
		{
			return GetEngine().GetLocation().ToString();
		}
		return string.Empty;
	}

	/// <summary>
	/// Can succeed only once: it throws if kx already exists or if the Guid is empty. Both array
	/// elements are the same 16-byte string built from the Guid, and the result is read back
	/// through GetFileIdentifier.
	/// </summary>
	public GuidPair AssignFileIdentifier(System.Guid id)
	{
		if (GetFileIdentifier() != null)
		{
			throw new InvalidOperationException(EmbeddedStrings.GetString(-1351774716));
		}
		if (id.Equals(System.Guid.Empty))
		{
			throw ExceptionFactory.ArgumentFormatted(EmbeddedStrings.GetString(-1352025634));
		}
		StringValue value = StringValue.Z(id.ToByteArray(), (StringFormat)0);
		gwi[Symbol.kx] = NodeList2.FromArray(value, value);
		return GetFileIdentifier();
	}

	/// <summary>
	/// Clears the bookmarks as well, then replaces T9 with a default style and returns that style.
	/// </summary>
	public PdfMarkupStyle ResetViewerPreferences()
	{
		GetBookmarks().Clear();
		PdfMarkupStyle style = PdfMarkupStyle.CreateDefault();
		GetRootDictionary()[Symbol.T9] = ((ClonableNode)ElementExtensions2.AsYhElement(style)).GetEmpty();
		return style;
	}

	/// <summary>
	/// Concatenates the assembly name, a separator string, the version and a suffix. The
	/// constructor writes this text into the metadata.
	/// </summary>
	internal static string GetAssemblyDescription()
	{
		AssemblyName name = typeof(Document4).Assembly.GetName();
		return $"{name.Name}{EmbeddedStrings.GetString(-1351893768)}{name.Version}{EmbeddedStrings.GetString(-1351774616)}";
	}

	internal static string GetAssemblyName()
	{
		return typeof(Document4).Assembly.GetName().Name;
	}

	internal static string GetAssemblyVersion()
	{
		return typeof(Document4).Assembly.GetName().Version?.ToString();
	}

	/// <summary>
	/// Checks the arguments in this order: stream, notifier, then readability. CrossRefReader then
	/// builds the document. LoadFromFile relies on the returned document having an engine.
	/// </summary>
	public static Document4 LoadFromStream(Stream stream, ChangeNotifier notifier)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351774562));
		}
		if (notifier == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351774571));
		}
		if (!stream.CanRead)
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351943044));
		}
		return new CrossRefReader(stream, notifier).ReadDocument();
	}

	public static Document4 LoadFromStreamDefault(Stream stream)
	{
		return LoadFromStream(stream, ChangeNotifier.Create());
	}

	/// <summary>
	/// When the notifier is enabled, the file is opened read-only and shared for reading. Otherwise
	/// it is opened read-write and unshared. The stream is disposed here only if loading fails, and
	/// on success it is left open with the loaded document.
	/// </summary>
	public static Document4 LoadFromFile(string path, ChangeNotifier notifier)
	{
		path = Path.GetFullPath(path);
		FileStream fileStream = new FileStream(path, FileMode.Open, notifier.GetEnabled() ? FileAccess.Read : FileAccess.ReadWrite, notifier.GetEnabled() ? FileShare.Read : FileShare.None);
		try
		{
			Document4 document = LoadFromStream(fileStream, notifier);
			document.GetEngine().SetLocation(new Uri(path));
			return document;
		}
		catch
		{
			fileStream.Dispose();
			throw;
		}
	}

	public static Document4 LoadFromFileDefault(string path)
	{
		return LoadFromFile(path, ChangeNotifier.Create());
	}

	/// <summary>
	/// Turns off each tracked page's cached view, iterating a copy made with ToArray, then empties
	/// the set, clears suspended, and detaches and drops the current writer.
	/// </summary>
	private void ResetState()
	{
		RotatedElement[] array = GetPages().ToArray();
		foreach (RotatedElement page in array)
		{
			page.GetCachedView().u(false);
		}
		GetPages().Clear();
		SetSuspended(false);
		GetWriter()?.Detach();
		SetWriter((AnnotationBase)null);
	}

	/// <summary>
	/// Lays out the text at size 10 with opacity 0.4, using either a font loaded from an embedded
	/// resource stream or a built-in regular font. The shape is sized to the laid-out width and
	/// total advance. The builder is disposed even if layout fails.
	/// </summary>
	private ShapeFeature CreateWatermarkShape(string text, bool embedFont)
	{
		af builder = new af();
		try
		{
			builder.SetStyle(embedFont ? new TextMeasurer(new FontMatch(new FontFace(FontReader.Load(PrivovanSoft.Common.ResourceUtils.GetLazyResourceStream(EmbeddedStrings.GetString(-1351752662)), (Uri)null, false))), 10.0) : new TextMeasurer(FontMatch.ThirdRegular, 10.0));
			builder.SetOpacity(0.4);
			builder.SetBrush(PresetVectors.y);
			builder.AppendLine(text);
			ShapeFeature shape = new ShapeFeature(this, new Size2D2(builder.GetMaxWidth(), builder.GetTotalAdvance()));
			shape.GetStyle().luu();
			shape.GetStyle().Z(builder, default(PageSize));
			shape.GetStyle().u(false);
			return shape;
		}
		finally
		{
			builder.Dispose();
		}
	}

	/// <summary>
	/// Skips pages whose frame is missing or read-only. Otherwise it places an element carrying the
	/// url over the shape's bounds and registers the shape under a free name. It then brackets the
	/// page contents with a new leading stream and a trailing stream that holds the six matrix
	/// numbers and the shape's name.
	/// </summary>
	private static void ApplyWatermarkToPage(RotatedElement page, ShapeFeature shape, string url)
	{
		Registry registry = page.ResolveFrame();
		if (registry == null || ElementExtensions2.AsYhElement(registry).IsReadOnly)
		{
			return;
		}
		Matrix2D matrix = page.GetTransformMatrix();
		matrix.Invert();
		Size2D2 size = page.GetScaledSize();
		double pageHeight = size.Height();
		size = shape.GetSize();
		// Example: a page height of 842 and a shape height of 40 give an offset of (5, 842 - 40 -
		// 5) = (5, 797), applied to the inverted page matrix.
		matrix.Translate(5.0, pageHeight - size.Height() - 5.0);
		size = shape.GetSize();
		Rectangle bounds = Rectangle.Z(0.0, 0.0, size.Width(), size.Height());
		// The shape's rectangle is mapped through the same matrix, so the url element covers the
		// area where the shape is placed.
		bounds = matrix.TransformQuad(bounds);
		page.GetParent().Z(bounds.kuj(), bounds.kuk(), bounds.U(), bounds.b()).nyv().mhq(url);
		// Contents may be a single stream or an array. A single stream is wrapped in a new array
		// stored back on the page, so streams can be added before and after it. Absent contents
		// become an empty array.
		VisitableNode contents = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(page), Symbol.z9, true, ValueKind.Stream, ValueKind.Array);
		NodeList2 qH = contents as NodeList2;
		if (qH == null)
		{
			qH = NodeList2.GetEmpty();
			if (contents is PdfStreamObject bH)
			{
				qH.Add(bH.WithReadOnly(true));
			}
			ElementExtensions2.AsYhElement(page)[Symbol.z9] = qH.WithReadOnly(true);
		}
		// Tries the prefixed names numbered 0, 1, 2 and so on while the pen state's y check holds
		// for the name. The shape is registered under the first name that fails that check.
		int num = 0;
		Symbol sH;
		do
		{
			sH = Symbol.FromText(EmbeddedStrings.GetString(-1351760753) + num++);
		}
		while (registry.GetPenState().y(sH));
		registry.GetPenState().C(sH, shape);
		PdfStreamObject bH2 = PdfStreamObject.CreateEmpty();
		bH2.GetFilters().Z((FilterType)5);
		Stream stream = bH2.OpenStream((StreamMode)1, (StreamAccess)0);
		try
		{
			byte[] buffer = EncodingExtensions.GetBytes(CMapType.C(), EmbeddedStrings.GetString(-1351774584));
			stream.Write(buffer, 0, buffer.Length);
		}
		finally
		{
			if (stream != null)
			{
				((IDisposable)stream).Dispose();
			}
		}
		PdfStreamObject bH3 = PdfStreamObject.CreateEmpty();
		bH3.GetFilters().Z((FilterType)5);
		Stream stream2 = bH3.OpenStream((StreamMode)1, (StreamAccess)0);
		try
		{
			BitPacker packer = new BitPacker(stream2);
			packer.WriteText(EmbeddedStrings.GetString(-1351774591));
			packer.WriteNumberArray(new double[6]
			{
				matrix.M11(),
				matrix.M12(),
				matrix.M21(),
				matrix.M22(),
				matrix.OffsetX(),
				matrix.OffsetY()
			});
			packer.WriteText($"{EmbeddedStrings.GetString(-1351774540)}{sH}{EmbeddedStrings.GetString(-1351774549)}");
		}
		finally
		{
			if (stream2 != null)
			{
				((IDisposable)stream2).Dispose();
			}
		}
		// Inserting at index 0 and appending at the end places the two new streams around all
		// existing content streams.
		qH.Insert(0, bH2.WithReadOnly(true));
		qH.Add(bH3.WithReadOnly(true));
		page.ResetCachedView();
	}

	/// <summary>
	/// Requires an engine whose stream can be written. The watermark call passes null text and url,
	/// so ApplyWatermark fills in its defaults, and no font is embedded. After the incremental
	/// update and flush, the one-shot afterSave patcher runs and is then cleared.
	/// </summary>
	public void Save()
	{
		if (GetEngine() == null || !GetEngine().GetStream().CanWrite)
		{
			throw ExceptionFactory.InvalidOperationEnded();
		}
		ResetState();
		if ((int)GetCompatibility() != 0)
		{
			ApplyWatermark((string)null, (string)null, false);
		}
		PdfWriter pdfWriter = new PdfWriter(this, GetEngine(), GetSaveOptions());
		pdfWriter.WriteIncrementalUpdate();
		GetEngine().FlushStream();
		if (GetAfterSave() != null)
		{
			try
			{
				GetAfterSave().Patch(GetEngine());
			}
			finally
			{
				SetAfterSave((SectionPatcher)null);
			}
		}
	}

	/// <summary>
	/// Checks run in this order: null arguments, an options object without a write action, an empty
	/// page collection, then a stream that cannot be written. A watermark is added only for
	/// ExportOptions. Its font is embedded when the target version is 9 through 18, the same range
	/// SetPdfVersion refuses. After an ExportOptions write, the engine location is cleared.
	/// </summary>
	public void SaveToStream(Stream stream, WriterBase options)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351774497));
		}
		if (options == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351774510));
		}
		if (options.GetWriteAction() == null)
		{
			throw new NotSupportedException();
		}
		if (GetPageCollection().Count == 0)
		{
			throw new InvalidOperationException(EmbeddedStrings.GetString(-1351774519));
		}
		if (!stream.CanWrite)
		{
			throw new IOException(EmbeddedStrings.GetString(-1351943032));
		}
		ResetState();
		if ((int)GetCompatibility() != 0 && options is ExportOptions)
		{
			// The text and url stay null, so ApplyWatermark supplies its default text and url.
			string text = null;
			string url = null;
			ExportOptions exportOptions = options as ExportOptions;
			bool embedFont = false;
			if (exportOptions != null)
			{
				ObjectType? targetVersion = exportOptions.GetTargetVersion();
				embedFont = targetVersion.HasValue && (int)targetVersion.Value >= 9 && (int)targetVersion.Value <= 18;
			}
			ApplyWatermark(text, url, embedFont);
		}
		options.GetWriteAction()(this, stream, options);
		if (GetEngine() != null && options is ExportOptions)
		{
			GetEngine().SetLocation((Uri)null);
		}
	}

	/// <summary>
	/// Builds one shape and applies it to each page that msh yields. Empty text or url is replaced
	/// by fixed strings, and the default text includes the assembly name.
	/// </summary>
	internal void ApplyWatermark(string text, string url, bool embedFont)
	{
		if (string.IsNullOrEmpty(text))
		{
			text = EmbeddedStrings.GetString(-1351951668) + GetAssemblyName() + EmbeddedStrings.GetString(-1351951639);
		}
		if (string.IsNullOrEmpty(url))
		{
			url = EmbeddedStrings.GetString(-1351942914);
		}
		ShapeFeature shape = CreateWatermarkShape(text, embedFont);
		foreach (RotatedElement page in GetPageCollection().msh())
		{
			ApplyWatermarkToPage(page, shape, url);
		}
	}

	public void SaveToStreamDefault(Stream stream)
	{
		SaveToStream(stream, (WriterBase)ExportOptions.CreateInstance());
	}

	/// <summary>
	/// Creates or truncates the file. For ExportOptions, the stream stays open after a successful
	/// save and the engine location is set to the full path. For other options, the finally block
	/// disposes it. On failure, the catch disposes the stream and nulls the variable, so finally
	/// does not dispose it again.
	/// </summary>
	public void SaveToFile(string path, WriterBase options)
	{
		FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
		try
		{
			SaveToStream((Stream)fileStream, options);
			if (GetEngine() != null && options is ExportOptions)
			{
				GetEngine().SetLocation(new Uri(Path.GetFullPath(path)));
			}
		}
		catch
		{
			fileStream.Dispose();
			fileStream = null;
			throw;
		}
		finally
		{
			if (options as ExportOptions == null)
			{
				fileStream?.Dispose();
			}
		}
	}

	/// <summary>
	/// Lower-cases the extension and compares it with fixed strings to pick either a collector
	/// writer or one image format. JPEG and TIFF each accept two strings. Any other extension falls
	/// back to the document's save options.
	/// </summary>
	public void SaveByExtension(string path)
	{
		WriterBase options;
		string text = Path.GetExtension(path).ToLower();
		if (text == EmbeddedStrings.GetString(-1351950594))
		{
			options = WriterBase.CreateCollector();
		}
		else if (text == EmbeddedStrings.GetString(-1352083671))
		{
			ExportSettings aH = new ExportSettings();
			aH.Format(cH.Png);
			options = aH;
		}
		else if (text == EmbeddedStrings.GetString(-1352074007))
		{
			ExportSettings aH2 = new ExportSettings();
			aH2.Format(cH.Bmp);
			options = aH2;
		}
		else if (text == EmbeddedStrings.GetString(-1352080373))
		{
			ExportSettings aH5 = new ExportSettings();
			aH5.Format(cH.Gif);
			options = aH5;
		}
		else if (text == EmbeddedStrings.GetString(-1352080556) || text == EmbeddedStrings.GetString(-1352080608))
		{
			ExportSettings aH4 = new ExportSettings();
			aH4.Format(cH.Jpeg);
			options = aH4;
		}
		else if (text == EmbeddedStrings.GetString(-1352083429) || text == EmbeddedStrings.GetString(-1352083393))
		{
			ExportSettings aH3 = new ExportSettings();
			aH3.Format(cH.Tiff);
			options = aH3;
		}
		else
		{
			options = GetSaveOptions();
		}
		SaveToFile(path, options);
	}

	/// <summary>
	/// Also sets DocumentModel.CurrentFile to the key. It stores the validation result in the
	/// shared field and returns true for states 0 and 3. Only state 0 stops the saves from adding
	/// the watermark.
	/// </summary>
	public static bool IsCompatibleWith(string key)
	{
		DocumentModel.CurrentFile = key;
		SetCompatibility(LicenseValidator.ValidateKey(key));
		return (int)GetCompatibility() == 0 || GetCompatibility() == (LicenseValidator.LicenseState)3;
	}

	private HashDictionary GetSettingsRoot()
	{
		return GetRootDictionary();
	}

	/// <summary>
	/// These three callbacks let the metadata store read, create as an empty array, or remove the
	/// root yA entry.
	/// </summary>
	private NodeList2 GetMetadataArray()
	{
		return (NodeList2)DictionaryChain.GetResolvedValue(GetRootDictionary(), Symbol.yA, true, ValueKind.Array);
	}

	private TreeNodeBase CreateMetadataArray()
	{
		NodeList2 qH = NodeList2.GetEmpty();
		GetRootDictionary()[Symbol.yA] = qH;
		return qH;
	}

	private void RemoveMetadataArray()
	{
		GetRootDictionary().Remove(Symbol.yA);
	}

	/// <summary>
	/// This callback and CreateInfoDictionary both wrap the root hL dictionary and link the wrapper
	/// to the custom info list. This one returns null when hL is absent.
	/// </summary>
	private cr GetInfoDictionary()
	{
		if (DictionaryChain.GetResolvedValue(GetRootDictionary(), Symbol.hL, true, ValueKind.Dictionary) is HashDictionary yH)
		{
			cr cr = cr.Z(yH);
			cr.Z(GetCustomInfo());
			return cr;
		}
		return null;
	}

	private cr CreateInfoDictionary()
	{
		HashDictionary yH = HashDictionary.CreateDefault();
		GetRootDictionary()[Symbol.hL] = yH.WithReadOnly(true);
		cr cr = cr.Z(yH);
		cr.Z(GetCustomInfo());
		return cr;
	}

	private void RemoveInfoDictionary()
	{
		GetRootDictionary().Remove(Symbol.hL);
	}

	private HashDictionary GetInitialSettingsRoot()
	{
		return GetRootDictionary();
	}
}

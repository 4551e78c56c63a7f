/*
 * Wraps a text-kind form field dictionary, exposing flag bits through get and set pairs and the
 * value through P5FgC. Render builds an appearance content stream sized from jed() and makes two
 * GraphicsRenderer passes over the full bounds. When ldm() is not -1, it then draws the text of
 * that entry of ldl() and hands the builder to the page context. CreateNew builds a dictionary
 * with fixed entries and a fresh GUID string, and CreateCopy starts from such a dictionary and
 * then calls KXFgZ with this instance.
 */
using System;
using System.Collections.Generic;

internal sealed class TextFormField : PdfFieldBase
{
    private TextFormField(ChainedDictionary dictionary) : base(dictionary)
    {
    }

    public bool IsLocked() => this.Z(262144);

    public void SetLocked(bool value) => this.Z(value, 262144);

    /// <summary>
    /// The stored bit is inverted: when bit 4194304 is set, IsExported returns false, and
    /// SetExported(true) clears that bit.
    /// </summary>
    public bool IsExported() => !this.Z(4194304);

    public void SetExported(bool value) => this.Z(!value, 4194304);

    public override FieldKind FieldKind => FieldKind.Text;

    public bool IsRequired() => this.Z(2);

    public void SetRequired(bool value) => this.Z(value, 2);

    public string GetTextValue() => (string)this.P5FgC();

    public void SetTextValue(string value) => this.P5FgC(value);

    internal override PdfRenderObject CreateCopy(CopyContext context)
    {
        RenderCache.u();
        TextFormField copy = CreateNew();
        ((PdfStreamable)PdfConverter.Z((IPdfElement)copy)).Z().hIFgZ(context);
        copy.KXFgZ((PdfRenderObject)this);
        return copy;
    }

    internal override void Render()
    {
        ContentStreamBuilder builder = new ContentStreamBuilder(((PdfStreamable)((IPdfElement)this).xXFgZ()).hIFgZ(), new PdfSize(this.jed().U(), this.jed().b()));
        ContentWriter writer = builder.ibt();
        writer.ixh();
        PdfRectangle bounds = PdfRectangle.Z(builder.Z());
        GraphicsRenderer.Z((AppearanceBuilder)writer, bounds, ((IFormWidget)this).Z().Z());
        int selectedIndex;
        double size = ((IFormWidget)this).Z().mla();
        GraphicsRenderer.Z((AppearanceBuilder)writer, bounds, ((IFormWidget)this).Z().mkz(), ((IFormWidget)this).Z().mky(), ((IFormWidget)this).Z().u(), size, false, ((IFormWidget)this).Z().Z());
        // When ldm() returns -1, the text pass is skipped. Otherwise the widget supplies the text
        // bounds, and the text is drawn only when both width and height are positive, so a box
        // that is too small keeps only the two earlier passes.
        if ((selectedIndex = this.ldm()) != -1)
        {
            PdfRectangle textBounds = ((IFormWidget)this).Z().Z(bounds, out size);
            if (textBounds.U() > 0.0 && textBounds.b() > 0.0)
                GraphicsRenderer.Z((AppearanceBuilder)writer, textBounds, this.ldl()[selectedIndex].u(), ((IFormWidget)this).Z().hzu(), ((IFormWidget)this).Z().mlb(), BlendMode.Normal, 0.0, false);
        }
        writer.u(false);
        ((PdfPageContext)((IFormWidget)this).Z()).Z(PageSpace.Default, (ICollection<KeyValuePair<ResourceName, ContentStreamBuilder>>)null);
        ((PdfPageContext)((IFormWidget)this).Z()).Z(builder);
    }

    internal static TextFormField FromDictionary(ChainedDictionary dictionary) => PdfConverter.Z<TextFormField>((IPdfContainer)dictionary, () => new TextFormField(dictionary));

    internal static TextFormField CreateNew()
    {
        ChainedDictionary dictionary = ChainedDictionary.CreateDefault();
        dictionary.hIFgu();
        dictionary[PdfNames.bw] = PdfNames.xd;
        dictionary[PdfNames.vn] = PdfNames.p9;
        dictionary[PdfNames.kT] = PdfInteger.Z(131072);
        // Each new dictionary gets a unique string built from a new GUID.
        dictionary[PdfNames.w2] = PdfString.Z(Guid.NewGuid().ToString());
        dictionary[PdfNames.x2] = ChainedDictionary.CreateDefault();
        return FromDictionary(dictionary);
    }
}

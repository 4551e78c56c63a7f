/*
 * Abstract base that holds a set of export and view settings as plain get/set pairs over private
 * fields, with defaults assigned in the constructor. Only SetEncoding checks its input and rejects
 * null, so the encoding is never null once construction has run. Subclasses inherit these settings
 * along with a fixed GetFormatName result.
 */
using System;
using System.Text;
using System.IO;

internal abstract class ExportOptions3 : FileHandler
{
    private string sourcePath;
    private float? scale;
    private Color? alignment;
    private Encoding encoding;
    private LoadFormat format;
    private UnitKind layout;
    private ViewType mode;
    private PrintZoomType tag;
    private string description;
    private Stream output;
    private bool enabled;
    private bool required;
    private string caption;
    private string note;
    private IDocumentVisitor source;
    private string header;
    private string footer;
    private PageSettings exportOptions;
    private bool hidden;
    private bool readOnly;
    private string subtitle;

    /// <summary>
    /// Defaults are UTF-8 encoding, LoadFormat.Auto, ViewType.PrintPreview, an empty source path,
    /// UnitKind.None and PrintZoomType.None. Every other reference and nullable setting starts null
    /// and every flag starts false.
    /// </summary>
    protected ExportOptions3()
    {
        SetEncoding(Encoding.UTF8);
        SetFormat(LoadFormat.Auto);
        SetMode(ViewType.PrintPreview);
        SetDescription(null);
        SetOutput(null);
        SetEnabled(false);
        SetRequired(false);
        SetCaption(null);
        SetNote(null);
        SetSource(null);
        SetHeader(null);
        SetFooter(null);
        SetExportOptions(null);
        SetHidden(false);
        SetReadOnly(false);
        SetSubtitle(null);
        CreateForPath(string.Empty);
        // The typed defaults pick the overload: default(float?) clears scale and default(Color?)
        // clears alignment. A bare null would be ambiguous between the two SetAlignment overloads
        // and would not compile.
        SetAlignment(default(float?));
        SetAlignment(default(Color?));
        SetLayout(UnitKind.None);
        SetTag(PrintZoomType.None);
    }

    public override string GetFormatName()
    {
        return " %";
    }

    public string GetSourcePath()
    {
        return sourcePath;
    }

    /// <summary>
    /// Only stores the value in sourcePath, with no check and nothing created. The constructor
    /// starts it as an empty string rather than null.
    /// </summary>
    public void CreateForPath(string value)
    {
        sourcePath = value;
    }

    public float? GetScale()
    {
        return scale;
    }

    /// <summary>
    /// This overload writes scale, which GetScale returns. The Color? overload below writes
    /// alignment, which GetAlignment returns.
    /// </summary>
    public void SetAlignment(float? value)
    {
        scale = value;
    }

    public Color? GetAlignment()
    {
        return alignment;
    }

    public void SetAlignment(Color? value)
    {
        alignment = value;
    }

    public Encoding GetEncoding()
    {
        return encoding;
    }

    public void SetEncoding(Encoding value)
    {
        // Rejecting null here is what keeps GetEncoding from ever returning null, because the
        // constructor also sets the encoding through this method.
        if (value == null)
            throw new ArgumentNullException();

        encoding = value;
    }

    public LoadFormat GetFormat()
    {
        return format;
    }

    public void SetFormat(LoadFormat value)
    {
        format = value;
    }

    public UnitKind GetLayout()
    {
        return layout;
    }

    public void SetLayout(UnitKind value)
    {
        layout = value;
    }

    public ViewType GetMode()
    {
        return mode;
    }

    public void SetMode(ViewType value)
    {
        mode = value;
    }

    public PrintZoomType GetTag()
    {
        return this.tag;
    }

    public void SetTag(PrintZoomType value)
    {
        this.tag = value;
    }

    public string GetDescription()
    {
        return this.description;
    }

    public void SetDescription(string value)
    {
        this.description = value;
    }

    public Stream GetOutput()
    {
        return this.output;
    }

    public void SetOutput(Stream value)
    {
        this.output = value;
    }

    public bool IsEnabled()
    {
        return this.enabled;
    }

    public void SetEnabled(bool value)
    {
        this.enabled = value;
    }

    public bool IsRequired()
    {
        return this.required;
    }

    public void SetRequired(bool value)
    {
        this.required = value;
    }

    public string GetCaption()
    {
        return this.caption;
    }

    public void SetCaption(string value)
    {
        this.caption = value;
    }

    public string GetNote()
    {
        return this.note;
    }

    public void SetNote(string value)
    {
        this.note = value;
    }

    public IDocumentVisitor GetSource()
    {
        return this.source;
    }

    public void SetSource(IDocumentVisitor value)
    {
        this.source = value;
    }

    public string GetHeader()
    {
        return this.header;
    }

    public void SetHeader(string value)
    {
        this.header = value;
    }

    public string GetFooter()
    {
        return this.footer;
    }

    public void SetFooter(string value)
    {
        this.footer = value;
    }

    public PageSettings GetExportOptions()
    {
        return this.exportOptions;
    }

    public void SetExportOptions(PageSettings value)
    {
        this.exportOptions = value;
    }

    public void SetHidden(bool value)
    {
        this.hidden = value;
    }

    public bool IsHidden()
    {
        return this.hidden;
    }

    public void SetReadOnly(bool value)
    {
        this.readOnly = value;
    }

    public bool IsReadOnly()
    {
        return this.readOnly;
    }

    public string GetSubtitle()
    {
        return this.subtitle;
    }

    public void SetSubtitle(string value)
    {
        this.subtitle = value;
    }
}

/// <summary>
/// Option set for a codec provider whose handler is an HtmlDocumentConverter. The constructor sets
/// the defaults, and each accessor pair reads or writes one backing field. The defaults are: empty
/// title, UTF-8, every margin set to 10 of unit kind 3 converted to points, enabled, hidden content
/// and headers off, auto size and landscape on, an embedded page size name, scale 12, and a 1920 by
/// 1080 page.
/// </summary>
internal sealed class DocumentOptions : CodecProviderBase
{
    private ILineStyle lineStyle;

    private string title;

    private System.Text.Encoding encoding;

    private PageSetup pageBorders;

    private bool isEnabled;

    private bool showHidden;

    private bool includeHeaders;

    private bool autoSize;

    private bool landscape;

    private string pageSizeName;

    private float scale;

    private Color background;

    private uZ orientation;

    private int pageWidth;

    private int pageHeight;

    /// <summary>
    /// Each call returns a new HtmlDocumentConverter.
    /// </summary>
    internal override ParserBase CreateHandler()
    {
        return new HtmlDocumentConverter();
    }

    public DocumentOptions()
    {
        title = string.Empty;
        encoding = System.Text.Encoding.UTF8;
        pageBorders = new PageSetup();
        // All four margin setters receive the same converted value.
        pageBorders.Margins().U(UnitConverter2.ToPoints(10.0, (UnitKind)3));
        pageBorders.Margins().D(UnitConverter2.ToPoints(10.0, (UnitKind)3));
        pageBorders.Margins().b(UnitConverter2.ToPoints(10.0, (UnitKind)3));
        pageBorders.Margins().Z(UnitConverter2.ToPoints(10.0, (UnitKind)3));
        isEnabled = true;
        ShowHidden(false);
        IncludeHeaders(false);
        AutoSize(true);
        Landscape(true);
        PageSizeName(EmbeddedStrings.GetString(-1352018330));
        Scale(12f);
        Background(Color.fkt);
        Orientation((uZ)0);
        PageWidth(1920);
        PageHeight(1080);
    }

    /// <summary>
    /// Despite its name, this pair only stores and returns lineStyle, which stays null until it is
    /// set.
    /// </summary>
    public ILineStyle CreatePkHandler()
    {
        return lineStyle;
    }

    public void CreatePkHandler(ILineStyle value)
    {
        lineStyle = value;
    }

    public string Title()
    {
        return title;
    }

    public void Title(string value)
    {
        // Null is stored as an empty string, so Title() never returns null.
        title = ((value == null) ? string.Empty : value);
    }

    public System.Text.Encoding Encoding()
    {
        return encoding;
    }

    public void Encoding(System.Text.Encoding value)
    {
        // Unlike Title and PageBorders, a null value throws here instead of being replaced.
        if (value == null)
        {
            throw new System.ArgumentNullException();
        }

        encoding = value;
    }

    public PageSetup PageBorders()
    {
        return pageBorders;
    }

    public void PageBorders(PageSetup value)
    {
        // Null becomes a fresh PageSetup that has not had the margin calls the constructor makes.
        pageBorders = ((value == null) ? new PageSetup() : value);
    }

    internal bool IsEnabled()
    {
        return isEnabled;
    }

    internal void IsEnabled(bool value)
    {
        isEnabled = value;
    }

    internal bool ShowHidden()
    {
        return showHidden;
    }

    internal void ShowHidden(bool value)
    {
        showHidden = value;
    }

    public bool IncludeHeaders()
    {
        return includeHeaders;
    }

    public void IncludeHeaders(bool value)
    {
        includeHeaders = value;
    }

    public bool AutoSize()
    {
        return autoSize;
    }

    public void AutoSize(bool value)
    {
        autoSize = value;
    }

    public bool Landscape()
    {
        return landscape;
    }

    public void Landscape(bool value)
    {
        landscape = value;
    }

    public string PageSizeName()
    {
        return pageSizeName;
    }

    /// <summary>
    /// No validation is done, so null is stored as given.
    /// </summary>
    public void PageSizeName(string value)
    {
        pageSizeName = value;
    }

    public float Scale()
    {
        return scale;
    }

    public void Scale(float value)
    {
        scale = value;
    }

    public Color Background()
    {
        return background;
    }

    public void Background(Color value)
    {
        background = value;
    }

    public uZ Orientation()
    {
        return orientation;
    }

    public void Orientation(uZ value)
    {
        orientation = value;
    }

    public int PageWidth()
    {
        return pageWidth;
    }

    public void PageWidth(int value)
    {
        pageWidth = value;
    }

    public int PageHeight()
    {
        return pageHeight;
    }

    public void PageHeight(int value)
    {
        pageHeight = value;
    }
}

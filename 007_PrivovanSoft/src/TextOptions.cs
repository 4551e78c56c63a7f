/// <summary>
/// Holds a text value with active and visible switches, defaulting to empty text, active and
/// visible, and creates a new XmlStyleLoader as its handler on every call.
/// </summary>
internal sealed class TextOptions : CodecProviderBase
{
    private string text;

    private bool isActive;

    private bool isVisible;

    public TextOptions()
    {
        this.SetText(string.Empty);
        this.SetActive(true);
        this.isVisible = true;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override ParserBase CreateHandler()
    {
        return new XmlStyleLoader();
    }

    /// <summary>
    /// Returns the stored text, which is empty until SetText is called.
    /// </summary>
    public string CreatePkHandler()
    {
        return this.text;
    }

    public void SetText(string value)
    {
        this.text = value;
    }

    public bool IsActive2()
    {
        return this.isActive;
    }

    public void SetActive(bool value)
    {
        this.isActive = value;
    }

    public bool IsVisible()
    {
        return this.isVisible;
    }

    public void SetVisible(bool value)
    {
        this.isVisible = value;
    }
}

/// <summary> Holds the layout, color scheme and theme of an envelope. </summary>
internal sealed class Builder
{
    /// <summary>
    /// Initializes a new instance for the given envelope.
    /// </summary>
    public Builder(Envelope envelope)
    {
        // The envelope is fixed for the builder's lifetime. Layout, color scheme and theme keep
        // their default values until a setter is called.
        this.envelope = envelope;
    }

    private readonly Envelope envelope;

    /// <summary> Gets the envelope. </summary>
    public Envelope Document()
    {
        return envelope;
    }

    /// <summary> Gets the layout or null for the default. </summary>
    public Role Layout()
    {
        return this.layout;
    }

    /// <summary> Sets the layout or null for the default. </summary>
    /// <param name="value"> The layout or null for the default. </param>
    public void Layout(Role value)
    {
        // The value is not checked; null is stored as is and stands for the default layout.
        this.layout = value;
    }

    /// <summary> Gets the color scheme. </summary>
    public Flag2 ColorScheme()
    {
        return this.colorScheme;
    }

    /// <summary> Sets the color scheme. </summary>
    /// <param name="value"> The color scheme. </param>
    public void ColorScheme(Flag2 value)
    {
        this.colorScheme = value;
    }

    /// <summary> Gets the theme. </summary>
    public ISignatureVerifier Theme()
    {
        return this.theme;
    }

    /// <summary> Sets the theme. </summary>
    /// <param name="value"> The new theme. </param>
    public void Theme(ISignatureVerifier value)
    {
        this.theme = value;
    }

    private Role layout;

    private Flag2 colorScheme;

    private ISignatureVerifier theme;
}

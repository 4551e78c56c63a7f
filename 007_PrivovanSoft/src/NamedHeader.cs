/// <summary>
/// Record that reads an ImageHeader3 followed by three fixed-size UTF-16 text fields, a 128-byte
/// name and a 64-byte title and label, with NUL padding removed. The getters and setters only store
/// values; ReadFrom fills them in stream order.
/// </summary>
[Option(Priority = 348)]
internal sealed class NamedHeader : RecordBase2
{
    private ImageHeader3 header;
    private string name;
    private string title;
    private string label;
    public NamedHeader()
    {
        SetHeader(new ImageHeader3());
    }
    public ImageHeader3 GetHeader()
    {
        return header;
    }
    public void SetHeader(ImageHeader3 value)
    {
        header = value;
    }
    public string GetName()
    {
        return name;
    }
    public void SetName(string value)
    {
        name = value;
    }
    public string GetTitle()
    {
        return title;
    }
    public void SetTitle(string value)
    {
        title = value;
    }
    public string GetLabel()
    {
        return label;
    }
    public void SetLabel(string value)
    {
        label = value;
    }
    public override void ReadFrom(System.IO.BinaryReader reader)
    {
        GetHeader().ReadFrom(reader);
        // Field order and sizes fix the layout: 128 bytes hold at most 64 UTF-16 characters and 64
        // bytes hold 32; Trim removes NULs at both ends.
        SetName(System.Text.Encoding.Unicode.GetString(reader.ReadBytes(128)).Trim('\0'));
        SetTitle(System.Text.Encoding.Unicode.GetString(reader.ReadBytes(64)).Trim('\0'));
        SetLabel(System.Text.Encoding.Unicode.GetString(reader.ReadBytes(64)).Trim('\0'));
    }
}

/// <summary>
/// Records a resource entry's name, value, required flag and kind. The private setters are called
/// only from the constructor, so an instance cannot change after construction.
/// </summary>
internal sealed class ResourceEntry
{
    string entryName;
    string entryValue;
    bool required;
    SummaryKey entryKind;

    public ResourceEntry(string entryName, string entryValue, bool required, SummaryKey entryKind)
    {
        SetEntryName(entryName);
        SetEntryValue(entryValue);
        SetRequired(required);
        SetEntryKind(entryKind);
    }

    public string GetEntryName() => entryName;
    void SetEntryName(string value) => entryName = value;

    public string GetEntryValue() => entryValue;

    void SetEntryValue(string value) => entryValue = value;

    public bool IsRequired() => required;

    void SetRequired(bool value) => required = value;

    public SummaryKey GetEntryKind() => entryKind;

    void SetEntryKind(SummaryKey value) => entryKind = value;
}

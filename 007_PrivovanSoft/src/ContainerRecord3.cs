/*
 * Background-color record whose ColorData is created in the constructor through Content() and
 * filled in place by ReadFrom through Length().
 */
using System.IO;

/// <summary>
/// Defines the background color.
/// </summary>
[Record(Type = RecordType.EMR_SETBKCOLOR, Size = 12u)]
internal sealed class ContainerRecord3 : RecordBase5
{
    public ContainerRecord3()
    {
        this.Content(new ColorData());
    }

    public override void ReadFrom(BinaryReader reader) => this.Length().ReadFrom(reader);

    public ColorData Length() => color;

    public void Content(ColorData value) => color = value;

    private ColorData color;
}

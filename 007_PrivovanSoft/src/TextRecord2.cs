/*
 * Holds a text string with grid offsets and an attached flag, and writes them into a record tree
 * as a shape. Draw builds a ShapeContainer record under a new ContainerRecord attached to the
 * given parent. It adds a header property table, the layout, a FlagsPacket carrying baseOffset,
 * and a BlobRecord derived from the text. It then registers a GlyphTableRecord in context with the
 * offsets, the attached flag and the packet's kind. The base size values are computed from offsetX
 * and offsetY before BuildLayout is called.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;

internal sealed class TextRecord2 : CellLayout
{
    private bool attached;
    /// <summary>
    /// These are grid coordinates. Get/SetWidth scale offsetX by 64, Get/SetHeight scale offsetY by
    /// 17, and Draw derives the base sizes from both.
    /// </summary>
    private int offsetX;
    private int offsetY;
    internal bool linked;

    private string text = string.Empty;
    private string label = @"Sautinsoft.pub";

    public TextRecord2(ElementCollection grpphx) : base(grpphx)
    {
    }

    public TextRecord2()
    {
    }

    /// <summary>
    /// Copies only the attached flag, text and label. The offsets and linked keep their defaults of
    /// zero and false.
    /// </summary>
    public TextRecord2(TextRecord2 bytee)
        : base(bytee.context)
    {
        this.SetAttached(bytee.IsAttached());
        this.SetText(bytee.GetText());
        this.SetLabel(bytee.GetLabel());
    }

    internal int GetOffsetX()
    {
        return this.offsetX;
    }

    internal void SetOffsetX(int value)
    {
        this.offsetX = value;
    }

    internal int GetOffsetY()
    {
        return this.offsetY;
    }

    internal void SetOffsetY(int value)
    {
        this.offsetY = value;
    }

    public string GetText()
    {
        return this.text;
    }

    public void SetText(string value)
    {
        this.text = value;
    }

    public string GetLabel()
    {
        return this.label;
    }

    public void SetLabel(string value)
    {
        this.label = value;
    }

    public bool IsAttached()
    {
        return this.attached;
    }

    public void SetAttached(bool value)
    {
        this.attached = value;
    }

    public override void Draw(ContainerRecord2 ms, uint baseOffset)
    {
        ContainerRecord2 record = RecordFactory2.CreateByKind(RecordKind.ShapeContainer);
        ContainerRecord flag = new ContainerRecord();

        flag.Parent(ms);
        ListRecord group = new ListRecord();
        group.Parent(record);

        FlagsPacket labelCell = null;

        CompositeRecord2 label = new CompositeRecord2();
        labelCell = new FlagsPacket();
        label.AddItem(labelCell);
        group.AddExtra(label);

        // The cast keeps only the low 16 bits of baseOffset.
        labelCell.SetFlags((ushort)baseOffset);

        flag.SetLowBits(0x2);
        flag.SetHighBits(0xCA);

        record.Parent(flag);
        ItemTable recordBoundaries = new ItemTable();
        recordBoundaries.Parent(record);
        this.AddHeaderRecord(recordBoundaries);

        record.Parent(recordBoundaries);

        // Example: offsetY 2 and offsetX 3 give a base OffsetY of (2+1)*64 = 192, SizeX 3*17 = 51,
        // SizeY 192+100 = 292 and SpacingX 51+100 = 151.
        base.SetOffsetY((offsetY + 1) * 0x40);
        SetSizeX(offsetX * 0x11);
        SetSizeY(base.GetOffsetY() + 0x64);
        SetSpacingX(GetSizeX() + 0x64);

        record.Parent(BuildLayout());
        record.Parent(group);
        record.Parent(this.CreateBlobRecord(record));
        // The shape record is attached to ms only after all its children are added. WriteLocation
        // runs last and uses the packet's kind.
        ms.Parent(record);
        this.WriteLocation(labelCell.GetKind());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetHeight()
    {
        // Sizes are stored as whole multiples of 17 (height) and 64 (width). The setters divide
        // with truncation and cast to ushort, so SetWidth(130) stores 2 and GetWidth then returns
        // 128.
        return this.offsetY * 17;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override void SetHeight(int value)
    {
        this.offsetY = (ushort)(value / 17);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetWidth()
    {
        return this.offsetX * 64;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override void SetWidth(int value)
    {
        this.offsetX = (ushort)(value / 64);
    }

    protected void AddHeaderRecord(ItemTable propertyModifiers)
    {
        RecordHeader2 location = new RecordHeader2();
        location.SetKind(PropertyIds.GroupShapeBooleanProperties);
        // 131072 + 2 places 2 in the upper 16 bits and 2 in the lower 16 bits.
        location.SetOffset((uint)131072 + (uint)2);
        location.SetCompressed(false);
        location.SetEncrypted(false);
        propertyModifiers.AddItem(location);
    }

    private void WriteLocation(ushort xor)
    {
        GlyphTableRecord passwordLocation = new GlyphTableRecord();
        // The offsets are narrowed to ushort for the record, along with the xor value passed in.
        passwordLocation.SetRecordType((ushort)this.GetOffsetX());
        passwordLocation.SetFirstValue((ushort)this.GetOffsetY());
        passwordLocation.SetFlagsEnabled(IsAttached());
        passwordLocation.SetLastValue(xor);
        context.AddContentObject(passwordLocation);
    }

    private BlobRecord CreateBlobRecord(FlaggedRecord record)
    {
        BlobRecord sprmMenu = new BlobRecord();
        sprmMenu.Parent(record);

        RecordBlock3 enumerateMenu = new RecordBlock3();
        // The header starts with the text length and a flags value of 16. FillBlobRecord
        // overwrites the flags with the expanded byte count when the text is non-empty.
        enumerateMenu.SetTypeCode((ushort)text.Length);
        enumerateMenu.SetFlags((ushort)(32 / 2));
        sprmMenu.SetHeader(enumerateMenu);

        return this.FillBlobRecord(sprmMenu, enumerateMenu);
    }

    private BlobRecord FillBlobRecord(BlobRecord sprmMenu, RecordBlock3 enumeration)
    {
        // Empty text leaves the blob with only its header.
        if (!(text.Length > 0))
        {
            return sprmMenu;
        }
        sprmMenu.SetPrimaryInfo(GetRealPassword());
        // ByteShortSprmUnion yields 8 bytes (four ushorts, the third being the text length).
        // ExpandBytes turns these into 16 bytes, so the header flags are set to 16 here as well.
        byte[] line = this.ExpandBytes(ByteShortSprmUnion());

        sprmMenu.SetSecondaryInfo(IntSprmUnion(line));
        enumeration.SetFlags((ushort)line.Length);

        return sprmMenu;
    }

    /// <summary>
    /// Expands each group of four bytes to eight bytes, padding with zeros.
    /// </summary>
    private byte[] ExpandBytes(byte[] oldPassword)
    {
        if (oldPassword == null)
        {
            return null;
        }
        // Bytes beyond a multiple of four are dropped. For example, 10 bytes give 2 groups and a
        // 16-byte result, in which bytes 4 to 7 of each group stay zero.
        int count = oldPassword.Length / 4;

        byte[] xv0 = new byte[count * 8];

        for (int i = 0; i < count; i++)
        {
            System.Array.Copy(oldPassword, i * 4, xv0, i * 8, 4);
        }
        return xv0;
    }

    private byte[] ByteShortSprmUnion()
    {
        System.Collections.ArrayList used = new ArrayList();
        // BitConverter uses machine byte order, so the byte layout of the length follows the
        // platform's endianness.
        used.AddRange(BitConverter.GetBytes((ushort)0));
        used.AddRange(BitConverter.GetBytes((ushort)0));
        used.AddRange(BitConverter.GetBytes((ushort)text.Length));
        used.AddRange(BitConverter.GetBytes((ushort)0));

        return (byte[])used.ToArray(typeof(byte));
    }

    private BinaryBlob IntSprmUnion(byte[] xv0)
    {
        MemoryStream filePass = new MemoryStream();
        filePass.Write(xv0, 0, xv0.Length);

        filePass.Position = 0;
        BinaryReader reader = new BinaryReader(filePass);

        // The stream is closed right after this call, so any reading through reader has to happen
        // inside the BinaryBlob constructor.
        BinaryBlob section = new BinaryBlob(0x3C, xv0.Length, reader);
        filePass.Close();
        return section;
    }

    private BinaryBlob GetRealPassword()
    {
        MemoryStream annotExtraStream = new MemoryStream();
        // The content is a single 1 byte followed by the UTF-16LE text, hence the length
        // text.Length*2+1. For example, "abc" gives 7 bytes.
        annotExtraStream.Write(new byte[] { 1 }, 0, 1);
        byte[] passByte = Encoding.Unicode.GetBytes(text);

        annotExtraStream.Write(passByte, 0, passByte.Length);
        annotExtraStream.Position = 0;
        BinaryReader reader = new BinaryReader(annotExtraStream);

        BinaryBlob section = new BinaryBlob(0x3C, text.Length * 2 + 1, reader);
        annotExtraStream.Close();
        return section;
    }
}

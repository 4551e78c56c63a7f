/*
 * A picture shape built on MSOShapeContainer that keeps its settings as numbered entries in Opt:
 * the blip id at 260, the transparent color at 0x107, and a flags word at 0x3bf whose bits control
 * visibility. SetupPicture prepares a new frame with object type 8, a client anchor and the
 * default flags word. Store writes the base shape first and then appends a fixed-layout object
 * record from WriteObjRecord, calling Flush before and after.
 */
namespace cyvera.Core.Escher
{
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Picture frame object.
    /// </summary>
    public class MSOShapePictureFrame : MSOShapeContainer
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MSOShapePictureFrame(MSODrawing adrawing, MSOHeader header, Blob shapedata) : base(adrawing, header, shapedata)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MSOShapePictureFrame(MSODrawing adrawing, byte aver, ushort ashapetype, uint apersistent) : base(adrawing, aver, ashapetype, apersistent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int WriteObjRecord(Blob data, ushort objectType, ushort objectId, ushort options)
        {
            // The record layout is fixed. Apart from options, only the base shape's object type
            // and id vary from shape to shape, and the method always returns 1.
            ushort num3 = 0x1a;
            data.AddWord(0x5d);
            data.AddWord(num3);
            data.AddWord(0x15);
            data.AddWord(0x12);
            data.AddWord(base.ObjectType);
            data.AddWord(base.ObjectID);
            data.AddWord(options);
            for (int index = 0; index <= 11; index++)
            {
                data.AddByte(0);
            }
            data.AddWord(7);
            data.AddWord(2);
            data.AddWord(0xffff);
            data.AddWord(8);
            data.AddWord(2);
            data.AddWord(0);
            data.AddWord(0);
            data.AddWord(0);
            return 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetupPicture(int left, int top)
        {
            this.ObjectType = 8;
            this.ClientAnchor = new MSOFbtClientAnchor();
            // Left and top are cast to ushort, so values outside 0 to 65535 wrap around.
            this.ClientAnchor.SetClientAnchor((ushort) left, 0, (ushort) top, 0, (ushort) left, 10, (ushort) top, 10);
            // 0x80000 is the same starting value the Visible setter uses when 0x3bf is unset. Bit
            // 0x2 is clear, so the frame reads as visible.
            this.Opt.SetLongValue(959, 0x80000);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int Store(Blob data, BlobList datalist, bool AEncrypt)
        {
            // The method returns base.Store's result; the object record written afterwards does
            // not change it.
            int num = base.Store(data, datalist, AEncrypt);
            base.Flush(data, datalist);
            this.WriteObjRecord(data, (ushort) this.ObjectType, this.ObjectID, 0x6011);
            base.Flush(data, datalist);
            return num;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearTransparentColor()
        {
            // Deletes only when the entry exists.
            if (this.TransparentColorDefined)
            {
                this.Opt.DeleteItem(0x107);
            }
        }

        public int PictureID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Cast to int, so stored values above int.MaxValue come back negative.
                return (int) this.Opt.GetLongValue(260);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.Opt.SetLongValue(260, (uint) value);
                // Marks the entry as a blip id. This must follow SetLongValue so the entry exists.
                this.Opt[260].IsBlipID = true;
            }
        }

        public bool TransparentColorDefined
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.Opt.IsDefined(0x107);
            }
        }

        public ulong TransparentColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.Opt.GetLongValue(0x107);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.Opt.SetLongValue(0x107, (uint) value);
            }
        }

        public bool Visible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Visible means bit 0x2 of the flags word is clear.
                return (0 == (this.Opt.GetLongValue(0x3bf) & 2));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The setter clears both bits 0x20000 and 0x2, then sets both when hiding, and
                // keeps the other bits. For example, from 0x80000, false gives 0xA0002 and true
                // gives back 0x80000.
                uint longValue = 0x20002;
                uint num2 = 0x80000;
                if (this.Opt.IsDefined(0x3bf))
                {
                    num2 = (uint) this.Opt.GetLongValue(0x3bf);
                }
                num2 &= ~longValue;
                if (!value)
                {
                    num2 |= longValue;
                }
                this.Opt.SetLongValue(0x3bf, num2);
            }
        }

    }
}

/*
 * Holds the single unsigned 32-bit color space index of an EMR_SETCOLORSPACE record; ReadFields
 * fills it from the reader, which reads little-endian.
 */
using System.IO;

[Record(Type = RecordType.EMR_SETCOLORSPACE, Size = 12u)]
internal sealed class ColorSpaceRecord : RecordBase5
{
   #region Fields

   private uint colorSpaceIndex;

   #endregion Fields

   #region Constructors

   public ColorSpaceRecord() { }

   #endregion Constructors

   #region Methods

   public uint GetColorSpaceIndex()
   {
      return colorSpaceIndex;
   }

   public void SetColorSpaceIndex(uint value)
   {
      colorSpaceIndex = value;
   }

   public override void ReadFields(BinaryReader reader)
   {
      SetColorSpaceIndex(reader.ReadUInt32());
   }

   #endregion Methods
}

/*
 * Reads a record made of a 16-bit first index and a 16-bit count, followed by count ColorRecord
 * entries that each read themselves from the same reader in order.
 */
using System.IO;

[Option(Priority = 12)]
internal sealed class ShapeRecord : RecordBase2
{
   #region Fields

   private ushort firstIndex;
   private ushort count;
   private ColorRecord[] items;

   #endregion Fields

   #region Constructors

   public ShapeRecord() { }

   #endregion Constructors

   #region Methods

   public ushort GetFirstIndex()
   {
      return firstIndex;
   }

   public void SetFirstIndex(ushort value)
   {
      firstIndex = value;
   }

   public ushort GetCount()
   {
      return count;
   }

   public void SetCount(ushort value)
   {
      count = value;
   }

   public ColorRecord[] GetItems()
   {
      return items;
   }

   public void SetItems(ColorRecord[] value)
   {
      items = value;
   }

   /// <summary>
   /// The array is sized from the count just read, so a count of 0 gives an empty array and reading
   /// stops after the 4 header bytes. The reads must stay in this order.
   /// </summary>
   public override void ReadFrom(BinaryReader reader)
   {
      SetFirstIndex(reader.ReadUInt16());
      SetCount(reader.ReadUInt16());
      SetItems(new ColorRecord[GetCount()]);
      for (int i = 0; i < GetCount(); i++)
      {
         GetItems()[i] = new ColorRecord();
         GetItems()[i].ReadFrom(reader);
      }
   }

   #endregion Methods
}

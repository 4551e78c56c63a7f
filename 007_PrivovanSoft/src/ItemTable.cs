/*
 * Keeps a table of six-byte entries, one per kind, and reads and writes it as the body of a binary
 * record. Reading takes the length from the base header and trims it to a multiple of six. Each
 * entry read in goes through AddItem, and the leftover bytes are consumed afterwards. The keys
 * list records kinds in insertion order so that duplicates can be found. Writing sets the kind
 * field to 51 and passes a count of leading ascending entries to SetHighBits before copying each
 * entry into the body.
 */
using System;
using System.Collections;
using System.IO;

internal sealed class ItemTable : FlaggedRecord
{
   private static ErrorRecord definition;

   static ItemTable()
   {
      definition = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351985598));
   }

   private ArrayList keys = new ArrayList();

   private ArrayList entries = new ArrayList();

   public ItemTable() : base(definition, RecordKind.PropertyTable)
   {
      base.SetBytes((byte[])null);
   }

   public ItemTable(BinaryReader reader) : base(definition, reader, RecordKind.PropertyTable)
   {
   }

   public void AddItem(RecordHeader2 header)
   {
      // A repeated kind replaces the stored entry in place, so the table holds one entry per kind
      // and keeps the position of the first occurrence.
      if (this.keys.Contains(header.GetKind()))
      {
         this.ReplaceItem(header);
         return;
      }
      this.keys.Add(header.GetKind());
      this.entries.Add(header);
   }

   public override int ReadHeader(BinaryReader reader)
   {
      int length = base.ReadHeader(reader);
      int padding = 0;
      // Example: a length of 20 becomes 18 with padding 2, so three entries are read and then two
      // bytes are skipped.
      while (length % 6 != 0)
      {
         length--;
         padding++;
      }
      int num = length / 6;
      for (int i = 0; i < num; i++)
      {
         this.AddItem(new RecordHeader2(reader));
      }
      for (int j = 0; j < padding; j++)
      {
         reader.ReadByte();
      }
      // Returns the trimmed length, not the one the base header reported.
      return length;
   }

   protected override byte[] BuildBody(ListGroup group)
   {
      byte[] body = new byte[this.entries.Count * 6];
      base.kind = 51;
      this.UpdateSortedCount();
      this.WriteEntries(body);
      return body;
   }

   protected override void ThrowIfMissing()
   {
      object[] values = new object[0];
      this.UpdateValues(values);
   }

   /// <summary>
   /// Counts the run of strictly increasing kinds from the start; kinds 2, 5, 5, 9 give 2. An empty
   /// table leaves SetHighBits uncalled.
   /// </summary>
   private void UpdateSortedCount()
   {
      if (this.entries.Count > 0)
      {
         int num = 1;
         int previous = (int)(this.entries[0] as RecordHeader2).GetKind();
         for (int i = 1; i < this.entries.Count; i++)
         {
            RecordHeader2 header = this.entries[i] as RecordHeader2;
            if ((int)header.GetKind() <= previous)
            {
               break;
            }
            num++;
            previous = (int)header.GetKind();
         }
         this.SetHighBits(num);
      }
   }

   private void WriteEntries(byte[] bytes)
   {
      int num = 0;
      for (int i = 0; i < this.entries.Count; i++)
      {
         (this.entries[i] as RecordHeader2).ToBytes().CopyTo(bytes, num);
         num += 6;
      }
   }

   /// <summary>
   /// Replaces every entry whose kind matches; the keys list needs no change because the kind is
   /// already in it.
   /// </summary>
   private void ReplaceItem(RecordHeader2 header)
   {
      for (int i = 0; i < this.entries.Count; i++)
      {
         if ((this.entries[i] as RecordHeader2).GetKind() == header.GetKind())
         {
            this.entries[i] = header;
         }
      }
   }
}

/*
 * Reads and writes the sub-record list of a picture shape's object record, and keeps the text runs
 * parsed for it. ParseObj walks tag/length pairs and keeps up to three optional values: a
 * clipboard format (tag 7), picture flags (tag 8) and a formula blob (tag 9). SaveObjRecord writes
 * those same values back after a fixed header. Store writes the inherited shape data first, then
 * this record, then the text runs if ParseTXO ran beforehand.
 */
#pragma warning disable 1587

using System;

namespace cyvera.Core.Escher {
  /// <summary>
  /// Describes a picture shape
  /// </summary>
  public class MSOShapePicture : MSOShapeHostControl {
    /// <summary>
    /// Stays null until ParseTXO runs, and Store skips the text runs while it is null.
    /// </summary>
    private TXORuns   txoRuns = null;
    private Blob      pictureFormula = null;
    /// <summary>
    /// A value of -1 marks a field that was never read. Only values of 0 or more are written back,
    /// each as one 16-bit word.
    /// </summary>
    private int       clipboardFormat = -1;
    private int       pictureFlags = -1;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public MSOShapePicture    (MSOShapeHostControl  hostcontrol )

      : base ((MSOShapeContainer)hostcontrol)
    {
    }


    // ParseTXO
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public int ParseTXO       (BlobList   datalist,
                               bool       ADecrypt
                              )
    {
      // Each call replaces any earlier runs, and the parse result is returned unchanged.
      txoRuns = new TXORuns (AZosfy2I3T);
      return txoRuns.Parse (datalist, ADecrypt);
    }

    /// <summary>
    /// Saves parsed object into blob.
    /// </summary>
    /// <param name="blob">Blob to save</param>
    /// <param name="objectType">Object type</param>
    /// <param name="objectId">Object ID</param>
    /// <param name="options">This shape options</param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private int SaveObjRecord(Blob                  blob,
                              ushort                objectType,
                              ushort                objectId,
                              ushort                options
                             )
    {
      // 26 bytes covers everything after the size word when no optional parts are present: three
      // header words, the ID and options words, 12 zero bytes and the 4-byte terminator. Each
      // optional word sub-record adds 6 bytes, and the formula adds its data length plus 4. For
      // example, a clipboard format alone gives 32.
      ushort size = 26;
      if (pictureFormula != null)
      {
        size += (ushort) (pictureFormula.DataLength + 4);
      }

      if (clipboardFormat >= 0)
        size += 6;
      if (pictureFlags >= 0)
        size += 6;

      blob.AddWord  (0x5D);
      blob.AddWord  (size);

      blob.AddWord  (21);
      blob.AddWord  (18);
      blob.AddWord  (ObjectType);

      blob.AddWord  (ObjectID);
      blob.AddWord  (options);
      for (int f=0; f<=11; f++)
        blob.AddByte(0);

      if (clipboardFormat >= 0)
      {
        blob.AddWord  (7);               // Tag
        blob.AddWord  (2);               // Length
        blob.AddWord  ((ushort)clipboardFormat);
      }
      if (pictureFlags >= 0)
      {
        blob.AddWord  (8);               // Tag
        blob.AddWord  (2);               // Length
        blob.AddWord  ((ushort)pictureFlags);
      }

      if (pictureFormula != null)
      {
        blob.AddWord  (9);         // Tag
        blob.AddWord  ((ushort)pictureFormula.DataLength);
        // The stored formula blob itself is modified before copying, so the change stays in this
        // object.
        pictureFormula.SetLong(0,4);
        pictureFormula.SetLong(0,9);
        blob.CopyData (pictureFormula);
      }

      // Terminator
      blob.AddWord   (0);
      blob.AddWord   (0);   //Length
      return 1;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override int ParseObj (Blob  data)
    {
      int     dataLength     = (int) data.DataLength;
      int     position       = 0;
      int     result         = 1;
      bool    done           = false;
      // Parsing stops when fewer than 4 bytes remain, at tag 0, or when a length runs past the end
      // of the data. Unknown tags are skipped by their length. For example, tag 7 with length 2
      // and value 3 sets clipboardFormat to 3 and moves the position on by 6.
      while ((dataLength-position >= 4) && !done)
      {
        ushort tag                 = data.GetWord (position);
        position +=2;
        ushort length              = data.GetWord (position);
        position += 2;
        if (length > dataLength - position)
          break;

        switch (tag)
        {
          case 0:
            done = true;
            break;
          case 7:
            // A shorter sub-record leaves the field unchanged.
            if (length >= 2)
              clipboardFormat = data.GetWord (position);
            break;
          case 8:
            if (length >= 2)
              pictureFlags = data.GetWord (position);
            break;
          case 9:
            // A repeated tag 9 replaces the earlier formula.
            this.pictureFormula = new Blob (length);
            this.pictureFormula.CopyData (data, (uint)position, (uint)length);
            break;
        }
        position += length;
      }
      // The result is always 1, even when parsing stopped on a bad length.
      return result;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override int GetDgSize ()
    {
      int size = base.GetDgSize();
      return size;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override int Store      (Blob        data,
                                    BlobList    datalist,
                                    bool        AEncrypt
                                   )
    {
      // Flush is called with the same blob and list before and after the object record. Only the
      // base result is returned.
      int  result = base.Store (data,datalist, AEncrypt);
      Flush (data, datalist);
      SaveObjRecord (data, (ushort)ObjectType, ObjectID, ObjectOptions);
      Flush (data, datalist);
      if (txoRuns != null) 
        txoRuns.Store (data, datalist, AEncrypt);
      return result;
    }
  }
}

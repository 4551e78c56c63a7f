/*
 * Keeps a drawing's pictures in the order they were added, and indexes them by hash key so that
 * loading an identical image reuses the stored entry. Parse reads a run of header-prefixed records
 * from a BlobList and gives each record the next blip id in turn. A record that fails to parse
 * still uses up its id and its bytes. The LoadPicture overloads turn a bitmap or a file into a
 * stream and pass it to the stream overload. That overload either returns an existing picture with
 * a raised RefCount or stores the new one under the next free id. Size sums the stored pictures'
 * sizes for writing.
 */
namespace cyvera.Core.Escher
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Picture list in drawing canvass.
    /// </summary>
    public class MSOPictureList
    {
        private ArrayList pictures;
        /// <summary>
        /// Maps HashKey to picture. AddPicture overwrites any entry with the same key, so the list
        /// may hold both pictures while the table points only to the latest.
        /// </summary>
        internal Hashtable picturesByHash;
        /// <summary>
        /// Next id to hand out. Parse resets it to 0, and LoadPicture goes on from wherever Parse
        /// stopped.
        /// </summary>
        private int nextBlipId;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MSOPictureList()
        {
            this.pictures = new ArrayList();
            this.picturesByHash = new Hashtable();
            this.nextBlipId = 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int AddPicture(MSOPicture picture)
        {
            // ArrayList.Add returns the index of the new element, which becomes this method's
            // result.
            int num = this.pictures.Add(picture);
            this.picturesByHash[picture.HashKey] = picture;
            return num;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Parse(BlobList datalist, uint offset, uint datalength)
        {
            MSOPicture picture = null;
            // Ids restart here so each record's id is its position in the stream. A failed record
            // leaves a gap: if records 0 and 2 parse but 1 fails, pictures[1] carries BlipID 2.
            this.nextBlipId = 0;
            int num2 = 1;
            int num = (int) datalength;
            while (num > 0)
            {
                // Offset is passed by ref, so reading the header moves it past the header and the
                // finally block only adds the body length.
                MSOHeader header = new MSOHeader(datalist, ref offset);
                int length = (int) header.Length;
                try
                {
                    try
                    {
                        picture = new MSOPicture();
                        // A result other than 1 is turned into an exception, so it takes the same
                        // catch path as a thrown parse error.
                        num2 = picture.Parse(header, datalist, offset);
                        if (num2 != 1)
                        {
                            throw new Exception("Picture parse failed");
                        }
                        picture.BlipID = (uint) this.nextBlipId;
                        this.AddPicture(picture);
                    }
                    catch
                    {
                        // The failed record is dropped and its exception is swallowed; parsing
                        // goes on with the next record.
                        picture = null;
                    }
                }
                finally
                {
                    // Runs whether or not the parse worked, so the id and the position still
                    // advance once per record.
                    this.nextBlipId++;
                    header = null;
                    // Takes off 8 header bytes plus the body. For example, datalength 100 with
                    // bodies of 40 and 44 goes 100, then 52, then 0, and the loop ends. A length
                    // that goes past what remains makes num negative, which also ends the loop.
                    num -= 8 + length;
                    offset += (uint) length;
                }
            }
            // Returns 1 whatever happened to the individual records.
            return 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MSOPicture LoadPicture(Bitmap bitmap, out double width, out double height)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // The bitmap is written out as PNG. The seek is needed because Save leaves the
                // stream position at the end.
                bitmap.Save(stream, ImageFormat.Png);
                stream.Seek(0L, SeekOrigin.Begin);
                return this.LoadPicture(stream, null, out width, out height);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MSOPicture LoadPicture(string filename, out double width, out double height)
        {
            // FileShare.ReadWrite lets the file open even while other handles have it open for
            // writing.
            using (FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return this.LoadPicture(stream, filename, out width, out height);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MSOPicture LoadPicture(Stream stream, string filename, out double width, out double height)
        {
            MSOPicture picture = new MSOPicture();
            // Default size of 100 by 100, kept if loading throws before the sizes are set.
            width = 100.0;
            height = 100.0;
            try
            {
                if (picture.LoadFromStream(stream, out width, out height) != 1)
                {
                    picture = null;
                }
            }
            catch
            {
                picture = null;
            }
            if (picture != null)
            {
                // Duplicate check by hash. On a match, the freshly loaded picture is discarded,
                // the existing one's RefCount goes up, and no file name is set.
                MSOPicture picture2 = this.picturesByHash[picture.HashKey] as MSOPicture;
                if (picture2 != null)
                {
                    picture2.RefCount++;
                    picture = picture2;
                }
                else
                {
                    this.AddPicture(picture);
                    // The id is given only to new pictures, so duplicates keep their first id.
                    picture.BlipID = (uint) this.nextBlipId;
                    this.nextBlipId++;
                    if (filename != null)
                    {
                        picture.SetFileName(filename);
                    }
                }
            }
            return picture;
        }

        public int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.pictures.Count;
            }
        }

        public MSOPicture this[int index]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Past the end this returns null. Negative indexes are not checked here and reach
                // the ArrayList.
                if (index >= this.Count)
                {
                    return null;
                }
                return (this.pictures[index] as MSOPicture);
            }
        }

        public int Size
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                int num2 = 0;
                int count = this.Count;
                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        if (this[i] != null)
                        {
                            num2 += this[i].Size;
                        }
                    }
                }
                // The extra 8 is added only when there is content, so an empty list reports 0. For
                // example, pictures of 100 and 200 give 308.
                if (num2 > 0)
                {
                    num2 += 8;
                }
                return num2;
            }
        }
    }
}

/*
 * Reads an Excel BIFF workbook record by record, either from the "Book" or "Workbook" stream of a
 * compound storage file, or from a raw stream that starts with a type-2057 record header. Open
 * picks the source and sets streamPlainMode. Callers then alternate ReadHeader and ReadBody, which
 * share a 4-byte header blob and a running byte count in stream_position. After a record body
 * passes through ParseFilePass and a password check succeeds, a decrypter is advanced past every
 * byte already read. From then on it decrypts each body except those following a type-2057 header,
 * and header bytes only advance it. Close releases the storage objects.
 */
using System;
using System.IO;
using cyvera.Core;
using cyvera.Encryption;
using Stream = System.IO.Stream;

namespace cyvera.ReadEngine
{
    internal class XLSReadStream
    {
        /// <summary>
        /// Opens with an empty password; any nonzero code from Open, -1 or -2, is turned into an
        /// exception carrying that code.
        /// </summary>
        public XLSReadStream(Stream _source)
        {
            int res = Open(_source, string.Empty);
            if (res != 0)
            {
                throw new Exception(string.Format("ReadStream exception: {0}", res));
            }
        }

        public XLSReadStream(Stream _source, string _passw)
        {
            int res = Open(_source, _passw);
            if (res != 0)
            {
                throw new Exception(string.Format("ReadStream exception: {0}", res));
            }
        }

        /// <summary>
        /// Returns 0 when a workbook stream or a plain BIFF stream is ready, -2 for a storage file
        /// with neither a "Book" nor a "Workbook" stream, and -1 when the source is neither kind.
        /// Storage is tried first, so a storage file never falls back to plain mode.
        /// </summary>
        public int Open(Stream _source, string _passw)
        {
            stream_position = 0;
            streamReady = false;
            encrypted = false;
            decrypter = null;

            passw = _passw;

            if (_Storage(_source))
            {
                if (_StorageRead())
                {
                    return 0;
                }
                else
                {
                    return -2;      //NO_WORKBOOK
                }
            }
            return _PlainRead(_source);
        }

        #region _BI_IFF_ READING

        private int _PlainRead(Stream _stream)
        {
            // Reuses the same 4-byte blob that ReadHeader fills later.
            Blob data = innerBlob();
            try
            {
                _stream.Seek(0, SeekOrigin.Begin);

                // Accepts the stream only if its first header has type 2057 and a body length from
                // 4 to 30; a length word of 16 passes, while 40 fails.
                if (_stream.Read(data.Buff, 0, 4) == 4
                    && data.GetWord(0) == 2057
                    && data.GetWord(2) >= 4 && data.GetWord(2) <= 30)
                {
                    xlsStreamPlain = _stream;
                    // Rewinds so the first ReadHeader call returns this same first record.
                    xlsStreamPlain.Seek(0, SeekOrigin.Begin);
                    streamPlainMode = true;

                    return 0;
                }
            }
            catch { }

            // Any exception from Seek or Read counts as not a plain BIFF stream.
            return -1;
        }
        #endregion

        #region _STORAGE_ READING
        private Storage storage_data = null;

        private cyvera.Core.Stream xlsStream = null;
        private Stream xlsStreamPlain = null;

        private bool streamPlainMode = false;

        private bool _Storage(Stream _stream)
        {
            storage_data = new Storage();
            return storage_data.OpenFromStream(_stream);
        }

        private bool _StorageRead()
        {
            try
            {
                // "Book" is tried before "Workbook"; a failing OpenStream is treated the same as a
                // missing stream.
                xlsStream = storage_data.OpenStream("Book");
            }
            catch { }
            if (xlsStream == null)
            {
                try
                {
                    xlsStream = storage_data.OpenStream("Workbook");
                }
                catch { }
            }
            stream_position = 0;
            return xlsStream != null;
        }
        #endregion

        #region _STREAM_ COMMON IO
        private Blob _innerBlob = null;

        private Blob innerBlob()
        {
            if (_innerBlob == null) { _innerBlob = new Blob(4); }
            return _innerBlob;
        }
        #endregion

        #region _RECORD_ READING
        private bool streamReady = false;
        private bool encrypted = false;

        public int ReadHeader(out int _type, out int _length)
        {
            // Stays 100 when fewer than 4 bytes arrive, which marks the end of the stream; the
            // catch changes it to -1.
            int readHeaderResult = 100;
            int readed;
            Blob data = innerBlob();

            try
            {
                if (streamPlainMode)
                {
                    // Plain mode takes the returned count as the number of bytes read.
                    readed = xlsStreamPlain.Read(data.Buff, 0, 4);
                }
                else
                {
                    xlsStream.Read(data.Buff, 4, out readed);
                }

                if (encrypted)
                {
                    // Header bytes are not decrypted, but the decrypter still counts them, so its
                    // offset keeps pace with stream_position.
                    decrypter.Skip(4);
                }

                if (readed > 0)
                {
                    stream_position += (uint)readed;
                }

                if (readed == 4)
                {
                    _type = data.GetWord(0);
                    _length = data.GetWord(2);
                    // Marks that the next body belongs to a type-2057 record, which ReadBody then
                    // skips in the decrypter instead of decrypting.
                    if (_type == 2057)
                    {
                        streamReady = true;
                    }
                    return 1;
                }
            }
            catch { readHeaderResult = -1; }

            _type = _length = 0;
            return readHeaderResult;
        }

        public int ReadBody(int _length, Blob data)
        {
            // The flag applies to exactly one body call and is cleared even on early return.
            bool _streamReady = streamReady;
            streamReady = false;

            // Empty bodies return success without touching data.DataLength, which keeps its
            // previous value.
            if (_length <= 0)
            {
                return 1;
            }

            try
            {
                int readed;

                if (streamPlainMode)
                {
                    // The returned count is ignored here, so a short read at end of file is
                    // not detected in plain mode.
                    xlsStreamPlain.Read(data.Buff, 0, _length);
                    readed = _length;
                }
                else
                {
                    xlsStream.Read(data.Buff, _length, out readed);
                }

                if (readed >= 0)
                {
                    if (encrypted)
                    {
                        if (_streamReady)
                        {
                            decrypter.Skip((int)readed);
                        }
                        else
                        {
                          decrypter.Decrypt(data.Buff, readed);
                        }
                    }
                    stream_position += (uint)readed;
                }

                // A short read becomes -1 through the catch, after stream_position and the
                // decrypter have already advanced by the bytes that did arrive.
                if (readed != _length)
                {
                    throw new Exception("EOF reached");
                }

                data.DataLength = (uint)readed;

                return 1;
            }
            catch
            {
                return -1;
            }
        }
        #endregion

        #region _DATA_ RELEASING
        public Storage storage
        {
            get { return storage_data; }
        }

        public void Close()
        {
            if (xlsStream != null)
            {
                // Only the storage-side objects are released; a plain source stream is dropped but
                // not closed here.
                xlsStream.Release(); xlsStream = null;
            }
            if (storage_data != null)
            {
                storage_data.Release(); storage_data = null;
            }
            xlsStreamPlain = null;

            stream_position = 0;
        }
        #endregion

        #region _ENCRYPTION_ SUPPORT
        /// <summary>
        /// Expects the body of the record holding the encryption info; its first two bytes form a
        /// little-endian type word, so bytes 01 00 give type 1.
        /// </summary>
        public int ParseFilePass(byte[] data)
        {
            decrypter = null;

            int resParse = 1;

            if (data == null)
            {
                resParse = -1001;
            }
            else if(data.Length < 2)
            {
                resParse = -1001;
            }

            if (resParse == 1)
            {
                ushort encType = (ushort)(data[0] | (data[1] << 8));

                // A 4-byte body selects XOR whatever its type word says.
                if (encType == 0 || data.Length == 4)
                {
                    // XOR encryption
                    decrypter = new DecrypterXOR();
                }
                else if (encType == 1)
                {
                    // RC4 encryption
                    decrypter = new DecrypterRC4();
                }
                else
                {
                    resParse = -1002;
                }
            }

            if (resParse == 1)
            {
                // The empty password is tried first. Only if it fails is the stored password
                // needed, and an empty stored password gives -1003; otherwise the result of that
                // second check is returned.
                if (decrypter.CheckPassword(data, string.Empty) != 1)
                {
                    if (passw == string.Empty)
                    {
                        resParse = -1003;
                    }

                    if (resParse == 1)
                    {
                        resParse = decrypter.CheckPassword(data, passw);
                    }
                }
            }

            if (resParse == 1)
            {
                // On success the decrypter skips stream_position bytes, so its offset matches all
                // bytes read so far, including this record.
                encrypted = true;
                streamReady = false;

                // pass processed bytes
                decrypter.Skip((int)stream_position);
            }
            else
            {
                // Any failure leaves reading unencrypted and discards the decrypter.
                encrypted = false;
                streamReady = false;
                decrypter = null;
            }

            return resParse;
        }

        public long Position
        {
            // Counts both header and body bytes consumed since Open or Close.
            get { return stream_position; }
        }

        public bool IsEncrypted
        {
            get { return encrypted; }
        }

        private string passw;
        private uint stream_position = 0;
        private Decrypter decrypter = null;
        #endregion
    }
}

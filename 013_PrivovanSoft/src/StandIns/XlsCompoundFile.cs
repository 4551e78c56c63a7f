// Stand-in for the missing XLS layer: the compound file (XlsCompoundFile and its entries) is read and written
// through NPOI's POIFS, the record stream keeps the BIFF records of the Workbook stream, and
// SpreadsheetImporter and DateConverter hand the workbook on to NPOI's HSSF through
// NpoiWorkbookBridge. 013's own SpreadsheetImporter.cs stays out of the build (see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.POIFS.FileSystem;
using NPOI.SS.UserModel;
using PrivovanSoft.Excel;

/// <summary>
/// Entry of a compound file: a stream (CompoundFileStream) or a storage (CompoundFileStorage).
/// </summary>
internal abstract class CompoundFileEntry
{
    private string name;

    protected CompoundFileEntry(string name)
    {
        this.name = name;
    }

    internal string GetName()
    {
        return name;
    }
}

/// <summary>
/// Stream entry.
/// </summary>
internal sealed class CompoundFileStream : CompoundFileEntry
{
    private byte[] data;

    internal CompoundFileStream(string name, byte[] data)
        : base(name)
    {
        this.data = data;
    }

    internal byte[] GetData()
    {
        return data;
    }
}

/// <summary>
/// Gives the bytes of a stream entry when the compound file is written.
/// </summary>
internal delegate byte[] StreamBytesProvider(CompoundFileStream stream);

/// <summary>
/// Storage entry: the streams and storages under it.
/// </summary>
internal sealed class CompoundFileStorage : CompoundFileEntry, IEnumerable
{
    private List<CompoundFileEntry> children = new List<CompoundFileEntry>();

    internal CompoundFileStorage(string name)
        : base(name)
    {
    }

    internal void AddStream(string name, byte[] data)
    {
        children.Add(new CompoundFileStream(name, data));
    }

    /// <summary>
    /// A stream of the given length whose bytes come from source.
    /// </summary>
    internal void AddStream(string name, int length, StreamBytesProvider source)
    {
        byte[] data = source(new CompoundFileStream(name, null));
        if (data == null || data.Length != length)
        {
            throw new AppException("The stream " + name + " does not have the announced length.");
        }
        children.Add(new CompoundFileStream(name, data));
    }

    internal CompoundFileStorage AddStorage(string name)
    {
        CompoundFileStorage storage = new CompoundFileStorage(name);
        children.Add(storage);
        return storage;
    }

    /// <summary>
    /// Copies the entries of source into this storage.
    /// </summary>
    internal void CopyFrom(CompoundFileStorage source, bool recursive)
    {
        foreach (CompoundFileEntry entry in source.children)
        {
            CompoundFileStorage storage = entry as CompoundFileStorage;
            if (storage == null)
            {
                children.Add(entry);
            }
            else if (recursive)
            {
                AddStorage(storage.GetName()).CopyFrom(storage, true);
            }
        }
    }

    /// <summary>
    /// The entries are read into memory when the file is opened, so nothing is left to load.
    /// </summary>
    internal void LoadEntries()
    {
    }

    internal IList<CompoundFileEntry> GetChildren()
    {
        return children;
    }

    public IEnumerator GetEnumerator()
    {
        return children.GetEnumerator();
    }
}

/// <summary>
/// Compound (OLE2) file.
/// </summary>
internal sealed class XlsCompoundFile : IDisposable
{
    private CompoundFileStorage root = new CompoundFileStorage("Root Entry");

    internal CompoundFileStorage GetRoot()
    {
        return root;
    }

    /// <summary>
    /// Reads every entry of the file in input.
    /// </summary>
    internal void Read(Stream input, bool leaveOpen)
    {
        POIFSFileSystem fileSystem;
        try
        {
            fileSystem = new POIFSFileSystem(input);
        }
        catch (Exception e)
        {
            throw new AppException("The file is not a readable XLS workbook: " + e.Message, e);
        }
        root = new CompoundFileStorage("Root Entry");
        ReadEntries(fileSystem.Root, root);
    }

    private static void ReadEntries(DirectoryEntry directory, CompoundFileStorage storage)
    {
        foreach (Entry entry in directory)
        {
            if (entry is DirectoryEntry)
            {
                ReadEntries((DirectoryEntry)entry, storage.AddStorage(entry.Name));
            }
            else if (entry is DocumentEntry)
            {
                using (DocumentInputStream stream = new DocumentInputStream((DocumentEntry)entry))
                {
                    byte[] data = new byte[stream.Available()];
                    stream.ReadFully(data);
                    storage.AddStream(entry.Name, data);
                }
            }
        }
    }

    /// <summary>
    /// Writes the entries as a compound file.
    /// </summary>
    internal void Write(Stream output)
    {
        POIFSFileSystem fileSystem = new POIFSFileSystem();
        WriteEntries(root, fileSystem.Root);
        fileSystem.WriteFileSystem(output);
    }

    private static void WriteEntries(CompoundFileStorage storage, DirectoryEntry directory)
    {
        foreach (CompoundFileEntry entry in storage.GetChildren())
        {
            if (entry is CompoundFileStorage)
            {
                WriteEntries((CompoundFileStorage)entry, directory.CreateDirectory(entry.GetName()));
            }
            else
            {
                directory.CreateDocument(entry.GetName(), new MemoryStream(((CompoundFileStream)entry).GetData()));
            }
        }
    }

    public void Dispose()
    {
    }
}

/// <summary>
/// Context handed to the record stream while it reads.
/// </summary>
internal sealed class RecordFactoryContext
{
    internal RecordFactoryContext(ExcelDocument document, string path, RelatedFileKind kind)
    {
        Document = document;
        Path = path;
    }

    internal ExcelDocument Document { get; }

    internal string Path { get; }
}

/// <summary>
/// One BIFF record: its type and its data.
/// </summary>
internal class BiffRecord
{
    private ushort type;
    private byte[] data;

    internal BiffRecord(ushort type, byte[] data)
    {
        this.type = type;
        this.data = data;
    }

    internal int GetRecordType()
    {
        return type;
    }

    internal byte[] GetData()
    {
        return data;
    }
}

/// <summary>
/// Record 235 (drawing group); its data is kept with the document.
/// </summary>
internal sealed class ProtectRecord : BiffRecord
{
    internal ProtectRecord(ushort type, byte[] data)
        : base(type, data)
    {
        PreservedData = new object[] { data };
    }

    internal object[] PreservedData;
}

/// <summary>
/// The BIFF records of a Workbook stream, and the stream's bytes.
/// </summary>
internal sealed class RecordStream : IEnumerable
{
    private List<BiffRecord> records = new List<BiffRecord>();
    private byte[] bytes = new byte[0];

    /// <summary>
    /// Splits the stream into records: a 2-byte type, a 2-byte length, then the data.
    /// </summary>
    internal void Read(BinaryReader reader, RecordFactoryContext context)
    {
        MemoryStream copy = new MemoryStream();
        reader.BaseStream.CopyTo(copy);
        bytes = copy.ToArray();
        int position = 0;
        while (position + 4 <= bytes.Length)
        {
            ushort type = BitConverter.ToUInt16(bytes, position);
            int length = BitConverter.ToUInt16(bytes, position + 2);
            if (position + 4 + length > bytes.Length)
            {
                throw new AppException("The workbook stream ends inside a record.");
            }
            byte[] data = new byte[length];
            Array.Copy(bytes, position + 4, data, 0, length);
            records.Add(type == 235 ? new ProtectRecord(type, data) : new BiffRecord(type, data));
            position += 4 + length;
        }
    }

    internal byte[] GetBytes()
    {
        return bytes;
    }

    internal void SetBytes(byte[] value)
    {
        bytes = value;
    }

    public IEnumerator GetEnumerator()
    {
        return records.GetEnumerator();
    }
}

/// <summary>
/// Writes the verifier streams of an XLS file; this build writes none.
/// </summary>
internal sealed class VerifierWriter
{
    internal VerifierWriter(DocumentProperties settings)
    {
    }

    internal byte[] GetHashInput()
    {
        return null;
    }

    internal byte[] GetHashValue()
    {
        return null;
    }
}

/// <summary>
/// Reads the verifier streams of an XLS file; this build keeps none of them.
/// </summary>
internal sealed class VerifierReader
{
    internal VerifierReader(DocumentProperties settings)
    {
    }

    internal void Read(byte[] data)
    {
    }
}

/// <summary>
/// Builds the Workbook stream of an XLS file from the document, through NPOI's HSSF.
/// </summary>
internal sealed class DateConverter
{
    private ExcelDocument document;

    internal DateConverter(ExcelDocument document, string path)
    {
        this.document = document;
    }

    internal RecordStream BuildRecords()
    {
        HSSFWorkbook workbook = new HSSFWorkbook();
        NpoiWorkbookBridge.Write(document, workbook, new SheetFilter());
        RecordStream records = new RecordStream();
        records.SetBytes(workbook.GetBytes());
        return records;
    }

    internal static byte[] GetBytes(RecordStream records)
    {
        return records.GetBytes();
    }
}

/// <summary>
/// Imports the Workbook stream of an XLS file into the document, through NPOI's HSSF.
/// </summary>
internal sealed class SpreadsheetImporter
{
    private ExcelDocument document;

    internal SpreadsheetImporter(ExcelDocument document, ImportFlags flags, string path)
    {
        this.document = document;
    }

    internal void ImportWorkbook(RecordStream records)
    {
        HSSFWorkbook workbook;
        try
        {
            POIFSFileSystem fileSystem = new POIFSFileSystem();
            fileSystem.CreateDocument(new MemoryStream(records.GetBytes()), "Workbook");
            workbook = new HSSFWorkbook(fileSystem);
        }
        catch (Exception e)
        {
            throw new AppException("The file is not a readable XLS workbook: " + e.Message, e);
        }
        NpoiWorkbookBridge.Read(workbook, document);
    }

    /// <summary>
    /// Whether a number format shows dates.
    /// </summary>
    internal static bool IsDateFormat(string format)
    {
        return !string.IsNullOrEmpty(format) && DateUtil.IsADateFormat(-1, format);
    }
}

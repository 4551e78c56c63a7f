// Stand-in for the missing XLSX package layer and its reader and writer: the package is the
// stream (or folder) the workbook lives in, and PartReader and ExcelPackageWriter hand the
// workbook on to NPOI through NpoiWorkbookBridge.
using System;
using System.IO;
using NPOI.XSSF.UserModel;
using PrivovanSoft.Excel;

/// <summary>
/// Storage of a package.
/// </summary>
internal abstract class ConfigMap : IDisposable
{
    internal abstract Stream GetStream();

    public virtual void Dispose()
    {
    }
}

/// <summary>
/// Options of a package storage.
/// </summary>
internal sealed class PackageOptions
{
}

/// <summary>
/// Empty storage of a document that has no package.
/// </summary>
internal sealed class EmptyPackage : ConfigMap
{
    internal EmptyPackage(PackageOptions options)
    {
    }

    internal override Stream GetStream()
    {
        return null;
    }
}

/// <summary>
/// A package held in a stream; the stream stays the caller's.
/// </summary>
internal sealed class StreamPackage : ConfigMap
{
    private Stream stream;
    private FileAccess access;

    internal StreamPackage(Stream stream, FileAccess access)
    {
        this.stream = stream;
        this.access = access;
    }

    internal override Stream GetStream()
    {
        return stream;
    }
}

/// <summary>
/// A package unpacked into a folder; here it is the file "workbook.xlsx" in that folder.
/// </summary>
internal sealed class FolderPackage : ConfigMap
{
    private FileStream stream;

    internal FolderPackage(string directoryName, FileAccess access, PackageOptions options)
    {
        string path = Path.Combine(directoryName, "workbook.xlsx");
        if (access == FileAccess.Write)
        {
            Directory.CreateDirectory(directoryName);
            stream = new FileStream(path, FileMode.Create, FileAccess.Write);
        }
        else
        {
            stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }
    }

    internal override Stream GetStream()
    {
        return stream;
    }

    public override void Dispose()
    {
        stream.Dispose();
    }
}

/// <summary>
/// Reads the workbook of an XLSX package into the document.
/// </summary>
internal sealed class PartReader
{
    private ConfigMap package;
    private ExcelDocument document;
    private bool keepPackage;

    internal PartReader(ConfigMap package, ExcelDocument document, bool keepPackage)
    {
        this.package = package;
        this.document = document;
        this.keepPackage = keepPackage;
    }

    internal void Read()
    {
        XSSFWorkbook workbook;
        try
        {
            workbook = new XSSFWorkbook(package.GetStream());
        }
        catch (Exception e)
        {
            throw new AppException("The file is not a readable XLSX workbook: " + e.Message, e);
        }
        NpoiWorkbookBridge.Read(workbook, document);
    }
}

/// <summary>
/// Writes the document as an XLSX package.
/// </summary>
internal sealed class ExcelPackageWriter
{
    private ConfigMap package;
    private ExcelDocument document;
    private SheetFilter filter;

    internal ExcelPackageWriter(ConfigMap package, ExcelDocument document, SheetFilter filter)
    {
        this.package = package;
        this.document = document;
        this.filter = filter;
    }

    internal void Execute()
    {
        XSSFWorkbook workbook = new XSSFWorkbook();
        NpoiWorkbookBridge.Write(document, workbook, filter);
        workbook.Write(package.GetStream(), true);
    }
}

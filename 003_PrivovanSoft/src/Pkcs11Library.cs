/*
 * Wraps a PKCS#11 library loaded through Pkcs11Interop, exposing its info fields and a fixed list
 * of slot wrappers. The constructor loads the library and wraps each slot that has a token present
 * at that moment. A slot whose Ii constructor throws is left out of the list. The slot list is
 * read-only and never refreshed. Dispose, Close and the finalizer share one cleanup path that
 * calls ina on every wrapper before disposing the library, and that path runs once.
 */
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal sealed class Pkcs11Library : IDisposable
{
    public Pkcs11Library(string libraryPath, bool multiThreaded = true)
    {
        Pkcs11InteropFactories pkcs11InteropFactory = new Pkcs11InteropFactories();
        this.filePath = libraryPath;
        // multiThreaded chooses between AppType.MultiThreaded and AppType.SingleThreaded for the
        // load.
        this.library = pkcs11InteropFactory.Pkcs11LibraryFactory.LoadPkcs11Library(pkcs11InteropFactory, libraryPath, multiThreaded ? AppType.MultiThreaded : AppType.SingleThreaded);
        List<Ii> list = new List<Ii>();
        foreach (ISlot slot in this.library.GetSlotList(SlotsType.WithTokenPresent))
        {
            try
            {
                list.Add(new Ii(slot));
            }
            catch
            {
            }
        }
        this.slots = new ReadOnlyCollection<Ii>(list);
    }

    /// <summary>
    /// Each info accessor calls GetInfo again, so it queries the library on every call. After
    /// disposal the library field is null, and these calls throw NullReferenceException.
    /// </summary>
    public string CryptokiVersion()
    {
        return this.library.GetInfo().CryptokiVersion;
    }

    public string FilePath()
    {
        return this.filePath;
    }

    public string LibraryVersion()
    {
        return this.library.GetInfo().LibraryVersion;
    }

    public string LibraryDescription()
    {
        return this.library.GetInfo().LibraryDescription;
    }

    public string ManufacturerId()
    {
        return this.library.GetInfo().ManufacturerId;
    }

    public IList<Ii> Slots()
    {
        return this.slots;
    }

    private void Dispose(bool disposing)
    {
        // The disposed flag turns repeated Dispose or Close calls into no-ops. The disposing
        // argument is not consulted, so the finalizer does the same work as an explicit dispose.
        if (!this.disposed)
        {
            if (this.library != null)
            {
                foreach (Ii item in this.Slots())
                {
                    item.ina();
                }
                this.library.Dispose();
                this.library = null;
            }
            this.disposed = true;
        }
    }

    void IDisposable.Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    public void Close()
    {
        (this as IDisposable).Dispose();
    }

    public override string ToString()
    {
        return this.filePath;
    }

    /// <summary>
    /// Runs cleanup only if Dispose was never called, because IDisposable.Dispose calls
    /// GC.SuppressFinalize.
    /// </summary>
    ~Pkcs11Library()
    {
        this.Dispose(false);
    }

    private bool disposed;

    private string filePath;

    private IPkcs11Library library;

    private ReadOnlyCollection<Ii> slots;
}

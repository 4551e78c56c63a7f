/*
 * Wraps a native PKCS#11 library loaded through Pkcs11Interop, exposing its info fields and the
 * tokens found in slots that had a token present at load time. The token list is built once in the
 * constructor. Disposal closes every token's session, then unloads the library, and does this work
 * only once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;

internal sealed class Pkcs11Library : IDisposable
{
    private bool _disposed;
    private string _libraryPath;
    private IPkcs11Library _pkcs11Library;
    private ReadOnlyCollection<Pkcs11Token> _slots;

    public Pkcs11Library(string directoryPath, bool useThreads = true)
    {
        Pkcs11InteropFactories pkcs11InteropFactories = new Pkcs11InteropFactories();
        _libraryPath = directoryPath;
        // The threading flag chooses the multi-threaded or single-threaded application type for
        // the library load.
        _pkcs11Library = pkcs11InteropFactories.Pkcs11LibraryFactory.LoadPkcs11Library(pkcs11InteropFactories, directoryPath, useThreads ? AppType.MultiThreaded : AppType.SingleThreaded);
        List<Pkcs11Token> list = new List<Pkcs11Token>();
        foreach (ISlot item in _pkcs11Library.GetSlotList(SlotsType.WithTokenPresent))
        {
            try
            {
                // A slot whose token wrapper throws during construction is skipped silently, so
                // the list can have fewer entries than the slot list.
                list.Add(new Pkcs11Token(item));
            }
            catch
            {
            }
        }
        _slots = new ReadOnlyCollection<Pkcs11Token>(list);
    }

    /// <summary>
    /// Each info getter calls GetInfo again, so it fails once disposal has set the library field to
    /// null.
    /// </summary>
    public string GetCryptokiVersion()
    {
        return _pkcs11Library.GetInfo().CryptokiVersion;
    }

    public string GetLibraryPath()
    {
        return _libraryPath;
    }

    public string GetLibraryVersion()
    {
        return _pkcs11Library.GetInfo().LibraryVersion;
    }

    public string GetLibraryDescription()
    {
        return _pkcs11Library.GetInfo().LibraryDescription;
    }

    public string GetManufacturerId()
    {
        return _pkcs11Library.GetInfo().ManufacturerId;
    }

    public IList<Pkcs11Token> GetSlots()
    {
        return _slots;
    }

    private void Dispose(bool disposing)
    {
        if (!_disposed)
        {
            if (_pkcs11Library != null)
            {
                foreach (Pkcs11Token slot in GetSlots() ?? new Pkcs11Token[0])
                {
                    slot.CloseSession();
                }
                _pkcs11Library.Dispose();
                _pkcs11Library = null;
            }
            _disposed = true;
        }
    }

    void IDisposable.Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Close is a public route to the explicit IDisposable.Dispose.
    /// </summary>
    public void Close()
    {
        ((IDisposable)this).Dispose();
    }

    public override string ToString()
    {
        return _libraryPath;
    }

    ~Pkcs11Library()
    {
        Dispose(disposing: false);
    }
}

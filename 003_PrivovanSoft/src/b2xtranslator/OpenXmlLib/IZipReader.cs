/*
 * Reads a zip archive, returning each entry as a stream by its relative path.
 */
using System;
using System.IO;

namespace b2xtranslator.OpenXmlLib
{
    internal interface IZipReader : IDisposable
    {
        Stream GetEntry(string relativePath);
        void Close();
    }
}

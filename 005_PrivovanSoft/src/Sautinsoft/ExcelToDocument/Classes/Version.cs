using System;
using PrivovanSoft;

namespace Sautinsoft.ExcelToDocument.Classes
{
    /// <summary>
    /// Provides access to the version number.
    /// </summary>
    internal class Version
    {
        /// <summary>
        /// Version string returned as a fixed value.
        /// </summary>
        internal static string Ver { get { return "2023.11.22"; } }
    }
}

/*
 * Opens an embedded resource stream by putting a namespace prefix before the file name. The prefix
 * is chosen from the executing assembly's name: the first listed lowercase substring found in that
 * name picks it, and if none matches, the default set at the start is kept. The stream is read
 * from the assembly that defines DocumentCore, and any exception yields null.
 */
using System.Reflection;
using System.IO;

namespace PrivovanSoft.Document
{
    internal static class Resources
	{
		public static Stream GetStream(string file)
		{
			var resource = "DocumentXL.Res.";

            if (Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("saveword") > -1)
                resource = "SaveWord.Res.";
            else if (Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("readword") > -1)
                resource = "ReadWord.Res.";
            else if (Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("editword") > -1)
                resource = "EditWord.Res.";
            else if (Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("saveexcel") > -1)
                resource = "SaveExcel.Res.";
            else if (Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf("documentxl") > -1)
                resource = "DocumentXL.Res.";

            try
            {
                // GetManifestResourceStream also returns null when no resource has the combined
                // name.
                return typeof(DocumentCore).GetTypeInfo().Assembly.GetManifestResourceStream(resource + file);
            }
            catch
            {
                return null;
            }
        }
    }
}

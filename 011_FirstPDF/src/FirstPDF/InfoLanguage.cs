/*
 * Holds the program's user-interface texts, starts them in English, and saves them to or loads
 * them from a language file made of "Key=value" lines. LanguageWriteToFile turns all texts into
 * bytes through LanguageToBytes and writes those bytes to disk. LanguageReadFromFile reads a
 * file's bytes and passes them to LanguageFromBytes, which looks up each key with
 * StaticMethod.ReadStringFromByte. The same 25 keys are written and read, each named after its
 * field, so a file written by one instance loads back into another. The texts live in public
 * fields that callers read directly.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

namespace FirstPDF
{
    /// <summary>
    /// Each public string field holds one text, and no field is null once the constructor has run.
    /// </summary>
    public class InfoLanguage
    {
        public string TabTitle1;
        public string TabTitle2;

        public string File;
        public string  Exit;
        public string  Settings;
        public string Help;
        public string AboutFirstPdf;
        public string SelectLanguage;
        public string ChangeSettings;
        public string Contents; 
        public string Dpi; 
        public string Text; 
        public string Word; 
        public string SelectPdf;
        public string Preview;
        public string ListWithPdfFiles;
        public string of;

        public string ClearList; 
        public string Converting;
        public string Converted;
        public string ConvertingFailed;

        public string Browse;

        public string OpenDialogTitle;
        public string SaveDialogTitle;
        public string FolderDescriptionDialog;


        /// <summary>
        /// Sets every text to its English default, so a language file only needs the keys it
        /// translates.
        /// </summary>
        public InfoLanguage()
        {
            TabTitle1 = "PDF to Word";
            TabTitle2 = "PDF to Images";

            File = "File";
            Exit = "Exit";
            Settings = "Settings";
            SelectLanguage = "Select Language";
            ChangeSettings = "Change Settings";
            Help = "Help";
            Contents = "Contents ...";
            AboutFirstPdf = "About First PDF®";
            ListWithPdfFiles = "List with PDF files:";
            Preview = "Preview";
            of = "of";
            SelectPdf = "Select PDF";
            ClearList = "Clear list";
            Browse = "Browse";
            Text = "Text";
            Word = "Word";
            Dpi = "Dpi:";
            Converting = "Converting";
            Converted = "Converted";
            ConvertingFailed = "Converting failed!";

            SaveDialogTitle = "Select path to store produced Word document(s):";
            OpenDialogTitle = "Select PDF documents";
            FolderDescriptionDialog = "Select a directory or create a new for storing images:";
        }

        /// <summary>
        /// Writes one line per field, in the order listed below. The reader searches for each key
        /// separately, so a file edited by hand may list the lines in any order.
        /// </summary>
        public byte[] LanguageToBytes()
        {
            ByteClass tByteClass = new ByteClass(1024);

            // Each line is the field name, "=", and the current text. The key must match the one
            // LanguageFromBytes looks for, or that text is lost on reload. A text that contains CR
            // or LF would be cut short on reload, because reading stops at the first line break.
            tByteClass.AddLine("TabTitle1="+ TabTitle1);
            tByteClass.AddLine("TabTitle2="+ TabTitle2);
            tByteClass.AddLine("File="+ File);
            tByteClass.AddLine("Exit=" + Exit);
            tByteClass.AddLine("Settings="+ Settings);
            tByteClass.AddLine("SelectLanguage="+ SelectLanguage);
            tByteClass.AddLine("ChangeSettings=" + ChangeSettings);
            tByteClass.AddLine("Help="+ Help);
            tByteClass.AddLine("Contents="+ Contents);
            tByteClass.AddLine("AboutFirstPdf=" + AboutFirstPdf);
            tByteClass.AddLine("ListWithPdfFiles=" + ListWithPdfFiles);
            tByteClass.AddLine("Preview=" + Preview);
            tByteClass.AddLine("of=" + of);
            tByteClass.AddLine("SelectPdf=" + SelectPdf);
            tByteClass.AddLine("ClearList=" + ClearList);
            tByteClass.AddLine("Browse=" + Browse);
            tByteClass.AddLine("Text=" + Text);
            tByteClass.AddLine("Word=" + Word);
            tByteClass.AddLine("Dpi=" + Dpi);
            tByteClass.AddLine("Converting=" + Converting);
            tByteClass.AddLine("Converted=" + Converted);
            tByteClass.AddLine("ConvertingFailed=" + ConvertingFailed);     
            
            tByteClass.AddLine("FolderDescriptionDialog=" + FolderDescriptionDialog);     
            tByteClass.AddLine("SaveDialogTitle=" + SaveDialogTitle);     
            tByteClass.AddLine("OpenDialogTitle=" + OpenDialogTitle);     


            return ByteClass.byteEndClear(tByteClass);
        }

        /// <summary>
        /// Overwrites a text only when its key is found with a non-empty value. A missing or empty
        /// key keeps the current text, which is English by default. Keys are found at the start of
        /// a line, so line order does not matter. Always returns 0.
        /// </summary>
        public int LanguageFromBytes(byte[] tBytes)
        {
            string tStr="";

            tStr = StaticMethod.ReadStringFromByte("TabTitle1=", tBytes);
            if (tStr != "")
                TabTitle1 = tStr;

            tStr = StaticMethod.ReadStringFromByte("TabTitle2=", tBytes);
            if (tStr != "")
                TabTitle2 = tStr;

            tStr = StaticMethod.ReadStringFromByte("File=", tBytes);
            // Here File is the field, not System.IO.File, which is why the file methods below
            // write out System.IO.File in full.
            if (tStr != "")
               File = tStr;


            // For example, a file line "Exit=Beenden" sets Exit to "Beenden", while fields with no
            // line in the file keep their English defaults.
            tStr = StaticMethod.ReadStringFromByte("Exit=", tBytes);
            if (tStr != "")
                Exit = tStr;

            tStr = StaticMethod.ReadStringFromByte("Settings=", tBytes);
			if (tStr != "")
				Settings = tStr;

            tStr = StaticMethod.ReadStringFromByte("SelectLanguage=", tBytes);
			if (tStr != "")
				SelectLanguage = tStr;

            tStr = StaticMethod.ReadStringFromByte("ChangeSettings=", tBytes);
			if (tStr != "")
				ChangeSettings = tStr;

            tStr = StaticMethod.ReadStringFromByte("Help=", tBytes);
			if (tStr != "")
				Help = tStr;

            tStr = StaticMethod.ReadStringFromByte("Contents=", tBytes);
			if (tStr != "")
				Contents = tStr;

            tStr = StaticMethod.ReadStringFromByte("AboutFirstPdf=", tBytes);
			if (tStr != "")
				AboutFirstPdf = tStr;

            tStr = StaticMethod.ReadStringFromByte("ListWithPdfFiles=", tBytes);
			if (tStr != "")
				ListWithPdfFiles = tStr;

            tStr = StaticMethod.ReadStringFromByte("Preview=", tBytes);
			if (tStr != "")
				Preview = tStr;

            tStr = StaticMethod.ReadStringFromByte("of=", tBytes);
			if (tStr != "")
				of = tStr;

            tStr = StaticMethod.ReadStringFromByte("SelectPdf=", tBytes);
			if (tStr != "")
				SelectPdf = tStr;

            tStr = StaticMethod.ReadStringFromByte("ClearList=", tBytes);
			if (tStr != "")
				ClearList = tStr;

            tStr = StaticMethod.ReadStringFromByte("Browse=", tBytes);
			if (tStr != "")
				Browse = tStr;

            tStr = StaticMethod.ReadStringFromByte("Text=", tBytes);
			if (tStr != "")
				Text = tStr;

            tStr = StaticMethod.ReadStringFromByte("Word=", tBytes);
			if (tStr != "")
				Word = tStr;

            tStr = StaticMethod.ReadStringFromByte("Dpi=", tBytes);
			if (tStr != "")
				Dpi = tStr;

            // "Converting=" does not match a "ConvertingFailed=" line, because the byte after
            // "Converting" must be "=". So these two keys never pick up each other's value.
            tStr = StaticMethod.ReadStringFromByte("Converting=", tBytes);
			if (tStr != "")
				Converting = tStr;

            tStr = StaticMethod.ReadStringFromByte("Converted=", tBytes);
			if (tStr != "")
				Converted = tStr;

            tStr = StaticMethod.ReadStringFromByte("ConvertingFailed=", tBytes);
			if (tStr != "")
				ConvertingFailed = tStr;




            tStr = StaticMethod.ReadStringFromByte("FolderDescriptionDialog=", tBytes);
            if (tStr != "")
                FolderDescriptionDialog = tStr;

            tStr = StaticMethod.ReadStringFromByte("SaveDialogTitle=", tBytes);
            if (tStr != "")
                SaveDialogTitle = tStr;

            tStr = StaticMethod.ReadStringFromByte("OpenDialogTitle=", tBytes);
            if (tStr != "")
                OpenDialogTitle = tStr;    


            return 0;

        }

        /// <summary>
        /// Returns 1 when no file exists at path, leaving every text unchanged, and 0 after
        /// loading. Errors from opening or reading the file are not caught here and reach the
        /// caller.
        /// </summary>
        public int LanguageReadFromFile(string path)
        {
            if (System.IO.File.Exists(path))
            {
                byte[] tBytes = null;
                System.IO.FileStream tFs = new System.IO.FileStream(path,
                               FileMode.Open, FileAccess.Read, FileShare.Read);

                // The whole file is read into one array sized from the stream length, so the
                // language file is expected to be small.
                tBytes = new byte[tFs.Length];
                tFs.Read(tBytes, 0, (int)tFs.Length);
                tFs.Close();
                LanguageFromBytes(tBytes);
            }
            else return 1;

            return 0;
        }


        /// <summary>
        /// Always returns 0. Errors from deleting, opening or writing are not caught and reach the
        /// caller.
        /// </summary>
        public int LanguageWriteToFile(string path)
        {
            // Deleting first matters because File.OpenWrite does not truncate. Without it, writing
            // a shorter text set over a longer file would leave old trailing bytes, which a later
            // read could parse as keys. File.Delete does nothing when no file exists.
            System.IO.File.Delete(path);
            byte[] tBytes = LanguageToBytes();

            FileStream tFs = System.IO.File.OpenWrite(path); 
            tFs.Write(tBytes, 0, tBytes.Length);
            tFs.Close(); 
            
            return 0;

        }

    }
}

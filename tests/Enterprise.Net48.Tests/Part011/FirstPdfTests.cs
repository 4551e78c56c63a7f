using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using FirstPDF;
using Xunit;

namespace Enterprise.Net48.Tests.Part011
{
    public class FirstPdfTests : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "firstpdf-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        static FieldInfo[] Texts()
        {
            return typeof(InfoLanguage).GetFields(BindingFlags.Public | BindingFlags.Instance);
        }

        [Fact]
        public void LanguageFileWrittenAndReadBackRestoresEveryText()
        {
            InfoLanguage german = new InfoLanguage();
            foreach (FieldInfo field in Texts())
                field.SetValue(german, "Übersetzt " + field.Name);
            german.Settings = "Einstellungen";
            german.ChangeSettings = "Einstellungen ändern";
            string path = Path.Combine(folder, "lang", "german.lng");

            Assert.Equal(0, StaticMethod.WriteToFile(path, german.LanguageToBytes()));
            InfoLanguage read = new InfoLanguage();
            Assert.Equal(0, read.LanguageReadFromFile(path));

            Assert.Equal(25, Texts().Length);
            foreach (FieldInfo field in Texts())
                Assert.Equal(field.GetValue(german), field.GetValue(read));
            Assert.Equal("Einstellungen", read.Settings);
            Assert.Equal("Einstellungen ändern", read.ChangeSettings);
        }

        [Fact]
        public void FileMissingKeysKeepsEnglishDefaults()
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, "part.lng");
            File.WriteAllBytes(path, Encoding.Default.GetBytes("ChangeSettings=Einstellungen ändern\r\nExit=\r\nHelp=Hilfe\r\n"));
            InfoLanguage english = new InfoLanguage();
            InfoLanguage read = new InfoLanguage();

            Assert.Equal(0, read.LanguageReadFromFile(path));

            Assert.Equal("Einstellungen ändern", read.ChangeSettings);
            Assert.Equal("Hilfe", read.Help);
            foreach (FieldInfo field in Texts())
                if (field.Name != "ChangeSettings" && field.Name != "Help")
                    Assert.Equal(field.GetValue(english), field.GetValue(read));

            Assert.Equal(1, read.LanguageReadFromFile(Path.Combine(folder, "absent.lng")));
            Assert.Equal("Hilfe", read.Help);
        }

        [Fact]
        public void ReadStringFromByteEdgeCases()
        {
            byte[] data = Encoding.Default.GetBytes("Help=Hilfe\r\nChangeSettings=Ändern\nFile=Datei");

            Assert.Equal("Hilfe", StaticMethod.ReadStringFromByte("Help=", data));
            Assert.Equal("Ändern", StaticMethod.ReadStringFromByte("ChangeSettings=", data));
            Assert.Equal("", StaticMethod.ReadStringFromByte("Settings=", data));
            Assert.Equal("", StaticMethod.ReadStringFromByte("Exit=", data));
            Assert.Equal("", StaticMethod.ReadStringFromByte("File=", data));
        }

        [Fact]
        public void ReadIntEdgeCases()
        {
            byte[] data = Encoding.ASCII.GetBytes("-42,7x-y");
            int pos = 0;
            Assert.Equal(-42, StaticMethod.ReadInt(data, ref pos));
            Assert.Equal(2, pos);

            pos = 6;
            Assert.Equal(-1, StaticMethod.ReadInt(data, ref pos));
            Assert.Equal(7, pos);

            pos = 8;
            Assert.Equal(-2, StaticMethod.ReadInt(data, ref pos));
            Assert.Equal(-1, StaticMethod.ReadInt(new byte[] { (byte)'a' }));
        }

        [Fact]
        public void ImageToBytesAndBack()
        {
            Bitmap picture = new Bitmap(PrivovanSoft.Properties.Resources.about_pic_150x57);
            picture.SetPixel(3, 5, Color.FromArgb(255, 200, 10, 30));

            Bitmap back = (Bitmap)StaticMethod.ImageFromByte(StaticMethod.ImageToByte(picture));

            Assert.Equal(new Size(150, 57), back.Size);
            Assert.Equal(Color.FromArgb(255, 200, 10, 30).ToArgb(), back.GetPixel(3, 5).ToArgb());
            Assert.Null(StaticMethod.ImageFromByte(new byte[] { 1, 2, 3 }));
        }
    }
}

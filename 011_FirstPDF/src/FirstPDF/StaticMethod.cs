using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace FirstPDF
{
    class StaticMethod
    {

        /// <summary>
        /// Reads the whole file. Returns null on any error, including a missing file.
        /// </summary>
        public static byte[] ReadFromFile(string path)
        {
		    try
		    {
                byte[] tBytes = null;
                System.IO.FileStream tFs = new System.IO.FileStream(path,
                         System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);

                tBytes = new byte[tFs.Length];
                tFs.Read(tBytes, 0, (int)tFs.Length);
                tFs.Close();
                return tBytes;
            }
            catch
            {
            	return null;
            }
        }

        public static int WriteToFile(string pathFile, byte[] data)
        {
            // Returns 0 on success and 1 on any error; no exception leaves the method.
            try
            {
                // OpenWrite does not truncate, so an existing file is deleted first. The parent
                // folder is created only when the file is new.
                if (File.Exists(pathFile))
                    File.Delete(pathFile);
                else
                {
                    string tDir = System.IO.Path.GetDirectoryName(pathFile);
                    if (!string.IsNullOrEmpty(tDir))
                        Directory.CreateDirectory(tDir);
                }

                FileStream tFs = File.OpenWrite(pathFile);
                tFs.Write(data, 0, data.Length);
                tFs.Close();

                return 0;
            }
            catch
            {
                return 1;
            }
        }
        /// <summary>
        /// Returns the text after the first occurrence of field at the start of a line, up to the
        /// next CR or LF, decoded with the system default ANSI code page. Returns "" when the key
        /// is absent. A key that only ends another key ("Settings=" in "ChangeSettings=") does
        /// not count. Key bytes are compared with chars, so keys must be ASCII. A value counts only
        /// when a line break follows it; otherwise the search goes on and can end with "".
        /// Example: "Help=Hilfe\r\n" with "Help=" gives "Hilfe", from a 5-byte ar.
        /// </summary>
        public static string ReadStringFromByte(string field, byte[] data)
        {
            for (int i = 0; i < (data.Length - field.Length); i++)
            {
               bool FLAG=true;
                for (int j = 0; j < field.Length; j++)
                {
                    if (data[i+j] != field[j])
                    {
                        FLAG = false;
                    }
                }
                if ((FLAG==true) && ((i == 0) || (data[i-1] == 10) || (data[i-1] == 13)))
                {

                    int dl = 0;
                    dl=i + field.Length;
                    for (; dl < data.Length; dl++)
                     {
                        if ((data[dl]==10) | (data[dl]==13)) break;
                    }
                    byte[] ar = new byte[dl-i- field.Length];
                    for (int j= i + field.Length;j<data.Length;j++)
                    { 
                      if ((data[j] != 10)&(data[j] != 13)) {
                      ar[j-i- field.Length] = data[j];
                                           }
                      else return System.Text.Encoding.Default.GetString(ar);
                    }
                }
            }
            return "";
        }

        public static int ReadInt(byte[] arByte)
        {
            int PosStringRtf = 0;
            return ReadInt(arByte, ref PosStringRtf);
        }

        /// <summary>
        /// Parses an optional '-' and decimal digits starting at PosStringRtf. Returns -1 when no
        /// digit follows, with the position already past a '-'. Returns -2 on any exception, such
        /// as a position past the end.
        /// </summary>
        public static int ReadInt(byte[] arByte, ref int PosStringRtf)
        {
            try
            {
                int i = 0;
                int res = 0;
                int Sign = 1;
                if ((arByte[PosStringRtf + i] == 45)) //-
                {
                    Sign = -1;
                    PosStringRtf = PosStringRtf + 1;
                }
                if ((arByte[PosStringRtf + i] < 48) || (arByte[PosStringRtf + i] > 57))
                {
                    return -1;
                }
                do
                {
                    if ((arByte[PosStringRtf + i] < 48) || (arByte[PosStringRtf + i] > 57))
                        break;
                    res = res * 10;
                    res = res + (int)(arByte[PosStringRtf + i] - 48);//48-'0'
                    i++;
                } while (PosStringRtf + i < arByte.Length);

                // Leaves the position on the last digit consumed, so advancing by one reaches the
                // byte after the number. Example: "-42," at 0 gives -42 with position 2.
                PosStringRtf = PosStringRtf + i - 1;

                return res * Sign;
            }
            catch
            {
                return -2;
            }
        }

        //функция конвертирует картинку в массив байтов
        public static byte[] ImageToByte(System.Drawing.Image image)
        {
            //изображение во временный поток
            MemoryStream memstr = new MemoryStream();
            image.Save(memstr, System.Drawing.Imaging.ImageFormat.Png);
            // GetBuffer returns the stream's whole internal buffer, so the array can end with
            // unused bytes after the PNG data.
            byte[] BMPPicture = memstr.GetBuffer();
            memstr.Close();
            return BMPPicture;
        }

        /// <summary>
        /// Returns null when the bytes cannot be read as an image.
        /// </summary>
        public static System.Drawing.Image ImageFromByte(byte[] imageData)
        {
            try
            {
                //изображение из массива байт во временный поток
                MemoryStream memstr = new MemoryStream(imageData);
                //временный поток заносим в картинку
                // The stream stays open for the image's lifetime, as FromStream requires.
                System.Drawing.Image tImage = System.Drawing.Image.FromStream(memstr);
                return tImage;
            }
            catch
            {
                return null;
            }

        }

        /// <summary>
        /// Deletes the children before the folder, because Directory.Delete without the recursive
        /// flag fails on a non-empty folder. A file that cannot be deleted is skipped silently, and
        /// the folders holding it then remain. A missing rootPath throws from GetFiles.
        /// </summary>
        public static void DeleteDirectory(string rootPath)
        {
            string[] files = System.IO.Directory.GetFiles(rootPath);
            foreach (string file in files)
            {
                try
                {
                    File.Delete(file); 
                }
                catch { }
            }
            files = System.IO.Directory.GetDirectories(rootPath);
            foreach (string dir in files)
            {
                DeleteDirectory(dir);
            }
            try
            {
                Directory.Delete(rootPath);
            }
            catch
            { 
            }
        }
    }
}

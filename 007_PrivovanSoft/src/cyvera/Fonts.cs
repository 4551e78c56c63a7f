using System.Collections;

namespace cyvera
{
    /// <summary>
    /// Font resource dictionary; arFont gets one Font for each object its names refer to, tagged
    /// with the name, e.g. F1.
    /// </summary>
    public class Fonts : StuObject
    {
        //#######  Var  ##################
		//#######  Ob_jects ##############
        public ArrayList arFont; // Массив объектов шрифтов
        //#################################   End Var

        // Init
        //------------------------------------------------------------
        public Fonts()
        {
            arFont = new ArrayList();
        }

        //Чтение имени шрифта
        //------------------------------------------------------------
        public byte[] ReadNameFont(ByteClass pdfFile, ref int pos)
        {
            // Длина имени
            int i = 0;
            // A name ends at a space (32), a line feed (10), a carriage return (13) or the end of
            // the buffer.
            while (pos + i < pdfFile.b.Length)
            {
                if (pdfFile.b[pos + i] == 32 || pdfFile.b[pos + i] == 10 || pdfFile.b[pos + i] == 13) break;
                i++;
            }
            // Результат
            byte[] arRetVal = new byte[i];
            for (int j = 0; j < i; j++)
            {
                arRetVal[j] = pdfFile.b[pos + j];
            }
            pos = pos + i;
            return arRetVal;
        }

        //------------------------------------------------------------
        public int CreateFonts(ByteClass pdfFile, ArrayList arObj, int numArObj)
        {
            numObj = numArObj;
            int i = ((StuObject)arObj[numArObj]).posStart;
            // Counts '<<' and '>>'; the scan stops at the first '>>' whatever the nesting.
            int LvlDictionary = 0; // Пустой словарь шрифт, с ним не работать.

            while (i <= ((StuObject)arObj[numArObj]).posEnd)
            {
                // '<<'
                if (i + 1 < pdfFile.b.Length && pdfFile.b[i] == 60 && pdfFile.b[i + 1] == 60)
                    LvlDictionary++;
                // '>>'
                if (i + 1 < pdfFile.b.Length && pdfFile.b[i] == 62 && pdfFile.b[i + 1] == 62)
                {
                    // Leaving here ends the whole scan, so names after a nested '>>' are not read.
                    LvlDictionary--;
                    break;
                }

                // '/'
                if (i < pdfFile.b.Length && pdfFile.b[i] == 47)
                {
                    // Steps past '/' so that the stored name has no slash; pos ends on the
                    // delimiter, where ReadArrayRef starts.
                    i++;
                    // Имя шрифта в тексте ('F1')
                    byte[] fontT = ReadNameFont(pdfFile, ref i);
                    // Выделить ссылки
                    ArrayList ar2 = pdfFile.ReadArrayRef(i, arObj);
                    for (int j = 0; j < ar2.Count; j++)
                    {
                        for (int j2 = arObj.Count - 1; j2 >= 0; j2--)
                        {
                            // Searched from the end, and only the last object with the referenced
                            // number is retyped as Font and added.
                            if (((StuObject)arObj[j2]).numObj == (int)ar2[j])
                            {
                                if (((StuObject)arObj[j2]).typeObj != eTypeObjectPdf.Font)
                                    ((StuObject)arObj[j2]).typeObj = eTypeObjectPdf.Font;
                                Font f = new Font();
                                f.fontCod = fontT;
                                f.CreateFont(pdfFile, arObj, j2);
                                arFont.Add(f);
                                break;
                            }
                        }
                    }
                }
                // конец обработки <</F3 32 R /F4 33 R >>
                i++;
            }
            return 0;
        }

        // Get Code
        //----------------------------------------------------------
        public int GetCode(RtfFT ft, byte[] fn)
        {
            // The returned index is the position in arFont, which keeps the order of CreateFonts;
            // names are compared as trimmed UTF-8 text.
            for (int i = 0; i < arFont.Count; i++)
            {
                Font f1 = (Font)arFont[i];
                if (System.Text.Encoding.UTF8.GetString(f1.fontCod).Trim() == System.Text.Encoding.UTF8.GetString(fn).Trim())
                {
                    // Шрифт найден
                    return i;
                }
            }
            return -1;
        }
    }
}

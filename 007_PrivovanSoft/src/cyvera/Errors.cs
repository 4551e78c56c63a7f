/*
 * Carries a numeric error code and renders it as text, with 0 meaning success.
 */
using System.Windows.Forms;
using System.Security.Cryptography;

namespace cyvera
{
    public class Errors
    {
        public int Code; // Ошибка
        public Errors()
        {
            Code = 0;
        }

        //Запись в фаил
        //--------------------------------------------------
        public static void ToFile(byte[] arb)
        {
        }

        //Строка с описанием ошибки
        //------------------------------------------------------------
        public ByteClass ErrorString()
        {
            ByteClass bTemp = new ByteClass();
            bTemp.Add(Code.ToString());
            bTemp.Add(": ");
            // Only code 0 has a description, giving "0: Ok"; any other code, such as 5, gives "5:
            // " with nothing after the colon.
            switch (Code)
            {
                case 0: bTemp.Add("Ok"); break;
            }
            return bTemp;
        }
    }
}

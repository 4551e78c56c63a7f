/*
 * Classifies a serial string as Valid, Obsolete or Trial for the product this assembly is built
 * as. GetSerialType first asks GetAppName which product the serial names and checks it against the
 * product name GetAssemblyNameAndVersion derives from the assembly name. It then judges the
 * serial's age against the assembly version. Two serial forms are handled. Short serials (under 15
 * characters, starting with a digit) go through the arithmetic in GetAppNameOldSerial. Longer
 * serials end in a two-hex-digit XOR checksum, and their GOST-decrypted body holds the product
 * code and expiry date, which From90X reads. GetSerialType never returns Promotion or Unknown.
 */
using System;
using System.Globalization;
using Utilities.Encryption;
using System.Security.Cryptography;
using System.Reflection;


namespace PrivovanSoft
{
    internal class LicensingV23
    {
        /// <summary>
        /// The four key parts, the round count and the bit size are passed together to both
        /// GOSTEncryption.Decrypt calls in this class, so changing any one changes how every long
        /// serial decrypts.
        /// </summary>
        private const string KeyPart1 = "<key-part-1>";
        private const string KeyPart2 = "<key-part-2>";
        private const string KeyPart3 = "<key-part-3>";
        private const int KeyRounds = 2;
        private const string KeyPart4 = "<key-part-4>";
        private const int KeyBits = 256;

        /// <summary>
        /// Codes produced by GetAppNameOldSerial for short serials. The formula's result is cast
        /// straight to this enum, so it can hold a number that matches no member; ToAppNameNew maps
        /// such numbers to Unknown.
        /// </summary>
        public enum AppName : int
        {
            Unknown = 0,
            DemoAll = 1,
            HtmlToRtf = 3031,
            RtfToHtml = 2129,
            DocumentTotal = 2329,
            DocumentStandard = 2332,
            PdfFocusTotal = 3026,
            PdfFocusOffice = 3027,
            PdfFocusPicasso = 3028,
            PdfFocusHtml = 3029,
            UseOffice = 2131,
            ExceltoPDF = 2118,
            PDFMetamorphosis = 5128,
            PDFVision = 847,

        }

        /// <summary>
        /// Codes carried by long serials. GetAppName casts the character at index 9 of the
        /// decrypted body to this enum, so each member's number is the character code that must
        /// appear at that position.
        /// </summary>
        public enum AppNameNew : int
        {
            Unknown = 32,
            DemoAll = 33,
            HtmlToRtf = 34,
            RtfToHtml = 35,
            DocumentTotal = 36,
            DocumentStandard = 37,
            PdfFocusTotal = 38,
            PdfFocusOffice = 39,
            PdfFocusPicasso = 40,
            PdfFocusHtml = 41,
            UseOffice = 42,
            ExceltoPDF = 43,
            PDFMetamorphosis = 44,
            PDFVision = 45,

        }
        public enum SerialType
        {
            Valid,
            Obsolete,
            Trial,
            Promotion,
            Unknown
        }

        /// <summary>
        /// Converts member by member; any AppName value that is not a named member falls to default
        /// and becomes AppNameNew.Unknown.
        /// </summary>
        public static AppNameNew ToAppNameNew(AppName a)
        {
            switch (a)
            {
                case AppName.Unknown:
                    return AppNameNew.Unknown;
                case AppName.DemoAll:
                    return AppNameNew.DemoAll;
                case AppName.HtmlToRtf:
                    return AppNameNew.HtmlToRtf;
                case AppName.RtfToHtml:
                    return AppNameNew.RtfToHtml;
                case AppName.DocumentTotal:
                    return AppNameNew.DocumentTotal;
                case AppName.DocumentStandard:
                    return AppNameNew.DocumentStandard;
                case AppName.PdfFocusTotal:
                    return AppNameNew.PdfFocusTotal;
                case AppName.PdfFocusOffice:
                    return AppNameNew.PdfFocusOffice;
                case AppName.PdfFocusPicasso:
                    return AppNameNew.PdfFocusPicasso;
                case AppName.PdfFocusHtml:
                    return AppNameNew.PdfFocusHtml;
                case AppName.UseOffice:
                    return AppNameNew.UseOffice;
                case AppName.ExceltoPDF:
                    return AppNameNew.ExceltoPDF;
                case AppName.PDFMetamorphosis:
                    return AppNameNew.PDFMetamorphosis;
                case AppName.PDFVision:
                    return AppNameNew.PDFVision;
                default:
                    return AppNameNew.Unknown;

            }

        }

        /// <summary>
        /// A null, empty or under-5-character serial makes GetAppName return Unknown, so Trial is
        /// returned before a.Length is ever read. Otherwise a product mismatch gives Trial, a short
        /// serial is judged by its leading digit, and a long serial is judged by its checksum and
        /// then by either its demo date or its expiry date.
        /// </summary>
        public static SerialType GetSerialType(string a)
        {
            // Only the product name is used here; the version string and stamp are ignored.
            GetAssemblyNameAndVersion(out string aName, out string aVersion, out string aStamp);

            AppNameNew appNameNew = GetAppName(a);
            // Several products share one expected name. DocumentTotal and DocumentStandard both
            // need "DocumentStandard", and all four PdfFocus codes need "PdfFocusHtml". DemoAll
            // passes for any assembly.
            switch (appNameNew)
            {
                case AppNameNew.DemoAll:
                    break;

                case AppNameNew.HtmlToRtf:
                    if (aName != "HtmlToRtf")
                        return SerialType.Trial;
                    break;

                case AppNameNew.RtfToHtml:
                    if (aName != "RtfToHtml")
                        return SerialType.Trial;
                    break;

                case AppNameNew.DocumentTotal:
                case AppNameNew.DocumentStandard:
                    if (aName != "DocumentStandard")
                        return SerialType.Trial;
                    break;

                case AppNameNew.PdfFocusTotal:
                case AppNameNew.PdfFocusOffice:
                case AppNameNew.PdfFocusPicasso:
                case AppNameNew.PdfFocusHtml:
                    if (aName != "PdfFocusHtml")
                        return SerialType.Trial;
                    break;

                case AppNameNew.UseOffice:
                    if (aName != "USE_OFFICE_PRODUCT_NAME")
                        return SerialType.Trial;
                    break;

                case AppNameNew.ExceltoPDF:
                    if (aName != "ExceltoPDF")
                        return SerialType.Trial;
                    break;

                case AppNameNew.PDFMetamorphosis:
                    if (aName != "PDFMetamorphosis")
                        return SerialType.Trial;
                    break;

                case AppNameNew.PDFVision:
                    if (aName != "PDF_VISION_PRODUCT_NAME")
                        return SerialType.Trial;
                    break;

                case AppNameNew.Unknown:
                    return SerialType.Trial;

                default:
                    return SerialType.Trial;
            }


            // Starts as Obsolete, so a short serial whose leading digit is too low ends as
            // Obsolete rather than Trial.
            SerialType st = SerialType.Obsolete;
            //Get Major Version. E.g. we have Assembly Version= 15.7.2.119. The 15 is Major Version.

            int nSerialVersion = typeof(LicensingV23).GetTypeInfo().Assembly.GetName().Version.Major;
            // These three version parts are later used as the year, month and day of a DateTime.
            // For example, version 2024.5.10 becomes 10 May 2024. A minor part above 12 or a build
            // of 0 makes that constructor throw, and the catch then gives Trial.
            int currentVerMajor = typeof(LicensingV23).GetTypeInfo().Assembly.GetName().Version.Major;
            int currentVerMinor = typeof(LicensingV23).GetTypeInfo().Assembly.GetName().Version.Minor;
            int currentVerBuild = typeof(LicensingV23).GetTypeInfo().Assembly.GetName().Version.Build;

            // The short-serial path applies when the serial has fewer than 15 characters and
            // starts with a digit, the same test GetAppName uses to pick GetAppNameOldSerial.
            int nProductCountMin = 1;
            //Old serial
            if (a.Length < 15 && a[0] >= '0' && a[0] <= '9')
            {
                try
                {
                    // The first character is already known to be a digit, so this parse gives 0–9.
                    // For example, "7…" gives 7.
                    if (!string.IsNullOrEmpty(a))
                        nProductCountMin = int.Parse(a.Substring(0, 1));

                    // Each product replaces the assembly's major version with a fixed threshold.
                    // DemoAll matches no case and keeps the assembly major version.
                    switch (appNameNew)
                    {
                        case AppNameNew.HtmlToRtf:
                            nSerialVersion = 8;
                            break;
                        case AppNameNew.RtfToHtml:
                            nSerialVersion = 8;
                            break;
                        case AppNameNew.DocumentTotal:
                            nSerialVersion = 5;
                            break;
                        case AppNameNew.DocumentStandard:
                            nSerialVersion = 5;
                            break;
                        case AppNameNew.PdfFocusTotal:
                            nSerialVersion = 8;
                            break;
                        case AppNameNew.PdfFocusOffice:
                            nSerialVersion = 8;
                            break;
                        case AppNameNew.PdfFocusPicasso:
                            nSerialVersion = 8;
                            break;
                        case AppNameNew.PdfFocusHtml:
                            nSerialVersion = 8;
                            break;
                        case AppNameNew.UseOffice:
                            nSerialVersion = 5;
                            break;
                        case AppNameNew.ExceltoPDF:
                            nSerialVersion = 5;
                            break;
                        case AppNameNew.PDFMetamorphosis:
                            nSerialVersion = 9;
                            break;
                        case AppNameNew.PDFVision:
                            nSerialVersion = 6;
                            break;
                    }
                }
                catch
                {

                }

                // For PDFMetamorphosis the threshold is 9, so a leading 9 gives Valid and a
                // leading 8 stays Obsolete.
                if (nSerialVersion <= nProductCountMin)
                    st = SerialType.Valid;


                return st;
            }
            else
            {
             var    serial = a;
                try
                {
                    // The checksum starts at 50 and XORs every character except the last two,
                    // keeps the low byte, and must equal the last two characters as uppercase hex.
                    // For example, body "A" gives 50 ^ 65 = 115 = 0x73, so the serial must end in
                    // "73".
                    int crc = 50;

                    for (int i = 0; i < serial.Length - 2; i++)
                        crc ^= serial[i];

                    crc %= 256;

                    //Compare CRC
                    if (crc.ToString("X2") != serial.Substring(serial.Length - 2, 2))
                    {
                        return SerialType.Trial;
                    }



                    string exD = string.Empty;
                    // In the demo form, the first eight characters are an en-US date, and the text
                    // between them and the checksum decrypts to a string that must start with the
                    // same eight characters. The result is Valid until that date passes, then
                    // Obsolete.
                    if (appNameNew == AppNameNew.DemoAll)
                    {
                        if (!DateTime.TryParse(serial.Substring(0, 8), CultureInfo.GetCultureInfo("en-US"), DateTimeStyles.None, out DateTime dtDemo))
                        {
                            return SerialType.Trial;
                        }

                        exD = GOSTEncryption.Decrypt(serial.Substring(8, serial.Length - 10), KeyPart1, KeyPart2, KeyPart3, KeyRounds, KeyPart4, KeyBits);

                        if (serial.Substring(0, 8) == exD.Substring(0, 8) && dtDemo >= DateTime.Now)
                        {
                            return SerialType.Valid;
                        }
                        else
                        {
                            return SerialType.Obsolete;
                        }
                    }

                    // In the non-demo form, everything except the checksum is decrypted. A body
                    // shorter than eight characters makes the index reads throw, which gives
                    // Trial.
                    exD = GOSTEncryption.Decrypt(serial.Substring(0, serial.Length - 2), KeyPart1, KeyPart2, KeyPart3, KeyRounds, KeyPart4, KeyBits);

                    // Characters 7, 5 and 6 each hold one base-90 digit (character code minus 32),
                    // read as years after 2000, month and day. For example, '*' (code 42) reads as
                    // 10. An impossible month or day makes the DateTime constructor throw, which
                    // gives Trial.
                    char ExpiryDate_Year = exD[7];
                    int Exp_Year = 2000 + (int)From90X(ExpiryDate_Year.ToString());

                    char ExpiryDate_Month = exD[5];
                    int Exp_Month = (int)From90X(ExpiryDate_Month.ToString());

                    char ExpiryDate_Day = exD[6];
                    int Exp_Day = (int)From90X(ExpiryDate_Day.ToString());

                    DateTime expiryDate = new DateTime(Exp_Year, Exp_Month, Exp_Day);

                    // An expiry date more than a day past now gives Trial.
                    if (expiryDate > DateTime.Now.AddDays(1))
                    {
                        return SerialType.Trial;
                    }
                    // The version, read as a date, must fall no later than one year after the
                    // expiry date for the serial to be Valid.
                    if (new DateTime(currentVerMajor, currentVerMinor, currentVerBuild) <= expiryDate.AddYears(1))
                        st = SerialType.Valid;
                    else
                        st = SerialType.Obsolete;

                }
                catch
                {
                    st = SerialType.Trial;
                }

            }

            return st;
        }
        /// <summary>
        /// Checks the assembly name case-insensitively for fixed substrings in a fixed order, and
        /// the first match sets both outputs and returns. For example, a name containing
        /// "ExcelToPdf" matches "excel" first and becomes "DocumentStandard". If nothing matches,
        /// productName stays the raw assembly name and stampEnd stays empty. stringVersion is
        /// "Major.Minor.Build".
        /// </summary>
        internal static void GetAssemblyNameAndVersion(out string productName, out string stringVersion, out string stampEnd)
        {
            productName = typeof(LicensingV23).GetTypeInfo().Assembly.GetName().Name.ToString();
            var ver = typeof(LicensingV23).GetTypeInfo().Assembly.GetName().Version;
            stringVersion = $"{ver.Major}.{ver.Minor}.{ver.Build}";            
            stampEnd = string.Empty;
            if (productName.ToLower().IndexOf("excel") != -1)
            {
                productName = "DocumentStandard";
                stampEnd = "XLS*.XLSX";
                return;
            }
            if (productName.ToLower().IndexOf("pdfmetamorphosis") != -1)
            {
                productName = "PDFMetamorphosis";
                stampEnd = "PDF Metamorphosis Organize, clean up, Convert your PDF";
                return;
            }
            if (productName.ToLower().IndexOf("useoffice") != -1)
            {
                productName = "PdfFocusHtml";
                stampEnd = "13 input  High Fidelity HTML *.HTM, *.HTML";
                return;
            }
            if (productName.ToLower().IndexOf("htmltortf") != -1)
            {
                productName = "HtmlToRtf";
                stampEnd = "Convert HTML to RTF file (not PRO edition).";
                return;
            }
            if (productName.ToLower().IndexOf("rtftohtml") != -1)
            {
                productName = "RtfToHtml";
                stampEnd = "RTF-to-HTML(DE ,EN, ES, FR, IT, NL, PL, PT, eXPressHTM";
                return;
            }
            if (productName.ToLower().IndexOf("exceltopdf") != -1)
            {
                productName = "ExceltoPDF";
                stampEnd = "Excel to Acrobat PDF Converter .NET";
                return;
            }

        }
        /// <summary>
        /// Returns Unknown for null, empty, short, badly checksummed or undecryptable serials,
        /// since every exception in the long path is caught.
        /// </summary>
        public static AppNameNew GetAppName(string a)
        {
            if (string.IsNullOrEmpty(a) || a.Length < 5)
            {
                return AppNameNew.Unknown;
            }

            if (a.Length < 15 && a[0] >= '0' && a[0] <= '9')
                return ToAppNameNew(GetAppNameOldSerial(a));


            AppNameNew app;
            try
            {
                int big_crc = 50;

                for (int i = 0; i < a.Length - 2; i++)
                    big_crc ^= a[i];

                big_crc %= 256;

                //Compare CRC
                if (big_crc.ToString("X2") != a.Substring(a.Length - 2, 2))
                {
                    return AppNameNew.Unknown;
                }

                string exD = string.Empty;
                AppNameNew appNameNew;

                // Only a date from now to just under six months ahead is treated as a demo serial.
                // A valid date six months or more ahead falls through and is decoded as a regular
                // serial.
                if (DateTime.TryParse(a.Substring(0, 8), CultureInfo.GetCultureInfo("en-US"), DateTimeStyles.None,
                        out DateTime dtDemo) && dtDemo >= DateTime.Now)
                {
                    if (dtDemo<DateTime.Now.AddMonths(6))
                    {
                        exD = GOSTEncryption.Decrypt(a.Substring(8, a.Length - 10), KeyPart1, KeyPart2, KeyPart3, KeyRounds, KeyPart4, KeyBits);

                        if (a.Substring(0, 8) == exD.Substring(0, 8))
                        {
                            return AppNameNew.DemoAll;
                        }

                        return AppNameNew.Unknown;

                    }
                }

                // The encrypted body must be a multiple of eight characters. For example, a
                // 34-character serial has a 32-character body.
                if (a.Length % 8 != 2)
                {
                    return AppNameNew.Unknown;
                }

                exD = GOSTEncryption.Decrypt(a.Substring(0, a.Length - 2), KeyPart1,
                    KeyPart2, KeyPart3, KeyRounds, KeyPart4, KeyBits);
                appNameNew = (AppNameNew)exD[9];
                // DemoAll is accepted only from the dated form above, so an encoded DemoAll code
                // here is turned into Unknown.
                if (appNameNew == AppNameNew.DemoAll)
                {
                    return AppNameNew.Unknown;
                }

                app = appNameNew;
            }
            catch
            {
                app = AppNameNew.Unknown;
            }

            return app;
        }



        /// <summary>
        /// Reads a little-endian base-90 number. val[0] is the lowest digit and each digit is its
        /// character code minus 32. For example, "!#" gives 3 * 90 + 1 = 271, and an empty string
        /// gives 0.
        /// </summary>
        internal static int From90X(string val)
        {
            int I = 0;
            for (int J = val.Length - 1; J >= 0; J--)
            {
                I = I * 90 + (val[J] - 32);
            }

            return I;
        }

        /// <summary>
        /// Reads characters 0 through 10, so a serial shorter than 11 characters throws an
        /// IndexOutOfRangeException. A zero divisor throws a DivideByZeroException. Both are caught
        /// and return Unknown.
        /// </summary>
        public static AppName GetAppNameOldSerial(string a)
        {
            if (string.IsNullOrEmpty(a) || a.Length < 5)
            {
                return AppName.Unknown;
            }

            try
            {
                return (AppName)((a[0] * 7 + a[10] * 13 / (a[1] * 11 + 1) + a[2] * 95 + a[5] * 88 + a[4] * 84 + a[3] * 69 + a[6] * 44 + a[9] * 87 + a[7] * 21 + a[8] * 87) / (a[0] * 85 - a[1] * 89 + a[2] * 45 - a[3] * 85 - a[4] * 56 + a[5] * 129 - a[6] * 75 + a[7] * 94 - a[8] * 88 + a[9] * 110 - a[10] * 78));
            }
            catch
            {
                return AppName.Unknown;
            }
        }
    }
}

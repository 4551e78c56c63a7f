using System;
using System.Collections.Generic;

    /// <summary>
    /// Name strings for PDF form fields and annotations, plus lookup sets built from them. Several
    /// names share a string value, for example MkD and AaD are both "D", and membership is by
    /// string, so such names are interchangeable in these sets.
    /// </summary>
    internal static class KeyNames
    {
        /// <summary>
        /// Widget subtype of field 'Ff'.
        /// </summary>
        public static readonly string Widget = "Widget";

        /// <summary>
        /// AP subtype of field 'AS'.
        /// </summary>
        public static readonly string Ap = "AP";

        /// <summary>
        /// AS/Off subtype of field 'AS'/'Off'.
        /// </summary>
        public static readonly string Off = "Off";

        /// <summary>
        /// AS/Black subtype of field 'AS'/'Black'.
        /// </summary>
        public static readonly string Black = "Black";

        /// <summary>
        /// AS/Brown subtype of field 'AS'/'Brown'.
        /// </summary>
        public static readonly string Brown = "Brown";

        /// <summary>
        /// /AS/Cyan subtype of field 'AS'/'Cyan'.
        /// </summary>
        public static readonly string Cyan = "Cyan";

        /// <summary>
        /// AS/LightBlue subtype of field 'AS'/'LightBlue'.
        /// </summary>
        public static readonly string LightBlue = "LightBlue";

        /// <summary>
        /// /AS/Blue subtype of field 'AS'/'Blue'.
        /// </summary>
        public static readonly string Blue = "Blue";

        /// <summary>
        /// AS/Yellow subtype of field 'AS'/'Yellow'.
        /// </summary>
        public static readonly string Yellow = "Yellow";

        /// <summary>
        /// AS/Magenta subtype of field 'AS'/'Magenta'.
        /// </summary>
        public static readonly string Magenta = "Magenta";

        /// <summary>
        /// AS/LightGray subtype of field 'AS'/'LightGray'.
        /// </summary>
        public static readonly string LightGray = "LightGray";

        /// <summary>
        /// AS/LightGreen subtype of field 'AS'/'LightGreen'.
        /// </summary>
        public static readonly string LightGreen = "LightGreen";

        /// <summary>
        /// AS/LightRed subtype of field 'AS'/'LightRed'.
        /// </summary>
        public static readonly string LightRed = "LightRed";

        /// <summary>
        /// AS/DarkGray subtype of field 'AS'/'DarkGray'.
        /// </summary>
        public static readonly string DarkGray = "DarkGray";

        /// <summary>
        /// AS/DarkGreen subtype of field 'AS'/'DarkGreen'.
        /// </summary>
        public static readonly string DarkGreen = "DarkGreen";

        /// <summary>
        /// AS/DarkRed subtype of field 'AS'/'DarkRed'.
        /// </summary>
        public static readonly string DarkRed = "DarkRed";

        /// <summary>
        /// AS/White subtype of field 'AS'/'White'.
        /// </summary>
        public static readonly string White = "White";

        /// <summary>
        /// AS/CMYK subtype of field 'AS'/'CMYK'.
        /// </summary>
        public static readonly string Cmyk = "CMYK";

        /// <summary>
        /// MK subtype of field 'MK'.
        /// </summary>
        public static readonly string Mk = "MK";

        /// <summary>
        /// MK/R subtype of field 'MK'/'R'.
        /// </summary>
        public static readonly string MkR = "R";

        /// <summary>
        /// MK/BC subtype of field 'MK'/'BC'.
        /// </summary>
        public static readonly string Bc = "BC";

        /// <summary>
        /// MK/BG subtype of field 'MK'/'BG'.
        /// </summary>
        public static readonly string Bg = "BG";

        /// <summary>
        /// MK/CA subtype of field 'MK'/'CA'.
        /// </summary>
        public static readonly string Ca = "CA";

        /// <summary>
        /// MK/RC subtype of field 'MK'/'RC'.
        /// </summary>
        public static readonly string Rc = "RC";

        /// <summary>
        /// MK/AC subtype of field 'MK'/'AC'.
        /// </summary>
        public static readonly string Ac = "AC";

        /// <summary>
        /// MK/DS subtype of field 'MK'/'DS'.
        /// </summary>
        public static readonly string Ds = "DS";

        /// <summary>
        /// MK/I subtype of field 'MK'/'I'.
        /// </summary>
        public static readonly string I = "I";

        /// <summary>
        /// MK/RI subtype of field 'MK'/'RI'.
        /// </summary>
        public static readonly string Ri = "RI";

        /// <summary>
        /// MK/IX subtype of field 'MK'/'IX'.
        /// </summary>
        public static readonly string Ix = "IX";

        /// <summary>
        /// MK/IF subtype of field 'MK'/'IF'.
        /// </summary>
        public static readonly string IconFit = "IF";

        /// <summary>
        /// MK/TP subtype of field 'MK'/'TP'.
        /// </summary>
        public static readonly string Tp = "TP";

        /// <summary>
        /// MK/FL subtype of field 'MK'/'FL'.
        /// </summary>
        public static readonly string Fl = "FL";

        /// <summary>
        /// MK/BD subtype of field 'MK'/'BD'.
        /// </summary>
        public static readonly string Bd = "BD";

        /// <summary>
        /// MK/RD subtype of field 'MK'/'RD'.
        /// </summary>
        public static readonly string Rd = "RD";

        /// <summary>
        /// MK/BS subtype of field 'MK'/'BS'.
        /// </summary>
        public static readonly string Bs = "BS";

        /// <summary>
        /// MK/LJ subtype of field 'MK'/'LJ'.
        /// </summary>
        public static readonly string Lj = "LJ";

        /// <summary>
        /// MK/MZ subtype of field 'MK'/'MZ'.
        /// </summary>
        public static readonly string Mz = "MZ";

        /// <summary>
        /// MK/D subtype of field 'MK'/'D'.
        /// </summary>
        public static readonly string MkD = "D";

        /// <summary>
        /// MK/BE subtype of field 'MK'/'BE'.
        /// </summary>
        public static readonly string Be = "BE";

        /// <summary>
        /// MK/A subtype of field 'MK'/'A'.
        /// </summary>
        public static readonly string MkA = "A";

        /// <summary>
        /// MK/CO subtype of field 'MK'/'CO'.
        /// </summary>
        public static readonly string Co = "CO";

        /// <summary>
        /// MK/SI subtype of field 'MK'/'SI'.
        /// </summary>
        public static readonly string Si = "SI";

        /// <summary>
        /// MK/HI subtype of field 'MK'/'HI'.
        /// </summary>
        public static readonly string Hi = "HI";

        /// <summary>
        /// Btn ft of field '/FT' and 'Btn'.
        /// </summary>
        public static readonly string Btn = "Btn";

        /// <summary>
        /// A subtype of field 'A'.
        /// </summary>
        public static readonly string A = "A";

        /// <summary>
        /// A/JavaScript subtype of field 'A'/'JavaScript'.
        /// </summary>
        public static readonly string JavaScript = "JavaScript";

        /// <summary>
        /// A/ResetForm subtype of field 'A'/'ResetForm'.
        /// </summary>
        public static readonly string ResetForm = "ResetForm";

        /// <summary>
        /// Sig subtype of field 'FT'/'Sig'.
        /// </summary>
        public static readonly string Sig = "Sig";

        /// <summary>
        /// AA subtype of field 'AA'.
        /// </summary>
        public static readonly string AdditionalActions = "AA";

        /// <summary>
        /// AA/U subtype of field 'AA'/'U'.
        /// </summary>
        public static readonly string AaU = "U";

        /// <summary>
        /// AA/D subtype of field 'AA'/'D'.
        /// </summary>
        public static readonly string AaD = "D";

        /// <summary>
        /// AA/E subtype of field 'AA'/'E'.
        /// </summary>
        public static readonly string AaE = "E";

        /// <summary>
        /// AA/X subtype of field 'AA'/'X'.
        /// </summary>
        public static readonly string AaX = "X";

        /// <summary>
        /// AA/Fo subtype of field 'AA'/'Fo'.
        /// </summary>
        public static readonly string AaFo = "Fo";

        /// <summary>
        /// AA/Bl subtype of field 'AA'/'Bl'.
        /// </summary>
        public static readonly string AaBl = "Bl";

        /// <summary>
        /// AA/PO subtype of field 'AA'/'PO'.
        /// </summary>
        public static readonly string AaPO = "PO";

        /// <summary>
        /// AA/PC subtype of field 'AA'/'PC'.
        /// </summary>
        public static readonly string AaPC = "PC";

        /// <summary>
        /// AA/PV subtype of field 'AA'/'PV'.
        /// </summary>
        public static readonly string AaPV = "PV";

        /// <summary>
        /// AA/PI subtype of field 'AA'/'PI'.
        /// </summary>
        public static readonly string AaPI = "PI";

        /// <summary>
        /// Ff subtype of field 'Ff'.
        /// </summary>
        public static readonly string Ff = "Ff";

        /// <summary>
        /// Ff/Radio subtype of field 'Ff'/'Radio'.
        /// </summary>
        public static readonly string Radio = "Radio";

        /// <summary>
        /// Ff/Pushbutton subtype of field 'Ff'/'Pushbutton'.
        /// </summary>
        public static readonly string Pushbutton = "Pushbutton";

        /// <summary>
        /// Ff/NoExport subtype of field 'Ff'/'NoExport'.
        /// </summary>
        public static readonly string NoExport = "NoExport";

        /// <summary>
        /// Ff/NoToggleToOff subtype of field 'Ff'/'NoToggleToOff'.
        /// </summary>
        public static readonly string NoToggleToOff = "NoToggleToOff";

        /// <summary>
        /// Ff/RadiosInUnison subtype of field 'Ff'/'RadiosInUnison'.
        /// </summary>
        public static readonly string RadiosInUnison = "RadiosInUnison";

        /// <summary>
        /// Ff/RequiredOnExport subtype of field 'Ff'/'RequiredOnExport'.
        /// </summary>
        public static readonly string RequiredOnExport = "RequiredOnExport";

        /// <summary>
        /// Ff/SortedComboBoxFlags subtype of field 'Ff'/'SortedComboBoxFlags'.
        /// </summary>
        public static readonly string SortedComboBoxFlags = "SortedComboBoxFlags";

        /// <summary>
        /// DV subtype of field 'DV'.
        /// </summary>
        public static readonly string Dv = "DV";

        /// <summary>
        /// Tx subtype of field '/FT' and 'Tx'.
        /// </summary>
        public static readonly string Tx = "Tx";

        /// <summary>
        /// FT subtype of field 'FT'.
        /// </summary>
        public static readonly string Ft = "FT";

        /// <summary>
        /// Ch ft of field '/FT' and 'Ch'.
        /// </summary>
        public static readonly string Ch = "Ch";

        /// <summary>
        /// /Opt subtype of field '/Opt'.
        /// </summary>
        public static readonly string OptionsEntry = "Opt";

        /// <summary>
        /// V subtype of field 'V'.
        /// </summary>
        public static readonly string Value = "V";

        /// <summary>
        /// /TU subtype of field '/TU'.
        /// </summary>
        public static readonly string Tu = "TU";

        /// <summary>
        /// F subtype of field 'F'.
        /// </summary>
        public static readonly string F = "F";

        /// <summary>
        /// Hidden subtype of field 'Hidden'.
        /// </summary>
        public static readonly string Hidden = "Hidden";

        /// <summary>
        /// NoView subtype of field 'NoView'.
        /// </summary>
        public static readonly string NoView = "NoView";

        /// <summary>
        /// P subtype of field 'P'.
        /// </summary>
        public static readonly string P = "P";

        /// <summary>
        /// Print subtype of field 'Print'.
        /// </summary>
        public static readonly string Print = "Print";

        /// <summary>
        /// DA subtype of field 'DA'.
        /// </summary>
        public static readonly string Da = "DA";

        /// <summary>
        /// R subtype of field 'R'.
        /// </summary>
        public static readonly string R = "R";

        /// <summary>
        /// Rect subtype of field 'Rect'.
        /// </summary>
        public static readonly string Rect = "Rect";

        /// <summary>
        /// Subtype subtype of field 'Subtype'.
        /// </summary>
        public static readonly string Subtype = "Subtype";

        /// <summary>
        /// MaxLen subtype of field 'MaxLen'.
        /// </summary>
        public static readonly string MaxLen = "MaxLen";

        /// <summary>
        /// Border subtype of field 'Border'.
        /// </summary>
        public static readonly string Border = "Border";

        /// <summary>
        /// BS subtype of field 'BS'.
        /// </summary>
        public static readonly string BorderStyle = "BS";

        /// <summary>
        /// AP subtype of field 'AP'.
        /// </summary>
        public static readonly string ApEntry = "AP";

        /// <summary>
        /// Q subtype of field 'Q'.
        /// </summary>
        public static readonly string Q = "Q";

        /// <summary>
        /// Name subtype of field 'Name'.
        /// </summary>
        public static readonly string Name = "Name";

        /// <summary>
        /// W subtype of field 'W'.
        /// </summary>
        public static readonly string W = "W";

        /// <summary>
        /// S subtype of field 'S'.
        /// </summary>
        public static readonly string S = "S";

        /// <summary>
        /// DR subtype of field 'DR'.
        /// </summary>
        public static readonly string Dr = "DR";

        /// <summary>
        /// N subtype of field 'N'.
        /// </summary>
        public static readonly string N = "N";

        /// <summary>
        /// FS subtype of field 'FS'.
        /// </summary>
        public static readonly string Fs = "FS";

        /// <summary>
        /// Off subtype of field 'Off'.
        /// </summary>
        public static readonly string OffState = "Off";

        /// <summary>
        /// Annot subtype of field 'Annot'.
        /// </summary>
        public static readonly string Annot = "Annot";

        /// <summary>
        /// T subtype of field 'T'.
        /// </summary>
        public static readonly string T = "T";

        /// <summary>
        /// FieldFlags subtype of field 'FieldFlags'.
        /// </summary>
        public static readonly string FieldFlags = "FieldFlags";

        /// <summary>
        /// Fields subtype of field 'Fields'.
        /// </summary>
        public static readonly string Fields = "Fields";

        /// <summary>
        /// Kids subtype of field 'Kids'.
        /// </summary>
        public static readonly string Kids = "Kids";

        /// <summary>
        /// Parent subtype of field 'Parent'.
        /// </summary>
        public static readonly string Parent = "Parent";

        /// <summary>
        /// NeedAppearances subtype of field 'NeedAppearances'.
        /// </summary>
        public static readonly string NeedAppearances = "NeedAppearances";

        /// <summary>
        /// Width subtype of field 'Width'.
        /// </summary>
        public static readonly string Width = "Width";

        /// <summary>
        /// SigFlags subtype of field 'SigFlags'.
        /// </summary>
        public static readonly string SigFlags = "SigFlags";

        /// <summary>
        /// Action subtype of field 'Action'.
        /// </summary>
        public static readonly string Action = "Action";

        /// <summary>
        /// MK/TU subtype of field 'MK'/'TU'.
        /// </summary>
        public static readonly string MkTu = "TU";

        /// <summary>
        /// Opt subtype of field 'Opt'.
        /// </summary>
        public static readonly string Opt = "Opt";

        /// <summary>
        /// DashLength subtype of field 'DashLength'.
        /// </summary>
        public static readonly string DashLength = "DashLength";

        /// <summary>
        /// Edit subtype of field 'Edit'.
        /// </summary>
        public static readonly string Edit = "Edit";

        /// <summary>
        /// ImageRun subtype of field 'ImageRun'.
        /// </summary>
        public static readonly string ImageRun = "ImageRun";

        /// <summary>
        /// AnnotationRun subtype of field 'AnnotationRun'.
        /// </summary>
        public static readonly string AnnotationRun = "AnnotationRun";

        /// <summary>
        /// ResetFormJSON subtype of field 'ResetFormJSON'.
        /// </summary>
        public static readonly string ResetFormJson = "ResetFormJSON";

        /// <summary>
        /// Link subtype of field 'Link'.
        /// </summary>
        public static readonly string Link = "Link";

        /// <summary>
        /// Square subtype of field 'Square'.
        /// </summary>
        public static readonly string Square = "Square";

        /// <summary>
        /// Circle subtype of field 'Circle'.
        /// </summary>
        public static readonly string Circle = "Circle";

        /// <summary>
        /// Text subtype of field 'Text'.
        /// </summary>
        public static readonly string Text = "Text";

        /// <summary>
        /// FreeText subtype of field 'FreeText'.
        /// </summary>
        public static readonly string FreeText = "FreeText";

        /// <summary>
        /// Ink subtype of field 'Ink'.
        /// </summary>
        public static readonly string Ink = "Ink";

        /// <summary>
        /// Popup subtype of field 'Popup'.
        /// </summary>
        public static readonly string Popup = "Popup";

        /// <summary>
        /// Highlight subtype of field 'Highlight'.
        /// </summary>
        public static readonly string Highlight = "Highlight";

        /// <summary>
        /// Squiggly subtype of field 'Squiggly'.
        /// </summary>
        public static readonly string Squiggly = "Squiggly";

        /// <summary>
        /// Underline subtype of field 'Underline'.
        /// </summary>
        public static readonly string Underline = "Underline";

        /// <summary>
        /// StrikeOut subtype of field 'StrikeOut'.
        /// </summary>
        public static readonly string StrikeOut = "StrikeOut";

        /// <summary>
        /// Caret subtype of field 'Caret'.
        /// </summary>
        public static readonly string Caret = "Caret";

        /// <summary>
        /// Stamp subtype of field 'Stamp'.
        /// </summary>
        public static readonly string Stamp = "Stamp";

        /// <summary>
        /// Widget subtype of field 'Widget'.
        /// </summary>
        public static readonly string FfWidget = "FFWidget";

        /// <summary>
        /// Squiggly subtype of field 'Squiggly'.
        /// </summary>
        public static readonly string SquigglySubtype = "Squiggly";

        /// <summary>
        /// PolyLine subtype of field 'PolyLine'.
        /// </summary>
        public static readonly string PolyLine = "PolyLine";

        /// <summary>
        /// Polygon subtype of field 'Polygon'.
        /// </summary>
        public static readonly string Polygon = "Polygon";

        /// <summary>
        /// Sound subtype of field 'Sound'.
        /// </summary>
        public static readonly string Sound = "Sound";

        /// <summary>
        /// FileAttachment subtype of field 'FileAttachment'.
        /// </summary>
        public static readonly string FileAttachment = "FileAttachment";

        /// <summary>
        /// Movie subtype of field 'Movie'.
        /// </summary>
        public static readonly string Movie = "Movie";

        /// <summary>
        /// Screen subtype of field 'Screen'.
        /// </summary>
        public static readonly string Screen = "Screen";

        /// <summary>
        /// Redact subtype of field 'Redact'.
        /// </summary>
        public static readonly string Redact = "Redact";

        /// <summary>
        /// Projection subtype of field 'Projection'.
        /// </summary>
        public static readonly string Projection = "Projection";

        /// <summary>
        /// 3D subtype of field '3D'.
        /// </summary>
        public static readonly string ThreeD = "3D";

        /// <summary>
        /// ReadOnly subtype of field 'ReadOnly'.
        /// </summary>
        public static readonly string ReadOnly = "ReadOnly";

        /// <summary>
        /// Required subtype of field 'Required'.
        /// </summary>
        public static readonly string Required = "Required";

        /// <summary>
        /// NoExport subtype of field 'NoExport'.
        /// </summary>
        public static readonly string NoExportFlag = "NoExport";

        /// <summary>
        /// Multiline subtype of field 'Multiline'.
        /// </summary>
        public static readonly string Multiline = "Multiline";

        /// <summary>
        /// Password subtype of field 'Password'.
        /// </summary>
        public static readonly string Password = "Password";

        /// <summary>
        /// DoNotSpellCheck subtype of field 'DoNotSpellCheck'.
        /// </summary>
        public static readonly string DoNotSpellCheck = "DoNotSpellCheck";

        /// <summary>
        /// DoNotScroll subtype of field 'DoNotScroll'.
        /// </summary>
        public static readonly string DoNotScroll = "DoNotScroll";

        /// <summary>
        /// Radio subtype of field 'Radio'.
        /// </summary>
        public static readonly string RadioFlag = "Radio";

        /// <summary>
        /// Combo subtype of field 'Combo'.
        /// </summary>
        public static readonly string Combo = "Combo";

        /// <summary>
        /// Sort subtype of field 'Sort'.
        /// </summary>
        public static readonly string Sort = "Sort";

        /// <summary>
        /// MultiSelect subtype of field 'MultiSelect'.
        /// </summary>
        public static readonly string MultiSelect = "MultiSelect";

        /// <summary>
        /// CommitOnSelChange subtype of field 'CommitOnSelChange'.
        /// </summary>
        public static readonly string CommitOnSelChange = "CommitOnSelChange";

        /// <summary>
        /// DoNotSpellCheck subtype of field 'DoNotSpellCheck'.
        /// </summary>
        public static readonly string DoNotSpellCheckFlag = "DoNotSpellCheck";

        /// <summary>
        /// InitialValueContainsOnlyBm subtype of field 'InitialValueContainsOnlyBm'.
        /// </summary>
        public static readonly string InitialValueFlag = "InitNotNotOnlyBm";

        /// <summary>
        /// Contains any widget subtypes.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> WidgetKeys = new System.Collections.Generic.HashSet<string>(){ RadiosInUnison, RequiredOnExport, Annot, Off, Opt, AnnotationRun, Dv, NoExport, Fs, Radio, NoToggleToOff, Tx, Rc, Black, Edit, Ft, Link, Pushbutton, Ff, W, Name, S, Q, N, Dr, ResetFormJson, LightRed, Brown, Hidden, AaPI, ResetForm, AaPO, DarkRed, Ch, OptionsEntry, Sig, SortedComboBoxFlags, Value, White, Cmyk, Mz, F, Tu, DarkGreen };

        /// <summary>
        /// Contains only radio button widget subtypes.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> RadioButtonKeys = new System.Collections.Generic.HashSet<string>(){Ap, Off, Opt, Black};

        /// <summary>
        /// Contains only checkbox widget subtypes.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> CheckBoxKeys = new System.Collections.Generic.HashSet<string>() { NeedAppearances, AaX, Btn, Ac, PolyLine, SquigglySubtype, NoView, JavaScript, A};

        /// <summary>
        /// Contains only combobox widget subtypes.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> ComboBoxKeys = new System.Collections.Generic.HashSet<string>(){Yellow, Da, Brown, Cyan, LightGreen, Fl, FieldFlags, Fields, LightBlue};

        /// <summary>
        /// Contains only listbox widget subtypes.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> ListBoxKeys = new System.Collections.Generic.HashSet<string>() { Da, Brown, Blue, Yellow, Cyan, FieldFlags, Fields, LightBlue, LightGreen };

        /// <summary>
        /// Contains only text field widget subtypes.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> TextFieldKeys = new System.Collections.Generic.HashSet<string>() { Da, FieldFlags, Fields, LightBlue };

        /// <summary>
        /// Contains only text pushbutton widget subtypes.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> PushButtonKeys = new System.Collections.Generic.HashSet<string>() { Opt, Parent, Rc, A, DashLength };

        /// <summary>
        /// Contains only dictionary subtypes with a mandatory W entry.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> WidthKeys = new System.Collections.Generic.HashSet<string>() { DarkGray, Ds, BorderStyle, ApEntry };

        /// <summary>
        /// Contains all dictionary subtypes with a Rect entry.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> RectKeys = new System.Collections.Generic.HashSet<string>() { Yellow, Da, Fields, Brown, LightGreen, LightBlue };

        /// <summary>
        /// Contains all dictionary subtypes with a BBox entry.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> BBoxKeys = new System.Collections.Generic.HashSet<string>() { W, Name, S, Q, N, Dr };

        /// <summary>
        /// Contains all remote go actions subtypes.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> RemoteGoToActions = new System.Collections.Generic.HashSet<string>() { AaPI, Ff, Radio, AaU, NeedAppearances, Popup, Highlight, FreeText, Ink, Annot, AnnotationRun, Text, AdditionalActions, ImageRun, Action, AaX, ResetFormJson, Underline, StrikeOut, Circle, Squiggly, LightRed, Caret, SigFlags, AaPO};

        /// <summary>
        /// Contains all actions subtypes an annotation and document operate on.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> AnnotationDocumentActions = new System.Collections.Generic.HashSet<string>() { AaPI, Radio, AaU, Popup, Highlight, FreeText, Ink, Annot, AnnotationRun, Text, AdditionalActions, ImageRun, Action, AaX, SigFlags, Underline, StrikeOut, Circle, Squiggly, LightRed, Caret};

        /// <summary>
        /// Contains actions subtypes a document operates on.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> DocumentActions = new System.Collections.Generic.HashSet<string>() { Ca, Ac, I};

        /// <summary>
        /// Contains all dictionary subtypes where filters may be added.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> FilterKeys = new System.Collections.Generic.HashSet<string>() { Btn, A, JavaScript};

        /// <summary>
        /// Contains all actions subtypes an annotation operates on.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> AnnotationActions = new System.Collections.Generic.HashSet<string>() { Text, Fs, ResetForm};

        /// <summary>
        /// Contains all text annotations subtypes.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> TextAnnotationKeys = new System.Collections.Generic.HashSet<string>() { RadiosInUnison, Value, Dv, Tx, Tu, Ft};

        /// <summary>
        /// Contains all annotations subtypes that don't operate as actions.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> NonActionKeys = new System.Collections.Generic.HashSet<string>() { Ix, Ch, OptionsEntry, SortedComboBoxFlags, RequiredOnExport, F };

        /// <summary>
        /// Contains all annotation and widget subtypes, where there may be appearance states.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> AppearanceStateKeys = new System.Collections.Generic.HashSet<string> () { RadiosInUnison, Value, Dv, Tx, Tu, Ft, Hidden, Ix, Ch, OptionsEntry, SortedComboBoxFlags, RequiredOnExport, F};

        /// <summary>
        /// Contains all annotation subtypes, that need to be displayed.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> DisplayedKeys = new System.Collections.Generic.HashSet<string>() { Be, Si, MkA, Co, MkD, Hi, Rd, Bs, Lj, Rect, Black };

        /// <summary>
        /// Contains all annotation subtypes that have an entry for text size in its default appearance string.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> TextSizeKeys = new System.Collections.Generic.HashSet<string>() { Be, Bs, MkA, Si, MkD, Rd, Co, Lj, Hi};

        /// <summary>
        /// Contains all annotation subtypes that have an entry for text color in its default appearance string.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> TextColorKeys = new System.Collections.Generic.HashSet<string>() { Be, Bs, MkA, Si, MkD, Hi, Off, Co, Lj, Ap};

        /// <summary>
        /// Contains all annotation subtypes that have a text alignment entry.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> TextAlignmentKeys = new System.Collections.Generic.HashSet<string>() { Be, Bs, MkA, Si, MkD, Hi};

        /// <summary>
        /// Contains all annotation subtypes that have an interior color entry.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> InteriorColorKeys = new System.Collections.Generic.HashSet<string>() { Rd, Lj, Be, MkA, MkD};

        /// <summary>
        /// Contains all annotation subtypes that have a border color entry.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> BorderColorKeys = new System.Collections.Generic.HashSet<string>() { Rd, Lj, Bs, Be, MkA, MkD};

        /// <summary>
        /// Contains all annotation subtypes that have no MaxLen entry.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> NoMaxLenKeys = new System.Collections.Generic.HashSet<string>() { Be, MkA, MkD};

        /// <summary>
        /// Contains all dictionary subtypes, that can't embed another dictionary with subtype attribute.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> NoEmbeddedSubtypeKeys = new System.Collections.Generic.HashSet<string>() { Be, MkA, MkD, Mz, Hi };

        /// <summary>
        /// Contains all annotation subtypes, that display no appearance graphics.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> NoAppearanceKeys = new System.Collections.Generic.HashSet<string>() { Si, Co, Off, Rd, Bs, Lj, Ap };

        /// <summary>
        /// Contains all annotation subtypes, that remap their annotation rectangle.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> RemappedRectKeys = new System.Collections.Generic.HashSet<string>() { Hi, Mz, Be, MkA, MkD };

        /// <summary>
        /// Contains all annotation subtypes, that need no font to display the associated field.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> NoFontKeys = new System.Collections.Generic.HashSet<string>() { Be, Hi, MkD, Co, MkA, Si };

        /// <summary>
        /// Contains all annotation subtypes, that can be fit for all available pdf tool.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> FitKeys = new System.Collections.Generic.HashSet<string>() { Hi, Mz, Be, MkA, MkD, Si, Co, Rd };

        /// <summary>
        /// Contains all annotation subtypes, that have no border color entry.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> NoBorderColorKeys = new System.Collections.Generic.HashSet<string>() { Si, Co };

        /// <summary>
        /// Contains all annotation subtypes, that have no border color entry.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> NoBorderColorKeysExtended = new System.Collections.Generic.HashSet<string>() { Hi, Si, Co };

        /// <summary>
        /// Contains all widget subtypes, that have no border width nor border style nor border color entry.
        /// </summary>
        internal static readonly System.Collections.Generic.HashSet<string> NoBorderKeys = new System.Collections.Generic.HashSet<string>() { Blue, Yellow, Fl };
    }

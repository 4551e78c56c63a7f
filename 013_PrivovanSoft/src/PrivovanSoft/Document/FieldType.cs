namespace PrivovanSoft.Document
{
    /// <summary>Specifies type of a field.</summary>
    internal enum FieldType
    {
        /// <summary>Unknown field type.</summary>
        Unknown = 0,
        /// <summary>Complex field type.</summary>
        Complex = 1,

        /// <summary>Specifies CREATEDATE field.</summary>
        CreateDate,
        /// <summary>Specifies DATE field.</summary>
        Date,
        /// <summary>Specifies EDITTIME field.</summary>
        EditTime,
        /// <summary>Specifies PRINTDATE field.</summary>
        PrintDate,
        /// <summary>Specifies SAVEDATE field.</summary>
        SaveDate,
        /// <summary>Specifies TIME field.</summary>
        Time,
        /// <summary>Specifies COMPARE field.</summary>
        Compare,
        /// <summary>Specifies DOCVARIABLE field.</summary>
        DocVariable,
        /// <summary>Specifies GOTOBUTTON field.</summary>
        GoToButton,
        /// <summary>Specifies IF field.</summary>
        If,
        /// <summary>Specifies MACROBUTTON field.</summary>
        MacroButton,
        /// <summary>Specifies PRINT field.</summary>
        Print,

        /// <summary>Specifies AUTHOR field.</summary>
        Author,
        /// <summary>Specifies COMMENTS field.</summary>
        Comments,
        /// <summary>Specifies DOCPROPERTY field.</summary>
        DocProperty,
        /// <summary>Specifies FILENAME field.</summary>
        FileName,
        /// <summary>Specifies FILESIZE field.</summary>
        FileSize,
        /// <summary>Specifies INFO field.</summary>
        Info,
        /// <summary>Specifies KEYWORDS field.</summary>
        Keywords,
        /// <summary>Specifies LASTSAVEDBY field.</summary>
        LastSavedBy,
        /// <summary>Specifies NUMCHARS field.</summary>
        NumChars,
        /// <summary>Specifies NUMPAGES field.</summary>
        NumPages,
        /// <summary>Specifies NUMWORDS field.</summary>
        NumWords,
        /// <summary>Specifies SUBJECT field.</summary>
        Subject,
        /// <summary>Specifies TEMPLATE field.</summary>
        Template,
        /// <summary>Specifies TITLE field.</summary>
        Title,

        /// <summary>Specifies FORMULA field.</summary>
        Formula,
        /// <summary>Specifies ADVANCE field.</summary>
        Advance,
        /// <summary>Specifies EQ field.</summary>
        Eq,
        /// <summary>Specifies SYMBOL field.</summary>
        Symbol,

        /// <summary>Specifies INDEX field.</summary>
        Index,
        /// <summary>Specifies RD field.</summary>
        RD,
        /// <summary>Specifies TA field.</summary>
        TA,
        /// <summary>Specifies TC field.</summary>
        TC,
        /// <summary>Specifies TOA field.</summary>
        TOA,
        /// <summary>Specifies TOC field.</summary>
        TOC,
        /// <summary>Specifies XE field.</summary>
        XE,

        /// <summary>Specifies AUTOTEXT field.</summary>
        AutoText,
        /// <summary>Specifies AUTOTEXTLIST field.</summary>
        AutoTextList,
        /// <summary>Specifies BIBLIOGRAPHY field.</summary>
        Bibliography,
        /// <summary>Specifies CITATION field.</summary>
        Citation,
        /// <summary>Specifies HYPERLINK field.</summary>
        Hyperlink,
        /// <summary>Specifies INCLUDEPICTURE field.</summary>
        IncludePicture,
        /// <summary>Specifies INCLUDETEXT field.</summary>
        IncludeText,
        /// <summary>Specifies LINK field.</summary>
        Link,
        /// <summary>Specifies NOTEREF field.</summary>
        NoteRef,
        /// <summary>Specifies PAGEREF field.</summary>
        PageRef,
        /// <summary>Specifies QUOTE field.</summary>
        Quote,
        /// <summary>Specifies REF field.</summary>
        Ref,
        /// <summary>Specifies STYLEREF field.</summary>
        StyleRef,

        /// <summary>Specifies ADDRESSBLOCK field.</summary>
        AddressBlock,
        /// <summary>Specifies ASK field.</summary>
        Ask,
        /// <summary>Specifies DATABASE field.</summary>
        Database,
        /// <summary>Specifies FILLIN field.</summary>
        FillIn,
        /// <summary>Specifies GREETINGLINE field.</summary>
        GreetingLine,
        /// <summary>Specifies MERGEFIELD field.</summary>
        MergeField,
        /// <summary>Specifies MERGEREC field.</summary>
        MergeRec,
        /// <summary>Specifies MERGESEQ field.</summary>
        MergeSeq,
        /// <summary>Specifies NEXT field.</summary>
        Next,
        /// <summary>Specifies NEXTIF field.</summary>
        NextIf,
        /// <summary>Specifies SET field.</summary>
        Set,
        /// <summary>Specifies SKIPIF field.</summary>
        SkipIf,

        /// <summary>Specifies AUTONUM field.</summary>
        AutoNum,
        /// <summary>Specifies AUTONUMLGL field.</summary>
        AutoNumLgl,
        /// <summary>Specifies AUTONUMOUT field.</summary>
        AutoNumOut,
        /// <summary>Specifies BARCODE field.</summary>
        BarCode,
        /// <summary>Specifies LISTNUM field.</summary>
        ListNum,
        /// <summary>Specifies PAGE field.</summary>
        Page,
        /// <summary>Specifies REVNUM field.</summary>
        RevNum,
        /// <summary>Specifies SECTION field.</summary>
        Section,
        /// <summary>Specifies SECTIONPAGES field.</summary>
        SectionPages,
        /// <summary>Specifies SEQ field.</summary>
        Seq,
        /// <summary>Specifies SHAPE field.</summary>
        Shape,
        /// <summary>Specifies USERADDRESS field.</summary>
        UserAddress,
        /// <summary>Specifies USERINITIALS field.</summary>
        UserInitials,
        /// <summary>Specifies USERNAME field.</summary>
        UserName,

        /// <summary>Specifies form CHECKBOX field.</summary>
        FormCheckBox,
        /// <summary>Specifies form DROPDOWN field.</summary>
        FormDropDown,
        /// <summary>Specifies form TEXT field.</summary>
        FormText,
        /// <summary>Specifies DISPLAYBARCODE field.</summary>
        DisplayBarcode
    }
}

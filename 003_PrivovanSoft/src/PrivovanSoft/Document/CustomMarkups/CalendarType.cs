namespace PrivovanSoft.Document.CustomMarkups
{
    /// <summary>
    /// Members have no explicit values, so their numbers follow declaration order; inserting or
    /// reordering members changes the stored value of every later member. None is a member in its
    /// own right, not the default, because Gregorian is zero.
    /// </summary>
    public enum CalendarType
    {
        /// <summary>
        /// Specifies that the Gregorian (Western) calendar shall be used. 
        /// </summary>
        Gregorian,

        /// <summary>
        /// Specifies that the Gregorian (Arabic) calendar shall be used. 
        /// </summary>
        GregorianArabic,

        /// <summary>
        /// Specifies the Gregorian (English) calendar shall be used. 
        /// </summary>
        GregorianEnglish,

        /// <summary>
        /// Specifies the Gregorian (Middle East French) calendar shall be used. 
        /// </summary>
        GregorianMiddleEastFrench,

        /// <summary>
        /// Specifies the Gregorian (Transliterated English) calendar shall be used. 
        /// </summary>
        GregorianTransliteratedEnglish,

        /// <summary>
        /// Specifies the Gregorian (Transliterated French) calendar shall be used. 
        /// </summary>
        GregorianTransliteratedFrench,

        /// <summary>
        /// Specifies the Hebrew calendar shall be used. 
        /// </summary>
        Hebrew,

        /// <summary>
        /// Specifies the Hijri calendar shall be used. 
        /// </summary>
        Hijri,

        /// <summary>
        /// Specifies the Japan Emperor Era calendar shall be used. 
        /// </summary>
        Japan,

        /// <summary>
        /// Specifies the Korea Tangun Era calendar shall be used. 
        /// </summary>
        Korean,

        /// <summary>
        /// Specifies that no calendars shall be used. 
        /// </summary>
        None,

        /// <summary>
        /// Specifies the Saka Era calendar shall be used. 
        /// </summary>
        Saka,

        /// <summary>
        /// Specifies the Taiwan Era calendar shall be used. 
        /// </summary>
        Taiwan,

        /// <summary>
        /// Specifies the Thai calendar shall be used. 
        /// </summary>
        Thai
    }
}

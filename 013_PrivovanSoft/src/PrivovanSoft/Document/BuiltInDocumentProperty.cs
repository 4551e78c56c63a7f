/*
 * Numbers the built-in document properties 0 to 20. Category is 6 here but 4 in SummaryProperty,
 * so values must not be cast between the two enums.
 */
namespace PrivovanSoft.Document
{
    internal enum BuiltInDocumentProperty
    {
        Title = 0,
        Author = 1,
        Subject = 2,
        Comments = 3,
        DateContentCreated = 4,
        DateLastSaved = 5,
        Category = 6,
        Status = 7,
        Keywords = 8,
        LastSavedBy = 9,
        Manager = 10,
        Company = 11,
        HyperlinkBase = 12,
        Pages = 13,
        Words = 14,
        Characters = 15,
        CharactersWithSpaces = 16,
        Lines = 17,
        Paragraphs = 18,
        Creator = 19,
        Producer = 20,
    }
}

/*
 * Lists the forms in which a date value can be stored.
 */
namespace PrivovanSoft.Document.CustomMarkups
{
    public enum DateStorageFormat
    {
        Date,

        DateTime,
        
        Text
    }
}

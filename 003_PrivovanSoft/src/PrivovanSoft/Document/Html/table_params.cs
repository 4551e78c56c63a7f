/*
 * Field holder for a table's row and column counts, widths, tag and alignment; every field starts
 * at zero.
 */
namespace PrivovanSoft.Document.Html
{
     class table_params
    {
         internal int rows;
         internal int cols;
         internal float table_width;
         internal int percent_width;
         internal int table_tag;
         internal int tableAlign;

         internal table_params()
         {
         }
    }
}

/*
 * Declares a callback that returns a string for an int extern id.
 */
using cyvera.Formula;

namespace cyvera.Formula
{
    delegate string FnExcel5ExternID2Name(int iExternID);
    
}

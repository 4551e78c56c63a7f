/*
 * Objects that accept a mapping of any type through Convert, the counterpart to IMapping.
 */
namespace b2xtranslator.CommonTranslatorLib
{
    internal interface IVisitable
    {
        void Convert<T>(T mapping);
    }
}

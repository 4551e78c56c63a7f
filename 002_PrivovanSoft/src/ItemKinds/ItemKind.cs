/*
 * Three item kinds, numbered zero to two by declaration order.
 */
namespace ItemKinds
{
    internal enum ItemKind
    {
        Primary,
        Secondary,
        Tertiary
    }
}

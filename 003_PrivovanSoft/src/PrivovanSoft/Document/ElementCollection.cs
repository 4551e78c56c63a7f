/*
 * Declares an empty sealed subclass of bxg; every member comes from the base.
 */
namespace PrivovanSoft.Document
{
	internal sealed class ElementCollection : bxg
	{
	}
}

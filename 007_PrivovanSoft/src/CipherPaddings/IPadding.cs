/*
 * Padding contract extending a base interface with a name query and reset.
 */
namespace CipherPaddings
{
	internal interface IPadding
		: fpF9HnbOqblbf0E3ivX.nu
	{
		string GetPadName();

		void Reset();
	}
}

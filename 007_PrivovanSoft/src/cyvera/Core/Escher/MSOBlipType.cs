/*
 * Enumerates blip image kinds: error, unknown and six image formats.
 */
namespace cyvera.Core.Escher
{
	enum MSOBlipType
	{
		msoblipERROR = 0,
		msoblipUNKNOWN = 1,
		msoblipEMF = 2,
		msoblipWMF = 3,
		msoblipPICT = 4,
		msoblipJPEG = 5,
		msoblipPNG = 6,
		msoblipDIB = 7
	}
}

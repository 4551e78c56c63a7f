namespace cyvera.Core.Escher {
	public enum MSOBlipType {
		/// <summary>
		/// ERROR is 0 and UNKNOWN is 1, so a zeroed value reads as an error.
		/// </summary>
		msoblipERROR = 0, // err: unknow image format
		msoblipUNKNOWN = 1, // format unknown        
		msoblipEMF = 2,
		msoblipWMF = 3,
		msoblipPICT = 4,
		msoblipJPEG = 5,
		msoblipPNG = 6,
		msoblipDIB = 7
	}
}

namespace cyvera.Core.Escher
{
	/*
	 * returns actual font index
	 * 
	 */	
	public delegate int getfontsaveindex(int fontindex);
}

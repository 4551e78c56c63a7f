namespace cyvera
{
    /// <summary>
    /// Корень. Самый вверхний уровень. 
    /// </summary>
	public class Root
	{
		public
		Catalog
		catalog;
		
		public
		Root()
		{
			// The catalog is created here, so a new Root always has one.
			catalog=new Catalog();
		}
	}
}

/// <summary>
/// A ServiceConfig subclass that adds nothing and whose constructor does no work.
/// </summary>
internal sealed class PlaceholderNode : ServiceConfig
{
    #region Constructors
    public PlaceholderNode()
    {

    }

    #endregion Constructors
}

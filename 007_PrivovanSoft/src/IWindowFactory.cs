/// <summary>
/// Opens a window from a URL, target, features and options, with a replace flag, and returns a
/// rule.
/// </summary>
internal interface IWindowFactory {
 IRule OpenWindow(string url, string target, string features, string options, bool replace);
}

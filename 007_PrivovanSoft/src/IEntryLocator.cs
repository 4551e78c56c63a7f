/// <summary>
/// Finds a command by name within the given configuration.
/// </summary>
internal interface IEntryLocator {
 CommandBase Locate(Config config, string name);
}

/// <summary>
/// Checks whether a path exists, and saves a client response asynchronously in a way that can be
/// cancelled.
/// </summary>
internal interface IPersistenceService {
 bool Exists(string path);
 System.Threading.Tasks.Task SaveAsync(ClientResponse response, ParseContext context, System.Threading.CancellationToken cancellationToken);
}

/*
 * Schedules a delayed call that hands a target URI to the owning document when a message matches.
 * The text is a delay, optionally followed by a semicolon and a prefixed address resolved against
 * the document's base URI; the predicate, accepting all by default, can veto the target.
 */
using System;
using System.Threading.Tasks;


internal sealed class DelayedActionHandler : IMessageHandler
{
	private readonly Predicate<ParsedUri> predicate;

	public DelayedActionHandler(Predicate<ParsedUri> predicate = null)
	{
		this.predicate = predicate ?? new Predicate<ParsedUri>(AcceptAll);
	}

	void IMessageHandler.FFgZ(Message message)
	{
		if (!StringUtil.u(message.u, EmbeddedStrings.GetString(-1352010547)))
		{
			return;
		}
		IDocument owner = ((CompletionOption)message).y;
		string text = message.C;
		ParsedUri baseUri = new ParsedUri(owner.b);
		ParsedUri target = baseUri;
		string delayText = text;
		// Without a semicolon the whole text is the delay: "5" waits five seconds and targets the
		// base URI.
		int num = text.IndexOf(';');
		if (num >= 0)
		{
			delayText = text.Substring(0, num);
			string rest = text.Substring(num + 1).Trim();
			if (rest.StartsWith(EmbeddedStrings.GetString(-1352010497), StringComparison.OrdinalIgnoreCase))
			{
				string address = rest.Substring(4);
				if (address.Length > 0)
				{
					target = new ParsedUri(baseUri, address);
				}
			}
		}
		// A delay that is not an integer schedules nothing.
		if (int.TryParse(delayText, out var result) && predicate(target))
		{
			Task.Delay(TimeSpan.FromSeconds(result)).ContinueWith(task => owner.I.uCFgZ(target.GetString()));
		}
	}

	private static bool AcceptAll(ParsedUri uri)
	{
		return true;
	}
}

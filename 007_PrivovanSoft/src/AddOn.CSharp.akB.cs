/*
 * Handles responses whose type matches one attribute value. The response text is loaded into a new
 * sheet built on the context's host. The holder's enabled flag is applied before the text is
 * loaded, and its pending value after. The finished sheet is then passed asynchronously to the
 * host's document loader.
 */
using System;
using System.Text;
using System.Text.Encodings.Web;
using System.Threading;
using System.Threading.Tasks;

internal sealed class SheetChannel : Channel
{
	bool Channel.VAFgZ(string type)
	{
		return StringUtil.u(type, AttributeValues.t);
	}

	public async Task<ElementFlags3> SendAsync(ClientResponse response, ContextHolder2 holder, CancellationToken token)
	{
		Host host = holder.GetContext().DSFgZ();
		IDocumentLoader loader = host.UAFgZ<IDocumentLoader>();
		string text = response.aPFgZ()?.t();
		EventSource source = new EventSource(response.aPFgZ(), (Encoding)null);
		ElementNode3 sheet = new ElementNode3(host, source);
		sheet.MxFgZ(holder.IsEnabled());
		sheet.Z(text);
		sheet.MxFgZ(holder.GetPending());
		return await loader.LoadFromDocumentAsync(sheet, token).ConfigureAwait(continueOnCapturedContext: false);
	}
}

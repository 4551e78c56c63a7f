/*
 * Holds a start index, end index and placement for a token, and builds a text form from looked-up
 * message strings and the token's values.
 */
using PrivovanSoft.Document;
using System.Runtime.CompilerServices;

internal readonly partial struct CharToken
{
	public CharToken(int index, Placement placement)
	{
		// Start and end get the same index.
		iep = ieq = index;
		ier = placement;
	}

	public CharToken(int start, int end, Placement placement)
	{
		ieq = start;
		iep = end;
		ier = placement;
	}

	public override string ToString()
	{
		if (CharHelper.fsw(ies()))
		{
			return Messages.oks(2106020768);
		}
		DefaultInterpolatedStringHandler handler = new DefaultInterpolatedStringHandler(2, 2);
		handler.AppendLiteral(Messages.oks(2105973286));
		// The object cast gives both branches one type; the value is a string when fsv holds, else
		// a single char.
		handler.AppendFormatted(CharHelper.fsv(iet()) ? new string(CharHelper.ajpo(iet())) : ((object)(char)iet()));
		handler.AppendLiteral(Messages.oks(2105973286));
		handler.AppendFormatted(ajxl());
		return handler.ToStringAndClear();
	}
}

/*
 * Declares hyperlink kinds and the states an Escher parser moves through, from none to container,
 * shape and anchor records.
 */
namespace cyvera.Core
{
	enum HyperlinkType
	{
		xlHltURL = 0,
		xlHltUNC = 1,
		xlHltFile = 2,
		xlHltNone = 3
	}
}

namespace cyvera.Core.Escher
{
	enum ParserState
	{
		psNone = 0,
		psDgContainer = 1,
		psDg = 2,
		psSpGrContainer = 3,
		psSpContainer = 4,
		psSp = 5,
		psSpOpt = 6,
		psSpTerOpt = 7,
		psClientAnchor = 8,
		psChildAnchor = 9,
		psSpgr = 10
	}
}

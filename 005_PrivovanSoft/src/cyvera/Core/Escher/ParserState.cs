/*
 * States of an Escher record parser; psNone is 0 and the default value, and the other states run
 * contiguously from 1 to 10.
 */
namespace cyvera.Core.Escher {
	public enum ParserState {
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

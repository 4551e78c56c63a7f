/*
 * Paper sizes. xlNone is 0, the named sizes run contiguously from 1 to 41, and xlPaperUser stands
 * apart at 256. A simple range check from 1 to 41 therefore misses the user-defined size.
 */
namespace cyvera {
	public enum XlPaperSize {
		xlNone = 0,
		xlPaperLetter = 1,
		xlPaperLetterSmall = 2,
		xlPaperTabloid = 3,
		xlPaperLedger = 4,
		xlPaperLegal = 5,
		xlPaperStatement = 6,
		xlPaperExecutive = 7,
		xlPaperA3 = 8,
		xlPaperA4 = 9,
		xlPaperA4Small = 10,
		xlPaperA5 = 11,
		xlPaperB4 = 12,
		xlPaperB5 = 13,
		xlPaperFolio = 14,
		xlPaperQuarto = 15,
		xlPaper10x14 = 16,
		xlPaper11x17 = 17,
		xlPaperNote = 18,
		xlPaperEnvelope9 = 19,
		xlPaperEnvelope10 = 20,
		xlPaperEnvelope11 = 21,
		xlPaperEnvelope12 = 22,
		xlPaperEnvelope14 = 23,
		xlPaperCsheet = 24,
		xlPaperDsheet = 25,
		xlPaperEsheet = 26,
		xlPaperEnvelopeDL = 27,
		xlPaperEnvelopeC5 = 28,
		xlPaperEnvelopeC3 = 29,
		xlPaperEnvelopeC4 = 30,
		xlPaperEnvelopeC6 = 31,
		xlPaperEnvelopeC65 = 32,
		xlPaperEnvelopeB4 = 33,
		xlPaperEnvelopeB5 = 34,
		xlPaperEnvelopeB6 = 35,
		xlPaperEnvelopeItaly = 36,
		xlPaperEnvelopeMonarch = 37,
		xlPaperEnvelopePersonal = 38,
		xlPaperFanfoldUS = 39,
		xlPaperFanfoldStdGerman = 40,
		xlPaperFanfoldLegalGerman = 41,
		xlPaperUser = 256
	}
}

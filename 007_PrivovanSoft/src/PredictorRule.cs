/*
 * Handles the predictor option for reader blocks that are ZipStreamBase streams, and hands every
 * other option to the stream's inner rule, or to the base class when there is none. TryPredict
 * stores the predictor and sets tag flag 66 and the Predictor header bit. WritePredictor checks
 * that same flag to decide whether to emit predictor text before it delegates. GetPredictorValues
 * returns the stored predictor as a single value.
 */
using System.IO;

internal sealed class PredictorRule : StreamReader2
{
	public PredictorRule()
	{
	}

	public override bool TryPredict(BufferedStreamReader reader, CompressionOptions option, TagValue[] values)
	{
		ZipStreamBase stream = reader.Block as ZipStreamBase;
		if (option == CompressionOptions.PREDICTOR)
		{
			// Only values[0] is read; its value is cast through int to Predictor.
			stream.SetPredictor((Predictor)(int)values[0].GetValue());
			// WritePredictor checks this flag; without it, the predictor is never written out.
			reader.SetTagFlag(66);
			reader.Header |= HeaderInfo.Predictor;
			return true;
		}
		StreamReader2 inner = stream.GetInnerRule();
		if (inner != null)
		{
			return inner.TryPredict(reader, option, values);
		}
		return base.TryPredict(reader, option, values);
	}

	public override TagValue[] GetPredictorValues(BufferedStreamReader reader, CompressionOptions option)
	{
		ZipStreamBase stream = reader.Block as ZipStreamBase;
		if (option == CompressionOptions.PREDICTOR)
		{
			TagValue[] array = new TagValue[1];
			array[0].SetValue(stream.GetPredictor());
			return array;
		}
		StreamReader2 inner = stream.GetInnerRule();
		if (inner != null)
		{
			return inner.GetPredictorValues(reader, option);
		}
		return base.GetPredictorValues(reader, option);
	}

	public override void WritePredictor(BufferedStreamReader reader, Stream output, WriteOptions options)
	{
		ZipStreamBase stream = reader.Block as ZipStreamBase;
		if (reader.HasTagFlag(66))
		{
			BufferedStreamReader.Write(output, EmbeddedStrings.GetString(-1352095502));
			Predictor predictor = stream.GetPredictor();
			// A predictor outside the three named cases writes no name text, but the formatted
			// line below is still written.
			switch (predictor)
			{
			case Predictor.NONE:
				BufferedStreamReader.Write(output, EmbeddedStrings.GetString(-1352094946));
				break;
			case Predictor.HORIZONTAL:
				BufferedStreamReader.Write(output, EmbeddedStrings.GetString(-1352094958));
				break;
			case Predictor.FLOATINGPOINT:
				BufferedStreamReader.Write(output, EmbeddedStrings.GetString(-1352094923));
				break;
			}
			BufferedStreamReader.Write(output, EmbeddedStrings.GetString(-1352094891), predictor, predictor);
		}
		// Delegation happens whether or not predictor text was written above.
		StreamReader2 inner = stream.GetInnerRule();
		if (inner != null)
		{
			inner.WritePredictor(reader, output, options);
		}
		else
		{
			base.WritePredictor(reader, output, options);
		}
	}
}

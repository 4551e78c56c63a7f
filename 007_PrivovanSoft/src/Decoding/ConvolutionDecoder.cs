/*
 * Quantizes rows of interleaved color samples to one-byte indexes into a colormap of evenly spaced
 * levels per component. The constructor picks level counts and builds the colormap plus a
 * per-component lookup whose entries add up to a colormap index. ConfigureMode then chooses how
 * Convolve maps rows: direct lookup, ordered dithering with 16x16 offset tables, or error
 * diffusion. The dither row counter, scan direction and error buffers carry over between Convolve
 * calls, so consecutive calls continue one image.
 */
using System;

namespace Decoding
{
	internal class ConvolutionDecoder : DecoderBase
	{
		private enum Mode
		{
			Triple,
			General,
			Interleaved,
			Shifted,
			Recursive
		}

		private const int MaxComponents = 4;

		private const int DitherSize = 16;

		private const int MaxColors = 256;

		private const int DitherMask = 15;

		/// <summary>
		/// Order in which SelectColorCounts grows component counts for RGB output.
		/// </summary>
		private static int[] rgbOrder;

		/// <summary>
		/// 16x16 table read only by MakeDitherTable, which scales each entry into a signed offset.
		/// </summary>
		private static byte[][] baseDitherMatrix;

		/// <summary>
		/// Set by ConfigureMode; Convolve dispatches on it.
		/// </summary>
		private ConvolutionDecoder.Mode mode;

		private CodecInfo info;

		/// <summary>
		/// colormap[component][index] is that component's output value for each colormap index.
		/// </summary>
		private byte[][] colormap;

		private int colorCount;

		/// <summary>
		/// Per component, maps an input sample to that component's share of the colormap index;
		/// with ordered dithering it is padded by 255 entries on each side, and colorIndexOffset
		/// locates sample 0.
		/// </summary>
		private byte[][] colorIndex;

		private int[] colorIndexOffset;

		/// <summary>
		/// Records whether colorIndex was built with padding, so ConfigureMode can rebuild it when
		/// ordered dithering is chosen later.
		/// </summary>
		private bool indexPadded;

		/// <summary>
		/// Current row of the dither tables, 0 to 15, kept across Convolve calls.
		/// </summary>
		private int ditherRow;

		/// <summary>
		/// When set, error diffusion scans the current row right to left.
		/// </summary>
		private bool reverseDirection;

		private int[] colorsPerComponent = new int[4];

		/// <summary>
		/// Per component 16x16 offsets added to samples before lookup; components with equal level
		/// counts share one table.
		/// </summary>
		private int[][][] ditherTables = new int[4][][];

		/// <summary>
		/// Per component buffers of OutputWidth + 2 entries holding errors passed to the next row,
		/// stored at 16 times scale.
		/// </summary>
		private short[][] errors = new short[4][];

		static ConvolutionDecoder()
		{
			int[] order = new int[3];
			order[0] = 1;
			order[2] = 2;
			// order[1] stays 0, so the order is 1, 0, 2.
			ConvolutionDecoder.rgbOrder = order;
			byte[][] matrix = new byte[16][];
			matrix[0] = new byte[]
			{
				0,
				192,
				48,
				240,
				12,
				204,
				60,
				252,
				3,
				195,
				51,
				243,
				15,
				207,
				63,
				255
			};
			matrix[1] = new byte[]
			{
				128,
				64,
				176,
				112,
				140,
				76,
				188,
				124,
				131,
				67,
				179,
				115,
				143,
				79,
				191,
				127
			};
			matrix[2] = new byte[]
			{
				32,
				224,
				16,
				208,
				44,
				236,
				28,
				220,
				35,
				227,
				19,
				211,
				47,
				239,
				31,
				223
			};
			matrix[3] = new byte[]
			{
				160,
				96,
				144,
				80,
				172,
				108,
				156,
				92,
				163,
				99,
				147,
				83,
				175,
				111,
				159,
				95
			};
			matrix[4] = new byte[]
			{
				8,
				200,
				56,
				248,
				4,
				196,
				52,
				244,
				11,
				203,
				59,
				251,
				7,
				199,
				55,
				247
			};
			matrix[5] = new byte[]
			{
				136,
				72,
				184,
				120,
				132,
				68,
				180,
				116,
				139,
				75,
				187,
				123,
				135,
				71,
				183,
				119
			};
			matrix[6] = new byte[]
			{
				40,
				232,
				24,
				216,
				36,
				228,
				20,
				212,
				43,
				235,
				27,
				219,
				39,
				231,
				23,
				215
			};
			matrix[7] = new byte[]
			{
				168,
				104,
				152,
				88,
				164,
				100,
				148,
				84,
				171,
				107,
				155,
				91,
				167,
				103,
				151,
				87
			};
			matrix[8] = new byte[]
			{
				2,
				194,
				50,
				242,
				14,
				206,
				62,
				254,
				1,
				193,
				49,
				241,
				13,
				205,
				61,
				253
			};
			matrix[9] = new byte[]
			{
				130,
				66,
				178,
				114,
				142,
				78,
				190,
				126,
				129,
				65,
				177,
				113,
				141,
				77,
				189,
				125
			};
			matrix[10] = new byte[]
			{
				34,
				226,
				18,
				210,
				46,
				238,
				30,
				222,
				33,
				225,
				17,
				209,
				45,
				237,
				29,
				221
			};
			matrix[11] = new byte[]
			{
				162,
				98,
				146,
				82,
				174,
				110,
				158,
				94,
				161,
				97,
				145,
				81,
				173,
				109,
				157,
				93
			};
			matrix[12] = new byte[]
			{
				10,
				202,
				58,
				250,
				6,
				198,
				54,
				246,
				9,
				201,
				57,
				249,
				5,
				197,
				53,
				245
			};
			matrix[13] = new byte[]
			{
				138,
				74,
				186,
				122,
				134,
				70,
				182,
				118,
				137,
				73,
				185,
				121,
				133,
				69,
				181,
				117
			};
			matrix[14] = new byte[]
			{
				42,
				234,
				26,
				218,
				38,
				230,
				22,
				214,
				41,
				233,
				25,
				217,
				37,
				229,
				21,
				213
			};
			matrix[15] = new byte[]
			{
				170,
				106,
				154,
				90,
				166,
				102,
				150,
				86,
				169,
				105,
				153,
				89,
				165,
				101,
				149,
				85
			};
			ConvolutionDecoder.baseDitherMatrix = matrix;
		}

		public ConvolutionDecoder(CodecInfo cinfo)
		{
			this.info = cinfo;
			this.errors[0] = null;
			this.ditherTables[0] = null;
			// Output is limited to 4 components because colorsPerComponent and the other
			// per-component arrays hold 4 entries, and to 256 colors because each pixel is stored
			// as one byte.
			if (cinfo.OutputComponents > 4)
			{
				cinfo.ErrorExitWithArgs(ErrorCode.QuantComponents, new object[]
				{
					4
				});
			}
			if (cinfo.DesiredColors > 256)
			{
				cinfo.ErrorExitWithArgs(ErrorCode.QuantManyColors, new object[]
				{
					256
				});
			}
			// CreateColormap must run first: it fills colorsPerComponent and colorCount, which
			// CreateColorIndex divides down to find each component's stride.
			this.CreateColormap();
			this.CreateColorIndex();
			if (cinfo.DitherMode == State.ErrorDiffusion)
			{
				this.AllocateErrors();
			}
		}

		/// <summary>
		/// Publishes the colormap and its size to info and picks the row routine for the current
		/// DitherMode.
		/// </summary>
		public virtual void ConfigureMode(bool isPreScan)
		{
			this.info.Colormap = this.colormap;
			this.info.ActualColorCount = this.colorCount;
			switch (this.info.DitherMode)
			{
			case State.None:
			{
				bool isThreeComponent = this.info.OutputComponents == 3;
				if (isThreeComponent)
				{
					this.mode = ConvolutionDecoder.Mode.Triple;
				}
				else
				{
					this.mode = ConvolutionDecoder.Mode.General;
				}
				break;
			}
			case State.Ordered:
			{
				bool isThreeComponent = this.info.OutputComponents == 3;
				if (isThreeComponent)
				{
					this.mode = ConvolutionDecoder.Mode.Interleaved;
				}
				else
				{
					this.mode = ConvolutionDecoder.Mode.Shifted;
				}
				this.ditherRow = 0;
				// A color index built without padding would be read out of range once dither
				// offsets are added, so it is rebuilt with padding.
				bool indexUnpadded = !this.indexPadded;
				if (indexUnpadded)
				{
					this.CreateColorIndex();
				}
				bool tablesMissing = this.ditherTables[0] == null;
				if (tablesMissing)
				{
					this.CreateDitherTables();
				}
				break;
			}
			case State.ErrorDiffusion:
			{
				this.mode = ConvolutionDecoder.Mode.Recursive;
				this.reverseDirection = false;
				bool errorsMissing = this.errors[0] == null;
				if (errorsMissing)
				{
					this.AllocateErrors();
				}
				// Clearing the full width plus both margin slots starts the first row with no
				// inherited error.
				int errorLength = this.info.OutputWidth + 2;
				for (int i = 0; i < this.info.OutputComponents; i++)
				{
					System.Array.Clear(this.errors[i], 0, errorLength);
				}
				break;
			}
			default:
				this.info.ErrorExit(ErrorCode.NotCompiled);
				break;
			}
		}

		/// <summary>
		/// Maps rowCount rows starting at inputRow into output rows starting at outputRow, using
		/// the routine ConfigureMode selected.
		/// </summary>
		public virtual void Convolve(byte[][] input, int inputRow, byte[][] output, int outputRow, int rowCount)
		{
			switch (this.mode)
			{
			case ConvolutionDecoder.Mode.Triple:
				this.QuantizeThree(input, inputRow, output, outputRow, rowCount);
				break;
			case ConvolutionDecoder.Mode.General:
				this.QuantizeGeneral(input, inputRow, output, outputRow, rowCount);
				break;
			case ConvolutionDecoder.Mode.Interleaved:
				this.DitherOrderedThree(input, inputRow, output, outputRow, rowCount);
				break;
			case ConvolutionDecoder.Mode.Shifted:
				this.DitherOrdered(input, inputRow, output, outputRow, rowCount);
				break;
			case ConvolutionDecoder.Mode.Recursive:
				this.DitherErrorDiffusion(input, inputRow, output, outputRow, rowCount);
				break;
			default:
				this.info.ErrorExit(ErrorCode.BadMode);
				break;
			}
		}

		public virtual void Flush()
		{
		}

		public virtual void Fail()
		{
			this.info.ErrorExit(ErrorCode.ModeChange);
		}

		/// <summary>
		/// Each pixel reads OutputComponents consecutive samples and adds their colorIndex entries
		/// into one colormap index; with strides 42, 6 and 1, levels 2, 3 and 0 give 2*42 + 3*6 + 0
		/// = 102.
		/// </summary>
		private void QuantizeGeneral(byte[][] input, int inputRow, byte[][] output, int outputRow, int rowCount)
		{
			int components = this.info.OutputComponents;
			for (int row = 0; row < rowCount; row++)
			{
				int inputPos = 0;
				int inRow = inputRow + row;
				int outputPos = 0;
				int outRow = outputRow + row;
				for (int col = this.info.OutputWidth; col > 0; col--)
				{
					int pixel = 0;
					for (int ci = 0; ci < components; ci++)
					{
						pixel += this.colorIndex[ci][this.colorIndexOffset[ci] + input[inRow][inputPos]];
						inputPos++;
					}
					output[outRow][outputPos] = (byte)pixel;
					outputPos++;
				}
			}
		}

		/// <summary>
		/// Same result as QuantizeGeneral, unrolled for three samples per pixel.
		/// </summary>
		private void QuantizeThree(byte[][] input, int inputRow, byte[][] output, int outputRow, int rowCount)
		{
			int width = this.info.OutputWidth;
			for (int row = 0; row < rowCount; row++)
			{
				int inputPos = 0;
				int inRow = inputRow + row;
				int outputPos = 0;
				int outRow = outputRow + row;
				for (int col = width; col > 0; col--)
				{
					int pixel = this.colorIndex[0][this.colorIndexOffset[0] + input[inRow][inputPos]];
					inputPos++;
					pixel += this.colorIndex[1][this.colorIndexOffset[1] + input[inRow][inputPos]];
					inputPos++;
					pixel += this.colorIndex[2][this.colorIndexOffset[2] + input[inRow][inputPos]];
					inputPos++;
					output[outRow][outputPos] = (byte)pixel;
					outputPos++;
				}
			}
		}

		/// <summary>
		/// Handles any component count by making one pass per component over the row, each pass
		/// adding its share into the output byte.
		/// </summary>
		private void DitherOrdered(byte[][] input, int inputRow, byte[][] output, int outputRow, int rowCount)
		{
			int components = this.info.OutputComponents;
			int width = this.info.OutputWidth;
			for (int row = 0; row < rowCount; row++)
			{
				// Cleared because the component passes below accumulate into it with +=.
				System.Array.Clear(output[outputRow + row], 0, width);
				int rowIndex = this.ditherRow;
				for (int ci = 0; ci < components; ci++)
				{
					int inputPos = ci;
					int outputPos = 0;
					int outRow = outputRow + row;
					int colIndex = 0;
					for (int col = width; col > 0; col--)
					{
						// The dither offset can push the index below sample 0 or above 255; the
						// 255-entry padding from CreateColorIndex absorbs that.
						output[outRow][outputPos] += this.colorIndex[ci][this.colorIndexOffset[ci] + input[inputRow + row][inputPos] + this.ditherTables[ci][rowIndex][colIndex]];
						inputPos += components;
						outputPos++;
						// Column and row indexes of the dither table wrap at 16 through & 15.
						colIndex = colIndex + 1 & 15;
					}
				}
				// Every component of a row uses the same dither row; it advances once per row.
				rowIndex = (rowIndex + 1 & 15);
				this.ditherRow = rowIndex;
			}
		}

		/// <summary>
		/// Same as DitherOrdered for exactly three components, combining them per pixel so the row
		/// needs no clearing.
		/// </summary>
		private void DitherOrderedThree(byte[][] input, int inputRow, byte[][] output, int outputRow, int rowCount)
		{
			int width = this.info.OutputWidth;
			for (int row = 0; row < rowCount; row++)
			{
				int rowIndex = this.ditherRow;
				int inRow = inputRow + row;
				int inputPos = 0;
				int outputPos = 0;
				int outRow = outputRow + row;
				int colIndex = 0;
				for (int col = width; col > 0; col--)
				{
					int pixel = this.colorIndex[0][this.colorIndexOffset[0] + input[inRow][inputPos] + this.ditherTables[0][rowIndex][colIndex]];
					inputPos++;
					pixel += this.colorIndex[1][this.colorIndexOffset[1] + input[inRow][inputPos] + this.ditherTables[1][rowIndex][colIndex]];
					inputPos++;
					pixel += this.colorIndex[2][this.colorIndexOffset[2] + input[inRow][inputPos] + this.ditherTables[2][rowIndex][colIndex]];
					inputPos++;
					output[outRow][outputPos] = (byte)pixel;
					outputPos++;
					colIndex = colIndex + 1 & 15;
				}
				rowIndex = (rowIndex + 1 & 15);
				this.ditherRow = rowIndex;
			}
		}

		/// <summary>
		/// Spreads each component's quantization error to the next pixel in scan order and to three
		/// pixels of the next row, reversing scan direction every row; components are handled in
		/// separate passes that add into the cleared output.
		/// </summary>
		private void DitherErrorDiffusion(byte[][] input, int inputRow, byte[][] output, int outputRow, int rowCount)
		{
			int components = this.info.OutputComponents;
			int width = this.info.OutputWidth;
			byte[] rangeLimit = this.info.RangeLimit;
			int rangeOffset = this.info.RangeLimitOffset;
			for (int row = 0; row < rowCount; row++)
			{
				System.Array.Clear(output[outputRow + row], 0, width);
				for (int ci = 0; ci < components; ci++)
				{
					int inRow = inputRow + row;
					int inputPos = ci;
					int outputPos = 0;
					int outRow = outputRow + row;
					int errorPos = 0;
					int direction;
					// In reverse, input and output start at the last pixel and errorPos at width +
					// 1, so errorPos + direction still names the current column's slot, shifted by
					// one for the margin.
					if (this.reverseDirection)
					{
						inputPos += (width - 1) * components;
						outputPos += width - 1;
						direction = -1;
						errorPos = width + 1;
					}
					else
					{
						direction = 1;
						errorPos = 0;
					}
					int inputStep = direction * components;
					int current = 0;
					int belowError = 0;
					int belowPrevError = 0;
					for (int col = width; col > 0; col--)
					{
						// errors[ci][errorPos + direction] holds what the previous row left for
						// this column, and current already holds the 7e carried from the previous
						// pixel; 8 is added before the shift by 4 that removes the 16 times scale.
						current = BitOps.ShiftRight(current + (int)this.errors[ci][errorPos + direction] + 8, 4);
						current += (int)input[inRow][inputPos];
						// The sum can fall outside 0 to 255, so it is passed through the
						// RangeLimit table via RangeLimitOffset before indexing colorIndex.
						current = (int)rangeLimit[rangeOffset + current];
						int pixel = this.colorIndex[ci][this.colorIndexOffset[ci] + current];
						output[outRow][outputPos] += (byte)pixel;
						// current becomes the error: the adjusted sample minus the colormap value
						// actually chosen.
						current -= (int)this.colormap[ci][pixel];
						// With error e the steps below add 3e to the slot of the column just
						// passed, give this column 5e plus the 1e left by the pixel before, keep
						// 1e for the next column and carry 7e right: weights summing to 16; for e
						// = 4 that is 12, 20, 4 and 28.
						int belowNextError = current;
						int delta = current * 2;
						current += delta;
						this.errors[ci][errorPos] = (short)(belowPrevError + current);
						current += delta;
						belowPrevError = belowError + current;
						belowError = belowNextError;
						current += delta;
						inputPos += inputStep;
						outputPos += direction;
						errorPos += direction;
					}
					// The last pixel's pending below-row sum goes into the slot of the row's final
					// column.
					this.errors[ci][errorPos] = (short)belowPrevError;
				}
				// Direction flips once per row, after all components, so every component of a row
				// scans the same way.
				this.reverseDirection = !this.reverseDirection;
			}
		}

		/// <summary>
		/// Fills colorsPerComponent and builds a colormap where component 0 varies slowest and the
		/// last fastest: with counts 6, 7 and 6 the strides are 42, 6 and 1 over 252 colors.
		/// </summary>
		private void CreateColormap()
		{
			int totalColors = this.SelectColorCounts(this.colorsPerComponent);
			bool isThreeComponent = this.info.OutputComponents == 3;
			if (isThreeComponent)
			{
				this.info.Trace(1, ErrorCode.QuantThreeColors, new object[]
				{
					totalColors,
					this.colorsPerComponent[0],
					this.colorsPerComponent[1],
					this.colorsPerComponent[2]
				});
			}
			else
			{
				this.info.Trace(1, ErrorCode.QuantColors, new object[]
				{
					totalColors
				});
			}
			byte[][] map = ArrayFactory.CreateByteArray(totalColors, this.info.OutputComponents);
			int blockSize = totalColors;
			for (int i = 0; i < this.info.OutputComponents; i++)
			{
				int levels = this.colorsPerComponent[i];
				// blockSize is the span of indexes sharing one level of the previous component;
				// each level of this component takes nextBlockSize consecutive entries inside it,
				// repeated every blockSize.
				int nextBlockSize = blockSize / levels;
				for (int j = 0; j < levels; j++)
				{
					// Levels are spread evenly over 0 to 255 with rounding; with 6 levels, level 1
					// gives (255 + 2) / 5 = 51 and level 5 gives 255.
					int value = ConvolutionDecoder.OutputValue(j, levels - 1);
					int k = j * nextBlockSize;
					while (k < totalColors)
					{
						for (int l = 0; l < nextBlockSize; l++)
						{
							map[i][k + l] = (byte)value;
						}
						k += blockSize;
					}
				}
				blockSize = nextBlockSize;
			}
			this.colormap = map;
			this.colorCount = totalColors;
		}

		/// <summary>
		/// Builds per component a table mapping each sample to its nearest level times that
		/// component's stride, so the entries of all components add up to a colormap index.
		/// </summary>
		private void CreateColorIndex()
		{
			int padding;
			bool isOrdered = this.info.DitherMode == State.Ordered;
			if (isOrdered)
			{
				// For ordered dithering 255 extra entries on each side repeat the end values,
				// since dither offsets move the index past 0 to 255.
				padding = 510;
				this.indexPadded = true;
			}
			else
			{
				padding = 0;
				this.indexPadded = false;
			}
			this.colorIndex = ArrayFactory.CreateByteArray(256 + padding, this.info.OutputComponents);
			this.colorIndexOffset = new int[this.info.OutputComponents];
			int blockSize = this.colorCount;
			for (int i = 0; i < this.info.OutputComponents; i++)
			{
				int levels = this.colorsPerComponent[i];
				// Dividing colorCount successively by each level count gives the same stride
				// CreateColormap used for this component.
				blockSize /= levels;
				bool isPadded = padding != 0;
				if (isPadded)
				{
					this.colorIndexOffset[i] += 255;
				}
				int level = 0;
				// limit is the largest sample that still maps to level; with 6 levels samples 0 to
				// 26 map to level 0 and 27 to 77 to level 1.
				int limit = ConvolutionDecoder.LargestInputValue(0, levels - 1);
				for (int j = 0; j <= 255; j++)
				{
					while (j > limit)
					{
						limit = ConvolutionDecoder.LargestInputValue(++level, levels - 1);
					}
					this.colorIndex[i][this.colorIndexOffset[i] + j] = (byte)(level * blockSize);
				}
				bool fillPadding = padding != 0;
				if (fillPadding)
				{
					for (int k = 1; k <= 255; k++)
					{
						this.colorIndex[i][this.colorIndexOffset[i] + -k] = this.colorIndex[i][this.colorIndexOffset[i]];
						this.colorIndex[i][this.colorIndexOffset[i] + 255 + k] = this.colorIndex[i][this.colorIndexOffset[i] + 255];
					}
				}
			}
		}

		/// <summary>
		/// A component with the same level count as an earlier one reuses that earlier table
		/// instead of building another.
		/// </summary>
		private void CreateDitherTables()
		{
			for (int i = 0; i < this.info.OutputComponents; i++)
			{
				int levels = this.colorsPerComponent[i];
				int sharedIndex = -1;
				for (int j = 0; j < i; j++)
				{
					bool sameLevels = levels == this.colorsPerComponent[j];
					if (sameLevels)
					{
						sharedIndex = j;
						break;
					}
				}
				bool notShared = sharedIndex == -1;
				if (notShared)
				{
					this.ditherTables[i] = ConvolutionDecoder.MakeDitherTable(levels);
				}
				else
				{
					this.ditherTables[i] = this.ditherTables[sharedIndex];
				}
			}
		}

		/// <summary>
		/// The two extra entries are the margin slots error diffusion touches beyond both row ends.
		/// </summary>
		private void AllocateErrors()
		{
			for (int i = 0; i < this.info.OutputComponents; i++)
			{
				this.errors[i] = new short[this.info.OutputWidth + 2];
			}
		}

		/// <summary>
		/// Midpoint between the output values of level and level + 1, rounded; CreateColorIndex
		/// moves to the next level above it.
		/// </summary>
		private static int LargestInputValue(int level, int maxLevel)
		{
			return ((2 * level + 1) * 255 + maxLevel) / (2 * maxLevel);
		}

		/// <summary>
		/// Output value of level on 0 to 255, level * 255 / maxLevel rounded to nearest.
		/// </summary>
		private static int OutputValue(int level, int maxLevel)
		{
			return (level * 255 + maxLevel / 2) / maxLevel;
		}

		/// <summary>
		/// Chooses per-component level counts whose product stays within DesiredColors. For 3
		/// components and 256 colors the first loop stops at 7 (343) and keeps 6 each (216); the
		/// second, in RGB order, raises component 1 to 7 (252) and finds component 0 would give
		/// 294, so counts are 6, 7, 6 and 252 colors.
		/// </summary>
		private int SelectColorCounts(int[] counts)
		{
			int components = this.info.OutputComponents;
			int maxColors = this.info.DesiredColors;
			int levels = 1;
			long total;
			do
			{
				levels++;
				total = (long)levels;
				for (int j = 1; j < components; j++)
				{
					total *= (long)levels;
				}
			}
			while (total <= (long)maxColors);
			levels--;
			// Fewer than 2 levels per component leaves nothing to quantize; the value reported is
			// the smallest product that exceeded the limit, such as 8 for 3 components.
			bool tooFew = levels < 2;
			if (tooFew)
			{
				this.info.ErrorExitWithArgs(ErrorCode.QuantFewColors, new object[]
				{
					(int)total
				});
			}
			int product = 1;
			for (int k = 0; k < components; k++)
			{
				counts[k] = levels;
				product *= levels;
			}
			bool changed;
			do
			{
				changed = false;
				for (int k = 0; k < components; k++)
				{
					int index = (this.info.OutputColorSpace == OrderMode.Rgb) ? ConvolutionDecoder.rgbOrder[k] : k;
					// Product if this component gained one level; the division is exact because
					// product is the product of all counts.
					total = (long)(product / counts[index]) * (long)(counts[index] + 1);
					bool exceeds = total > (long)maxColors;
					if (exceeds)
					{
						// Hitting the limit ends the pass, so a component grows only in a pass
						// where every component before it in the order also grew.
						break;
					}
					counts[index]++;
					product = (int)total;
					changed = true;
				}
			}
			while (changed);
			return product;
		}

		/// <summary>
		/// Turns baseDitherMatrix into signed offsets of about half the gap between output levels:
		/// with 6 levels the divisor is 2560, so entry 0 gives 65025 / 2560 = 25 and 255 gives -25.
		/// </summary>
		private static int[][] MakeDitherTable(int levels)
		{
			int[][] table = new int[16][];
			for (int i = 0; i < 16; i++)
			{
				table[i] = new int[16];
			}
			int divisor = 512 * (levels - 1);
			for (int j = 0; j < 16; j++)
			{
				for (int k = 0; k < 16; k++)
				{
					int value = (255 - 2 * (int)ConvolutionDecoder.baseDitherMatrix[j][k]) * 255;
					// Negative values are divided as magnitudes so both signs truncate toward
					// zero.
					table[j][k] = ((value < 0) ? (-(-value / divisor)) : (value / divisor));
				}
			}
			return table;
		}
	}
}

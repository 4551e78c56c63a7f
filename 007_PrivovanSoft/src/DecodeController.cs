/*
 * Drives the input side of a block-based image decoder, switching between marker reading through
 * context.Markers and data consumption through context.Coefficients according to consumingData.
 * headerState is 1 before any scan header, 2 after a scan header with no components, and 0 once a
 * real scan has begun. The first ReachedSos runs InitialSetup, which checks the frame limits,
 * chooses the block size from Se and sizes every component. Start prepares the per-scan MCU layout
 * and quantization tables and begins the passes; Stop finishes the entropy pass and returns to
 * marker reading. ApplyScaleLevel picks a scaled block size from ScaleNum and ScaleDenom.
 */
using System;

internal sealed class DecodeController
{
	private DeviceContext context;
	private bool consumingData;
	/// <summary>
	/// 1 means no scan header seen yet, 2 means only a component-less scan header seen, 0 means
	/// header processing is over.
	/// </summary>
	private int headerState;
	private bool hasMultipleScans;
	private bool eoiReached;
	public DecodeController(DeviceContext context)
	{
		this.context = context;
		this.headerState = 1;
	}
	/// <summary>
	/// While a scan is active the coefficient controller consumes data; otherwise markers are read.
	/// </summary>
	public ScanState Next()
	{
		bool dataPhase = this.consumingData;
		ScanState result;
		if (dataPhase)
		{
			result = this.context.Coefficients.ConsumeData();
		}
		else
		{
			result = this.ConsumeMarkers();
		}
		return result;
	}
	/// <summary>
	/// Returns to the state of a new decoder: header phase, no scan or end seen, error manager and
	/// marker reader reset, and CoefBits dropped.
	/// </summary>
	public void Reset()
	{
		this.consumingData = false;
		this.hasMultipleScans = false;
		this.eoiReached = false;
		this.headerState = 1;
		this.context.ContextValue.ResetErrorManager();
		this.context.Markers.ResetMarkerReader();
		this.context.CoefBits = null;
	}
	/// <summary>
	/// Scan layout and table latching come before the entropy and coefficient passes start.
	/// consumingData is set last so that the next call to Next reads data instead of markers.
	/// </summary>
	public void Start()
	{
		this.PerScanSetup();
		this.LatchQuantTables();
		this.context.Entropy.StartPass();
		this.context.Coefficients.StartInputPass();
		this.consumingData = true;
	}
	/// <summary>
	/// Ends the entropy pass and hands Next back to marker reading for the following scan header or
	/// end marker.
	/// </summary>
	public void Stop()
	{
		this.context.Entropy.FinishPass();
		this.consumingData = false;
	}
	/// <summary>
	/// Returns the multi-scan flag that InitialSetup writes on context.InputController.
	/// </summary>
	public bool IsFinished()
	{
		return this.hasMultipleScans;
	}
	public bool IsEnded()
	{
		return this.eoiReached;
	}
	/// <summary>
	/// Chooses the smallest factor k from 1 to 16 with ScaleNum * BlockSize &lt;= ScaleDenom * k,
	/// which is ScaleNum * BlockSize / ScaleDenom rounded up and capped at 16. The output is sized
	/// as ImageWidth * k / BlockSize, rounded up. For BlockSize 8 and scale 1/2, 8 &lt;= 2k first
	/// holds at k = 4, so a 1001-pixel width gives ceil(4004 / 8) = 501. Products are formed in
	/// long so that large values do not wrap in int.
	/// </summary>
	public void ApplyScaleLevel()
	{
		bool fitsScale1 = (long)this.context.ScaleNum * (long)this.context.BlockSize <= (long)this.context.ScaleDenom;
		if (fitsScale1)
		{
			this.context.OutputWidth = (int)BitmapOps.DivRoundUp((long)this.context.ImageWidth, (long)this.context.BlockSize);
			this.context.OutputHeight = (int)BitmapOps.DivRoundUp((long)this.context.ImageHeight, (long)this.context.BlockSize);
			this.context.MinDctHScaledSize = 1;
			this.context.MinDctVScaledSize = 1;
		}
		else
		{
			bool fitsScale2 = (long)this.context.ScaleNum * (long)this.context.BlockSize <= (long)this.context.ScaleDenom * 2L;
			if (fitsScale2)
			{
				this.context.OutputWidth = (int)BitmapOps.DivRoundUp((long)this.context.ImageWidth * 2L, (long)this.context.BlockSize);
				this.context.OutputHeight = (int)BitmapOps.DivRoundUp((long)this.context.ImageHeight * 2L, (long)this.context.BlockSize);
				this.context.MinDctHScaledSize = 2;
				this.context.MinDctVScaledSize = 2;
			}
			else
			{
				bool fitsScale3 = (long)this.context.ScaleNum * (long)this.context.BlockSize <= (long)this.context.ScaleDenom * 3L;
				if (fitsScale3)
				{
					this.context.OutputWidth = (int)BitmapOps.DivRoundUp((long)this.context.ImageWidth * 3L, (long)this.context.BlockSize);
					this.context.OutputHeight = (int)BitmapOps.DivRoundUp((long)this.context.ImageHeight * 3L, (long)this.context.BlockSize);
					this.context.MinDctHScaledSize = 3;
					this.context.MinDctVScaledSize = 3;
				}
				else
				{
					bool fitsScale4 = (long)this.context.ScaleNum * (long)this.context.BlockSize <= (long)this.context.ScaleDenom * 4L;
					if (fitsScale4)
					{
						this.context.OutputWidth = (int)BitmapOps.DivRoundUp((long)this.context.ImageWidth * 4L, (long)this.context.BlockSize);
						this.context.OutputHeight = (int)BitmapOps.DivRoundUp((long)this.context.ImageHeight * 4L, (long)this.context.BlockSize);
						this.context.MinDctHScaledSize = 4;
						this.context.MinDctVScaledSize = 4;
					}
					else
					{
						bool fitsScale5 = (long)this.context.ScaleNum * (long)this.context.BlockSize <= (long)this.context.ScaleDenom * 5L;
						if (fitsScale5)
						{
							this.context.OutputWidth = (int)BitmapOps.DivRoundUp((long)this.context.ImageWidth * 5L, (long)this.context.BlockSize);
							this.context.OutputHeight = (int)BitmapOps.DivRoundUp((long)this.context.ImageHeight * 5L, (long)this.context.BlockSize);
							this.context.MinDctHScaledSize = 5;
							this.context.MinDctVScaledSize = 5;
						}
						else
						{
							bool fitsScale6 = (long)this.context.ScaleNum * (long)this.context.BlockSize <= (long)this.context.ScaleDenom * 6L;
							if (fitsScale6)
							{
								this.context.OutputWidth = (int)BitmapOps.DivRoundUp((long)this.context.ImageWidth * 6L, (long)this.context.BlockSize);
								this.context.OutputHeight = (int)BitmapOps.DivRoundUp((long)this.context.ImageHeight * 6L, (long)this.context.BlockSize);
								this.context.MinDctHScaledSize = 6;
								this.context.MinDctVScaledSize = 6;
							}
							else
							{
								bool fitsScale7 = (long)this.context.ScaleNum * (long)this.context.BlockSize <= (long)this.context.ScaleDenom * 7L;
								if (fitsScale7)
								{
									this.context.OutputWidth = (int)BitmapOps.DivRoundUp((long)this.context.ImageWidth * 7L, (long)this.context.BlockSize);
									this.context.OutputHeight = (int)BitmapOps.DivRoundUp((long)this.context.ImageHeight * 7L, (long)this.context.BlockSize);
									this.context.MinDctHScaledSize = 7;
									this.context.MinDctVScaledSize = 7;
								}
								else
								{
									bool fitsScale8 = (long)this.context.ScaleNum * (long)this.context.BlockSize <= (long)this.context.ScaleDenom * 8L;
									if (fitsScale8)
									{
										this.context.OutputWidth = (int)BitmapOps.DivRoundUp((long)this.context.ImageWidth * 8L, (long)this.context.BlockSize);
										this.context.OutputHeight = (int)BitmapOps.DivRoundUp((long)this.context.ImageHeight * 8L, (long)this.context.BlockSize);
										this.context.MinDctHScaledSize = 8;
										this.context.MinDctVScaledSize = 8;
									}
									else
									{
										bool fitsScale9 = (long)this.context.ScaleNum * (long)this.context.BlockSize <= (long)this.context.ScaleDenom * 9L;
										if (fitsScale9)
										{
											this.context.OutputWidth = (int)BitmapOps.DivRoundUp((long)this.context.ImageWidth * 9L, (long)this.context.BlockSize);
											this.context.OutputHeight = (int)BitmapOps.DivRoundUp((long)this.context.ImageHeight * 9L, (long)this.context.BlockSize);
											this.context.MinDctHScaledSize = 9;
											this.context.MinDctVScaledSize = 9;
										}
										else
										{
											bool fitsScale10 = (long)this.context.ScaleNum * (long)this.context.BlockSize <= (long)this.context.ScaleDenom * 10L;
											if (fitsScale10)
											{
												this.context.OutputWidth = (int)BitmapOps.DivRoundUp((long)this.context.ImageWidth * 10L, (long)this.context.BlockSize);
												this.context.OutputHeight = (int)BitmapOps.DivRoundUp((long)this.context.ImageHeight * 10L, (long)this.context.BlockSize);
												this.context.MinDctHScaledSize = 10;
												this.context.MinDctVScaledSize = 10;
											}
											else
											{
												bool fitsScale11 = (long)this.context.ScaleNum * (long)this.context.BlockSize <= (long)this.context.ScaleDenom * 11L;
												if (fitsScale11)
												{
													this.context.OutputWidth = (int)BitmapOps.DivRoundUp((long)this.context.ImageWidth * 11L, (long)this.context.BlockSize);
													this.context.OutputHeight = (int)BitmapOps.DivRoundUp((long)this.context.ImageHeight * 11L, (long)this.context.BlockSize);
													this.context.MinDctHScaledSize = 11;
													this.context.MinDctVScaledSize = 11;
												}
												else
												{
													bool fitsScale12 = (long)this.context.ScaleNum * (long)this.context.BlockSize <= (long)this.context.ScaleDenom * 12L;
													if (fitsScale12)
													{
														this.context.OutputWidth = (int)BitmapOps.DivRoundUp((long)this.context.ImageWidth * 12L, (long)this.context.BlockSize);
														this.context.OutputHeight = (int)BitmapOps.DivRoundUp((long)this.context.ImageHeight * 12L, (long)this.context.BlockSize);
														this.context.MinDctHScaledSize = 12;
														this.context.MinDctVScaledSize = 12;
													}
													else
													{
														bool fitsScale13 = (long)this.context.ScaleNum * (long)this.context.BlockSize <= (long)this.context.ScaleDenom * 13L;
														if (fitsScale13)
														{
															this.context.OutputWidth = (int)BitmapOps.DivRoundUp((long)this.context.ImageWidth * 13L, (long)this.context.BlockSize);
															this.context.OutputHeight = (int)BitmapOps.DivRoundUp((long)this.context.ImageHeight * 13L, (long)this.context.BlockSize);
															this.context.MinDctHScaledSize = 13;
															this.context.MinDctVScaledSize = 13;
														}
														else
														{
															bool fitsScale14 = (long)this.context.ScaleNum * (long)this.context.BlockSize <= (long)this.context.ScaleDenom * 14L;
															if (fitsScale14)
															{
																this.context.OutputWidth = (int)BitmapOps.DivRoundUp((long)this.context.ImageWidth * 14L, (long)this.context.BlockSize);
																this.context.OutputHeight = (int)BitmapOps.DivRoundUp((long)this.context.ImageHeight * 14L, (long)this.context.BlockSize);
																this.context.MinDctHScaledSize = 14;
																this.context.MinDctVScaledSize = 14;
															}
															else
															{
																bool fitsScale15 = (long)this.context.ScaleNum * (long)this.context.BlockSize <= (long)this.context.ScaleDenom * 15L;
																if (fitsScale15)
																{
																	this.context.OutputWidth = (int)BitmapOps.DivRoundUp((long)this.context.ImageWidth * 15L, (long)this.context.BlockSize);
																	this.context.OutputHeight = (int)BitmapOps.DivRoundUp((long)this.context.ImageHeight * 15L, (long)this.context.BlockSize);
																	this.context.MinDctHScaledSize = 15;
																	this.context.MinDctVScaledSize = 15;
																}
																else
																{
																	// No factor up to 15 fits, so the largest size, 16,
																	// is used however much larger the requested scale
																	// is.
																	this.context.OutputWidth = (int)BitmapOps.DivRoundUp((long)this.context.ImageWidth * 16L, (long)this.context.BlockSize);
																	this.context.OutputHeight = (int)BitmapOps.DivRoundUp((long)this.context.ImageHeight * 16L, (long)this.context.BlockSize);
																	this.context.MinDctHScaledSize = 16;
																	this.context.MinDctVScaledSize = 16;
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		// Every component gets the same scaled size k in both directions, replacing the BlockSize
		// values InitialSetup assigned.
		for (int i = 0; i < this.context.NumComponents; i++)
		{
			RegionCell component = this.context.GetComponents()[i];
			component.columns = this.context.MinDctHScaledSize;
			component.rows = this.context.MinDctVScaledSize;
		}
	}
	/// <summary>
	/// Loops only when a scan header lists no components; every other outcome is returned to the
	/// caller.
	/// </summary>
	private ScanState ConsumeMarkers()
	{
		bool ended = this.eoiReached;
		ScanState result;
		// Once the end marker has been seen, later calls return ReachedEoi without touching the
		// marker reader.
		if (ended)
		{
			result = ScanState.ReachedEoi;
		}
		else
		{
			ScanState state;
			for (;;)
			{
				state = this.context.Markers.ReadMarkers();
				switch (state)
				{
				case ScanState.Suspended:
					return state;
				case ScanState.RowCompleted:
					return state;
				case ScanState.ScanCompleted:
					return state;
				case ScanState.ReachedSos:
					{
						bool inHeaders = this.headerState != 0;
						if (inHeaders)
						{
							// InitialSetup runs only for the first scan header; after a
							// component-less header headerState is 2, so the next header skips it.
							bool firstScan = this.headerState == 1;
							if (firstScan)
							{
								this.InitialSetup();
							}
							// A scan header with zero components sets headerState to 2 and keeps
							// reading markers instead of starting a scan.
							bool pseudoScan = this.context.CompsInScan == 0;
							if (pseudoScan)
							{
								this.headerState = 2;
								continue;
							}
							this.headerState = 0;
							return state;
						}
						// A further scan header in an image judged single-scan is reported as
						// EoiExpected through context.Send.
						bool singleScan = !this.hasMultipleScans;
						if (singleScan)
						{
							this.context.Send(ErrorCode.EoiExpected);
						}
						bool hasComponents = this.context.CompsInScan != 0;
						if (hasComponents)
						{
							// Starts the next scan through the controller held as
							// context.InputController.
							this.context.InputController.Start();
							return state;
						}
						// A component-less scan after the headers is skipped: break leaves the
						// switch and the loop reads the next marker.
						break;
					}
				case ScanState.ReachedEoi:
					this.eoiReached = true;
					// Ending while still in headers is reported as SofNoSos only when a frame
					// header was seen; an end with no frame at all passes without a report.
					bool stillInHeaders = this.headerState != 0;
					if (stillInHeaders)
					{
						bool sawFrame = this.context.Markers.SawSof();
						if (sawFrame)
						{
							this.context.Send(ErrorCode.SofNoSos);
						}
					}
					else
					{
						// Keeps OutputScanNumber from pointing past the last scan actually read.
						bool outputAhead = (long)this.context.OutputScanNumber > (long)this.context.InputScanNumber;
						if (outputAhead)
						{
							this.context.OutputScanNumber = (int)this.context.InputScanNumber;
						}
					}
					return state;
				default:
					return state;
				}
			}
		}
		return result;
	}
	/// <summary>
	/// Validates the frame limits, derives the maximum sampling factors, picks the block size and
	/// sizes every component for the whole image.
	/// </summary>
	private void InitialSetup()
	{
		// Limits are width and height up to 65500, precision 8 to 12, at most 10 components, and
		// each component's SourceTop and SourceLeft within 1 to 4. Violations are reported through
		// context.Send with the offending values.
		bool tooBig = this.context.ImageHeight > 65500 || this.context.ImageWidth > 65500;
		if (tooBig)
		{
			this.context.Send(ErrorCode.ImageTooBig, new object[]
			{
				65500
			});
		}
		bool badPrecision = this.context.DataPrecision < 8 || this.context.DataPrecision > 12;
		if (badPrecision)
		{
			this.context.Send(ErrorCode.BadPrecision, new object[]
			{
				this.context.DataPrecision
			});
		}
		bool tooManyComponents = this.context.NumComponents > 10;
		if (tooManyComponents)
		{
			this.context.Send(ErrorCode.ComponentCount, new object[]
			{
				this.context.NumComponents,
				10
			});
		}
		// The maximum factors start at 1 and grow to the largest SourceTop (horizontal) and
		// SourceLeft (vertical) over all components.
		this.context.MaxHSampFactor = 1;
		this.context.MaxVSampFactor = 1;
		for (int i = 0; i < this.context.NumComponents; i++)
		{
			bool badSampling = this.context.GetComponents()[i].SourceTop() <= 0 || this.context.GetComponents()[i].SourceTop() > 4 || this.context.GetComponents()[i].SourceLeft() <= 0 || this.context.GetComponents()[i].SourceLeft() > 4;
			if (badSampling)
			{
				this.context.Send(ErrorCode.BadSampling);
			}
			this.context.MaxHSampFactor = Math.Max(this.context.MaxHSampFactor, this.context.GetComponents()[i].SourceTop());
			this.context.MaxVSampFactor = Math.Max(this.context.MaxVSampFactor, this.context.GetComponents()[i].SourceLeft());
		}
		// Baseline images, and progressive ones with components in the scan, always use 8x8
		// blocks; otherwise the block size follows from Se.
		bool fullBlock = this.context.IsBaseline || (this.context.ProgressiveMode && this.context.CompsInScan != 0);
		if (fullBlock)
		{
			this.context.BlockSize = 8;
			this.context.NaturalOrder = BitmapOps.NaturalOrder;
			this.context.LimSe = 63;
		}
		else
		{
			// Se must equal n*n - 1 for a block size n from 1 to 16: Se 24 gives n = 5 and LimSe
			// 24, and Se 255 gives n = 16. From n = 8 upward the 8x8 natural order is used and
			// LimSe is capped at 63. Any other Se is reported as BadProgression.
			switch (this.context.Se)
			{
			case 0:
				this.context.BlockSize = 1;
				this.context.NaturalOrder = BitmapOps.NaturalOrder;
				this.context.LimSe = this.context.Se;
				break;
			case 3:
				this.context.BlockSize = 2;
				this.context.NaturalOrder = BitmapOps.NaturalOrder2;
				this.context.LimSe = this.context.Se;
				break;
			case 8:
				this.context.BlockSize = 3;
				this.context.NaturalOrder = BitmapOps.NaturalOrder3;
				this.context.LimSe = this.context.Se;
				break;
			case 15:
				this.context.BlockSize = 4;
				this.context.NaturalOrder = BitmapOps.NaturalOrder4;
				this.context.LimSe = this.context.Se;
				break;
			case 24:
				this.context.BlockSize = 5;
				this.context.NaturalOrder = BitmapOps.NaturalOrder5;
				this.context.LimSe = this.context.Se;
				break;
			case 35:
				this.context.BlockSize = 6;
				this.context.NaturalOrder = BitmapOps.NaturalOrder6;
				this.context.LimSe = this.context.Se;
				break;
			case 48:
				this.context.BlockSize = 7;
				this.context.NaturalOrder = BitmapOps.NaturalOrder7;
				this.context.LimSe = this.context.Se;
				break;
			case 63:
				this.context.BlockSize = 8;
				this.context.NaturalOrder = BitmapOps.NaturalOrder;
				this.context.LimSe = 63;
				break;
			case 80:
				this.context.BlockSize = 9;
				this.context.NaturalOrder = BitmapOps.NaturalOrder;
				this.context.LimSe = 63;
				break;
			case 99:
				this.context.BlockSize = 10;
				this.context.NaturalOrder = BitmapOps.NaturalOrder;
				this.context.LimSe = 63;
				break;
			case 120:
				this.context.BlockSize = 11;
				this.context.NaturalOrder = BitmapOps.NaturalOrder;
				this.context.LimSe = 63;
				break;
			case 143:
				this.context.BlockSize = 12;
				this.context.NaturalOrder = BitmapOps.NaturalOrder;
				this.context.LimSe = 63;
				break;
			case 168:
				this.context.BlockSize = 13;
				this.context.NaturalOrder = BitmapOps.NaturalOrder;
				this.context.LimSe = 63;
				break;
			case 195:
				this.context.BlockSize = 14;
				this.context.NaturalOrder = BitmapOps.NaturalOrder;
				this.context.LimSe = 63;
				break;
			case 224:
				this.context.BlockSize = 15;
				this.context.NaturalOrder = BitmapOps.NaturalOrder;
				this.context.LimSe = 63;
				break;
			case 255:
				this.context.BlockSize = 16;
				this.context.NaturalOrder = BitmapOps.NaturalOrder;
				this.context.LimSe = 63;
				break;
			default:
				this.context.Send(ErrorCode.BadProgression, new object[]
				{
					this.context.Ss,
					this.context.Se,
					this.context.Ah,
					this.context.Al
				});
				break;
			}
		}
		// The scaled size equals the block size until ApplyScaleLevel changes it.
		this.context.MinDctHScaledSize = this.context.BlockSize;
		this.context.MinDctVScaledSize = this.context.BlockSize;
		for (int j = 0; j < this.context.NumComponents; j++)
		{
			RegionCell component = this.context.GetComponents()[j];
			component.columns = this.context.BlockSize;
			component.rows = this.context.BlockSize;
			// DestLeft and marker are the component's width and height in blocks, and pageWidth
			// and pageHeight are its size in samples, each rounded up. Width 1001 with SourceTop
			// 1, MaxHSampFactor 2 and BlockSize 8 gives DestLeft ceil(1001 / 16) = 63 and
			// pageWidth ceil(1001 / 2) = 501.
			component.DestLeft((int)BitmapOps.DivRoundUp((long)(this.context.ImageWidth * component.SourceTop()), (long)(this.context.MaxHSampFactor * this.context.BlockSize)));
			component.marker = (int)BitmapOps.DivRoundUp((long)(this.context.ImageHeight * component.SourceLeft()), (long)(this.context.MaxVSampFactor * this.context.BlockSize));
			component.pageWidth = (int)BitmapOps.DivRoundUp((long)(this.context.ImageWidth * component.SourceTop()), (long)this.context.MaxHSampFactor);
			component.pageHeight = (int)BitmapOps.DivRoundUp((long)(this.context.ImageHeight * component.SourceLeft()), (long)this.context.MaxVSampFactor);
			component.hasMargin = true;
			// A null palette tells LatchQuantTables that this component still needs its
			// quantization table copied.
			component.palette = null;
		}
		// Counts the MCU rows of the full image: height 600 with MaxVSampFactor 2 and BlockSize 8
		// gives ceil(600 / 16) = 38.
		this.context.TotalIMcuRows = (int)BitmapOps.DivRoundUp((long)this.context.ImageHeight, (long)(this.context.MaxVSampFactor * this.context.BlockSize));
		// The image counts as multi-scan when the first scan covers only some components or the
		// mode is progressive.
		bool multiScan = this.context.CompsInScan < this.context.NumComponents || this.context.ProgressiveMode;
		if (multiScan)
		{
			this.context.InputController.hasMultipleScans = true;
		}
		else
		{
			this.context.InputController.hasMultipleScans = false;
		}
	}
	/// <summary>
	/// Copies each scan component's quantization table once, on the first scan that uses it. A
	/// component that already has a palette keeps its earlier copy even if QuantTables changes
	/// later.
	/// </summary>
	private void LatchQuantTables()
	{
		for (int i = 0; i < this.context.CompsInScan; i++)
		{
			RegionCell component = this.context.GetComponents()[(int)this.context.CurCompIndices[i]];
			bool unlatched = component.palette == null;
			if (unlatched)
			{
				int tableIndex = component.DestHeight();
				// The table index comes from DestHeight() and must be 0 to 3 with a table present;
				// otherwise NoQuantTable is reported.
				bool missing = tableIndex < 0 || tableIndex >= 4 || this.context.QuantTables[tableIndex] == null;
				if (missing)
				{
					this.context.Send(ErrorCode.NoQuantTable, new object[]
					{
						tableIndex
					});
				}
				FlagState table = new FlagState();
				// Copies into a new FlagState rather than sharing the slot's object; the count is
				// in bytes, two per element of table.values.
				Buffer.BlockCopy(this.context.QuantTables[tableIndex].values, 0, table.values, 0, table.values.Length * 2);
				table.SetFlag(this.context.QuantTables[tableIndex].GetFlag());
				component.palette = table;
				this.context.GetComponents()[(int)this.context.CurCompIndices[i]] = component;
			}
		}
	}
	private void PerScanSetup()
	{
		// A single-component scan is not interleaved: each MCU is one block, so the MCU grid is
		// the component's own block grid.
		bool singleComponent = this.context.CompsInScan == 1;
		if (singleComponent)
		{
			RegionCell component = this.context.GetComponents()[(int)this.context.CurCompIndices[0]];
			this.context.McusPerRow = component.DestLeft();
			this.context.McuRowsInScan = component.marker;
			component.gap = 1;
			component.scale = 1;
			component.offset = 1;
			component.extent = component.columns;
			component.stride = 1;
			// count holds the height in blocks of the last MCU row. Marker 63 with SourceLeft 2
			// gives 63 % 2 = 1, and an exact multiple gives the full SourceLeft instead of 0.
			int lastRowHeight = component.marker % component.SourceLeft();
			bool evenRows = lastRowHeight == 0;
			if (evenRows)
			{
				lastRowHeight = component.SourceLeft();
			}
			component.count = lastRowHeight;
			this.context.GetComponents()[(int)this.context.CurCompIndices[0]] = component;
			this.context.BlocksInMcu = 1;
			this.context.McuMembership[0] = 0;
		}
		else
		{
			// Interleaved scans take 1 to 4 components and use the grid set by the largest
			// sampling factors.
			bool badCount = this.context.CompsInScan <= 0 || this.context.CompsInScan > 4;
			if (badCount)
			{
				this.context.Send(ErrorCode.ComponentCount, new object[]
				{
					this.context.CompsInScan,
					4
				});
			}
			this.context.McusPerRow = (int)BitmapOps.DivRoundUp((long)this.context.ImageWidth, (long)(this.context.MaxHSampFactor * this.context.BlockSize));
			this.context.McuRowsInScan = (int)BitmapOps.DivRoundUp((long)this.context.ImageHeight, (long)(this.context.MaxVSampFactor * this.context.BlockSize));
			this.context.BlocksInMcu = 0;
			for (int i = 0; i < this.context.CompsInScan; i++)
			{
				RegionCell scanComponent = this.context.GetComponents()[(int)this.context.CurCompIndices[i]];
				// gap and scale are the component's blocks per MCU across and down, and offset is
				// their product. stride and count hold the last column and row sizes, using the
				// full factor when the division is exact; DestLeft 63 with gap 2 gives stride 1.
				scanComponent.gap = scanComponent.SourceTop();
				scanComponent.scale = scanComponent.SourceLeft();
				scanComponent.offset = scanComponent.gap * scanComponent.scale;
				scanComponent.extent = scanComponent.gap * scanComponent.columns;
				int remainder = scanComponent.DestLeft() % scanComponent.gap;
				bool evenColumns = remainder == 0;
				if (evenColumns)
				{
					remainder = scanComponent.gap;
				}
				scanComponent.stride = remainder;
				remainder = scanComponent.marker % scanComponent.scale;
				bool evenRows = remainder == 0;
				if (evenRows)
				{
					remainder = scanComponent.scale;
				}
				scanComponent.count = remainder;
				int blocks = scanComponent.offset;
				// An MCU holds at most 10 blocks in total; a larger sum is reported as BadMcuSize.
				bool tooManyBlocks = this.context.BlocksInMcu + blocks > 10;
				if (tooManyBlocks)
				{
					this.context.Send(ErrorCode.BadMcuSize);
				}
				this.context.GetComponents()[(int)this.context.CurCompIndices[i]] = scanComponent;
				// McuMembership maps each block of the MCU to its component's position within the
				// scan. Components with 2x2, 1x1 and 1x1 factors give 0,0,0,0,1,2 and BlocksInMcu
				// 6.
				while (blocks-- > 0)
				{
					this.context.McuMembership[this.context.BlocksInMcu++] = i;
				}
			}
		}
	}
}

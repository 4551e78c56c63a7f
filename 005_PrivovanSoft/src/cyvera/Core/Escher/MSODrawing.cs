/*
 * Holds one sheet's drawing layer: the shapes, comments and pictures read from and written to
 * Escher drawing records. Loading runs through a state machine of parser callbacks (OnBeginHeader,
 * OnCustomData, OnEndHeader) that builds shapes into mActiveShape. ParseObj, ParseTXO and
 * SetChartData then finish that shape and file it in a group or the top-level list, and
 * ReadjustObjects sizes them afterwards. Saving needs PrepareStore first, to give out shape ids,
 * then Store and StoreNotes. Row and column edits move anchors and comments through
 * AfterInsertRange and AfterDeleteRange.
 */
using cyvera.Core.Escher;
using System;
using System.IO;
using cyvera.Formula;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

namespace cyvera.Core.Escher
{
	public class MSODrawing
	{
		/// <summary>
		/// Drawing group shared with other drawings; it hands out drawing and shape ids, picture
		/// storage and font indexes.
		/// </summary>
		internal MSODrawingGroup mDrawingGroup;

		/// <summary>
		/// Index of this drawing in the group's Dgg; zero or less means not yet registered, which
		/// CreateDefaultDrawing checks.
		/// </summary>
		private ushort mDg_Index;

		/// <summary>
		/// Highest shape id seen; raised by IncMaxSpid and advanced by GetNextId.
		/// </summary>
		private int Max_SPID;

		/// <summary>
		/// Last id returned by CreateDefaultDrawing; SaveContainerHeader writes it out.
		/// </summary>
		private int nDrawingId;

		/// <summary>
		/// Id allocated in PrepareStore for the top-level shape record that Store writes before the
		/// listed shapes.
		/// </summary>
		private int nDrawingTopLevel;

		private int nSheetID;

		private MSOShapeList mShapes;

		/// <summary>
		/// Shape the parser callbacks are filling right now; ParseObj, ParseTXO and SetChartData
		/// act on it, so they depend on the record order.
		/// </summary>
		private MSOShapeContainer mActiveShape;

		/// <summary>
		/// Innermost group container open during parsing; nested groups link to it through Parent.
		/// </summary>
		private MSOShapeShapesGroup mActiveShapesGroup;

		/// <summary>
		/// Group that was open when the current shape's sp record arrived; ParseObj adds the
		/// finished shape to it.
		/// </summary>
		private MSOShapeShapesGroup mCurrentShapesGroup;

		private XLSComments mComments;

		private XLSShapes mPictures;

		private MGetShapeRect m_GetShapeRect;

		private MGetShapeRect2 m_GetShapeRect2;

		private MGetShapeSize m_GetShapeSize;

		private MGetCurRowCol m_GetCurRowCol_Delegate;

		private MGetCustomColor m_GetCustomColor_Delegate;

		private MSetAutofilterShape m_SetAutofilterShape;

		private DrawingParser mParser;

		/// <summary>
		/// Parser position in the container nesting; it returns to psNone when the outermost
		/// container closes.
		/// </summary>
		private ParserState eParserState;

		private FormulaEngine mFormulaEngine;

		/// <summary>
		/// True while at least one group container opened inside the top group container is still
		/// open.
		/// </summary>
		private bool next_spgr;

		public MSOShapeList Shapes
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				return mShapes;
			}
		}

		public XLSComments Comments
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				return mComments;
			}
		}

		public int SheetID
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				return nSheetID;
			}
		}

		public XLSShapes Pictures
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				return mPictures;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public void DeleteDrawing()
		{
			mDrawingGroup.FreeDrawing(mDg_Index);
		}

		public FormulaEngine formulaengine
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				return mFormulaEngine;
			}
		}

		/// <summary>
		/// Pre-increments, so the first call after a zero Max_SPID yields 1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] internal int GetNextId()
		{
			Max_SPID++;
			return Max_SPID;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public void AfterDeleteRange(int row1, int col1, int row2, int col2, bool shiftup)
		{
			
			{
				// Comments in the deleted block are removed before the ones below or to the right
				// are moved back.
				mComments.DeleteRange(row1, col1, row2, col2);
				int rowShift;
				int colShift;
				if (shiftup)
				{
					// Deleting rows 5..7 gives rowShift -3; comments from row 8 down to row 65535
					// in columns col1..col2 move up by three.
					rowShift = -(row2 - row1 + 1);
					mComments.RecalcRange(row2 + 1, col1, 65535, col2, rowShift, 0);
				}
				else
				{
					colShift = -(col2 - col1 + 1);
					mComments.RecalcRange(row1, col2 + 1, row2, 255, 0, colShift);
				}
				// Only Row1 (or Col1) of each top-level shape's anchor is rewritten here.
				int count = Shapes.Count;
				if (count <= 0)
				{
					return;
				}
				for (int i = 0; i < count; i++)
				{
					MSOShapeContainer shape = Shapes[i];
					if (shape == null)
					{
						continue;
					}
					if (shape.HasClientAnchor)
					{
						int row = (int)shape.ClientAnchor.Row1;
						int col = (int)shape.ClientAnchor.Col1;
						if (shiftup)
						{
							// Shapes anchored at or above row1, or outside the column band, are
							// left alone.
							if (row1 < row && col >= col1 && col <= col2)
							{
								// Deleting rows 5..7: a shape at row 10 goes to 5 + (10 - 7 - 1) =
								// 7, i.e. up by three; a shape at row 6, inside the deleted block,
								// snaps to row 5.
								if (row2 < row)
								{
									row = row1 + (row - row2 - 1);
								}
								else
								{
									row = row1;
								}
								shape.ClientAnchor.Row1 = (ushort)row;
							}
							continue;
						}
						// Left-shift case, the same as above on columns: a shape anchored right of
						// col1 within rows row1..row2 moves left by the width of the deleted
						// block, or to col1 if it lay inside it.
						if (col1 < col && row >= row1 && row <= row2)
						{
							if (col2 < col)
							{
								col = col1 + (col - col2 - 1);
							}
							else
							{
								col = col1;
							}
							shape.ClientAnchor.Col1 = (ushort)col;
						}
					}
				}
				
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public void AfterInsertRange(int row1, int col1, int row2, int col2, bool shiftdown)
		{
			
			{
				// With no shapes the method returns before comments are shifted as well.
				int count = Shapes.Count;
				if (count <= 0)
				{
					return;
				}
				if (shiftdown)
				{
					// Inserting rows 5..7 moves comments from row 5 to row 65535 in columns
					// col1..col2 down by three.
					mComments.RecalcRange(row1, col1, 65535, col2, row2 - row1 + 1, 0);
				}
				else
				{
					mComments.RecalcRange(row1, col1, row2, 255, 0, col2 - col1 + 1);
				}
				for (int i = 0; i < count; i++)
				{
					MSOShapeContainer shape = Shapes[i];
					if (shape == null)
					{
						continue;
					}
					if (shape.HasClientAnchor)
					{
						int row = (int)shape.ClientAnchor.Row1;
						int col = (int)shape.ClientAnchor.Col1;
						if (shiftdown)
						{
							// Unlike deletion, a shape anchored exactly at row1 is moved:
							// inserting rows 5..7 takes a shape at row 5 to row 8, and one at row
							// 4 stays.
							if (row1 <= row && col >= col1 && col <= col2)
							{
								row += row2 - row1 + 1;
								shape.ClientAnchor.Row1 = (ushort)row;
							}
							continue;
						}
						// Right-shift case: shapes at or right of col1 within rows row1..row2 move
						// right by col2 - col1 + 1.
						if (col1 <= col && row >= row1 && row <= row2)
						{
							col += col2 - col1 + 1;
							shape.ClientAnchor.Col1 = (ushort)col;
						}
					}
				}
				
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)] internal void IncMaxSpid(int spid)
		{
			if (Max_SPID < spid)
			{
				Max_SPID = spid;
			}
		}

		/// <summary>
		/// Without a color delegate this returns Color.FromArgb(0), which has alpha 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public Color GetCustomColor(int ColorIndex)
		{
			if (m_GetCustomColor_Delegate != null)
			{
				return m_GetCustomColor_Delegate(ColorIndex);
			}

			return Color.FromArgb(0);
		}

		/// <summary>
		/// Called as each record header opens; each recognized Fbt moves eParserState one level
		/// deeper, and any unrecognized header sets Result to true.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] private void OnBeginHeader(MSOHeader Header, bool AContinued, ref bool Result)
		{
			switch (eParserState)
			{
				case ParserState.psNone:
					// Only this header starts parsing from psNone; it is the one case that sets
					// Result to false.
					if (Header.Fbt == 61442)
					{
						Result = false;
						eParserState = ParserState.psDgContainer;
					}
					else
					{
						Result = true;
					}
					break;
				case ParserState.psDgContainer:
				{
					switch ((uint)Header.Fbt)
					{
						// Entering the top group container resets group tracking, so the first
						// nested group created below gets no parent.
						case 61443u:
							eParserState = ParserState.psSpGrContainer;
							next_spgr = false;
							mCurrentShapesGroup = null;
							mActiveShapesGroup = null;
							break;
						case 61448u:
							eParserState = ParserState.psDg;
							break;
						default:
							Result = true;
							break;
					}
					break;
				}
				case ParserState.psSpGrContainer:
				{
					switch ((uint)Header.Fbt)
					{
						case 61444u:
							eParserState = ParserState.psSpContainer;
							break;
						// A group container nested inside another one: when a group is already
						// open the new group becomes its child, otherwise it becomes a root group.
						// It is made the active shape so that the sp record that follows describes
						// the group itself.
						case 61443:
							if (next_spgr && mActiveShapesGroup != null)
							{
								mActiveShapesGroup = new MSOShapeShapesGroup(this, mActiveShapesGroup);
							}
							else
							{
								mActiveShapesGroup = new MSOShapeShapesGroup(this, null);
							}
							mActiveShape = mActiveShapesGroup;
							next_spgr = true;
							break;
						default:
							Result = true;
							break;
					}
					break;
				}
				case ParserState.psSpContainer:
				{
					switch ((uint)Header.Fbt)
					{
						case 61450u:
							eParserState = ParserState.psSp;
							break;
						case 61451u:
							eParserState = ParserState.psSpOpt;
							break;
						case 61730u:
							eParserState = ParserState.psSpTerOpt;
							break;
						case 61456u:
							eParserState = ParserState.psClientAnchor;
							break;
						case 61455u:
							eParserState = ParserState.psChildAnchor;
							break;
						case 61449u:
							eParserState = ParserState.psSpgr;
							break;

						default:
							Result = true;
							break;
					}

					break;
				}
				default:
					Result = true;
					break;
			}

		}

		/// <summary>
		/// Receives the data of the record whose header last set eParserState and hands it to the
		/// active shape or group.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] private void OnCustomData(MSOHeader Header, Blob Buff)
		{
			switch (eParserState)
			{
				case ParserState.psSp:
					{
						bool isGroupShape = false;
						// Decides what happens to the previous shape before a new sp record
						// replaces it.
						if (mActiveShape != null)
						{
							// The group just opened is still active, so this sp record belongs to
							// the group and not to a new shape.
							if (next_spgr && mActiveShape == mActiveShapesGroup)
							{
								isGroupShape = true;
							}
							else if (mActiveShape.ObjectID <= 0)
							{
								if (mActiveShape is MSOShapeNotPrimitive)
								{
									mActiveShape = null;
								}
								else
								{
									throw new Exception("Previous Shape is not parsed completely");
								}
							}
							else
							{
								mActiveShape = null;
							}
						}
						// Keeps the group open at this moment, so that ParseObj later files the
						// shape into it even if more group headers arrive first.
						mCurrentShapesGroup = mActiveShapesGroup;
						// Inst picks the shape class: 75 is a picture frame, 202 a text box, 201 a
						// host control that ParseObj later turns into a concrete control. For 0,
						// the open group is parsed, or else a non-primitive shape is made, and the
						// listed ranges give auto shapes. Any other value creates no new shape.
						switch ((int)Header.Inst)
						{
							case 75:
								mActiveShape = new MSOShapePictureFrame(this, Header, Buff);
								break;
							case 202:
								mActiveShape = new MSOShapeTextBox(this, Header, Buff);
								break;
							case 201:
								mActiveShape = new MSOShapeHostControl(this, Header, Buff);
								break;
							case 0:
								if (isGroupShape)
								{
									mActiveShapesGroup.SpParse(Header, Buff);
								}
								else
								{
									mActiveShape = new MSOShapeNotPrimitive(this, Header, Buff);
								}
								break;
							default:
								if ((Header.Inst >= 1 && Header.Inst <= 13) || (Header.Inst >= 15 && Header.Inst <= 23) || (Header.Inst >= 32 && Header.Inst <= 74) || (Header.Inst >= 76 && Header.Inst <= 135) || (Header.Inst >= 128 && Header.Inst <= 200))
								{
									mActiveShape = new MSOShapeAutoShape(this, Header, Buff);
								}
								break;
						}
						break;
					}
				case ParserState.psSpOpt:
					if (mActiveShape != null)
					{
						mActiveShape.Opt.ParseData(Header, Buff);
					}
					break;
				case ParserState.psSpTerOpt:
					if (mActiveShape != null)
					{
						mActiveShape.TerOpt.ParseData(Header, Buff);
					}
					break;
				case ParserState.psSpgr:
					// Group data is accepted only while the group itself is the active shape.
					if (mActiveShape != null && mActiveShape == mActiveShapesGroup)
					{
						mActiveShapesGroup.Spgr.ParseData(Header, Buff);
					}
					break;
				case ParserState.psClientAnchor:
					if (mActiveShape != null)
					{
						mActiveShape.ClientAnchor.ParseData(Buff);
					}
					break;
				case ParserState.psChildAnchor:
					if (mActiveShape != null)
					{
						mActiveShape.ChildAnchor.ParseData(Buff);
					}
					break;
			}
		}

		/// <summary>
		/// Each closing header moves eParserState one level up; closing from psNone or from an
		/// unknown state throws.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] private void OnEndHeader(MSOHeader Header, bool AContinued)
		{
			switch (eParserState)
			{
				case ParserState.psNone:
					throw new Exception("psNone!!!");
				case ParserState.psDgContainer:
					eParserState = ParserState.psNone;
					break;
				case ParserState.psDg:
					eParserState = ParserState.psDgContainer;
					break;
				// Closing a group container: inside nested groups this goes back to the parent and
				// stays in psSpGrContainer, and closing the last nested group clears group
				// tracking. Closing the top group container returns to psDgContainer.
				case ParserState.psSpGrContainer:
					if (next_spgr)
					{
						if (mActiveShapesGroup.Parent != null)
						{
							mActiveShapesGroup = mActiveShapesGroup.Parent;
							next_spgr = true;
						}
						else
						{
							mActiveShapesGroup = null;
							next_spgr = false;
						}
						eParserState = ParserState.psSpGrContainer;
					}
					else
					{
						eParserState = ParserState.psDgContainer;
					}
					break;
				case ParserState.psSpContainer:
					eParserState = ParserState.psSpGrContainer;
					break;
				case ParserState.psSp:
				case ParserState.psSpOpt:
				case ParserState.psSpTerOpt:
				case ParserState.psClientAnchor:
				case ParserState.psChildAnchor:
				case ParserState.psSpgr:
					eParserState = ParserState.psSpContainer;
					break;
				default:
					throw new Exception(string.Format("Unknown fbt parsed 0x{0:x4}", Header.Fbt));
			}
		}

		/// <summary>
		/// Registered as the parser's destroy callback, so a discarded parser leaves the state at
		/// psNone.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] private void InitParser()
		{
			eParserState = ParserState.psNone;
		}

		/// <summary>
		/// Builds a new DrawingParser wired to this object's three record callbacks and starts the
		/// state at psNone.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] private void PrepareParser()
		{
			if (mParser != null)
			{
				mParser = null;
			}
			mParser = new DrawingParser();
			mParser.SetOnBeginHeader(OnBeginHeader);
			mParser.SetOnCustomData(OnCustomData);
			mParser.SetOnEndHeader(OnEndHeader);
			mParser.SetOnDestroyParser(InitParser);
			eParserState = ParserState.psNone;
		}

		/// <summary>
		/// Parsing can span several calls because eParserState and mParser persist between them;
		/// the parser is only thrown away once the outermost container has closed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] internal int ParseDrawing(BlobList acontinue)
		{
			if (mParser == null)
			{
				PrepareParser();
			}
			mParser.Parse(acontinue);
			if (eParserState == ParserState.psNone)
			{
				mParser = null;
			}
			return 1;
		}

		/// <summary>
		/// Same as above, but parsing starts at blob index Lev; ParseObj and ParseTXO use this for
		/// drawing data that follows their own record.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] private int ParseDrawing(BlobList acontinue, int Lev)
		{
			if (mParser == null)
			{
				PrepareParser();
			}
			mParser.Parse(acontinue, Lev);
			if (eParserState == ParserState.psNone)
			{
				mParser = null;
			}
			return 1;
		}

		/// <summary>
		/// Finishes the active shape with its object record in acontinue[0] and returns the shape's
		/// ParseObj result, or -1 when no shape is active.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] internal int ParseObj(BlobList acontinue)
		{
			int result = -1;
			if (mActiveShape != null)
			{
				result = mActiveShape.ParseObj(acontinue[0]);
				// A result other than 1 discards the shape, so it never reaches any shape list.
				if (result != 1)
				{
					mActiveShape = null;
				}
				else
				{
					if (mActiveShape is MSOShapeNotPrimitive)
					{
						// A non-primitive shape is kept only when its ObjectType is 9.
						if (mActiveShape.ObjectType != 9)
						{
							mActiveShape = null;
						}
					}
					else if (mActiveShape is MSOShapeHostControl)
					{
						MSOShapeHostControl hostControl = mActiveShape as MSOShapeHostControl;
						// Host controls are replaced by a concrete control type chosen by
						// ObjectType. Types 7, 8, 12, 19 and 20 parse the same object record again
						// in the new object; types 5 and 11 do not, and other types discard the
						// shape.
						switch (mActiveShape.ObjectType)
						{
							case 5:
								mActiveShape = new MSOShapeChart(hostControl);
								break;
							case 7:
								mActiveShape = new MSOShapeCommandButton(hostControl);
								mActiveShape.ParseObj(acontinue[0]);
								break;
							case 8:
								mActiveShape = new MSOShapePicture(hostControl);
								mActiveShape.ParseObj(acontinue[0]);
								break;
							case 11:
								mActiveShape = new MSOShapeCheckBox(hostControl);
								break;
							case 12:
								mActiveShape = new MSOShapeOptionButton(hostControl);
								mActiveShape.ParseObj(acontinue[0]);
								break;
							case 19:
								mActiveShape = new MSOShapeGroupBox(hostControl);
								mActiveShape.ParseObj(acontinue[0]);
								break;
							case 20:
							{
								MSOShapeComboBox comboBox = new MSOShapeComboBox(hostControl);
								mActiveShape = comboBox;
								mActiveShape.ParseObj(acontinue[0]);
								// Auto-filter combo boxes are also reported to the sheet with
								// their cell.
								if (comboBox.IsAutofilter && m_SetAutofilterShape != null)
								{
									m_SetAutofilterShape(comboBox.Row, comboBox.Col, comboBox);
								}
								break;
							}
							default:
								mActiveShape = null;
								break;
						}
					}
					// A shape parsed inside a group joins that group's list. When the active shape
					// is the group itself, the group joins its parent's list, or the top-level
					// list for a root group.
					if (mCurrentShapesGroup != null && mCurrentShapesGroup != mActiveShape)
					{
						mCurrentShapesGroup.Shapes.AddItem(mActiveShape);
					}
					else if (mCurrentShapesGroup != null)
					{
						if (mCurrentShapesGroup.Parent == null)
						{
							mShapes.AddItem(mActiveShape);
						}
						else
						{
							mCurrentShapesGroup.Parent.Shapes.AddItem(mActiveShape);
						}
					}
					else
					{
						mShapes.AddItem(mActiveShape);
					}
				}
			}
			// Any further blobs carry drawing data and are parsed from index 1.
			if (acontinue.Count > 1)
			{
				ParseDrawing(acontinue, 1);
			}
			return result;
		}

		/// <summary>
		/// Hands the text record to the active shape if its type takes text, and returns that
		/// shape's result or -1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] internal int ParseTXO(BlobList acontinue, bool HasContinue)
		{
			
			{
				int result = -1;
				bool nextIsDrawing = false;
				if (acontinue.Count > 1)
				{
					// A second blob whose first byte is 15 is treated as drawing data: the text
					// goes to no shape, and parsing resumes at blob 1.
					nextIsDrawing = (acontinue[1].GetByte(0) == 15);
				}
				if (mActiveShape != null && !nextIsDrawing)
				{
					if (mActiveShape is MSOShapeTextBox)
					{
						result = ((MSOShapeTextBox)mActiveShape).ParseTXO(acontinue, HasContinue);
					}
					if (mActiveShape is MSOShapeAutoShape)
					{
						result = ((MSOShapeAutoShape)mActiveShape).ParseTXO(acontinue, HasContinue);
					}
					if (mActiveShape is MSOShapeCheckBox)
					{
						result = ((MSOShapeCheckBox)mActiveShape).ParseTXO(acontinue, HasContinue);
					}
					if (mActiveShape is MSOShapeGroupBox)
					{
						result = ((MSOShapeGroupBox)mActiveShape).ParseTXO(acontinue, HasContinue);
					}
					if (mActiveShape is MSOShapeOptionButton)
					{
						result = ((MSOShapeOptionButton)mActiveShape).ParseTXO(acontinue, HasContinue);
					}
					if (mActiveShape is MSOShapePicture)
					{
						result = ((MSOShapePicture)mActiveShape).ParseTXO(acontinue, HasContinue);
					}
					if (mActiveShape is MSOShapeCommandButton)
					{
						result = ((MSOShapeCommandButton)mActiveShape).ParseTXO(acontinue, HasContinue);
					}
				}
				if (nextIsDrawing)
				{
					ParseDrawing(acontinue, 1);
				}
				else if (acontinue.Count > 3)
				{
					ParseDrawing(acontinue, 3);
				}
				return result;
			}
		}

		/// <summary>
		/// Looks up a parsed shape by object id and passes note data to it only if it is a text
		/// box; returns -1 when there is no such text box.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] internal int SetNoteData(ushort ObjID, ushort ARow, ushort ACol, ushort AOptions, string AAuthor)
		{
			
			{
				int result = -1;
				MSOShapeContainer shapeByObjId = Shapes.GetShapeByObjId(ObjID);
				if (shapeByObjId != null && shapeByObjId is MSOShapeTextBox)
				{
					result = ((MSOShapeTextBox)shapeByObjId).SetNoteData(ARow, ACol, AOptions, AAuthor);
				}
				return result;
			}
		}

		/// <summary>
		/// Gives every shape inside a group a new id, depth-first, descending into nested groups.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] private void PrepareStore_NextShape(MSOShapeShapesGroup Shape)
		{
			int count = Shape.Shapes.Count;
			if (count > 0)
			{
				for (int i = 0; i < count; i++)
				{
					MSOShapeContainer childShape = Shape.Shapes[i];
					childShape.Sp.ShapeID = (uint)CreateDefaultDrawing();
					if (childShape is MSOShapeShapesGroup)
					{
						MSOShapeShapesGroup shape = (MSOShapeShapesGroup)childShape;
						this.PrepareStore_NextShape(shape);
					}
				}
			}
		}

		/// <summary>
		/// Must run before Store: resetting mDg_Index makes the first CreateDefaultDrawing register
		/// a new drawing. The top-level id is allocated first, then one id per shape in list order,
		/// each group's children right after the group.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public void PrepareStore()
		{
			
			{
				mDg_Index = 0;
				int count = Shapes.Count;
				if (count > 0)
				{
					nDrawingTopLevel = (int)CreateDefaultDrawing();
					for (int i = 0; i < count; i++)
					{
						MSOShapeContainer shape = Shapes[i];
						shape.Sp.ShapeID = (uint)CreateDefaultDrawing();
						if (shape is MSOShapeShapesGroup)
						{
							MSOShapeShapesGroup shape2 = (MSOShapeShapesGroup)shape;
							PrepareStore_NextShape(shape2);
						}
					}
				}
				
			}
		}

		/// <summary>
		/// Registers the drawing once, while mDg_Index is zero or less, then asks the Dgg for a
		/// shape id on every call; nDrawingId keeps the last one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] internal ulong CreateDefaultDrawing()
		{
			if (mDg_Index <= 0)
			{
				mDrawingGroup.Dgg.RegisterDrawing(ref mDg_Index);
			}
			nDrawingId = (int)mDrawingGroup.Dgg.GetShapeId(mDg_Index);
			return (ulong)nDrawingId;
		}

		/// <summary>
		/// Called after loading: drops the parser and visits the top-level shapes only. Text boxes
		/// with ObjectType 25 go into Comments and picture frames are registered in Pictures; every
		/// recognized type gets its Width and Height from m_GetShapeSize using its anchor. Always
		/// returns 1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] internal int ReadjustObjects()
		{
			
			{
				mParser = null;
				int count = Shapes.Count;
				if (count > 0)
				{
					for (int i = 0; i < count; i++)
					{
						MSOShapeContainer shape = Shapes[i];
						if (shape is MSOShapeTextBox)
						{
							double width;
							double height;
							MSOShapeTextBox textBox = shape as MSOShapeTextBox;
							if (textBox.ObjectType == 25)
							{
								Comments.InsertTextBox(textBox);
							}
							m_GetShapeSize(textBox.ClientAnchor.Row1, textBox.ClientAnchor.Row1Offs, textBox.ClientAnchor.Row2, textBox.ClientAnchor.Row2Offs, textBox.ClientAnchor.Col1, textBox.ClientAnchor.Col1Offs, textBox.ClientAnchor.Col2, textBox.ClientAnchor.Col2Offs, true, out width, out height);

							textBox.Width = width;
							textBox.Height = height;
						}
						if (shape is MSOShapePictureFrame)
						{
							double width;
							double height;
							MSOShapePictureFrame pictureFrame = shape as MSOShapePictureFrame;
							Pictures.RegisterPicture(pictureFrame);
							m_GetShapeSize(pictureFrame.ClientAnchor.Row1, pictureFrame.ClientAnchor.Row1Offs, pictureFrame.ClientAnchor.Row2, pictureFrame.ClientAnchor.Row2Offs, pictureFrame.ClientAnchor.Col1, pictureFrame.ClientAnchor.Col1Offs, pictureFrame.ClientAnchor.Col2, pictureFrame.ClientAnchor.Col2Offs, true, out width, out height);
							pictureFrame.Width = width;
							pictureFrame.Height = height;
						}
						if (shape is MSOShapeChart)
						{
							double width;
							double height;
							MSOShapeChart chart = shape as MSOShapeChart;
							m_GetShapeSize(chart.ClientAnchor.Row1, chart.ClientAnchor.Row1Offs, chart.ClientAnchor.Row2, chart.ClientAnchor.Row2Offs, chart.ClientAnchor.Col1, chart.ClientAnchor.Col1Offs, chart.ClientAnchor.Col2, chart.ClientAnchor.Col2Offs, true, out width, out height);
							chart.Width = width;
							chart.Height = height;
						}
						if (shape is MSOShapeCheckBox)
						{
							double width;
							double height;
							MSOShapeCheckBox checkBox = shape as MSOShapeCheckBox;
							m_GetShapeSize(checkBox.ClientAnchor.Row1, checkBox.ClientAnchor.Row1Offs, checkBox.ClientAnchor.Row2, checkBox.ClientAnchor.Row2Offs, checkBox.ClientAnchor.Col1, checkBox.ClientAnchor.Col1Offs, checkBox.ClientAnchor.Col2, checkBox.ClientAnchor.Col2Offs, true, out width, out height);
							checkBox.Width = width;
							checkBox.Height = height;
						}
						if (shape is MSOShapeAutoShape)
						{
							double width;
							double height;
							MSOShapeAutoShape autoShape = shape as MSOShapeAutoShape;
							m_GetShapeSize(autoShape.ClientAnchor.Row1, autoShape.ClientAnchor.Row1Offs, autoShape.ClientAnchor.Row2, autoShape.ClientAnchor.Row2Offs, autoShape.ClientAnchor.Col1, autoShape.ClientAnchor.Col1Offs, autoShape.ClientAnchor.Col2, autoShape.ClientAnchor.Col2Offs, true, out width, out height);
							autoShape.Width = width;
							autoShape.Height = height;
						}
						if (shape is MSOShapeGroupBox)
						{
							double width;
							double height;
							MSOShapeGroupBox groupBox = shape as MSOShapeGroupBox;
							m_GetShapeSize(groupBox.ClientAnchor.Row1, groupBox.ClientAnchor.Row1Offs, groupBox.ClientAnchor.Row2, groupBox.ClientAnchor.Row2Offs, groupBox.ClientAnchor.Col1, groupBox.ClientAnchor.Col1Offs, groupBox.ClientAnchor.Col2, groupBox.ClientAnchor.Col2Offs, true, out width, out height);
							groupBox.Width = width;
							groupBox.Height = height;
						}
						if (shape is MSOShapeOptionButton)
						{
							double width;
							double height;
							MSOShapeOptionButton optionButton = shape as MSOShapeOptionButton;
							m_GetShapeSize(optionButton.ClientAnchor.Row1, optionButton.ClientAnchor.Row1Offs, optionButton.ClientAnchor.Row2, optionButton.ClientAnchor.Row2Offs, optionButton.ClientAnchor.Col1, optionButton.ClientAnchor.Col1Offs, optionButton.ClientAnchor.Col2, optionButton.ClientAnchor.Col2Offs, true, out width, out height);
							optionButton.Width = width;
							optionButton.Height = height;
						}
						if (shape is MSOShapePicture)
						{
							double width;
							double height;
							MSOShapePicture picture = shape as MSOShapePicture;
							m_GetShapeSize(picture.ClientAnchor.Row1, picture.ClientAnchor.Row1Offs, picture.ClientAnchor.Row2, picture.ClientAnchor.Row2Offs, picture.ClientAnchor.Col1, picture.ClientAnchor.Col1Offs, picture.ClientAnchor.Col2, picture.ClientAnchor.Col2Offs, true, out width, out height);
							picture.Width = width;
							picture.Height = height;
						}
						if (shape is MSOShapeCommandButton)
						{
							double width;
							double height;
							MSOShapeCommandButton commandButton = shape as MSOShapeCommandButton;
							m_GetShapeSize(commandButton.ClientAnchor.Row1, commandButton.ClientAnchor.Row1Offs, commandButton.ClientAnchor.Row2, commandButton.ClientAnchor.Row2Offs, commandButton.ClientAnchor.Col1, commandButton.ClientAnchor.Col1Offs, commandButton.ClientAnchor.Col2, commandButton.ClientAnchor.Col2Offs, true, out width, out height);
							commandButton.Width = width;
							commandButton.Height = height;
						}
						if (shape is MSOShapeComboBox)
						{
							double width;
							double height;
							MSOShapeComboBox comboBox = shape as MSOShapeComboBox;
							m_GetShapeSize(comboBox.ClientAnchor.Row1, comboBox.ClientAnchor.Row1Offs, comboBox.ClientAnchor.Row2, comboBox.ClientAnchor.Row2Offs, comboBox.ClientAnchor.Col1, comboBox.ClientAnchor.Col1Offs, comboBox.ClientAnchor.Col2, comboBox.ClientAnchor.Col2Offs, true, out width, out height);
							comboBox.Width = width;
							comboBox.Height = height;
						}
						if (shape is MSOShapeNotPrimitive)
						{
							double width;
							double height;
							MSOShapeNotPrimitive notPrimitive = shape as MSOShapeNotPrimitive;
							// Non-primitive shapes are the only ones passing false for the size
							// callback's flag.
							m_GetShapeSize(notPrimitive.ClientAnchor.Row1, notPrimitive.ClientAnchor.Row1Offs, notPrimitive.ClientAnchor.Row2, notPrimitive.ClientAnchor.Row2Offs, notPrimitive.ClientAnchor.Col1, notPrimitive.ClientAnchor.Col1Offs, notPrimitive.ClientAnchor.Col2, notPrimitive.ClientAnchor.Col2Offs, false, out width, out height);
							notPrimitive.Width = width;
							notPrimitive.Height = height;
						}
						if (shape is MSOShapeShapesGroup)
						{
							double width;
							double height;
							MSOShapeShapesGroup shapesGroup = shape as MSOShapeShapesGroup;
							m_GetShapeSize(shapesGroup.ClientAnchor.Row1, shapesGroup.ClientAnchor.Row1Offs, shapesGroup.ClientAnchor.Row2, shapesGroup.ClientAnchor.Row2Offs, shapesGroup.ClientAnchor.Col1, shapesGroup.ClientAnchor.Col1Offs, shapesGroup.ClientAnchor.Col2, shapesGroup.ClientAnchor.Col2Offs, true, out width, out height);
							shapesGroup.Width = width;
							shapesGroup.Height = height;
						}
					}
				}
				
				return 1;
			}
		}

		/// <summary>
		/// Acts only while the chart created by ParseObj is still the active shape; returns -1
		/// otherwise.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public int SetChartData(XLSCustomChart ChartData)
		{
			
			{
				int result = -1;
				if (mActiveShape != null && mActiveShape is MSOShapeChart)
				{
					result = ((MSOShapeChart)mActiveShape).SetChartData(ChartData);
				}
				return result;
			}
		}

		/// <summary>
		/// Fixed bytes written by Store before the shape list: four 8-byte container headers, the
		/// 8-byte header plus 8 data bytes of SaveContainerHeader, the 24-byte group record and the
		/// 16-byte top-level shape record, 80 bytes in all.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] private int GetObjectsSize()
		{
			int result = 0;
			if (Shapes.Count > 0)
			{
				result = result + 8 + 8 + 8 + 8 + 8 + 8 + 16 + 8 + 8;
			}
			return result;
		}

		/// <summary>
		/// Zero when there are no shapes, which makes Store write nothing; otherwise 80 plus the
		/// list's own size.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] private int GetSize()
		{
			int result = 0;
			if (Shapes.Count > 0)
			{
				result = GetObjectsSize() + Shapes.Size;
			}
			return result;
		}

		public int Size
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				return GetSize();
			}
		}

		/// <summary>
		/// Writes the 16-byte drawing record: an 8-byte header carrying mDg_Index, then a shape
		/// count one above CountAllShapes() and the last id from CreateDefaultDrawing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] private int SaveContainerHeader(Blob datablob)
		{
			MSOHeader.AddHeader(datablob, 0, (int)mDg_Index, 61448, 8u);
			datablob.AddLong(Shapes.CountAllShapes() + 1);
			datablob.AddLong(nDrawingId);
			return 1;
		}

		/// <summary>
		/// Writes the record into a blob BiffRecSize + 4 bytes large; its first two words lie
		/// outside Size. Every container length is Size minus the bytes already written: with
		/// Shapes.Size 200, Size is 280, the first container gets 272 and the group container 248.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public int Store(BlobList datalist, int BiffRecSize, bool AEncrypt)
		{
			
			{
				int result = 1;
				int size = Size;
				if (size > 0)
				{
					Blob blob = new Blob(BiffRecSize + 4);
					blob.AddWord(236);
					blob.AddWord(0);
					size -= 8;
					MSOHeader.AddHeader(blob, 15, 0, 61442, (uint)size);
					SaveContainerHeader(blob);
					size -= 16;
					size -= 8;
					MSOHeader.AddHeader(blob, 15, 0, 61443, (uint)size);
					// 40 bytes make up the 24-byte group record plus the 16-byte top-level shape
					// record written below it.
					MSOHeader.AddHeader(blob, 15, 0, 61444, 40u);
					MSOHeader.AddHeader(blob, 1, 0, 61449, 16u);
					blob.AddLong(0);
					blob.AddLong(0);
					blob.AddLong(0);
					blob.AddLong(0);
					MSOHeader.AddHeader(blob, 2, 0, 61450, 8u);
					blob.AddLong(nDrawingTopLevel);
					blob.AddLong(5);
					// The shape list writes its own records into the blob and may append further
					// records to datalist.
					Shapes.SaveData(blob, datalist, AEncrypt);
					blob = null;
				}
				
				return result;
			}
		}

		/// <summary>
		/// Writes one note record for each top-level text box with ObjectType 25 and always returns
		/// 1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public int StoreNotes(BlobList datalist, ushort ABiffVersion)
		{
			
			{
				int count = Shapes.Count;
				if (count <= 0)
				{
					return 1;
				}
				// From BIFF version 1536 each note is a fixed 16-byte record (six words and one
				// long), and the blob is reset and reused for each note.
				if (ABiffVersion >= 1536)
				{
					int recordSize = 16;
					Blob blob = new Blob(recordSize);
					for (int i = 0; i < count; i++)
					{
						if (!(Shapes[i] is MSOShapeTextBox))
						{
							continue;
						}
						MSOShapeTextBox textBox = Shapes[i] as MSOShapeTextBox;
						if (textBox.ObjectType == 25)
						{
							blob.AddWord(28);
							blob.AddWord(recordSize - 4);
							blob.AddWord(textBox.Row);
							blob.AddWord(textBox.Col);
							blob.AddWord(textBox.Options);
							blob.AddLong((int)textBox.ObjectId);
							blob.AddWord(0);
							datalist.Append(blob);
							blob.Reset();
						}
					}
				}
				else
				{
					for (int j = 0; j < count; j++)
					{
						if (Shapes[j] is MSOShapeTextBox)
						{
							MSOShapeTextBox textBox = Shapes[j] as MSOShapeTextBox;
							if (textBox.ObjectType == 25)
							{
								int length = textBox.Text.Length;
								// In the older format the text is written inline; the record is 10
								// bytes plus the text length, and texts of 2048 characters or more
								// are skipped.
								int recordSize = 10 + length;
								if (length < 2048)
								{
									Blob blob = new Blob(recordSize);
									blob.AddWord(28);
									blob.AddWord(recordSize - 4);
									blob.AddWord(textBox.Row);
									blob.AddWord(textBox.Col);
									blob.AddWord(length);
									blob.AddAnsiString(textBox.Text);
									datalist.Append(blob);
								}
							}
						}
					}
				}
				
				return 1;
			}
		}

		/// <summary>
		/// Places a loaded picture at the current cell with the size found at load time; returns
		/// null without adding anything when loading gave no picture.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] private MSOShapePictureFrame AddPicture(MSOPicture picture, double width, double height)
		{
			
			{
				if (picture != null)
				{
					ushort row;
					ushort col;
					MSOShapePictureFrame pictureFrame = new MSOShapePictureFrame(this, 2, 75, 2560u);
					this.m_GetCurRowCol_Delegate(out row, out col);
					pictureFrame.Width = width;
					pictureFrame.Height = height;
					pictureFrame.SetDefaultAnchor(row, col);
					// PictureID is BlipID plus one, so BlipID 0 gives PictureID 1.
					pictureFrame.PictureID = (int)picture.BlipID + 1;
					Shapes.AddItem(pictureFrame);
					return pictureFrame;
				}
				return null;
			}
		}

		/// <summary>
		/// The three public overloads differ only in where the picture store loads the image from.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public MSOShapePictureFrame AddPicture(string FileName)
		{
			double width;
			double height;
			MSOPicture picture = mDrawingGroup.Pictures.LoadPicture(FileName, out width, out height);
			return AddPicture(picture, width, height);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public MSOShapePictureFrame AddPicture(Bitmap bitmap)
		{
			double width;
			double height;
			MSOPicture picture = mDrawingGroup.Pictures.LoadPicture(bitmap, out width, out height);
			return AddPicture(picture, width, height);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public MSOShapePictureFrame AddPicture(Stream stream)
		{
			double width;
			double height;
			MSOPicture picture = mDrawingGroup.Pictures.LoadPicture(stream, null, out width, out height);
			return AddPicture(picture, width, height);
		}

		/// <summary>
		/// Adds a new text box to the top-level list with default settings for the given row and
		/// column counts.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] internal MSOShapeTextBox AddTextBox(int ARowCount, int AColCount)
		{
			
			{
				MSOShapeTextBox textBox = new MSOShapeTextBox(this, 2, 202, 2560u);
				textBox.SetDefault(ARowCount, AColCount);
				Shapes.AddItem(textBox);
				return textBox;
			}
		}

		/// <summary>
		/// The combo box built here has its last constructor argument set to true.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] internal MSOShapeComboBox AddFilterCombobox(int ARowCount, int AColCount)
		{
			
			{
				MSOShapeComboBox comboBox = new MSOShapeComboBox(this, ARowCount, AColCount, true);
				Shapes.AddItem(comboBox);
				return comboBox;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)] internal void DeleteAShape(MSOShapeContainer AShape)
		{
			Shapes.DeleteShape(AShape);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] internal void ClearCaches(int AIndex)
		{
			mDrawingGroup.ClearCaches(AIndex);
		}

		/// <summary>
		/// Maps a font index to the index the drawing group uses when saving.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] internal int CheckFontID(int AIndex)
		{
			return mDrawingGroup.getfontsaveindex(AIndex);
		}
	}
}

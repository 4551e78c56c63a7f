/*
 * Holds a sheet's shape containers in insertion order, with a second lookup keyed by object id.
 * Store walks the list and recomputes the cell anchor of each known shape type through the two
 * rectangle delegates given to the constructor, then lets that shape write itself. For comment
 * text boxes the whole anchor is rebuilt from row, column, height and width. For the other types
 * only the end cell and offsets are derived from the start cell and the shape size. A list made
 * with the parameterless constructor has no delegates and is marked empty, so Store writes its
 * shapes with their anchors as they stand.
 */
using System.Collections;

namespace cyvera.Core.Escher
{
	public class MSOShapeList
	{
		/// <summary>
		/// The list gives storage order; objectHash maps ObjectId to the same item for
		/// GetShapeByObjId.
		/// </summary>
		private ArrayList data;
		private Hashtable objectHash;
		private MGetShapeRect GetShapeRect;
		private MGetShapeRect2 GetShapeRect2;
		/// <summary>
		/// When true, Store skips the anchor recalculation; only the delegate constructor sets it
		/// to false.
		/// </summary>
		private bool empty = true;

		public MSOShapeList()
		{
			data = new ArrayList();
			GetShapeRect = null;
			GetShapeRect2 = null;
			objectHash = new Hashtable();
			empty = true;
		}

		/// <param name="getShapeRect"></param>
		/// <param name="getShapeRect2"></param>
		public MSOShapeList(MGetShapeRect getShapeRect, MGetShapeRect2 getShapeRect2)
		{
			data = new ArrayList();
			GetShapeRect = getShapeRect;
			GetShapeRect2 = getShapeRect2;
			objectHash = new Hashtable();
			empty = false;
		}

		public MSOShapeContainer this[int index]
		{
			// Returns null when the element is not an MSOShapeContainer.
			get { return data[index] as MSOShapeContainer; }
		}

		/// <param name="item"></param>
		public void AddItem(MSOShapeContainer item)
		{
			// Null items are ignored. A second item with the same ObjectId replaces the first in
			// objectHash, but both stay in the list, so a lookup by id returns the later one.
			if (item == null) 
				return;
			objectHash[item.ObjectId] = item;
			data.Add(item);
		}

		/// <param name="ObjId"></param>
		public MSOShapeContainer GetShapeByObjId(ushort ObjId)
		{
			return objectHash[ObjId] as MSOShapeContainer;
		}

        public int Count
        {
            get { return data.Count; }
        }

		public int Size
		{
			get
			{
				// Sums each shape's Size, giving 0 for an empty list.
				int count = Count;
				int size = 0;
				if (count > 0)
					for(int i = 0; i < count; i++)
						size += this[i].Size;
				return size;
			}
		}

        internal int TotalCount()
        {
            // Counts the top-level shapes plus the direct members of each group, one level deep.
            // For example, three shapes, one of them a group holding four, give 3 + 4 = 7.
            int count = Count;
            int TotalCount = count;
            for (int i = 0; i < count; i++)
            {
                if (this[i] is MSOShapeShapesGroup)
                {
                    TotalCount += ((MSOShapeShapesGroup)this[i]).Shapes.Count;
                }
            }
            return TotalCount;
        }

		internal int Store(Blob AData, BlobList datalist, bool first)
		{
            int count = Count;
            for (int i = 0; i < count; i++)
            {
                //For prepare AnchorClient from parent for these objects
				MSOShapeContainer obj = this[i];
				// Anchor updates run only when the delegates were supplied; otherwise each shape
				// is stored as it is.
				if(!empty)
				{
					// Branches are tested in this order and the first matching type wins, so a
					// shape that passes several is-tests takes the earliest branch. Types not
					// listed fall through with their anchor unchanged.
					if(obj is MSOShapeTextBox)
					{
						MSOShapeTextBox txtobj = (MSOShapeTextBox)obj;
                        if (txtobj.ObjectType == 0x19) //comment object
                        {
							ushort Row1;
							ushort Col1;
							ushort Row2;
							ushort Col2;
							int RowOffs1;
							int ColOffs1;
							int RowOffs2;
							int ColOffs2;
							// Comment objects are placed by their Row, Col, Height and Width, so
							// GetShapeRect supplies both corners and all four offsets.
							GetShapeRect(txtobj.Row,txtobj.Col,txtobj.Height,
								txtobj.Width,out Row1,out RowOffs1,out Row2,out RowOffs2,
								out Col1,out ColOffs1,out Col2,out ColOffs2);
							txtobj.ClientAnchor.Row1 = Row1;
							txtobj.ClientAnchor.Row1Offs = RowOffs1;
							txtobj.ClientAnchor.Row2 = Row2;
							txtobj.ClientAnchor.Row2Offs = RowOffs2;
							txtobj.ClientAnchor.Col1 = Col1;
							txtobj.ClientAnchor.Col1Offs = ColOffs1;
							txtobj.ClientAnchor.Col2 = Col2;
							txtobj.ClientAnchor.Col2Offs = ColOffs2;
						}
						else
						{
							ushort Row2;
							ushort Col2;
							int RowOffs2;
							int ColOffs2;
							// Other text boxes keep their start cell and offsets; GetShapeRect2
							// derives the end cell and its offsets from them and from the box's
							// height and width.
							GetShapeRect2(txtobj.ClientAnchor.Row1,txtobj.ClientAnchor.Row1Offs,
								txtobj.ClientAnchor.Col1,txtobj.ClientAnchor.Col1Offs,
								txtobj.Height,txtobj.Width,true,out Row2,out RowOffs2,out Col2,out ColOffs2);
							txtobj.ClientAnchor.Row2 = Row2;
							txtobj.ClientAnchor.Row2Offs = RowOffs2;
							txtobj.ClientAnchor.Col2 = Col2;
							txtobj.ClientAnchor.Col2Offs = ColOffs2;
						}
					}
					else if(obj is MSOShapePictureFrame)
					{
						MSOShapePictureFrame picture = (MSOShapePictureFrame)obj;

							ushort Row2;
							ushort Col2;
							int RowOffs2;
							int ColOffs2;
							// Uses the same end-cell calculation as the text box branch, based on
							// the frame's start cell and size.
							GetShapeRect2(picture.ClientAnchor.Row1,picture.ClientAnchor.Row1Offs,
								picture.ClientAnchor.Col1,picture.ClientAnchor.Col1Offs,
								picture.Height,picture.Width,true,out Row2,out RowOffs2,out Col2,out ColOffs2);
							picture.ClientAnchor.Row2 = Row2;
							picture.ClientAnchor.Row2Offs = RowOffs2;
							picture.ClientAnchor.Col2 = Col2;
							picture.ClientAnchor.Col2Offs = ColOffs2;
					}
					else if(obj is MSOShapeChart)
					{
						MSOShapeChart chart = (MSOShapeChart)obj;
							ushort Row2;
							ushort Col2;
							int RowOffs2;
							int ColOffs2;
							GetShapeRect2(chart.ClientAnchor.Row1,chart.ClientAnchor.Row1Offs,
								chart.ClientAnchor.Col1,chart.ClientAnchor.Col1Offs,
								chart.Height,chart.Width,true,out Row2,out RowOffs2,out Col2,out ColOffs2);
							chart.ClientAnchor.Row2 = Row2;
							chart.ClientAnchor.Row2Offs = RowOffs2;
							chart.ClientAnchor.Col2 = Col2;
							chart.ClientAnchor.Col2Offs = ColOffs2;
					}
					else if(obj is MSOShapeNotPrimitive)
					{
						MSOShapeNotPrimitive NotPrimitive = (MSOShapeNotPrimitive)obj;
							ushort Row2;
							ushort Col2;
							int RowOffs2;
							int ColOffs2;
							// Unlike the other branches, this one passes false as the seventh
							// argument of GetShapeRect2.
							GetShapeRect2(NotPrimitive.ClientAnchor.Row1,NotPrimitive.ClientAnchor.Row1Offs,
								NotPrimitive.ClientAnchor.Col1,NotPrimitive.ClientAnchor.Col1Offs,
								NotPrimitive.Height,NotPrimitive.Width,false,out Row2,out RowOffs2,out Col2,out ColOffs2);
							NotPrimitive.ClientAnchor.Row2 = Row2;
							NotPrimitive.ClientAnchor.Row2Offs = RowOffs2;
							NotPrimitive.ClientAnchor.Col2 = Col2;
							NotPrimitive.ClientAnchor.Col2Offs = ColOffs2;
					}
					else if(obj is MSOShapeCheckBox)
					{
						MSOShapeCheckBox CheckBox = (MSOShapeCheckBox)obj;
							ushort Row2;
							ushort Col2;
							int RowOffs2;
							int ColOffs2;
							GetShapeRect2(CheckBox.ClientAnchor.Row1,CheckBox.ClientAnchor.Row1Offs,
								CheckBox.ClientAnchor.Col1,CheckBox.ClientAnchor.Col1Offs,
								CheckBox.Height,CheckBox.Width,true,out Row2,out RowOffs2,out Col2,out ColOffs2);
							CheckBox.ClientAnchor.Row2 = Row2;
							CheckBox.ClientAnchor.Row2Offs = RowOffs2;
							CheckBox.ClientAnchor.Col2 = Col2;
							CheckBox.ClientAnchor.Col2Offs = ColOffs2;
					}
					else if(obj is MSOShapeAutoShape) 
					{
						MSOShapeAutoShape AutoShape = (MSOShapeAutoShape)obj;
							ushort Row2;
							ushort Col2;
							int RowOffs2;
							int ColOffs2;
							GetShapeRect2(AutoShape.ClientAnchor.Row1,AutoShape.ClientAnchor.Row1Offs,
								AutoShape.ClientAnchor.Col1,AutoShape.ClientAnchor.Col1Offs,
								AutoShape.Height,AutoShape.Width,true,out Row2,out RowOffs2,out Col2,out ColOffs2);
							AutoShape.ClientAnchor.Row2 = Row2;
							AutoShape.ClientAnchor.Row2Offs = RowOffs2;
							AutoShape.ClientAnchor.Col2 = Col2;
							AutoShape.ClientAnchor.Col2Offs = ColOffs2;
					}
					else if(obj is MSOShapeGroupBox)
					{
						MSOShapeGroupBox GroupBox = (MSOShapeGroupBox)obj;
							ushort Row2;
							ushort Col2;
							int RowOffs2;
							int ColOffs2;
							GetShapeRect2(GroupBox.ClientAnchor.Row1,GroupBox.ClientAnchor.Row1Offs,
								GroupBox.ClientAnchor.Col1,GroupBox.ClientAnchor.Col1Offs,
								GroupBox.Height,GroupBox.Width,true,out Row2,out RowOffs2,out Col2,out ColOffs2);
							GroupBox.ClientAnchor.Row2 = Row2;
							GroupBox.ClientAnchor.Row2Offs = RowOffs2;
							GroupBox.ClientAnchor.Col2 = Col2;
							GroupBox.ClientAnchor.Col2Offs = ColOffs2;
					}
					else if(obj is MSOShapeOptionButton)
					{
						MSOShapeOptionButton OptionButton = (MSOShapeOptionButton)obj;
							ushort Row2;
							ushort Col2;
							int RowOffs2;
							int ColOffs2;
							GetShapeRect2(OptionButton.ClientAnchor.Row1,OptionButton.ClientAnchor.Row1Offs,
								OptionButton.ClientAnchor.Col1,OptionButton.ClientAnchor.Col1Offs,
								OptionButton.Height,OptionButton.Width,true,out Row2,out RowOffs2,out Col2,out ColOffs2);
							OptionButton.ClientAnchor.Row2 = Row2;
							OptionButton.ClientAnchor.Row2Offs = RowOffs2;
							OptionButton.ClientAnchor.Col2 = Col2;
							OptionButton.ClientAnchor.Col2Offs = ColOffs2;
					}
					else if(obj is MSOShapePicture)
					{
						MSOShapePicture Picture = (MSOShapePicture)obj;
							ushort Row2;
							ushort Col2;
							int RowOffs2;
							int ColOffs2;
							GetShapeRect2(Picture.ClientAnchor.Row1,Picture.ClientAnchor.Row1Offs,
								Picture.ClientAnchor.Col1,Picture.ClientAnchor.Col1Offs,
								Picture.Height,Picture.Width,true,out Row2,out RowOffs2,out Col2,out ColOffs2);
							Picture.ClientAnchor.Row2 = Row2;
							Picture.ClientAnchor.Row2Offs = RowOffs2;
							Picture.ClientAnchor.Col2 = Col2;
							Picture.ClientAnchor.Col2Offs = ColOffs2;
					}
					else if(obj is MSOShapeComboBox)
					{
						MSOShapeComboBox Picture = (MSOShapeComboBox)obj;
							ushort Row2;
							ushort Col2;
							int RowOffs2;
							int ColOffs2;
							GetShapeRect2(Picture.ClientAnchor.Row1,Picture.ClientAnchor.Row1Offs,
								Picture.ClientAnchor.Col1,Picture.ClientAnchor.Col1Offs,
								Picture.Height,Picture.Width,true,out Row2,out RowOffs2,out Col2,out ColOffs2);
							Picture.ClientAnchor.Row2 = Row2;
							Picture.ClientAnchor.Row2Offs = RowOffs2;
							Picture.ClientAnchor.Col2 = Col2;
							Picture.ClientAnchor.Col2Offs = ColOffs2;
					}
				}
                // Every shape is stored with the same AData, datalist and first arguments, after
                // any anchor update above.
                obj.Store(AData, datalist, first);
            }
            return 1;
        }

		/// <param name="item"></param>
		public void DeleteShape(MSOShapeContainer item)
		{
			if (item == null)
				return;
			// Removes the hash entry for that ObjectId and the first occurrence of the item in the
			// list; a null item does nothing.
			objectHash.Remove(item.ObjectId);
			data.Remove(item);
		}

	}
}

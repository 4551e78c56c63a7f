using System.Drawing;

namespace cyvera.Core.Escher
{
	public class XLSShape : IShape
	{
		internal MSOShapeContainer interface_;

		private XLSShapes parent_;
		private XLSLineFormat line_format_ = null;
		private XLSFillFormat fill_format_ = null;

		public XLSShape(MSOShapeContainer a_interface, XLSShapes a_parent)
		{
			interface_ = a_interface;
			parent_ = a_parent;
		}

		internal MSOShapeContainer GetContainer()
		{
			return interface_;
		}

		/// <summary>
		/// Height
		/// </summary>
		public double Height 
		{
			get 
			{ 
				return interface_.Height; 
			}
			set
			{
				interface_.Height = value;
			}
		}

		/// <summary>
		/// Width
		/// </summary>
		public double Width 
		{
			get 
			{ 
				return interface_.Width; 
			}
			set
			{
				interface_.Width = value;
			}
		}

		public void Delete()
		{
			parent_.DeleteShape(this);
		}

		public ILineFormat Line
		{
			get
			{
				if (line_format_ == null)
				{
					line_format_ = new XLSLineFormat(interface_);
				}

				return line_format_;
			}
		}

		public IFillFormat Fill
		{
			get
			{
				if (fill_format_ == null)
				{
					fill_format_ = new XLSFillFormat(interface_);
				}

				return fill_format_;
			}
		}

        public bool Visible
        {
            get
            {
                return interface_.Visible;
            }
            set
            {
                interface_.Visible = value;
            }
        }
	}

	public class XLSPicture : XLSShape, IPicture
	{
		public XLSPicture(MSOShapeContainer a_interface, XLSShapes a_parent) : base(a_interface, a_parent)
		{
		}

		public System.Drawing.Color TransparentColor 
		{
			get 
			{
				int argb = (int)((MSOShapePictureFrame)interface_).TransparentColor;

				return System.Drawing.Color.FromArgb(argb);
			}
		    set
		    {
		        ulong r_ = (ulong)value.ToArgb();

		        ((MSOShapePictureFrame)interface_).TransparentColor = r_;
		    }
		}

	    public bool TransparentColorDefined
	    {
	        get
	        {
	            return ((MSOShapePictureFrame) interface_).TransparentColorDefined;
	        }
	    }

	    public void ClearTransparentColor()
		{
			((MSOShapePictureFrame)interface_).ClearTransparentColor();
		}
	}
}

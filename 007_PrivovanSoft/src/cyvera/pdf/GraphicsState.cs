using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace cyvera.pdf
{
	/// <summary>
	/// Contains information about physical characteristics of 
	/// what to draw on a page. Such information includes transformation matrices, 
	/// parameters such as line width, line joint style, rulings, and colors.
	/// </summary>
	public class GraphicsState
	{
		/// <summary>
		/// Stores the transformation matrix in user space.
		/// </summary>
		internal Matrix m_ctm;

		/// <summary>
		/// Stores the coordinate to be used to modify the TextMatrix for the next text rendering operation.
		/// </summary>
		internal float m_textXCoord;

		/// <summary>
		/// Stores the coordinate to be used to modify the TextMatrix for the next text rendering operation.
		/// </summary>
		internal float m_textYCoord;

		/// <summary>
		/// Horizontal scaling parameter.
		/// </summary>
		internal float m_hScaling;

		/// <summary>
		/// Leading parameter. It represents the vertical distance between the baselines of adjacent 
		/// lines of text.
		/// </summary>
		internal float m_leading;

		/// <summary>
		/// Font parameter of a DocumentText.
		/// </summary>
		internal DocumentFont m_font;

		/// <summary>
		/// Font size parameter of a DocumentText.
		/// </summary>
		internal float m_fontSize;

		/// <summary>
		/// Rendering mode.
		/// 0: Fill Text;
		/// 1: Stroke Text;
		/// 2: Fill, then Stroke Text;
		/// 3: Neither Fill nor Stroke text (invisible);
		/// 4: Fill text and add to path for clipping
		/// 5: Stroke text and add to path for clipping;
		/// 6: Fill, then Stroke text and add to path for clipping;
		/// 7: Add text to path for clipping.
		/// </summary>
		internal int m_renderMode;

		/// <summary>
		/// Text rise parameter.
		/// </summary>
		internal float m_rise;

		/// <summary>
		/// Determines whether the contour mode is used. 
		/// True if it is. False in ordinary painting states.
		/// </summary>
		internal bool m_isContourMode;

		/// <summary>
		/// Current clipping path.
		/// </summary>
		internal System.Drawing.Region m_clippingPath;

		/// <summary>
		/// Current line.
		/// </summary>
		internal System.Drawing.Drawing2D.GraphicsPath m_currentLine;

		/// <summary>
		/// Current stroking color space of vector objects in user space.
		/// </summary>
		internal BaseColorSpace m_strokingColorSpace;

		/// <summary>
		/// Current stroking color of vector objects in user space.
		/// </summary>
		internal System.Drawing.Color m_strokingColor;

		/// <summary>
		/// Current non-stroking color space of vector objects in user space.
		/// </summary>
		internal BaseColorSpace m_nonStrokingColorSpace;

		/// <summary>
		/// Current non-stroking color of vector objects in user space.
		/// </summary>
		internal System.Drawing.Color m_nonStrokingColor;

		/// <summary>
		/// Line width of vector objects in user space.
		/// </summary>
		internal float m_lineWidth;

		/// <summary>
		/// Style of joints of lines.
		/// </summary>
		internal int m_joinStyle;

		/// <summary>
		/// Style of line terminations.
		/// </summary>
		internal int m_lineCap;

		/// <summary>
		/// Miter limit that is defined by ratio of  miter length to line width.
		/// </summary>
		internal float m_miter;

		/// <summary>
		/// Describes dash pattern.
		/// </summary>
		internal float[] m_dashPatern;

		/// <summary>
		/// Phase of dash pattern.
		/// </summary>
		internal float m_phase;
		/// <summary>
		/// Constructes an instance of GraphicsState class and assigns all 
		/// pararmeters to their initial values
		/// </summary>
		public GraphicsState()
		{
			// Starts at the identity matrix, so user space maps one to one until a transform is
			// applied.
			m_ctm = new Matrix();
			m_textXCoord = 0.0F;
			m_textYCoord = 0.0F;
			// A value of 1.0 means glyphs are not stretched horizontally.
			m_hScaling = 1.0F;
			m_leading = 0.0F;
			m_font = null;
			m_fontSize = 0.0F;
			m_renderMode = 0;
			m_rise = 0.0F;
			m_isContourMode = false;
			// A parameterless Region is infinite, so nothing is clipped until a clipping path is
			// set.
			m_clippingPath = new System.Drawing.Region();
			m_currentLine = new GraphicsPath();
			// Stroking and filling both start in the grey colour space with black as the colour.
			m_strokingColorSpace = BaseColorSpace.DeviceGray;
			m_nonStrokingColorSpace = BaseColorSpace.DeviceGray;
			m_strokingColor = Color.Black;
			m_nonStrokingColor = Color.Black;
			m_lineWidth = 0.0F;
			m_joinStyle = 0;
			m_lineCap = 0;
			m_miter = 0.0F;
			// Null means no dash pattern has been set.
			m_dashPatern = null;
			m_phase = 0.0F;
		}

		/// <summary>
		/// Creates an exact copy of specified GraphicsState class.
		/// </summary>
		/// <param name="source">Instance of GraphicsState which is to be copied.</param>
		public GraphicsState(GraphicsState source)
		{
			// The Matrix object is shared with source rather than cloned, so changing it in place
			// affects both states.
			m_ctm = source.m_ctm;
			m_textXCoord = source.m_textXCoord;
			m_textYCoord = source.m_textYCoord;
			m_hScaling = source.m_hScaling;
			m_leading = source.m_leading;
			// The font and both colour spaces are also shared by reference.
			m_font = source.m_font;
			m_fontSize = source.m_fontSize;
			m_renderMode = source.m_renderMode;
			m_rise = source.m_rise;
			m_isContourMode = source.m_isContourMode;
			// The clip region and the current path are cloned so that edits made after the state
			// is saved do not reach the saved copy.
			m_clippingPath = source.m_clippingPath.Clone();
			m_currentLine = (GraphicsPath)source.m_currentLine.Clone();
			m_strokingColorSpace = source.m_strokingColorSpace;
			m_nonStrokingColorSpace = source.m_nonStrokingColorSpace;
			m_strokingColor = source.m_strokingColor;
			m_nonStrokingColor = source.m_nonStrokingColor;
			m_lineWidth = source.m_lineWidth;
			m_joinStyle = source.m_joinStyle;
			m_lineCap = source.m_lineCap;
			m_miter = source.m_miter;
			// The dash array is cloned for the same reason, and a null pattern stays null.
			if (source.m_dashPatern != null)
				m_dashPatern = (float[])source.m_dashPatern.Clone();
			else
				m_dashPatern = null;
			m_phase = source.m_phase;
		}
	}
}

using System;
using System.Collections;

namespace cyvera.Core
{
	public class xlsConverter
	{
		public static string StringForExcel(string Value)
		{
			Value = Value.Replace("\r\n", "\r");
			Value = Value.Replace("\n", "\r");

			return Value;
		}

		public static DateTime FromOADate(double Value)
		{
			if (Value >= 0 && Value < 60)
			{
				Value++;
			}

			return DateTime.FromOADate(Value);
		}

		public static DateTime FromOADate(double Value, bool date1904)
		{
			if (Value >= 0 && Value < 60)
			{
				Value++;
			}

			if (date1904)
			{
				Value += 1462;
			}

			return DateTime.FromOADate(Value);
		}

		public static double ToOADate(DateTime Value)
		{
			double r = Value.ToOADate();

			if (r >= 1 && r < 61)
			{
				r--;
			}

			return r;
		}

        public static double ToOADate(DateTime Value, bool date1904)
		{
			double r = Value.ToOADate();

			if (r >= 1 && r < 61)
			{
				r--;
			}

			if (date1904)
			{
				r -= 1462;
			}

			return r;
		}
	}

	public struct ProtectionData
	{
		public bool locked;

		public bool hidden;

	    public override bool Equals(object obj)
	    {
	        return ((obj is ProtectionData) && (this == (ProtectionData) obj));
	    }

	    public static bool operator == (ProtectionData x, ProtectionData y)
	    {
	        return ((x.locked == y.locked) && (x.hidden == y.hidden));
	    }

	    public static bool operator !=(ProtectionData x, ProtectionData y)
	    {
	        return (!(x == y));
	    }

	    public override int GetHashCode()
	    {
	        return locked.GetHashCode() << 1 ^ hidden.GetHashCode();
	    }
	}

	public struct AlignmentData
	{
		public byte horAlign;

		public byte verAlign;
		
		public bool wrapped;

		public byte orientation;
		
		public byte indentLevel;

		public bool shrinkToFit;

		public byte readingOrder;

	    public override bool Equals(object obj)
	    {
	        return ((obj is AlignmentData) && (this == (AlignmentData) obj));
	    }

	    public static bool operator == (AlignmentData x, AlignmentData y)
	    {
	        return ((x.horAlign == y.horAlign) && (x.verAlign == y.verAlign) && (x.wrapped == y.wrapped) &&
	                (x.orientation == y.orientation) && (x.indentLevel == y.indentLevel) && (x.shrinkToFit == y.shrinkToFit) && (x.readingOrder == y.readingOrder));
	    }

	    public static bool operator !=(AlignmentData x, AlignmentData y)
	    {
	        return (!(x == y));
	    }

	    public override int GetHashCode()
	    {
	        return (this.horAlign << 24 | this.verAlign << 16 | this.orientation << 8 | this.indentLevel) ^ (this.readingOrder << 7 | this.wrapped.GetHashCode() << 5 | this.shrinkToFit.GetHashCode() << 3);
	    }
	}

	public struct BorderData
	{
		private byte colorIndex;

		public byte BorderStyle;

	    private static XlLineStyle[] lineStyles_projection = new XlLineStyle[]
	                                                             {
	                                                                 XlLineStyle.xlLineStyleNone, //0 None
	                                                                 XlLineStyle.xlContinuous, //1 Solid 
	                                                                 XlLineStyle.xlContinuous, //2 Solid, but weight is medium
	                                                                 XlLineStyle.xlDash, //3 Dash
	                                                                 XlLineStyle.xlDot, //4 Dot
	                                                                 XlLineStyle.xlContinuous, //5 Solid, but weight is thick
	                                                                 XlLineStyle.xlDouble, //6 Double
	                                                                 XlLineStyle.xlContinuous, //7 Hairline (Solid)
	                                                                 XlLineStyle.xlDash, //8 Dash, but weight is medium
	                                                                 XlLineStyle.xlDashDot, //9 Dash Dot
	                                                                 XlLineStyle.xlDashDot, //10 Dash Dot, but weight is medium
	                                                                 XlLineStyle.xlDashDotDot, //11 Dash Dot Dot
	                                                                 XlLineStyle.xlDashDotDot, //12 Dash Dot Dot, but weight is medium
	                                                                 XlLineStyle.xlSlantDashDot //13 Thick slanted dash-dotted line
	                                                             };
	    private static XlBorderWeight[] borderWeights_projection = new XlBorderWeight[]
	                                                                   {
	                                                                       XlBorderWeight.xlThin, //0 None
	                                                                       XlBorderWeight.xlThin, //1 Solid 
	                                                                       XlBorderWeight.xlMedium, //2 Solid, but weight is medium
	                                                                       XlBorderWeight.xlThin, //3 Dash
	                                                                       XlBorderWeight.xlThin, //4 Dot
	                                                                       XlBorderWeight.xlThick, //5 Solid, but weight is thick
	                                                                       XlBorderWeight.xlThick, //6 Double
	                                                                       XlBorderWeight.xlHairline, //7 Hairline (Solid)
	                                                                       XlBorderWeight.xlMedium, //8 Dash, but weight is medium
	                                                                       XlBorderWeight.xlThin, //9 Dash Dot
	                                                                       XlBorderWeight.xlMedium, //10 Dash Dot, but weight is medium
	                                                                       XlBorderWeight.xlThin, //11 Dash Dot Dot
	                                                                       XlBorderWeight.xlMedium, //12 Dash Dot Dot, but weight is medium
	                                                                       XlBorderWeight.xlMedium //13 Thick slanted dash-dotted line
	                                                                   };
	    private static byte[,] style_projection = new byte[,]//borders
	                                                  {//none,line,?,dash,dot,5,double,8,dash on medium,dash dot on medium,10,dash dot dot on medium,12,thick dash slant circle line
	                                                      {0, 1, 9, 11, 12, 6, 4, 3}, //none             
	                                                      {0, 1, 9, 11, 12, 6, 4, 3}, //left,right,top,bottom line
	                                                      {0, 2, 10, 12, 12, 6, 4, 8}, //2
	                                                      {0, 1, 9, 11, 12, 6, 4, 3}, //dash
	                                                      {0, 1, 9, 11, 12, 6, 4, 3}, //dot
	                                                      {0, 5, 9, 11, 12, 6, 4, 3}, //5
	                                                      {0, 5, 9, 11, 12, 6, 4, 3}, //double
	                                                      {0, 7, 9, 11, 12, 6, 4, 3}, //8
	                                                      {0, 2, 10, 12, 12, 6, 4, 8}, //dash on medium
	                                                      {0, 1, 9, 11, 12, 6, 4, 3}, //dash dot
	                                                      {0, 2, 10, 12, 12, 6, 4, 8}, //10 dash dot on medium
	                                                      {0, 1, 9, 11, 12, 6, 4, 3}, //dash dot dot
	                                                      {0, 2, 10, 12, 12, 6, 4, 8}, //dash dot dot on medium
	                                                      {0, 2, 10, 12, 12, 6, 4, 8}, //13
	                                                  };
	    private static byte[,] weight_projection = new byte[,]//borders
	                                                   {//thin,medium,thinner,thin,thin,thick,thicker,narrower,mediumer,thin,mediumer,thin,mediumer,mediumer
	                                                       {1, 7, 2, 5}, //none
	                                                       {1, 7, 2, 5}, //left,right,top,bottom line
	                                                       {1, 7, 2, 5}, //2
	                                                       {3, 7, 2, 5}, //dash
	                                                       {4, 7, 2, 5}, //dot
	                                                       {1, 7, 2, 5}, //5
	                                                       {1, 7, 2, 6}, //double
	                                                       {1, 7, 2, 5}, //8
	                                                       {3, 7, 2, 5}, //dash on medium
	                                                       {9, 7, 10, 5}, //dash dot
	                                                       {9, 7, 10, 5}, //10 dash dot on medium
	                                                       {11, 7, 12, 5}, //dash dot dot
	                                                       {11, 7, 12, 5}, //dash dot dot on medium
	                                                       {1, 7, 13, 5}, //13
	                                                   };

	    public override bool Equals(object obj)
	    {
	        return ((obj is BorderData) && (this == (BorderData) obj));
	    }

	    public static bool operator == (BorderData x, BorderData y)
	    {
	        return ((x.colorIndex == y.colorIndex) && (x.BorderStyle == y.BorderStyle));
	    }

        public static bool operator !=(BorderData x, BorderData y)
        {
            return (!(x == y));
        }

        public override int GetHashCode()
        {
            return this.colorIndex << 8 | this.BorderStyle;
        }

        public XlLineStyle LineStyle
        {
            get
            {
                if (BorderStyle > 13)
                {
                    return XlLineStyle.xlLineStyleNone;
                }
                else
                {
                    return lineStyles_projection[BorderStyle];
                }
            }
            set
            {
                if (BorderStyle > 13)
                    BorderStyle = 0;
                BorderStyle = (byte)style_projection[BorderStyle, (byte)value];
                if (BorderStyle == 0)
                    colorIndex = 0;
                else if (colorIndex == 0)
                    colorIndex = 64;
            }
        }

        public XlBorderWeight Weight
        {
            get
            {
                if (BorderStyle > 13)
                {
                    return XlBorderWeight.xlThin;
                }
                else
                {
                    return borderWeights_projection[BorderStyle];
                }
            }
            set
            {
                if (BorderStyle > 13)
                    BorderStyle = 0;
                BorderStyle = (byte)weight_projection[BorderStyle, (byte)value];
                if (BorderStyle == 0)
                    colorIndex = 0;
                else if (colorIndex == 0)
                    colorIndex = 64;
            }
        }

        public byte ColorIndex
		{
			get
			{
				return colorIndex;
			}
			set
			{
				if (value > 0 && BorderStyle == 0)
					BorderStyle = 1;
				if (value == 0 && BorderStyle != 0)
					BorderStyle = 0;
				colorIndex = value;
			}
		}
	}
    
	public struct BordersData
	{
		public BorderData left;

		public BorderData right;

		public BorderData top;

		public BorderData bottom;

	    public override bool Equals(object obj)
	    {
	        return ((obj is BordersData) && (this == (BordersData) obj));
	    }

	    public static bool operator == (BordersData x, BordersData y)
	    {
	        return ((x.left == y.left) && (x.right == y.right) && (x.top == y.top) && (x.bottom == y.bottom));
	    }

	    public static bool operator !=(BordersData x, BordersData y)
	    {
	        return (!(x == y));
	    }

	    public override int GetHashCode()
	    {
	        int result;
	        result = 0;
	        result = this.left.GetHashCode();
	        result = result + (result >> 5);
	        result = 33*result + this.right.GetHashCode();
	        result = result + (result >> 5);
	        result = 33*result + this.top.GetHashCode();
	        result = result + (result >> 5);
	        result = 33*result + this.bottom.GetHashCode();
	        result = result + (result >> 5);
	        return result;
	    }
	}

	public struct InteriorData
	{
		public byte pattern;

		public byte patternColorIndex;

		public byte backgroundColorIndex;

	    public override bool Equals(object obj)
	    {
	        return ((obj is InteriorData) && (this == (InteriorData) obj));
	    }

	    public static bool operator == (InteriorData x, InteriorData y)
	    {
	        return ((x.pattern == y.pattern) && (x.patternColorIndex == y.patternColorIndex) && (x.backgroundColorIndex == y.backgroundColorIndex));
	    }

	    public static bool operator !=(InteriorData x, InteriorData y)
	    {
	        return (!(x == y));
	    }

	    public override int GetHashCode()
	    {
	        return this.pattern << 16 | this.patternColorIndex << 8 | this.backgroundColorIndex;
	    }
	}

	public struct FormatData
	{
		public bool fontDefined;

		public int fontIndex;

		public int styleIndex;

		public bool numFormatDefined;

		public int numFormatIndex;

		public bool protectionDefined;

		public ProtectionData protection;

		public bool alignmentDefined;

		public AlignmentData alignment;

		public bool bordersDefined;

		public BordersData borders;

		public bool interiorDefined;

		public InteriorData interior;

	    public override bool Equals(object obj)
	    {
	        return ((obj is FormatData) && (this == (FormatData) obj));
	    }

	    public static bool operator == (FormatData x, FormatData y)
	    {
	        return ((x.fontDefined == y.fontDefined) && (x.numFormatDefined == y.numFormatDefined)
	                && (x.protectionDefined == y.protectionDefined) && (x.alignmentDefined == y.alignmentDefined)
	                && (x.bordersDefined == y.bordersDefined) && (x.interiorDefined == y.interiorDefined)
	                && (x.fontIndex == y.fontIndex) && (x.styleIndex == y.styleIndex) && (x.numFormatIndex == y.numFormatIndex)
	                && (x.protection == y.protection) && (x.alignment == y.alignment) && (x.borders == y.borders) && (x.interior == y.interior));
	    }

	    public static bool operator !=(FormatData x, FormatData y)
	    {
	        return (!(x == y));
	    }

	    public override int GetHashCode()
	    {
	        int result;
	        result = 0;
	        result = fontDefined.GetHashCode() << 6 | numFormatDefined.GetHashCode() << 5 
	            | protectionDefined.GetHashCode() << 4 | alignmentDefined.GetHashCode() << 3 
	            | bordersDefined.GetHashCode() << 2 | interiorDefined.GetHashCode() << 1;
	        result = result + (result >> 5);
	        result = 33*result + this.fontIndex;
	        result = result + (result >> 5);
	        result = 33*result + styleIndex;
	        result = result + (result >> 5);
	        result = 33*result + numFormatIndex;
	        result = result + (result >> 5);
	        result = 33*result + this.protection.GetHashCode();
	        result = result + (result >> 5);
	        result = 33*result + this.alignment.GetHashCode();
	        result = result + (result >> 5);
	        result = 33*result + this.borders.GetHashCode();
	        result = result + (result >> 5);
	        result = 33*result + this.interior.GetHashCode();
	        result = result + (result >> 5);
	        return result;
	    }
	}

	public class PageBreaksEnumerator : IEnumerator
	{
		PageBreaks pagebreaks_;
		int index = 0;
		int length = 0;

		public PageBreaksEnumerator(PageBreaks pagebreaks)
		{
			this.pagebreaks_ = pagebreaks;
			this.index = 0;
			this.length = pagebreaks.Count;
		}

	    public object Current
	    {
	        get
	        {
	            if (index <= 0)
	            {
	                throw new InvalidOperationException();
	            }
	            else
	            {
	                if (index > length)
	                {
	                    throw new InvalidOperationException();
	                }
	                else
	                {
	                    return ((IPageBreaks)pagebreaks_)[index];
	                }
	            }
	        }
	    }

	    public bool MoveNext()
	    {
	        index++;

	        if (index > length)
	        {
	            index = length + 1;

	            return false;
	        }
	        else
	        {
	            return true;
	        }
	    }

	    public void Reset()
	    {
	        index = 0;
	    }
	}
}

/*
 * Stores a property value as a plain int. The integer form is stored and rendered as is, while the
 * fixed form is a conversion.
 */
using System.Text;

namespace cyvera.rtf
{
	/// <summary>
	/// Property class that stores integer values.
	/// </summary>
	public class RtfIntProperty : RtfProperty
	{
		#region Fields

		private int value;
		
		#endregion
		#region Constructors

		public RtfIntProperty (string name, int value) : base(name)
		{
			this.value = value;
			this.useDefault = true;

			type = RtfPropertyType.Int;
		}

		public RtfIntProperty (string name) : base (name)
		{
			type = RtfPropertyType.Int;
		}
		#endregion
		
		#region Protected methods

		protected override int GetInt ()
		{
			return value;
		}

		protected override void SetInt (int value)
		{
			this.value = value;
		}

		protected override float GetFixed ()
		{
			return value;
		}

		protected override void SetFixed (float value)
		{
			// The cast truncates toward zero: 2.9 becomes 2 and -2.9 becomes -2.
			this.value = (int)value;
		}
		#endregion
		#region RtfProperty Members
		
		protected internal override void RenderValue (StringBuilder sb)
		{
			// Writes the decimal value with no scaling, unlike RtfFixedProperty.
			sb.Append (value);
		}
		#endregion
	}
}

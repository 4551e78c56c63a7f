/*
 * Stores a property value as a float and converts to and from the integer form by the factor
 * 0.0000152587890625, which is 1/65536. The integer form is what RenderValue writes.
 */
using System.Text;

namespace cyvera.rtf
{
	/// <summary>
	/// Property class that stores fixed point floating point values.
	/// </summary>
	public class RtfFixedProperty : RtfProperty
	{
		#region Private fields

		float value;

		#endregion
		#region Constructors
		
		public RtfFixedProperty (string name, int value) : base(name)
		{
			SetInt (value);
			this.useDefault = true;

			type = RtfPropertyType.Fixed;
		}

		public RtfFixedProperty (string name) : base(name)
		{
			type = RtfPropertyType.Fixed;
		}
		#endregion

		#region Protected methods

		protected override float GetFixed ()
		{
			return value;
		}

		protected override void SetFixed (float value)
		{
			this.value = value;
		}

		protected override int GetInt ()
		{
			// Worked example: SetInt(98304) stores 1.5, and this returns 98304 again. The cast
			// truncates toward zero.
			return (int)(value / 0.0000152587890625f);
		}

		protected override void SetInt (int value)
		{
			this.value = value * 0.0000152587890625f;
		}
		#endregion

		#region Internal methods

		protected internal override void RenderValue (StringBuilder sb)
		{
			sb.Append (GetInt ());
		}
		#endregion
	}
}

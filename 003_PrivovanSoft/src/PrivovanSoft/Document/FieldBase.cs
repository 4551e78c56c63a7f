/*
 * Base class for form fields. The label, length limits, placeholder, required and read-only
 * settings live in PropertyStore. The assigned value, a flag, and the selection range and
 * direction live in fields, which Clone copies. Value falls back to StFgC() until a value is
 * assigned, and every selection change is clamped against the current Value length. Validate
 * reports a required field that is empty, a value that is too long and one that is too short; the
 * last two are reported only once the flag that IsCompleted returns is set.
 */
using System;
using System.Linq;

namespace PrivovanSoft.Document
{
	internal abstract class FieldBase : StatefulTransport
	{
		public FieldBase(ContainerContext context, string name, string kind, ElementFlags flags = 0) : base(context, name, kind, flags)
		{
		}

		public abstract void SetValueCore(string value);

		public bool IsCompleted()
		{
			return this.dirty;
		}

		public void IsLocked(bool value)
		{
			this.dirty = value;
		}

		public string Label
		{
			get
			{
				return PropertyStore.Z((ElementNode2)this, FieldKey.Q);
			}
			set
			{
				PropertyStore.Z((ElementNode2)this, FieldKey.Q, value, false);
			}
		}

		public int MaxLength
		{
			get
			{
				// Defaults to -1 when no stored value converts, which Validate treats as no upper
				// limit.
				return Convert2.Z(PropertyStore.Z((ElementNode2)this, FieldKey.Dh), -1);
			}
			set
			{
				PropertyStore.Z((ElementNode2)this, FieldKey.Dh, value.ToString(), false);
			}
		}

		public int MinLength
		{
			get
			{
				// Defaults to 0, so no minimum applies unless one is set.
				return Convert2.Z(PropertyStore.Z((ElementNode2)this, FieldKey.th), 0);
			}
			set
			{
				PropertyStore.Z((ElementNode2)this, FieldKey.th, value.ToString(), false);
			}
		}

		public bool HasExplicitValue
		{
			get
			{
				return this.currentValue != null || PropertyStore.klb((ElementNode2)this, FieldKey.I);
			}
		}

		public string Value
		{
			get
			{
				// Any assigned value, even an empty string, hides the StFgC() value; only null
				// falls back to it.
				return this.currentValue ?? this.StFgC();
			}
			set
			{
				this.currentValue = value;
			}
		}

		public string Placeholder
		{
			get
			{
				return PropertyStore.Z((ElementNode2)this, FieldKey.Mh);
			}
			set
			{
				PropertyStore.Z((ElementNode2)this, FieldKey.Mh, value, false);
			}
		}

		public bool Required
		{
			get
			{
				return PropertyStore.kld((ElementNode2)this, FieldKey.BA);
			}
			set
			{
				PropertyStore.Z((ElementNode2)this, FieldKey.BA, value);
			}
		}

		public bool ReadOnly
		{
			get
			{
				return PropertyStore.kld((ElementNode2)this, FieldKey.eh);
			}
			set
			{
				PropertyStore.Z((ElementNode2)this, FieldKey.eh, value);
			}
		}

		public int SelectionStart
		{
			get
			{
				return this.selectionStart;
			}
			set
			{
				// Both selection setters go through SetSelection and keep the other end and the
				// direction, so the same clamping applies.
				this.SetSelection(value, this.selectionEnd, this.direction);
			}
		}

		public int SelectionLength
		{
			get
			{
				return this.selectionEnd;
			}
			set
			{
				this.SetSelection(this.selectionStart, value, this.direction);
			}
		}

		public string DirectionName
		{
			get
			{
				return this.direction.ToString().ToLowerInvariant();
			}
		}

		public override ContainerBase Clone(ContainerContext context, bool deep)
		{
			FieldBase field = (FieldBase)base.Clone(context, deep);
			field.dirty = this.dirty;
			field.currentValue = this.currentValue;
			field.direction = this.direction;
			field.selectionStart = this.selectionStart;
			field.selectionEnd = this.selectionEnd;
			return field;
		}

		public void Select(int start, int end, string direction = null)
		{
			// Forward is passed as the default when the direction string is converted.
			this.SetSelection(start, end, Convert2.Z<FieldBase.SelectionDirection>(direction, FieldBase.SelectionDirection.Forward));
		}

		public void SelectAll()
		{
			this.SetSelection(0, (this.Value ?? string.Empty).Length, FieldBase.SelectionDirection.Forward);
		}

		/// <summary>
		/// Example: with the flag set and MaxLength 5, a 6-character value sets the second state;
		/// with MinLength 3, a 2-character value sets the third. An empty value never sets the
		/// third state and is left to Required.
		/// </summary>
		protected override void Validate(v3 state)
		{
			int num = ((this.Value != null) ? this.Value : string.Empty).Length;
			int num2 = this.MaxLength;
			int num3 = this.MinLength;
			state.Z(this.Required && num == 0);
			state.U(this.dirty && num2 > -1 && num > num2);
			state.b(this.dirty && num > 0 && num < num3);
			base.Validate(state);
		}

		protected override bool IsBlank()
		{
			return !this.ReadOnly && !ChildEnumerator.irk(this);
		}

		protected void WriteTo(q3 writer, string name)
		{
			// The value is written under StFgZ(); a second entry is written only when the label
			// property is non-empty.
			writer.Z(((ElementBase2)this).StFgZ(), this.Value, name);
			string text = PropertyStore.Z((ElementNode2)this, FieldKey.Q);
			if (!string.IsNullOrEmpty(text))
			{
				writer.Z(text, ((ControlBase)this).QwFgC().ToString().ToLowerInvariant(), StringTable.Z(-1806729415));
			}
		}

		private void SetSelection(int start, int end, FieldBase.SelectionDirection direction)
		{
			// End is clamped to the value length first, then start is pulled down to end. On
			// "abc", Select(1, 10) gives 1..3 and Select(5, 2) gives 2..2; negative values are not
			// raised.
			int num = (this.Value ?? string.Empty).Length;
			if (end > num)
			{
				end = num;
			}
			if (end < start)
			{
				start = end;
			}
			this.selectionStart = start;
			this.selectionEnd = end;
			this.direction = direction;
		}

		internal override void Reset()
		{
			// The assigned value is cleared first, so the int.MaxValue selection clamps to the
			// length of the StFgC() fallback and puts the caret at its end.
			this.Value = null;
			this.Select(int.MaxValue, int.MaxValue, null);
		}

		private bool dirty;

		private string currentValue;

		private FieldBase.SelectionDirection direction;

		private int selectionStart;

		private int selectionEnd;

		internal enum SelectionDirection : byte
		{
			None,
			Forward,
			Backward
		}
	}
}

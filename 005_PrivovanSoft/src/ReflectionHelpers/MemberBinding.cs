/*
 * Groups one member's name, type, getter and setter accessors and value descriptor into a single
 * object. All five values are set once through the constructor. The private setters mean that,
 * once built, an instance cannot be changed from outside this class.
 */
namespace ReflectionHelpers
{
	/// <summary>
	/// Описание члена: имя, тип и связанные с ним объекты.
	/// </summary>
	internal class MemberBinding
	{
		private string _name;
		private global::System.Type _type;
		private Accessors.MemberAccessor _getter;
		private Descriptors.ValueDescriptor _descriptor;
		private Accessors.MemberAccessor _setter;

		/// <summary>
		/// Each argument is stored as given, with no checks, so a null getter, setter or descriptor
		/// stays null. Callers must test for it before use.
		/// </summary>
		public MemberBinding(string name, global::System.Type type, Accessors.MemberAccessor getter, Descriptors.ValueDescriptor descriptor, Accessors.MemberAccessor setter)
		{
			Name = name;
			Type = type;
			Getter = getter;
			Descriptor = descriptor;
			Setter = setter;
		}

		public string Name
		{
			get
			{
				return this._name;
			}
			private set
			{
				this._name = value;
			}
		}

		public global::System.Type Type
		{
			get
			{
				return this._type;
			}
			private set
			{
				this._type = value;
			}
		}

		public Accessors.MemberAccessor Getter
		{
			get
			{
				return this._getter;
			}
			private set
			{
				this._getter = value;
			}
		}

		public Descriptors.ValueDescriptor Descriptor
		{
			get
			{
				return this._descriptor;
			}
			private set
			{
				this._descriptor = value;
			}
		}

		public Accessors.MemberAccessor Setter
		{
			get
			{
				return this._setter;
			}
			private set
			{
				this._setter = value;
			}
		}
	}
}

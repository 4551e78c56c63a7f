using System.Text;
using System.Collections.Generic;

namespace cyvera.rtf
{
	/// <summary>
	/// Base class for objects that contain other objects.
	/// </summary>
	public abstract class RtfContent : RtfRenderable
	{
		#region Fields

		protected List<RtfRenderable> content;

		#endregion
		#region Constructors

		protected RtfContent ()
		{
			content = new List <RtfRenderable> ();
		}
		#endregion

		#region Public properties
		
		/// <summary>
		/// Returns child object at the specified position.
		/// </summary>
		public RtfRenderable this [int index]
		{
			get { return GetItem (index); }
		}
		
		/// <summary>
		/// Returns number of child object.
		/// </summary>
		public int ItemCount
		{
			get { return this.content.Count; }
		}
		
		#endregion

		#region Protected methods

		/// <summary>
		/// Returns null instead of throwing for an out-of-range index, so callers must check the
		/// result.
		/// </summary>
		protected RtfRenderable GetItem (int index)
		{
			if (index > -1 && index < ItemCount)
				return content [index];
			
			return null;
		}
		#endregion

		internal void ContentClear ()
		{
			this.content.Clear ();
		}

		#region Internal methods

		/// <summary>
		/// Null children are dropped, so Render never meets a null item through this path.
		/// </summary>
		internal protected void AddItem (RtfRenderable obj)
		{
			if (obj != null)
				content.Add (obj);
		}
		#endregion
		
		#region RtfRenderable Members

		/// <summary>
		/// Children render in insertion order; that order is the order of the output text.
		/// </summary>
		internal override void Render (RtfState state, StringBuilder sb)
		{
			for (int i = 0; i < ItemCount; i++) {
				RtfRenderable r = this [i];
				r.Render (state, sb);
			}
		}
		#endregion
	}
}

/*
 * Holds a mutable record of integer attributes, an IsClosed flag and a PathBounds value. Eight
 * fields are private and reached only through Get/Set pairs, while the rest are public and set
 * directly. CopyFrom overwrites one node with another's whole state, and CreateArray builds an
 * array whose slots all hold fresh nodes.
 */
namespace Clipping {
	
	internal class PathNode {
		private int ordinal;
		
		private int priority;
		
		private int offset;
		
		private int phase;
		
		private int stride;
		
		private int anchor;
		
		private int extent;
		
		private int tier;
		
		internal int Score;
		
		internal int Scale;
		
		internal int Flags;
		
		internal int Count;
		
		internal bool IsClosed;
		
		internal int Mark;
		
		internal int Side;
		
		internal int Winding;
		
		internal int Bound;
		
		internal int Group;
		
		internal int Sign;
		
		internal PathBounds Bounds;
		
		internal PathNode() {
		}
		
		/// <summary>
		/// Overwrites all twenty fields with those of a, including the private ones that other code
		/// can reach only through setters. Bounds is assigned as is, not cloned. A null a throws on
		/// its first field read.
		/// </summary>
		internal void CopyFrom(Clipping.PathNode a) {
			this.ordinal = a.ordinal;
			this.priority = a.priority;
			this.offset = a.offset;
			this.phase = a.phase;
			this.stride = a.stride;
			this.anchor = a.anchor;
			this.extent = a.extent;
			this.tier = a.tier;
			this.Score = a.Score;
			this.Scale = a.Scale;
			this.Flags = a.Flags;
			this.Count = a.Count;
			this.IsClosed = a.IsClosed;
			this.Mark = a.Mark;
			this.Side = a.Side;
			this.Winding = a.Winding;
			this.Bound = a.Bound;
			this.Group = a.Group;
			this.Sign = a.Sign;
			this.Bounds = a.Bounds;
		}
		
		public int GetOrdinal() {
			return this.ordinal;
		}
		
		public void SetOrdinal(int a) {
			this.ordinal = a;
		}
		
		public int GetPriority() {
			return this.priority;
		}
		
		public void SetPriority(int a) {
			this.priority = a;
		}
		
		public int GetOffset() {
			return this.offset;
		}
		
		public void SetOffset(int a) {
			this.offset = a;
		}
		
		public int GetPhase() {
			return this.phase;
		}
		
		public void SetPhase(int a) {
			this.phase = a;
		}
		
		public int GetStride() {
			return this.stride;
		}
		
		public void SetStride(int a) {
			this.stride = a;
		}
		
		public int GetAnchor() {
			return this.anchor;
		}
		
		public void SetAnchor(int a) {
			this.anchor = a;
		}
		
		public int GetExtent() {
			return this.extent;
		}
		
		public void SetExtent(int a) {
			this.extent = a;
		}
		
		public int GetTier() {
			return this.tier;
		}
		
		public void SetTier(int a) {
			this.tier = a;
		}
		
		/// <summary>
		/// Reads the public Flags field, which has no matching setter, so writers assign Flags
		/// directly.
		/// </summary>
		public int GetFlags() {
			return this.Flags;
		}
		
		/// <summary>
		/// Unlike a bare new PathNode[a], every slot gets its own new node, so no element is null.
		/// A negative a throws before allocating, and zero gives an empty array.
		/// </summary>
		internal static Clipping.PathNode[] CreateArray(int a) {
			if ((a < 0)) {
				throw new System.ArgumentOutOfRangeException(Messages.se(""));
			}
			Clipping.PathNode[] b = new Clipping.PathNode[a];
			int c = 0;
			for (; (c < b.Length); c = (c + 1)) {
				b[c] = new Clipping.PathNode();
			}
			return b;
		}
	}
}

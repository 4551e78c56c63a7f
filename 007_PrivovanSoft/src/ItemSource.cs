internal abstract partial class ItemSource
{
	private sealed partial class SingleItemEnumerator : System.Collections.Generic.IEnumerable<G0>, System.Collections.IEnumerable, System.Collections.Generic.IEnumerator<G0>, System.Collections.IEnumerator, System.IDisposable
	{
		/// <summary>
		/// Records the starting state in Z and the creating thread's id in C; GetEnumerator checks
		/// both before reusing this object.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
		public SingleItemEnumerator(int state)
		{
			this.Z = state;
			this.C = global::System.Environment.CurrentManagedThreadId;
		}

		[System.Diagnostics.DebuggerHidden]
		void System.IDisposable.Dispose()
		{
			// State -2 lets GetEnumerator on the same thread hand this instance out again instead
			// of allocating a new one.
			this.Z = -2;
		}

		bool System.Collections.IEnumerator.MoveNext()
		{
			// At most one item comes out: state 0 produces y and moves to 1, the next call ends
			// the sequence, and any other state returns false.
			switch (this.Z)
			{
				case 0:
					this.Z = -1;
					// A null y makes the sequence empty rather than yielding null.
					if (this.y == null)
					{
						break;
					}
					this.u = this.y;
					this.Z = 1;
					return true;
				case 1:
					this.Z = -1;
					break;
			}
			return false;
		}

		G0 System.Collections.Generic.IEnumerator<G0>.Current
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return this.u;
			}
		}

		[System.Diagnostics.DebuggerHidden]
		void System.Collections.IEnumerator.Reset()
		{
			throw new System.NotSupportedException();
		}

		object System.Collections.IEnumerator.Current
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return this.u;
			}
		}

		[System.Diagnostics.DebuggerHidden]
		System.Collections.Generic.IEnumerator<G0> System.Collections.Generic.IEnumerable<G0>.GetEnumerator()
		{
			ItemSource.SingleItemEnumerator enumerator;
			if (this.Z == -2 && this.C == global::System.Environment.CurrentManagedThreadId)
			{
				this.Z = 0;
				enumerator = this;
			}
			else
			{
				enumerator = new ItemSource.SingleItemEnumerator(0);
			}
			// U is copied into y on both paths, so the item is whatever U holds when GetEnumerator
			// runs.
			enumerator.y = this.U;
			return enumerator;
		}

		[System.Diagnostics.DebuggerHidden]
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return ((global::System.Collections.Generic.IEnumerable<G0>)this).GetEnumerator();
		}
	}
}

/*
 * Enumerates the entries of a DefinedNames through its INames indexer, using 1-based positions.
 * Position 0 is before the first entry, and valid positions run from 1 to the Count captured at
 * construction.
 */
using System;
using System.Collections;

namespace cyvera.Core
{
	public class DefinedNamesEnumerator : IEnumerator
	{
		DefinedNames dnames;
		int position;
		int lastIndex;

		public DefinedNamesEnumerator(DefinedNames definednames)
		{
			dnames = definednames;
			position = 0;
			lastIndex = definednames.Count;
		}

		public Object Current
		{
			get
			{
				if (position <= 0)
					throw new InvalidOperationException();
				if (position > lastIndex)
					throw new InvalidOperationException();
				return ((INames)dnames)[position];
			}
		}

		public bool MoveNext()
		{
			position++;
			if (position > lastIndex)
			{
				// Position is clamped to Count+1, so repeated MoveNext calls after the end keep
				// Current throwing.
				position = lastIndex + 1;
				return false;
			}
			return true;
		}

		public void Reset()
		{
			position = 0;
		}
	}
}

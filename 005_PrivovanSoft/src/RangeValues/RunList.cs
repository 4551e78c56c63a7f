using System;
using System.Collections;
using System.Reflection;

namespace RangeValues
{
	/// <summary>
	/// Character run formatting properties.
	/// </summary>
	[DefaultMember("Item")]
	internal class RunList : ICloneable
	{
		/// <summary>
		/// Character count.
		/// </summary>
		int charCounter;
		/// <summary>
		/// Runs ordered by their start position.
		/// </summary>
		ArrayList items;

		#region Constructors & destructor
		/// <summary>
		/// Initializes a new instance of the RunList class with the specified character count.
		/// </summary>
        /// <param name="charCount">Character count.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public RunList(int charCount)
		{
			charCounter = charCount;
			items = new ArrayList(); 
		}
		#endregion

        #region Index
        /// <summary>
        /// Gets the run count.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public int RunCount()
		{
			return items.Count;
		}

        /// <summary>
        /// Gets the run at the specified index.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public Run RunAt(int i)
		{
			return items[i] as Run;
        }
        #endregion

        #region InsertRangeUpdate
        /// <summary>
        /// Updates character run properties collection after text insertion.
        /// </summary>
        /// <param name="aInsertionStart">Text insert start position.</param>
        /// <param name="aFlags">Zero also shifts runs starting at the insertion point; a positive value is the count of characters removed after the inserted text.</param>
        /// <param name="aCharsInserted">Count of text inserted.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void ShiftFrom(int aInsertionStart, int aFlags, int aCharsInserted)
		{
			if (aCharsInserted == 0)
				return;

			// An insertion point equal to charCounter is allowed; it appends at the end of the
			// text.
			if (aInsertionStart < 0 || aInsertionStart > charCounter)
				return;

			// The count grows before the runs are checked, so an empty run list still records the
			// new length.
			charCounter += aCharsInserted;

			if (items == null)
				return;

			int arrayCount = items.Count;

			for (int i = 0; i < arrayCount; i++)
			{
				// With zero, a run starting exactly at the insertion point moves right, so the
				// inserted text takes the formatting of the run before it. Example: inserting 3
				// chars at 5 moves a run at 5 to 8.
				if (aFlags == 0)
				{
					if (RunAt(i).GetStart() >= aInsertionStart)
					{
						RunAt(i).SetStart(RunAt(i).GetStart() + aCharsInserted);
					}
				}
				else if (RunAt(i).GetStart() > aInsertionStart)
				{
					RunAt(i).SetStart(RunAt(i).GetStart() + aCharsInserted);
				}
			}

			// The removed characters come right after the inserted block, and the runs have
			// already been shifted by then.
			if (aFlags > 0)
				DeleteRange(aInsertionStart + aCharsInserted, aFlags);
		}


		/// <summary>
		/// Normalizes character runs by removing runs which refer to the same region. Assumes that the property
		/// array was not empty and rule of the thumb is that always runs right can be removed in favor of the left runs with 
		/// the same properties.
		/// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Normalize()
		{
			int count = this.RunCount();
			// Walks from right to left, so RemoveAt(i) only shifts entries that were already
			// visited. Each run is compared with its left neighbour, so the left one always
			// survives.
			for ( int i = count-1; i > 0; i-- )
			{
				if ( this.RunAt(i).GetValue() == this.RunAt(i-1).GetValue() )
				{
					items.RemoveAt(i);
				}
				else
				{
					if ( this.RunAt(i).GetStart() == this.RunAt(i-1).GetStart() )
					{
						//Runs starting at the same position: keep the left one.
						items.RemoveAt(i);
					}
				}
			}
			// A single run that starts at or past the end of the text covers no characters, so
			// nothing is lost by dropping it.
			if ( this.RunCount() == 1 && this.RunAt(0).GetStart() >= this.charCounter )
			{
				//If only one left and overlaps, removed it too.
				items.RemoveAt(0);
			}
		}
		#endregion

		#region RemoveRangeUpdate
		/// <summary>
		/// Updates the character run properties collection after text removale.
		/// </summary>
		/// <param name="aStart">Remove range start.</param>
		/// <param name="aCharsRemoved">Count of characters removed.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void DeleteRange(int aStart, int aCharsRemoved)
		{
            if (items == null)
                return;

            if (aStart < 0 || aStart >= charCounter)
                return;

            // Clamps the removal to the end of the text. Example: charCounter 10, aStart 8, count
            // 5 gives count 2.
            if (aStart + aCharsRemoved > charCounter)
                aCharsRemoved = this.charCounter - aStart;
            int count = items.Count;
            // Walks from right to left, so RemoveAt(i) leaves the unvisited lower indices
            // unchanged.
            int i = count - 1;
            int lastUsedFontIndex = charCounter - 1;
            bool updated = false;

            while (i >= 0)
            {
                Run it = this.RunAt(i);
                int itemStart = it.GetStart();
                // A run starting at or after the end of the removed range moves left by the
                // removed count. Example: removing 3 chars at 2 moves a run at 7 to 4.
                if (aStart + aCharsRemoved <= itemStart)
                {
                    lastUsedFontIndex = itemStart - aCharsRemoved;
                    this.RunAt(i).SetStart(lastUsedFontIndex); updated = true;
                    i--;
                }
                else if (aStart < itemStart && itemStart < aStart + aCharsRemoved)
                {
                    // lastUsedFontIndex holds the start of the nearest run to the right that was
                    // already placed, or charCounter - 1 if there is none.
                    if (lastUsedFontIndex == aStart)
                    { items.RemoveAt(i); updated = true; i--; continue; }
                    lastUsedFontIndex = aStart;
                    this.RunAt(i).SetStart(lastUsedFontIndex); updated = true;
                    i--;
                }
                else if (itemStart >= lastUsedFontIndex)
                {
                    if (i > 0 || this.RunCount() > 1)
                    { items.RemoveAt(i); updated = true; i--; }
                    else
                    { i--; }
                }
                else
                {
                    i--; //no need to update this run
                }
            }

            //Remember the removal.
            charCounter -= aCharsRemoved;

            if (updated) Normalize();
		}
		#endregion
		#region RemoveRuns
		/// <summary>
		/// Removes all runs but the first one and sets the character count.
		/// </summary>
		/// <param name="charCount">New character count.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ResetRuns(int charCount)
		{
			int runsCount = RunCount();
			if (runsCount > 1)
			{
				// Removes from the end so that the indices still to be removed stay valid; the
				// first run is always kept.
				for (int i = runsCount - 1; i > 0; i--)
					items.RemoveAt(i);
			}
			charCounter = charCount;
		}
		#endregion
		#region AppendRun
		/// <summary>
		/// Add new run.
		/// </summary>
		/// <param name="runStart">Run start.</param>
		/// <param name="runFormatting">Index of run formatting.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void AddRun(int runStart, int runFormatting)
		{
			items.Add(new Run(runStart, runFormatting));
        }
        #endregion

        #region RangeFontNameUpdate
        /// <summary>
        /// Update font name index within range.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetRangeValue(int aStart, int aCharCount, int aFontNameRef, int aFontIndex)
        {
            // Only runs that start inside [aStart, aStart + aCharCount) change value. A run
            // starting before aStart is not split, so the part of it inside the range keeps its
            // old value.
            if (aStart < 0 || aStart >= charCounter)
                return;

            int count = this.RunCount();
            bool fontNameChange = false;
            for (int i = 0; i < count; i++)
            {
                Run item = this.RunAt(i);
                if (item.GetStart() >= aStart && item.GetStart() < aStart + aCharCount && item.GetValue() != aFontNameRef)
                {
                    item.SetValue(aFontNameRef);
                    fontNameChange = true;
                }
            }

            // Recoloured runs may now equal a neighbour, which Normalize merges away.
            if (fontNameChange) Normalize();
        }
        #endregion
        #region CloneAndEquals
        /// <summary>
        /// Clones instance of the RunList class.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public object Clone()
		{
			RunList res = new RunList(this.charCounter);
			for (int i=0,count = this.RunCount();i<count;i++)
			{
				// Runs are cloned one by one, so changing a run in the copy does not touch this
				// list.
				res.items.Add(this.RunAt(i).Clone());
			}
			return res;
		}

		/// <summary>
		/// Determines whether the specified object has the same character count and runs.
		/// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
		{
			if (obj == null || this.GetType() != obj.GetType())
			{
				return false;    
			}
			RunList arg = (RunList) obj;
			// Lists with identical runs but different text lengths are not equal.
			if (arg.charCounter != this.charCounter)
			{
				return false;
			}
            int count = this.RunCount();
			if (arg.RunCount() != count)
			{
				return false; 
			}
			for (int i=0;i<count;i++)
			{
				if (!this.RunAt(i).Equals(arg.RunAt(i)))
				{
					return false;
				}
			}
            return true;
		}

		/// <summary>
		/// Gets hash code for the instance of the RunList.
		/// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override int GetHashCode()
		{
			// The default unchecked arithmetic lets the multiply by 33 wrap on overflow without
			// throwing. Start, count and runs all feed the hash, matching the fields compared in
			// Equals.
			int hash = this.charCounter;
            int count = this.RunCount();
			hash = (33 * hash) + count;
			hash += (hash >> 5);
			for (int i=0;i<count;i++)
			{
				hash = (33 * hash) + this.RunAt(i).GetHashCode();
				hash += (hash >> 5);
			}
			return hash;
        }
        #endregion

        #region GetFontNameRef
        /// <summary>
        /// Gets font name ref for the specified character.
        /// </summary>
        /// <param name="chIndex">Character index.</param>
        /// <param name="defaultValue">If  it is not set.</param>
        /// <returns>Value of the run covering the character.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ValueAt(int chIndex, int defaultValue)
        {
            int count = this.RunCount();
            int res = defaultValue;
            // Relies on the runs being ordered by start, so the last run starting at or before
            // chIndex wins. With no runs, or a chIndex before the first run, defaultValue is
            // returned.
            for (int i = 0; i < count; i++)
            {
                if (this.RunAt(i).GetStart() > chIndex)
                    break;
                res = this.RunAt(i).GetValue();
            }
            return res;
        }
        #endregion
        #region SetIfFF
        /// <summary>
        /// Applies a property change to a range of characters.
        /// </summary>
        /// <param name="start">Start position of the applied properties.</param>
        /// <param name="charCount">Character count of the applied properties.</param>
        /// <param name="defaultValue">If  it is not set.</param>
        /// <param name="prop">Property value object.</param>
        /// <param name="setValueFunc">Sets a specific property in the CharacterPropertiesItem.</param>
        /// <returns>-1 if runs were updated, -2 if nothing changed, otherwise the new value of the whole text.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int TransformRange(int start, int charCount, int defaultValue, object prop, cyvera.Core.SetFontProperty setValueFunc)
        {
            // A start equal to charCounter is let through; only a start past the end reports no
            // change.
            if (start > charCounter)
                return -2;

            int property = defaultValue;
            int newPropValue = defaultValue;
            int runStart = 0;
            int count = RunCount();
            int i = 0;
            int runEnd = start + charCount;
            bool updated = false;
            int retVal = -2;

            // An empty range changes nothing, except on empty text at position 0, where the new
            // value is reported for the whole text without adding runs.
            if (runEnd == start)
            {
                if (start == 0 && charCounter == 0)
                {
                    newPropValue = setValueFunc(property, prop);
                    if (newPropValue != property)
                        retVal = newPropValue;
                }
                return retVal;
            }

            while (i < count)
            {
                Run item = this.RunAt(i);
                // Runs before start only record the value in force at start, so it can be restored
                // later.
                if (item.GetStart() < start)
                {
                    newPropValue = item.GetValue();
                    runStart = item.GetStart();
                    property = newPropValue;
                    i++;
                }
                else if (item.GetStart() == start)
                {
                    property = item.GetValue();

                    newPropValue = setValueFunc(property, prop);

                    runStart = item.GetStart();

                    if (newPropValue != property)
                    {
                        item.SetValue(newPropValue);

                        updated = true;
                    }
                    i++;
                }
                else if (runStart < start)
                {
                    newPropValue = setValueFunc(property, prop);

                    runStart = start;

                    if (newPropValue != property)
                    {
                        items.Insert(i, new Run(start, newPropValue));

                        updated = true;

                        count++;
                    }

                    i++;
                }
                else if (item.GetStart() >= runEnd)
                {
                    if (item.GetStart() > runEnd && newPropValue != property)
                    {
                        items.Insert(i, new Run(runEnd, property));

                        updated = true;
                    }
                    break;
                }
                else
                {
                    property = item.GetValue();

                    newPropValue = setValueFunc(property, prop);

                    runStart = item.GetStart();

                    if (newPropValue != property)
                    {
                        item.SetValue(newPropValue);

                        updated = true;
                    }
                    i++;
                }

                // The list has run out before runEnd is reached, so the split at start and the
                // restore at runEnd are appended here instead.
                if (i == count)
                {
                    if (runStart < start)
                    {
                        newPropValue = setValueFunc(property, prop);

                        runStart = start;

                        if (newPropValue != property)
                        {
                            items.Add(new Run(start, newPropValue));
                            updated = true;
                            count++;
                            i++;
                        }
                    }

                    if (runEnd < charCounter && runStart < runEnd && newPropValue != property)
                    {
                        items.Add(new Run(runEnd, property));
                        updated = true;
                        count++;
                        i++;
                    }
                }
            }

            // No runs at all: the whole text has defaultValue, so the range gets a run at start
            // and, if the range ends before the text does, a run at runEnd restores the default.
            if (!updated && count == 0)
            {
                //Need to update hte whole collection
                newPropValue = setValueFunc(property, prop);

                if (newPropValue != property)
                {
                    items.Add(new Run(start, newPropValue));

                    updated = true;

                    if (runEnd < charCounter)
                        items.Add(new Run(runEnd, property));

                    retVal = -1;
                }
                else
                {
                    retVal = -2;
                }
            }
            else
            {
                if (updated)
                    retVal = -1;
            }

            if (retVal == -1)
            {
                Normalize();

                // A lone run at 0 covers the whole text, so it is turned into the return value (-2
                // stays as the meaning "no change" only if that value equals defaultValue) and
                // removed. A lone later run equal to the default is redundant.
                if (RunCount() == 1)
                {
                    if (this.RunAt(0).GetStart() == 0)
                    {
                        //The single run covers the whole text: report its value and remove it.
                        if (defaultValue != this.RunAt(0).GetValue())
                            retVal = this.RunAt(0).GetValue();
                        items.RemoveAt(0);
                    }
                    else if (this.RunAt(0).GetValue() == defaultValue)
                    {
                        items.RemoveAt(0);
                    }
                }
            }
            return retVal;
        }
        #endregion

        #region ReplaceRangeUpdate
        /// <summary>
        /// Replaces range in RunList collection.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int SetValueAt(int start, int prop, int charPropertyDefault)
        {
            // Returns the start of the run after the one set at start, or -1 when there is none or
            // start is outside the text.
            if (start >= charCounter)
                return -1;

            int count = RunCount();

            int lastPropertyIndex = charPropertyDefault;

            int i = 0;

            while (i < count)
            {
                Run item = this.RunAt(i);

                if (item.GetStart() == start)
                {
                    item.SetValue(prop);
                    return (i < count - 1 ? this.RunAt(i + 1).GetStart() : -1);
                }
                else if (item.GetStart() < start)
                {
                    lastPropertyIndex = item.GetValue();
                }
                else // item start > start here
                {
                    // A new run is inserted only if the value in force at start differs from prop,
                    // so no duplicate neighbour is created.
                    if (lastPropertyIndex != prop)
                    {
                        items.Insert(i, new Run(start, prop));
                        count++;
                        i++;
                    }
                    return this.RunAt(i).GetStart();
                }
                i++;
            }

            // start lies after every run. A run is appended only when the value in force there
            // differs from prop.
            if (lastPropertyIndex != prop)
            {
                //Range should be expanded at the end of the last item.
                AddRun(start, prop);
            }

            return -1;
        }
		#endregion
	}
}

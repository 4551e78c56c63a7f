/*
 * Lazily yields running totals over strings and numbers taken from ackt, through a hand-written
 * state machine in ChargeEnumerator. Each string is split into items by the current track's text
 * method, and each item adds a scaled amount and yields the new total. Numbers change the total
 * without yielding. State 0 is the first call, 1 resumes after a yielded item, and -3 marks an
 * open inner enumerator that the finally block disposes if MoveNext exits by exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

#nullable enable

internal sealed partial class ChargeCalculator : ContentCollection
{
	private sealed partial class ChargeEnumerator : Object, IEnumerable<double>, IEnumerable, IEnumerator<double>, IDisposable, IEnumerator
	{
		[DebuggerHidden]
		public ChargeEnumerator(int state)
		{
			this.state = state;

			threadId = Environment.CurrentManagedThreadId;
		}

		bool IEnumerator.MoveNext()
		{
			bool finished = false;
			try
			{
				ChargeCalculator calculator = this.acky;
				bool resume = false;
				switch (this.state)
				{
					case 0:
						this.state = -1;
						this.currentTrack = calculator.amae().amkb().mne(out this.scale);
						if (this.currentTrack == null)
						{
							finished = true;
							return false;
						}

						// A zero scale from mne is treated as 1.0, so totals are not all scaled to
						// zero.
						if (this.scale == 0.0)
						{
							this.scale = 1.0;
						}

						this.total = 0.0;
						DataValue value = bug.thr(calculator.ackt());
						IEnumerable<DataValue> values;
						// A single string is wrapped in a one-element array so both shapes share
						// the loop; any other value is cast to TokenArray.
						if (!(value is StringValue single))
						{
							values = (TokenArray)value;
						}
						else
						{
							values = new DataValue[1] { single };
						}

						this.enumerator = values.GetEnumerator();
						this.state = -3;
						break;

					case 1:
						this.state = -3;
						// Before moving on, the item just yielded adds akfi, plus akfj when alzt
						// is set, times akfk.
						double spacing = this.currentItem.alzt() ? calculator.amae().amkb().akfj() : 0.0;
						this.total += (calculator.amae().amkb().akfi() + spacing) * calculator.amae().amkb().akfk();
						this.currentItem = default(csz);
						this.index++;
						resume = true;
						break;

					default:
						finished = true;
						return false;
				}

				while (true)
				{
					if (resume)
					{
						if (this.index < this.items.Length)
						{
							this.currentItem = this.items[this.index];
							this.total += this.currentItem.alzs() * this.scale * calculator.amae().amkb().akfk();
							this.result = this.total;
							this.state = 1;
							finished = true;
							return true;
						}

						this.items = null;
						resume = false;
					}

					if (!this.enumerator.MoveNext())
					{
						break;
					}

					DataValue current = this.enumerator.Current;
					if (current is StringValue text)
					{
						this.items = this.currentTrack.__n3c2ea8425fbc5e8243ce2ccd(text);
						this.index = 0;
						resume = true;
					}
					else if (current is NumberValue number)
					{
						// Numbers shift the total by minus value/1000 times scale and akfk; e.g.
						// 250 with scale 12 and akfk 1 subtracts 3.
						this.total += -number.tkf() / 1000.0 * this.scale * calculator.amae().amkb().akfk();
					}
				}

				this.aclg();
				this.enumerator = null;
				finished = true;
				return false;
			}
			finally
			{
				if (!finished)
				{
					((IDisposable)this).Dispose();
				}
			}
		}
	}
}

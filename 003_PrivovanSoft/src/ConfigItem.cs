/*
 * Stores a text value for a chart element in one of two places: in the element's own dictionary as
 * a one-item array under ipf, or as one slot of a names array shared through its container, at the
 * position the element holds in the container's ikc array. GetIndex finds that position, and the
 * getter, setter, ClearIndexed, EnsureEntry and CopyFrom all choose between the two places from
 * it. ClearIndexed moves a shared slot back into the element's own array. EnsureEntry moves the
 * element's own value, or a generated unique name, into the shared array. CopyFrom always leaves
 * the copy with its own one-item array.
 */
using System;
using System.Linq;

internal abstract partial class ConfigItem : ChartElement
{
      /// <summary>
      /// The editor collection is created once here, from this element and b, and GetEditor hands
      /// back that same instance each time.
      /// </summary>
      private protected ConfigItem(ChainedHashMap a, string b) : base(a)
      {
            this.tys = new ElementCollection2(this, b);
      }

      public ElementCollection2 GetEditor()
      {
            
            return (ElementCollection2)this.tys;
      }

      /// <summary>
      /// The getter and setter both forward to the same generated member, so they read and write
      /// one stored value.
      /// </summary>
      public bool IsEnabled()
      {
            
            return __n63fc90fd4928eb94d0672db8();
      }

      public void SetEnabled(bool a)
      {
            __n63fc90fd4928eb94d0672db8(a);
      }

      /// <summary>
      /// The getter and setter pass the same argument 2 to mln, so they touch the same setting.
      /// </summary>
      public bool IsRequired()
      {
            
            return this.mln(2);
      }

      public void SetRequired(bool a)
      {
            this.mln(a, 2);
      }

      public string GetLabel()
      {
            
            return (string)__n2859e645f5754c59979e9f55();
      }

      public void SetLabel(string a)
      {
            __n2859e645f5754c59979e9f55(a);
      }

      /// <summary>
      /// Returns null when akew() gives no container dictionary. Returns -1 when the container has
      /// no ikc array. Otherwise returns the position of this element's pqd() in that array, which
      /// may also be -1. Callers use GetValueOrDefault(-1), so null and -1 both mean "not indexed".
      /// </summary>
      private protected int? GetIndex()
      {
            var map = akew();
            if (map != null)
            {
                  TokenArray list = (TokenArray)PropertyLookup.acds(map, PropertyKey.ikc, true, ValueKind.Array);
                  if (list == null)
                  {
                        return new int?(-1);
                  }

                  return new int?(list.IndexOf(tyr.pqd()));
            }

            return null;
      }

      private protected string GetStringValue()
      {
            // An own ipf array takes priority over any shared slot. Only its first item is read,
            // and a non-string first item gives null.
            var single = PropertyLookup.acds(tyr, PropertyKey.ipf, true, ValueKind.Array) as TokenArray;
            if (single != null)
            {
                  var value = TagHelpers.mht(single, 0, true, ValueKind.String) as StringValue;
                  if (value == null)
                  {
                        
                        return null;
                  }

                  
                  return value.ToString();
            }
            else
            {
                  var num = GetIndex().GetValueOrDefault(-1);
                  if (num > -1)
                  {
                        // acdq walks a chain of dictionaries from tyr, and the first one yielding
                        // a TokenArray through the selector supplies the shared names. An index
                        // past its end or a non-string item gives null.
                        var names = Enumerable.FirstOrDefault<TokenArray>(Enumerable.OfType<TokenArray>((System.Collections.IEnumerable)Enumerable.Select<ChainedHashMap, DataValue>(PropertyLookup.acdq(tyr, false), new System.Func<ChainedHashMap, DataValue>(ValueSelectors.yee.yem))));
                        if (names != null)
                        {
                              var value2 = TagHelpers.mht(names, num, true, ValueKind.String) as StringValue;
                              if (value2 != null)
                              {
                                    
                                    return value2.ToString();
                              }
                        }

                        return null;
                  }

                  
                  return null;
            }
      }

      private protected void SetStringValue(string a)
      {
            // Null or empty text is rejected before anything is changed.
            if (string.IsNullOrEmpty(a))
            {
                  throw ExceptionFactory.aksc(Messages.qrh(-835690990));
            }

            var num = GetIndex().GetValueOrDefault(-1);
            if (num > -1)
            {
                  var names = Enumerable.FirstOrDefault<TokenArray>(Enumerable.OfType<TokenArray>((System.Collections.IEnumerable)Enumerable.Select<ChainedHashMap, DataValue>(PropertyLookup.acdq(tyr, false), new System.Func<ChainedHashMap, DataValue>(ValueSelectors.yee.yen))));
                  // With no shared array yet, an empty one is created and stored on the container
                  // from akew(), not on this element, so sibling elements can find it.
                  if (names == null)
                  {
                        names = TokenArray.CreateEmpty();
                        akew()[PropertyKey.ipf] = names;
                  }

                  // The element's own value is dropped, so that the shared slot is the only place
                  // the text lives once this method returns.
                  tyr.Remove(PropertyKey.ipf);
                  // Pads the shared array until index num exists. Each filler is the formatted
                  // template with suffix 1, 2, 3 and so on, taking the first suffix that no
                  // existing item matches. For example, with num 3 and a count of 1, three fillers
                  // are added, giving a count of 4, and then slot 3 is overwritten below.
                  while (num >= names.Count)
                  {
                        var candidate = new ConfigItem.NameCandidate();
                        int suffix = 0;
                        do
                        {
                              candidate.yec = StringValue.pjm(string.Format(Messages.qrh(-835460053), suffix = suffix + 1));
                        }
                        while (names.Any(new System.Func<DataValue, bool>(candidate.yed)));
                        names.Add(candidate.yec);
                  }

                  names[num] = StringValue.pjm(a);
            }
            else
            {
                  tyr[PropertyKey.ipf] = TokenArray.CreateFromArray(new StringValue[]
                  {
                        StringValue.pjm(a)
                  });
            }
      }

      internal override void ClearIndexed()
      {
            // Runs only when the element has no own value yet, so an existing own array is never
            // replaced.
            if (!tyr.ContainsKey(PropertyKey.ipf))
            {
                  var num = GetIndex().GetValueOrDefault(-1);
                  if (num > -1)
                  {
                        var names = Enumerable.FirstOrDefault<TokenArray>(Enumerable.OfType<TokenArray>((System.Collections.IEnumerable)Enumerable.Select<ChainedHashMap, DataValue>(PropertyLookup.acdq(tyr, false), new System.Func<ChainedHashMap, DataValue>(ValueSelectors.yee.yeo))));
                        if (names != null)
                        {
                              // The entry is taken out of the shared array at this element's
                              // index, which shifts every later name down by one. A non-string
                              // entry is removed without being kept.
                              if (num < names.Count)
                              {
                                    var entry = TagHelpers.mht(names, num, true, ValueKind.String);
                                    names.RemoveAt(num);
                                    var value = entry as StringValue;
                                    if (value != null)
                                    {
                                          tyr[PropertyKey.ipf] = TokenArray.CreateFromArray(new StringValue[]
                                          {
                                                value
                                          });
                                    }
                              }
                        }
                  }
            }

            // The base class runs last, after the shared slot has been read, because that read
            // depends on the element's index.
            base.ClearIndexed();
      }

      private protected override void EnsureEntry(ChainedHashMap a)
      {
            // The base class runs first, so that GetIndex below sees the element's position after
            // the base step.
            base.EnsureEntry(a);
            var num = GetIndex().GetValueOrDefault(-1);
            if (num > -1)
            {
                  var state = new ConfigItem.EntryState();
                  state.ydz = null;
                  // An existing own value is taken out of the element, so it is moved rather than
                  // copied into the shared array.
                  var single = PropertyLookup.acds(tyr, PropertyKey.ipf, true, ValueKind.Array) as TokenArray;
                  if (single != null)
                  {
                        tyr.Remove(PropertyKey.ipf);
                        state.ydz = (StringValue)TagHelpers.mht(single, 0, true, ValueKind.String);
                  }

                  var names = Enumerable.FirstOrDefault<TokenArray>(Enumerable.OfType<TokenArray>((System.Collections.IEnumerable)Enumerable.Select<ChainedHashMap, DataValue>(PropertyLookup.acdq(tyr, false), new System.Func<ChainedHashMap, DataValue>(ValueSelectors.yee.yep))));
                  // A missing shared array is created on the dictionary a passed in by the caller.
                  if (names == null)
                  {
                        names = TokenArray.CreateEmpty();
                        a[PropertyKey.ipf] = names;
                  }

                  // With no own value to move, a unique name is generated in the same way as in
                  // SetStringValue: the first suffix from 1 upward whose text no existing item
                  // matches.
                  if (state.ydz == null)
                  {
                        int suffix = 0;
                        do
                        {
                              state.ydz = StringValue.pjm(string.Format(Messages.qrh(-835460053), suffix = suffix + 1));
                        }
                        while (Enumerable.Any<DataValue>(names, new System.Func<DataValue, bool>(state.yeb)));
                  }

                  // The name is appended at the end of the shared array, not written at index num.
                  names.Add(state.ydz);
            }
      }

      private protected override void CopyFrom(ChartLayer a)
      {
            base.CopyFrom(a);
            // Values from the source that are PdfNode instances are mapped into this element's
            // context before they are stored. Any other value is assigned as it is.
            var context = ((PdfNode)tyr).__nf4d0480e335075e9089aa0a7();
            // jaw and idk are looked up with inheritance enabled on the source, so a value
            // inherited by the source becomes an own value on the copy.
            var first = Enumerable.FirstOrDefault<DataValue>(Enumerable.OfType<DataValue>((System.Collections.IEnumerable)Enumerable.Select<ChainedHashMap, DataValue>(PropertyLookup.acdq(PropertyAccess.mfh(a), true), new System.Func<ChainedHashMap, DataValue>(ValueSelectors.yee.yeq))));
            if (first != null)
            {
                  PropertyAccess.mfh(this)[PropertyKey.jaw] = ((first as PdfNode) != null) ? ValueMapper.mdb((PdfNode)first, context).__nf4d0480e335075e9089aa0a7(false) : first;
            }

            var second = Enumerable.FirstOrDefault<DataValue>(Enumerable.OfType<DataValue>((System.Collections.IEnumerable)Enumerable.Select<ChainedHashMap, DataValue>(PropertyLookup.acdq(PropertyAccess.mfh(a), true), new System.Func<ChainedHashMap, DataValue>(ValueSelectors.yee.yer))));
            if (second != null)
            {
                  PropertyAccess.mfh(this)[PropertyKey.idk] = ((second as PdfNode) != null) ? ValueMapper.mdb((PdfNode)second, context).__nf4d0480e335075e9089aa0a7(false) : second;
            }

            // When the source has its own ipf array, a mapped copy of it is used and the
            // shared-slot path is skipped.
            var single = PropertyLookup.acds(PropertyAccess.mfh(a), PropertyKey.ipf, true, ValueKind.Array) as TokenArray;
            if (single != null)
            {
                  tyr[PropertyKey.ipf] = ValueMapper.mdb(single, context).__nf4d0480e335075e9089aa0a7(false);
                  return;
            }

            // Otherwise the source's shared slot at its own index is copied into a one-item array
            // on this element. An out-of-range index or a non-string slot leaves nothing.
            var num = ((ConfigItem)a).GetIndex().GetValueOrDefault(-1);
            if (num > -1)
            {
                  var names = Enumerable.FirstOrDefault<TokenArray>(Enumerable.OfType<TokenArray>((System.Collections.IEnumerable)Enumerable.Select<ChainedHashMap, DataValue>(PropertyLookup.acdq(PropertyAccess.mfh(a), false), new System.Func<ChainedHashMap, DataValue>(ValueSelectors.yee.yes))));
                  if (names != null && num < names.Count)
                  {
                        var value = TagHelpers.mht(names, num, true, ValueKind.String) as StringValue;
                        if (value != null)
                        {
                              tyr[PropertyKey.ipf] = TokenArray.CreateFromArray(new StringValue[]
                              {
                                    value
                              });
                        }
                  }
            }
      }

      private sealed partial class EntryState
      {
            public EntryState()
            {
            }
      }

      private sealed partial class NameCandidate
      {
            public NameCandidate()
            {
            }
      }

      [System.Serializable]
      private sealed partial class ValueSelectors
      {
            static ValueSelectors()
            {
                  yee = new ValueSelectors();
            }

            public ValueSelectors()
            {
            }
      }
}

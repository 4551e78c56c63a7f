/*
 * Presents the ikc array of a FontEntryCollection as a typed list of font nodes. Items are wrapped
 * from their dictionaries when they are read. Inserts and removals edit the array directly and
 * report the change in entry count back to the owning collection through thw. Enumeration captures
 * the version counter ymt and the array count at the start, and fails if either changes while
 * iterating. The Add methods are Insert at the current Count, so they share the same checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[System.Runtime.InteropServices.ComVisible(false)]
internal sealed partial class EntryList2 : ListBase<FontNodeBase>, System.Collections.IList, System.Collections.ICollection, System.Collections.IEnumerable, System.Collections.Generic.IList<FontNodeBase>, System.Collections.Generic.ICollection<FontNodeBase>, System.Collections.Generic.IEnumerable<FontNodeBase>
{
      internal EntryList2(FontEntryCollection a)
      {
            // xwa is the owning collection. Its dictionary holds the array this list edits, and it
            // receives every count change.
            xwa = a;
      }

      [System.Runtime.CompilerServices.SpecialName]
      internal override ParentedNode GetWrappedList()
      {
            
            return (TokenArray)PropertyLookup.acds(PropertyAccess.mfh(xwa), PropertyKey.ikc, ValueKind.Array);
      }

      private protected override System.Collections.Generic.IEnumerable<FontNodeBase> EnumerateItems()
      {
            
            return Enumerate(true);
      }

      /// <summary>
      /// Iteration is lazy, and each step checks the captured version and count before reading the
      /// next item, so a change made between steps throws.
      /// </summary>
      internal System.Collections.Generic.IEnumerable<FontNodeBase> Enumerate(bool a)
      {
            var list = (TokenArray)GetWrappedList();
            int version = ymt;
            int count = list.Count;
            // With a true and xxl() non-zero, the same items are yielded, but each one is also
            // tallied first. A leaf entry adds 1 when its kind is not Unspecified, and a container
            // adds the number of its entries that pass the xwp filter.
            if (a && ChartContext.xxl() != 0)
            {
                  int total = 0;
                  for (int index = 0; index < count; index++)
                  {
                        if (version != ymt || count != list.Count)
                        {
                              throw ExceptionFactory.aksj();
                        }

                        var item = FontNodeBase.mgc((ChainedHashMap)TagHelpers.mhr(list, index, ValueKind.Dictionary));
                        if (item is IFontEntry)
                        {
                              IFontEntry entry = (IFontEntry)item;
                              if (PropertyAccess.mfh(entry).pqd().ampy() != NodeKind2.Unspecified)
                              {
                                    total++;
                                    if (total > 2147483647)
                                    {
                                          throw new CountOverflowError();
                                    }
                              }
                        }
                        else
                        {
                              total += Enumerable.Count<IFontEntry>(Enumerable.Where<IFontEntry>(Enumerable.OfType<IFontEntry>(((FontEntryCollection)item)
                              .thw(false)), new Func<IFontEntry, bool>(EntryFilters.xwn.xwp)));
                              if (total > 2147483647)
                              {
                                    throw new CountOverflowError();
                              }
                        }

                        yield return item;
                  }

                  yield break;
            }

            for (int index = 0; index < count; index++)
            {
                  if (version != ymt || count != list.Count)
                  {
                        throw ExceptionFactory.aksj();
                  }

                  yield return FontNodeBase.mgc((ChainedHashMap)TagHelpers.mhr(list, index, ValueKind.Dictionary));
            }
      }

      private protected override FontNodeBase GetElementAt(int a)
      {
            // When xxl() is zero, the item is wrapped straight from the dictionary at index a.
            // Otherwise the base class lookup is used.
            if (ChartContext.xxl() == 0)
            {
                  var item = FontNodeBase.mgc((ChainedHashMap)TagHelpers.mhr(PropertyAccess.mfh(this), a, ValueKind.Dictionary));
                  
                  return item;
            }
            else
            {
                  var item = base.GetElementAt(a);
                  
                  return item;
            }
      }

      private protected override void InsertItem(int a, FontNodeBase b)
      {
            if (b == null)
            {
                  throw new System.ArgumentNullException(Messages.qrh(-835442063));
            }

            // A node for which mgc() returns non-null is refused, so a node can't be inserted a
            // second time without first being removed.
            if (b.mgc() != null)
            {
                  throw ExceptionFactory.aksa(b.GetType().Name, Messages.qrh(-835442054));
            }

            PropertyAccess.mfh(this).Insert(a, PropertyAccess.mfh(b).__nf4d0480e335075e9089aa0a7(true));
            // After the node is inserted, its iqh entry is pointed at the owning collection's
            // dictionary.
            PropertyAccess.mfh(b)[PropertyKey.iqh] = PropertyAccess.mfh(xwa).__nf4d0480e335075e9089aa0a7(true);
            // The count reported is the number of entries in an inserted container, or 1 for a
            // single entry.
            xwa.thw((b as FontEntryCollection)?.thw(false).Count() ?? 1);
      }

      private protected override void RemoveItem(int a)
      {
            var item = GetElementAt(a);
            // The node's iqh link is removed before the array slot is. The negative count mirrors
            // InsertItem: minus a container's entry count, or -1 for a single entry.
            PropertyAccess.mfh(item).Remove(PropertyKey.iqh);
            PropertyAccess.mfh(this).RemoveAt(a);
            xwa.thw(-(item as FontEntryCollection)?.thw(false).Count() ?? -1);
      }

      public IFontEntry AddNew()
      {
            
            return InsertNew(Count);
      }

      public IFontEntry InsertNew(int a)
      {
            var entry = IFontEntry.ampo();
            Insert(a, entry);
            
            return entry;
      }

      public FontEntryCollection AddNewContainer()
      {
            
            return InsertNewContainer(Count);
      }

      public FontEntryCollection InsertNewContainer(int a)
      {
            var container = FontEntryCollection.alkv(false);
            Insert(a, container);
            
            return container;
      }

      public FontNodeBase AddCopy(FontNodeBase a)
      {
            
            return InsertCopy(Count, a);
      }

      public FontNodeBase InsertCopy(int a, FontNodeBase b)
      {
            if (b == null)
            {
                  throw new System.ArgumentNullException(Messages.qrh(-835686282));
            }

            // The clone is made in the context of the wrapped array, so it is created ready to
            // live in this list's document.
            var copy = b.__nb76f2e9ba0ac48661e7faa75(((PdfNode)GetWrappedList())
            .__nf4d0480e335075e9089aa0a7(), true);
            Insert(a, copy);
            // akee, mgd and aked are compared and set again after the insert, so the copy ends up
            // matching b on them whatever the insert left behind.
            if (!object.Equals(copy.akee(), b.akee()))
            {
                  copy.mgc(b.akee());
            }

            if (!object.Equals(copy.mgd(), b.mgd()))
            {
                  copy.mgd(b.mgd());
            }

            if (copy.aked() != b.aked())
            {
                  copy.mgc(b.aked());
            }

            
            return copy;
      }

      [System.Serializable]
      private sealed partial class EntryFilters
      {
            static EntryFilters()
            {
                  xwn = new EntryFilters();
            }

            public EntryFilters()
            {
            }
      }
}

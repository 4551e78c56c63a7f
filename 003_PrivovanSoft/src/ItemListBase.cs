/*
 * Produces the References held under ife in the yca dictionary, which can be a single Name or an
 * array of them.
 */
using System.Collections.Generic;

[System.Runtime.InteropServices.ComVisible(false)]
internal abstract partial class ItemListBase : System.Collections.Generic.IList<Reference>, System.Collections.Generic.ICollection<Reference>, System.Collections.Generic.IEnumerable<Reference>, System.Collections.IEnumerable
{
      /// <summary>
      /// The ife value is read again on every step. If it is replaced by a different object, set to
      /// null after the first read, changes length, or ybz changes, the enumeration throws. A value
      /// that is null from the start yields nothing. A single name yields one Reference at index 0.
      /// Otherwise each array element's GetParent() must be a PropertyKey, or a mismatch error is
      /// thrown.
      /// </summary>
      private IEnumerable<Reference> EnumerateReferences()
      {
            int version = ybz;
            int count = -1;
            int index = -1;
            DataValue current = null;
            while (true)
            {
                  DataValue value = PropertyLookup.acds(yca, PropertyKey.ife, true, ValueKind.Name, ValueKind.Array);
                  if (!object.ReferenceEquals(current, value))
                  {
                        if (current != null)
                        {
                              throw ExceptionFactory.aksj();
                        }

                        current = value;
                  }
                  else if (value == null)
                  {
                        yield break;
                  }

                  PropertyKey key = current as PropertyKey;
                  if (key != null)
                  {
                        yield return Reference.tra(key, yca, 0);
                        yield break;
                  }

                  TokenArray array = (TokenArray)current;
                  if (count != array.Count)
                  {
                        if (count != -1)
                        {
                              throw ExceptionFactory.aksj();
                        }

                        count = array.Count;
                  }

                  if (version != ybz)
                  {
                        throw ExceptionFactory.aksj();
                  }

                  if (++index >= count)
                  {
                        yield break;
                  }

                  PropertyKey name = array[index].GetParent() as PropertyKey;
                  if (name == null)
                  {
                        throw ValidationFailure.CreateMismatch(array, index, array[index].GetParent(), ValueKind.Name);
                  }

                  yield return Reference.tra(name, yca, index);
            }
      }
}

internal sealed partial class ItemChain : System.Collections.Generic.IEnumerable<FontFile>, System.Collections.IEnumerable
{
      /// <summary>
      /// wex is the key and never changes. The four item slots can each be set or left null.
      /// </summary>
      public ItemChain(string a)
      {
            this.wex = a;
      }

      public string GetKey()
      {
            
            return this.wex;
      }

      public FontFile GetDefaultItem()
      {
            
            return wey;
      }

      public void SetDefaultItem(FontFile a)
      {
            
            wey = a;
      }

      public FontFile GetItemA()
      {
            
            return wez;
      }

      public void SetItemA(FontFile a)
      {
            
            wez = a;
      }

      public FontFile GetItemB()
      {
            
            return wfa;
      }

      public void SetItemB(FontFile a)
      {
            
            wfa = a;
      }

      public FontFile GetItemAB()
      {
            
            return wfb;
      }

      public void SetItemAB(FontFile a)
      {
            
            wfb = a;
      }

      /// <summary>
      /// Tries the most specific slot first: AB when a and b are both true, then A when a is true,
      /// then B when b is true, and the default slot last. For example, with a and b both true, AB
      /// null, A null and B set, the result is B. The default may itself be null.
      /// </summary>
      public FontFile PickItem(bool a, bool b)
      {
            if (a & b)
            {
                  if (GetItemAB() != null)
                  {
                        
                        return GetItemAB();
                  }
            }

            if (a)
            {
                  if (GetItemA() != null)
                  {
                        
                        return GetItemA();
                  }
            }

            if (b)
            {
                  if (GetItemB() != null)
                  {
                        
                        return GetItemB();
                  }
            }

            
            return GetDefaultItem();
      }

      /// <summary>
      /// Yields only slots that are set, in the order default, A, B, AB, so the sequence can hold
      /// zero to four items.
      /// </summary>
      System.Collections.Generic.IEnumerator<FontFile> System.Collections.Generic.IEnumerable<FontFile>.GetEnumerator()
      {
            if (GetDefaultItem() != null)
            {
                  yield return GetDefaultItem();
            }

            if (GetItemA() != null)
            {
                  yield return GetItemA();
            }

            if (GetItemB() != null)
            {
                  yield return GetItemB();
            }

            if (GetItemAB() != null)
            {
                  yield return GetItemAB();
            }
      }

      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
      {
            
            return ((System.Collections.Generic.IEnumerable<FontFile>)this).GetEnumerator();
      }
}

/*
 * Extension helpers for INamedNodeMap: comparing two maps by length and entry hash codes, and
 * emptying a map from its end.
 */
using System;

internal static class TreeExtensions2
{
   /// <summary>
   /// Maps match when their lengths are equal and every entry in the first has an entry in the
   /// second with an equal hash code. Matching goes by hash code only, and one entry in the second
   /// map can satisfy several entries in the first.
   /// </summary>
   public static bool HasSameMembers(this INamedNodeMap first, INamedNodeMap second)
   {
      if (first.Length == second.Length)
      {
         foreach (EntryItem item in first)
         {
            bool found = false;
            foreach (EntryItem other in second)
            {
               found = (item.GetHashCode() == other.GetHashCode());
               if (found)
               {
                  break;
               }
            }
            if (!found)
            {
               return false;
            }
         }
         return true;
      }
      return false;
   }

   public static INamedNodeMap ClearLastEntries(this INamedNodeMap map)
   {
      if (map == null)
      {
         throw new ArgumentNullException(EmbeddedStrings.GetString(-1352025797));
      }
      // Removes the last entry by its name until Length reaches 0, then returns the same map.
      while (map.Length > 0)
      {
         string name = map[map.Length - 1].Name;
         map.RemoveNamedItem(name);
      }
      return map;
   }
}

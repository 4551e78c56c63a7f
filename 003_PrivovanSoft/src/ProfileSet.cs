internal sealed partial class ProfileSet : ProfileBase, System.Collections.IList, System.Collections.ICollection, System.Collections.IEnumerable, System.Collections.Generic.IList<ContentBase>, System.Collections.Generic.ICollection<ContentBase>, System.Collections.Generic.IEnumerable<ContentBase>
{
      /// <summary>
      /// The five getters return the stored ycl to ycp fields as they are. Any of them may be null.
      /// </summary>
      public ProfileBase GetFirst()
      {
            
            return ycl;
      }

      public ProfileBase GetSecond()
      {
            
            return ycm;
      }

      public ProfileBase GetThird()
      {
            
            return ycn;
      }

      public ProfileBase GetFourth()
      {
            
            return yco;
      }

      public ProfileBase GetFifth()
      {
            
            return ycp;
      }
}

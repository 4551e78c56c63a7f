internal sealed partial class PresetItem : ContentBase
{
      private PresetItem(ChainedHashMap a) : base(a)
      {
            // Each preset gets its own string list, bound to this item, and GetStore returns that
            // same instance.
            this.yet = new StringArrayList(this);
      }

      [System.Runtime.CompilerServices.SpecialName]
      public override ElementKind2 GetKind()
      {
            
            return ElementKind2.ubw;
      }

      public StringArrayList GetStore()
      {
            
            return yet;
      }

      /// <summary>
      /// Starts from an empty dictionary with iur set to itj and wraps it through yeu.
      /// </summary>
      internal static PresetItem CreatePreset()
      {
            var map = ChainedHashMap.CreateEmpty();
            map[PropertyKey.iur] = PropertyKey.itj;
            
            return yeu(map);
      }
}

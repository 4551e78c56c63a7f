/*
 * Wraps an IndexSource with a fixed index array, and on each Rebuild chooses the active array.
 * That is either the base array itself or one derived from it by IndexHelper.Z in mode 1 or 2. The
 * mode comes from the row source's value for the refreshed base.Z; the two-argument Rebuild also
 * consults the flag table. Dimensions and item lookup go to the source, and subclasses supply the
 * transforms. The constructor leaves ActiveIndexes unset, so Rebuild must run before MapIndex.
 */
using System;
using System.Runtime.CompilerServices;

#nullable disable
namespace PrivovanSoft.Document;

internal abstract class IndexMapView : MappedElement, IMappedView, IIndexProvider, IIndexSourceBase
{
  private static readonly string[][] names;
  protected internal IndexSource Source;
  protected internal int[] ActiveIndexes;
  protected internal int[] BaseIndexes;
  private RowSource rowSource;
  private FlagTable flagTable;

  public IndexMapView(IndexSource source, int[] indexes, LayerSetup setup)
    : base(source)
  {
    // The array needs exactly as many entries as the source reports through foFgC; otherwise
    // ArgumentException is thrown.
    if (indexes.Length != ((IIndexSourceBase) source).foFgC())
      throw new ArgumentException();
    this.Source = source;
    this.BaseIndexes = indexes;
    this.rowSource = setup.m;
    this.flagTable = setup.b;
  }

  [SpecialName]
  public virtual int ColumnCount() => this.Source.ColumnCount();

  [SpecialName]
  public virtual int RowCount() => this.Source.RowCount();

  public static string[][] GetNames() => IndexMapView.names;

  public virtual int MapIndex(int index) => this.ActiveIndexes[index];

  public abstract ItemSlot Transform(int first, int second, int third, QuadNode node, ItemSlot slot);

  public abstract int GetIndex(int index);

  public abstract ItemSlot TransformRange(int first, int second, int third, QuadNode node, ItemSlot slot);

  public override QuadNode GetItem(int first, int second) => ((IIndexProvider) this.Source).GetItem(first, second);

  public override void Rebuild(int first, int second)
  {
    ((IIndexSourceBase) this.Source).Rebuild(first, second);
    // base.Z is refreshed after the source rebuilds, so the row-source and flag lookups below use
    // the current value.
    base.Z = this.foFgy();
    int num;
    // A row-source value of 0 keeps the base indexes, and any other value hands the choice to the
    // flag table.
    if ((int) ((BlockSource) this.rowSource).ToFgu(base.Z) == 0)
    {
      num = 0;
    }
    else
    {
      // At most the first three positions are checked. For example, a foFgC of 5 gives num1 = 3,
      // while a foFgC of 2 gives num1 = 2.
      int num1 = ((IIndexSourceBase) this.Source).foFgC() > 3 ? 3 : ((IIndexSourceBase) this.Source).foFgC();
      int num2 = 0;
      for (int index = 0; index < num1; ++index)
        num2 += this.flagTable.g6FgZ(base.Z, index) ? 1 : 0;
      // If every checked flag is set, the value becomes 3 and selects mode 1. If none is set, mode
      // 2 is selected. A mix throws: num1 = 2 with one flag set gives 1, which falls to the
      // default branch.
      switch (num2 > 0 && num2 == num1 ? 3 : num2)
      {
        case 0:
          num = 2;
          break;
        case 3:
          num = 1;
          break;
        default:
          throw new ArgumentException(StringTable.Z(-1806868627) + base.Z.ToString());
      }
    }
    // Mode 0 assigns the BaseIndexes reference itself, so both fields then point at the same
    // array.
    switch (num)
    {
      case 0:
        this.ActiveIndexes = this.BaseIndexes;
        break;
      case 1:
        this.ActiveIndexes = IndexHelper.Z(this.BaseIndexes, 1, (int[]) null);
        break;
      case 2:
        this.ActiveIndexes = IndexHelper.Z(this.BaseIndexes, 2, (int[]) null);
        break;
      default:
        throw new ArgumentException(StringTable.Z(-1806872017) + base.Z.ToString());
    }
  }

  /// <summary>
  /// Unlike the two-argument overload, the row-source value is used directly as the mode (0, 1 or
  /// 2) without looking at the flag table, and any other value throws.
  /// </summary>
  public override void Rebuild()
  {
    ((IIndexSourceBase) this.Source).Rebuild();
    base.Z = this.foFgy();
    switch ((int) ((BlockSource) this.rowSource).ToFgu(base.Z))
    {
      case 0:
        this.ActiveIndexes = this.BaseIndexes;
        break;
      case 1:
        this.ActiveIndexes = IndexHelper.Z(this.BaseIndexes, 1, (int[]) null);
        break;
      case 2:
        this.ActiveIndexes = IndexHelper.Z(this.BaseIndexes, 2, (int[]) null);
        break;
      default:
        throw new ArgumentException(StringTable.Z(-1806872017) + base.Z.ToString());
    }
  }
}

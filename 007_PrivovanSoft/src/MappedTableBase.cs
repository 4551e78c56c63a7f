/*
 * Wraps a CellTable and forwards index and cell requests to it, letting subclasses map indexes,
 * transform points, check ranges and act on every cell produced. GetCellAt fetches each cell from
 * the wrapped table, then passes it with its second index to OnCellCreated before returning it.
 * Create is the factory and always returns a FloorDecoder.
 */
using System.Data;
using System.Text;
using SkiaSharp;
using Svg.Skia;

internal abstract class MappedTableBase : DelegatingNodeBase, IPointMapper, IIndexSource, ICodec2
{
  /// <summary>
  /// A reference to the outer <see cref="CellTable"/> object.
  /// </summary>
  protected internal CellTable inner;

  public MappedTableBase( CellTable table ) : base( table )
  {
    this.inner = table;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public virtual int GetFirstIndex()
  {
    // The first index is read through the wrapped table's IIndexSource implementation, while
    // GetSecondIndex calls the table directly.
    return ( ( IIndexSource )this.inner ).GetFirstIndex();
  }

  /// <summary>
  /// A static table of three rows of four embedded strings; the first row's fourth entry is null,
  /// so readers must allow for null. GetLookupTable returns this shared array itself, so a change
  /// made through it is seen by every caller.
  /// </summary>
  private static readonly string[][] lookupTable = new string[][]
  {
    new string[]
    {
      EmbeddedStrings.GetString(-1351893450),
      EmbeddedStrings.GetString(-1351894737),
      EmbeddedStrings.GetString(-1351894680),
      null
    },

    new string[]
    {
      EmbeddedStrings.GetString(-1351893059),
      EmbeddedStrings.GetString(-1351894802),
      EmbeddedStrings.GetString(-1351894233),
      EmbeddedStrings.GetString(-1351894489)
    }, 

    new string[]
    {
      EmbeddedStrings.GetString(-1351893234),
      EmbeddedStrings.GetString(-1351894441),
      EmbeddedStrings.GetString(-1351894384),
      EmbeddedStrings.GetString(-1351894285)
    }
  };

  [System.Runtime.CompilerServices.SpecialName]
  public virtual int GetSecondIndex()
  {
    return this.inner.GetSecondIndex();
  }

  public static string[][] GetLookupTable() => MappedTableBase.lookupTable;

  public virtual CellValue GetCellAt( int first,
                           int second )
  {
    CellValue cell = ( ( IIndexSource )this.inner ).GetCellAt( first, second );
    // OnCellCreated runs after the wrapped table builds the cell and before the cell is returned,
    // so each cell handed out here has passed through the subclass hook.
    this.OnCellCreated( cell, second );
    return cell;
  }

  protected internal abstract void OnCellCreated( CellValue cell,
                                          int second );

  public static MappedTableBase Create( CellTable table,
                                ComponentSet components )
  {
    // The components argument goes only to the FloorDecoder constructor.
    return new FloorDecoder( table, components );
  }

  public abstract int MapIndex( int index );

  public abstract StatisticsBase TransformPointInverse( int index,
                            StatisticsBase value );

  public abstract StatisticsBase TransformPoint( int index,
                            StatisticsBase value );

  public abstract bool IsInRange( int first,
                              int second );
}

using System;
using System.Collections;

/// <summary>An abstract class for collection of types with three ushort members.</summary>
internal abstract class RangeCollectionBase : IEnumerable
{
  /// <summary>
  /// Subclasses build the concrete item, and Deserialize relies on this for every stored triple.
  /// </summary>
  internal abstract IntTriple CreateItem(int first, int second, int third);

  /// <summary>A collection to store data.</summary>
  internal ArrayList records = new ArrayList();

  internal RangeCollectionBase()
  {
  }

  /// <summary>Adds the specified object to the collection.</summary>
  /// <param name="item">The specified object.</param>
  internal void Add(IntTriple item)
  {
    this.records.Add(item);
  }

  /// <summary>Gets serialized collection.</summary>
  internal object[] Serialize()
  {
    // Output is [count, flat array of first, second and third per item]; values above 65535 are
    // truncated, so 70000 becomes 4464.
    ArrayList arrayList = new ArrayList();
    foreach (IntTriple item in this.records)
      arrayList.AddRange(new object[3]
      {
        (ushort) item.first,
        (ushort) item.second,
        (ushort) item.third
      });
    return new object[2]
    {
      (ushort) this.records.Count,
      (object[]) arrayList.ToArray(typeof (object))
    };
  }

  /// <summary>Creates collection with specified data.</summary>
  /// <param name="data">The specified data.</param>
  internal void Deserialize(object[] data)
  {
    // Entries must be boxed ushort values; unboxing a boxed int here throws InvalidCastException.
    int count = (ushort) data[0];
    object[] items = (object[]) data[1];
    // Appends to the existing records without clearing them; the flat array needs at least 3 ×
    // count entries.
    for (int index = 0; index < count; ++index)
    {
      ushort first = (ushort) items[index * 3];
      ushort second = (ushort) items[index * 3 + 1];
      ushort third = (ushort) items[index * 3 + 2];
      this.records.Add(this.CreateItem(first, second, third));
    }
  }

  /// <summary>Gets the number of elements contained in the collection.</summary>
  public int Count()
  {
    return this.records.Count;
  }

  /// <summary>Removes all data from the collection.</summary>
  public void Clear()
  {
    this.records.Clear();
  }

  /// <summary>Removes the element at the specified index from the collection.</summary>
  /// <param name="index">The index of element to remove. </param>
  public void RemoveAt(int index)
  {
    this.records.RemoveAt(index);
  }

  /// <summary>Returns an enumerator that iterates through the collection.</summary>
  /// <returns>A System.Collections.IEnumerator that can be used to iterate through the collection.</returns>
  public IEnumerator GetEnumerator()
  {
    return this.records.GetEnumerator();
  }

  /// <summary>Returns true if data with specified index find in the collection.</summary>
  /// <param name="value">Element index.</param>
  /// <returns>The result of the search.</returns>
  internal bool ContainsFirst(int value)
  {
    // Linear scan that matches only the first member.
    foreach (object obj in this.records)
    {
      if (((IntTriple) obj).first == value)
        return true;
    }
    return false;
  }
}

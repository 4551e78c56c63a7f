/*
 * Presents the fH values held in a page writer's map (writer.ljo()) as an editable list, without
 * keeping its own copy. Every read and write fetches the page again from pageSource, passing false
 * for reads and true for AddItem. Reads filter the map keys by a prefix formatted from the page
 * index. AddItem rejects duplicates and stores the field under a key that may carry that prefix,
 * and RemoveItemAt deletes the key whose value is the same object. Count walks the whole filtered
 * sequence on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class FieldCollection : Y5<fH>
{
  internal FieldCollection(Func<bool, Hr> source)
  {
    pageSource = source;
  }

  internal override bH Owner()
  {
    return null;
  }

  private protected override int CountItems()
  {
    return Enumerable.Count(EnumerateItems());
  }

  private protected override bool IsReadOnly()
  {
    return false;
  }

  private protected override IEnumerable<fH> EnumerateItems()
  {
    // A missing page or a missing writer gives an empty sequence rather than an error.
    Hr page = pageSource(false);
    if (page == null)
    {
      return Enumerable.Empty<fH>();
    }

    ContentWriter writer = ((UH)cH.Z(page)).UHFgZ();
    if (writer == null)
    {
      return Enumerable.Empty<fH>();
    }

    int? pageIndex = page.Z();
    if (pageIndex.HasValue)
    {
      string prefix = string.Format(StringDecoder.Z(-1320979839), pageIndex.Value);
      if (page.jwj())
      {
        // When jwj() holds, this page's prefixed keys are kept along with every key that lacks a
        // second fixed prefix.
        return Enumerable.Select(Enumerable.Where(writer.ljo(), (KeyValuePair<TH, fH> entry) => entry.Key.ToString().TrimStart().StartsWith(prefix) || !entry.Key.ToString().TrimStart().StartsWith(StringDecoder.Z(-1320848701))), (KeyValuePair<TH, fH> entry) => entry.Value);
      }

      return Enumerable.Select(Enumerable.Where(writer.ljo(), (KeyValuePair<TH, fH> entry) => entry.Key.ToString().TrimStart().StartsWith(prefix)), (KeyValuePair<TH, fH> entry) => entry.Value);
    }

    return Enumerable.Select(Enumerable.Where(writer.ljo(), (KeyValuePair<TH, fH> entry) => !entry.Key.ToString().TrimStart().StartsWith(StringDecoder.Z(-1320848701))), (KeyValuePair<TH, fH> entry) => entry.Value);
  }

  private protected override void RejectInsert(int index, fH item)
  {
    throw Ns.Z();
  }

  private protected override void InsertAt(int index, fH item)
  {
    // Only appending is allowed: the index must equal Count, so a list of three items accepts only
    // index 3.
    if (index != Count)
    {
      throw Ns.Z();
    }

    AddItem(item);
  }

  private protected override void AddItem(fH item)
  {
    if (item == null)
    {
      throw new ArgumentNullException(StringDecoder.Z(-1320979811));
    }

    Hr page = pageSource(true);
    pr parent = page.jwr();
    if (parent == null)
    {
      throw new NotSupportedException(StringDecoder.Z(-1320979798));
    }

    ContentWriter writer = ((UH)cH.Z(parent)).UHFgZ();
    if (writer == null)
    {
      return;
    }

    // Three checks run in turn: the same object is already in the map, a page in jwn() has a jwt()
    // equal to the field name, or a listed field already has that name. Names compare ordinally,
    // so case matters.
    if (writer.ljo().Any((KeyValuePair<TH, fH> entry) => entry.Value == item))
    {
      throw new ArgumentException(StringDecoder.Z(-1320980144));
    }

    if (page.jwn().Any((Hr other) => other.jwt().Equals(item.mmd(), StringComparison.Ordinal)))
    {
      throw new ArgumentException(StringDecoder.Z(-1320980208));
    }

    if (this.Any((fH field) => field.mmd().Equals(item.mmd(), StringComparison.Ordinal)))
    {
      throw new ArgumentException(StringDecoder.Z(-1320979971));
    }

    int? pageIndex = page.Z();
    // With page index 2 and jwj() false, the key is formatted from 2 and the name; in every other
    // case the bare name is the key.
    writer.ljo().y(TH.Z((pageIndex.HasValue && !page.jwj()) ? string.Format(StringDecoder.Z(-1320980392), pageIndex.Value, item.mmd()) : item.mmd(), (QF)rF.t(), JH.Literal), item);
  }

  private protected override void RemoveItemAt(int index)
  {
    fH target = this[index];
    Hr page = pageSource(false);
    if (page == null)
    {
      return;
    }

    pr parent = page.jwr();
    if (parent == null)
    {
      throw new NotSupportedException(StringDecoder.Z(-1320979798));
    }

    ContentWriter writer = ((UH)cH.Z(parent)).UHFgZ();
    if (writer == null)
    {
      return;
    }

    KeyValuePair<TH, fH> found = Enumerable.FirstOrDefault(Enumerable.Where(writer.ljo(), (KeyValuePair<TH, fH> entry) => entry.Value == target));
    // A target with no matching entry yields the default pair, so nothing is removed.
    if (!found.Equals(default(KeyValuePair<TH, fH>)))
    {
      writer.ljo().D(found.Key);
    }
  }

  public fH AddWithName(string name)
  {
    fH field = fH.mmc(name);
    AddItem(field);
    // esl is incremented only when AddItem did not throw.
    esl++;
    return field;
  }

  public fH AddWithValidatedName(string name)
  {
    if (string.IsNullOrEmpty(name))
    {
      throw new ArgumentNullException(StringDecoder.Z(-1320980375));
    }

    fH field = fH.mlz();
    field.mme();
    field.u(name);
    AddItem(field);
    esl++;
    return field;
  }
}

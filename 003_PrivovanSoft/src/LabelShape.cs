/*
 * A ConfigItem of ElementKind.Button that keeps its data in the map tyr and moves the jaw and idk
 * entries between tyr and the related maps that PropertyLookup.acdq returns. SetFontFlag writes
 * jaw and hwf either on this shape alone or on the parent map and every sibling that
 * ShapeCollection.EnumerateShapes yields under it, then refreshes the affected editors.
 * RenderAppearance builds two ChartModels per ChartTarget: one with the caption text, stored under
 * ChartKey.aght, and one without it, stored under ChartKey.aghs. RenderAll renders Normal first,
 * then Down. New instances come from CreateLabelShape, which stamps each map with a fresh GUID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

internal sealed partial class LabelShape : ConfigItem
{
  private LabelShape(ChainedHashMap a)
    : base(a, Messages.qrh(-835454464))
  {
  }

  public string Text() => this.GetStringValue();

  public void SetText(string a) => this.SetStringValue(a);

  [SpecialName]
  public override ElementKind GetKind() => ElementKind.Button;

  /// <summary>
  /// Fills jaw and idk into tyr before base.ClearIndexed runs, but only where tyr lacks them. Each
  /// value is the first non-null result of the cached selector over the acdq(tyr, false) maps. A
  /// PdfNode is stored as its GetContainerOrWrap(true) result, and any other value is stored as it
  /// is.
  /// </summary>
  internal override void ClearIndexed()
  {
    if (!this.tyr.ContainsKey(PropertyKey.jaw))
    {
      DataValue value = PropertyLookup.acdq(this.tyr, false).Select<ChainedHashMap, DataValue>(LabelShape.FilterCache.trr ?? (LabelShape.FilterCache.trr = new Func<ChainedHashMap, DataValue>(LabelShape.FilterCache.trq.tsb))).OfType<DataValue>().FirstOrDefault<DataValue>();
      if (value != null)
      {
        ChainedHashMap tyr = this.tyr;
        PropertyKey jaw = PropertyKey.jaw;
        PdfNode node = value as PdfNode;
        DataValue copy = node != null ? (DataValue) node.GetContainerOrWrap(true) : value;
        tyr[jaw] = copy;
      }
    }
    if (!this.tyr.ContainsKey(PropertyKey.idk))
    {
      DataValue value = PropertyLookup.acdq(this.tyr, false).Select<ChainedHashMap, DataValue>(LabelShape.FilterCache.trs ?? (LabelShape.FilterCache.trs = new Func<ChainedHashMap, DataValue>(LabelShape.FilterCache.trq.tsc))).OfType<DataValue>().FirstOrDefault<DataValue>();
      if (value != null)
      {
        ChainedHashMap tyr = this.tyr;
        PropertyKey idk = PropertyKey.idk;
        PdfNode node = value as PdfNode;
        DataValue copy = node != null ? (DataValue) node.GetContainerOrWrap(true) : value;
        tyr[idk] = copy;
      }
    }
    base.ClearIndexed();
  }

  /// <summary>
  /// Runs after base.EnsureEntry. It moves jaw, then idk, out of tyr and into map a. The value is
  /// copied only if none of a's acdq maps already satisfies the matching almt/almu predicate. It is
  /// removed from tyr in both cases, so tyr never keeps either key after this call. A missing idk
  /// ends the method early.
  /// </summary>
  private protected override void EnsureEntry(ChainedHashMap a)
  {
    base.EnsureEntry(a);
    if (PropertyLookup.acds(this.tyr, PropertyKey.jaw, true, Array.Empty<ValueKind>()) is DataValue primary)
    {
      if (!PropertyLookup.acdq(a, true).Any<ChainedHashMap>(LabelShape.FilterCache.trt ?? (LabelShape.FilterCache.trt = new Func<ChainedHashMap, bool>(LabelShape.FilterCache.trq.almt))))
      {
        ChainedHashMap target = a;
        PropertyKey jaw = PropertyKey.jaw;
        PdfNode node = primary as PdfNode;
        DataValue copy = node != null ? (DataValue) node.GetContainerOrWrap(true) : primary;
        target[jaw] = copy;
      }
      int num = this.tyr.Remove(PropertyKey.jaw) ? 1 : 0;
    }
    if (!(PropertyLookup.acds(this.tyr, PropertyKey.idk, true, Array.Empty<ValueKind>()) is DataValue secondary))
      return;
    if (!PropertyLookup.acdq(a, true).Any<ChainedHashMap>(LabelShape.FilterCache.tru ?? (LabelShape.FilterCache.tru = new Func<ChainedHashMap, bool>(LabelShape.FilterCache.trq.almu))))
    {
      ChainedHashMap target = a;
      PropertyKey idk = PropertyKey.idk;
      PdfNode node = secondary as PdfNode;
      DataValue copy = node != null ? (DataValue) node.GetContainerOrWrap(true) : secondary;
      target[idk] = copy;
    }
    int num1 = this.tyr.Remove(PropertyKey.idk) ? 1 : 0;
  }

  /// <summary>
  /// True only when the base font value is a PropertyKey other than PropertyKey.iou. A null value
  /// or a value that is not a key gives false.
  /// </summary>
  private protected override bool HasCustomFont()
  {
    PropertyKey key = base.GetFontValue() as PropertyKey;
    return key != null && !PropertyKey.iou.Equals((object) key);
  }

  /// <summary>
  /// With a true, every sibling of this shape under the parent, excluding this one through IsOther,
  /// loses jaw and gets hwf set from the name of its first Normal appearance entry, or
  /// PropertyKey.jcm when that name is empty. This shape's own key is worked out the same way from
  /// its editor. With a false, jaw is dropped and hwf becomes iou, either on the parent and all its
  /// shapes or, when there is no parent, on tyr alone.
  /// </summary>
  private protected override void SetFontFlag(bool a)
  {
    ChainedHashMap parent = this.akew();
    PropertyKey fontKey;
    bool flag = false;
    string s;
    if (a)
    {
      if (parent != null)
      {
        foreach (ChartElement element in ShapeCollection.EnumerateShapes(parent).Where<ChartElement>(new Func<ChartElement, bool>(this.IsOther)))
        {
          int num = PropertyAccess.mfh((ChartNode) element).Remove(PropertyKey.jaw) ? 1 : 0;
          string str = element.aket().addi(ChartTarget.Normal).Where<KeyValuePair<ChartKey, ChartModel>>(LabelShape.FilterCache.trv ?? (LabelShape.FilterCache.trv = new Func<KeyValuePair<ChartKey, ChartModel>, bool>(LabelShape.FilterCache.trq.tsb))).Select<KeyValuePair<ChartKey, ChartModel>, string>(LabelShape.FilterCache.trw ?? (LabelShape.FilterCache.trw = new Func<KeyValuePair<ChartKey, ChartModel>, string>(LabelShape.FilterCache.trq.almv))).FirstOrDefault<string>();
          PropertyAccess.mfh((ChartNode) element)[PropertyKey.hwf] = string.IsNullOrEmpty(str) ? PropertyKey.jcm : PropertyKey.jhc(str);
          flag = true;
        }
      }
      s = this.GetEditor().addi(ChartTarget.Normal).Where<KeyValuePair<ChartKey, ChartModel>>(LabelShape.FilterCache.trx ?? (LabelShape.FilterCache.trx = new Func<KeyValuePair<ChartKey, ChartModel>, bool>(LabelShape.FilterCache.trq.tsc))).Select<KeyValuePair<ChartKey, ChartModel>, string>(LabelShape.FilterCache.trz ?? (LabelShape.FilterCache.trz = new Func<KeyValuePair<ChartKey, ChartModel>, string>(LabelShape.FilterCache.trq.almw))).FirstOrDefault<string>();
      fontKey = string.IsNullOrEmpty(s) ? PropertyKey.jcm : PropertyKey.jhc(s);
      // If at least one sibling was updated, the shared jaw is placed on the parent. Otherwise it
      // lives on tyr, and parent is redirected to tyr so the refresh step below handles only this
      // shape.
      if (flag)
      {
        int num = this.tyr.Remove(PropertyKey.jaw) ? 1 : 0;
        parent[PropertyKey.jaw] = (DataValue) fontKey;
      }
      else
      {
        parent?.Remove(PropertyKey.jaw);
        this.tyr[PropertyKey.jaw] = (DataValue) fontKey;
        parent = this.tyr;
      }
      this.tyr[PropertyKey.hwf] = (DataValue) fontKey;
    }
    else if (parent != null)
    {
      int num = parent.Remove(PropertyKey.jaw) ? 1 : 0;
      foreach (ChartElement element in ShapeCollection.EnumerateShapes(parent))
      {
        int num1 = PropertyAccess.mfh((ChartNode) element).Remove(PropertyKey.jaw) ? 1 : 0;
        PropertyAccess.mfh((ChartNode) element)[PropertyKey.hwf] = (DataValue) PropertyKey.iou;
      }
    }
    else
    {
      int num = this.tyr.Remove(PropertyKey.jaw) ? 1 : 0;
      this.tyr[PropertyKey.hwf] = (DataValue) PropertyKey.iou;
      parent = this.tyr;
    }
    // This is a reference comparison. When parent is tyr, only this shape's editor is refreshed
    // with addk; otherwise each shape under the parent gets aket().addk().
    if (parent == this.tyr)
    {
      this.GetEditor().addk();
    }
    else
    {
      foreach (ChartElement element in ShapeCollection.EnumerateShapes(parent))
        element.aket().addk();
    }
  }

  /// <summary>
  /// After base.CopyFrom, the first PropertyKey that the tsd selector finds across the source's
  /// acdq maps becomes this shape's jaw. If no such key is found, jaw is left untouched.
  /// </summary>
  private protected override void CopyFrom(ChartLayer a)
  {
    base.CopyFrom(a);
    if (!(PropertyLookup.acdq(PropertyAccess.mfh((ChartNode) a), true).Select<ChainedHashMap, DataValue>(LabelShape.FilterCache.tsa ?? (LabelShape.FilterCache.tsa = new Func<ChainedHashMap, DataValue>(LabelShape.FilterCache.trq.tsd))).OfType<PropertyKey>().FirstOrDefault<PropertyKey>() is PropertyKey key))
      return;
    this.tyr[PropertyKey.jaw] = (DataValue) key;
  }

  /// <summary>
  /// Converts a PropertyKey font value with jhc(). Anything else reads as null.
  /// </summary>
  private protected override object GetFontValue() => !(base.GetFontValue() is PropertyKey key) ? (object) null : key.jhc();

  /// <summary>
  /// Only a value equal to PropertyKey.jcm.jhc() sets the flag. Every other value, null included,
  /// clears it.
  /// </summary>
  private protected override void SetFontValue(object a) => this.SetFontFlag(object.Equals(a, (object) PropertyKey.jcm.jhc()));

  /// <summary>
  /// tys.addj() runs before the copy starts. The new label has its own GUID from CreateLabelShape,
  /// and its owner is propagated to context a before CopyFrom fills it.
  /// </summary>
  internal override ChartLayer Duplicate(ChartContext a)
  {
    this.tys.addj();
    LabelShape copy = LabelShape.CreateLabelShape();
    PropertyAccess.mfh((ChartNode) copy).pqd().PropagateOwner(a);
    copy.CopyFrom((ChartLayer) this);
    return copy;
  }

  /// <summary>
  /// Both models share the size given by aloc().plb() and aloc().plc(). The first model gets the
  /// colour pass, the frame pass and the caption; the second gets only the two passes. The target's
  /// stored entries are cleared with a null collection before both models are added.
  /// </summary>
  private void RenderAppearance(ChartTarget a)
  {
    ChartModel textModel = new ChartModel(((PdfNode) ((ChartNode) this).CreateInnerList()).GetContainer(), new PlotSize(this.aloc().plb(), this.aloc().plc()));
    Canvas canvas = textModel.akuw();
    canvas.akva();
    ObjectItem bounds = ObjectItem.trf(textModel.pym());
    // For Down with a non-Centre anchor, the afta colour is darkened to 75% brightness, so a
    // brightness of 0.8 becomes 0.6. If afta is unset or adbr cannot convert it, that first pass
    // is skipped. With a Centre anchor, the colour is used unchanged.
    if (a == ChartTarget.Down)
    {
      if (this.GetEditor().amqg() != AnchorMode.Centre)
      {
        if (this.GetEditor().afta().HasValue)
        {
          ColorValue color = this.GetEditor().afta().Value;
          if (color.adbr(out double hue, out double saturation, out double brightness))
            ChartRenderer.mxi((FontCollector) canvas, bounds, new ColorValue?(ColorValue.adbs(hue, saturation, brightness * 0.75)));
        }
      }
      else
        ChartRenderer.mxi((FontCollector) canvas, bounds, this.GetEditor().afta());
      // The boolean argument is true only for the Down target, and the Normal branch passes false.
      ChartRenderer.mxi((FontCollector) canvas, bounds, this.GetEditor().amqg(), this.GetEditor().amqf(), this.GetEditor().aftb(), this.GetEditor().amqh(), true, this.GetEditor().afta());
    }
    else
    {
      ChartRenderer.mxi((FontCollector) canvas, bounds, this.GetEditor().afta());
      ChartRenderer.mxi((FontCollector) canvas, bounds, this.GetEditor().amqg(), this.GetEditor().amqf(), this.GetEditor().aftb(), this.GetEditor().amqh(), false, this.GetEditor().afta());
    }
    // The caption is drawn only when amqj is non-empty and the area from addi has a positive width
    // (trj) and a positive height (trk).
    if (!string.IsNullOrEmpty(this.GetEditor().amqj()))
    {
      ObjectItem area = this.GetEditor().addi(bounds, out double _);
      if (area.trj() > 0.0 && area.trk() > 0.0)
      {
        using (RenderBatch batch = new RenderBatch())
        {
          batch.mux(FontDefault.Default);
          FontCollector collector = canvas.txs().ajxr((Node2) null);
          batch.mux(this.GetEditor().amqi());
          // When amqk is 0, the text is laid out at size 10 and then scaled to fit 70% of the
          // area. For an area of 100×40 and a run of 50×12: the limits are 70 and 28, so scale =
          // min(1.4, 2.33) = 1.4. Then x = almo + (100 − 70) / 2 = almo + 15, and y = almp + (40 −
          // 16.8) / 2 = almp + 11.6.
          if (this.GetEditor().amqk() == 0.0)
          {
            batch.mux(new FontSpec(this.GetEditor().ajuo().myk(), 10.0));
            batch.mux(this.GetEditor().amqj());
            ColorPair run = batch.mux(0, 0.0);
            double width = run.amtq();
            double height = this.GetEditor().ajuo().myk().agcu().acnu().qvj() * 10.0;
            if (width > 0.0 && height > 0.0)
            {
              // The run is placed at the origin, shifted by aghg and aghh on the vertical axis.
              // The scaling and the placement are then applied together through the matrix set
              // with yls.
              collector.txs(run, new PathPoint(0.0, -run.aghg() + run.aghh()));
              double maxWidth = area.trj() * 0.7;
              double maxHeight = area.trk() * 0.7;
              double scale = Math.Min(maxWidth / width, maxHeight / height);
              double x = area.almo() + Math.Max(0.0, (area.trj() - width * scale) / 2.0);
              double y = area.almp() + Math.Max(0.0, (area.trk() - height * scale) / 2.0);
              // For Down with a Centre anchor, the translation is nudged to x × 1.1 and y × 0.9;
              // for example, x = 20 becomes 22.
              collector.yls(a == ChartTarget.Down && this.GetEditor().amqg() == AnchorMode.Centre ? new MatrixTransform(scale, 0.0, 0.0, scale, x * 1.1, y * 0.9) : new MatrixTransform(scale, 0.0, 0.0, scale, x, y));
            }
          }
          else
          {
            batch.mux(this.GetEditor().ajuo());
            batch.mux(this.GetEditor().amqj());
            PlotSeries clip = collector.txs().ajxs((Node2) null);
            clip.amae().amka().jrb(true);
            clip.mzg(area.almo(), area.almp(), area.trj(), area.trk());
            ColorPair run = batch.mux(0, 0.0);
            double width = run.amtq();
            double height = this.GetEditor().ajuo().myk().agcu().acnu().qvj() * batch.akgw().akht();
            if (width > 0.0 && height > 0.0)
            {
              double x = area.almo() + Math.Max(0.0, (area.trj() - width) / 2.0);
              double y = area.almp() + Math.Max(0.0, (area.trk() - height) / 2.0);
              if (a == ChartTarget.Down && this.GetEditor().amqg() == AnchorMode.Centre)
              {
                x *= 1.1;
                y *= 0.9;
              }
              collector.txs(run, new PathPoint(x, -run.aghg() + run.aghh() + y));
            }
          }
        }
      }
    }
    // pzc(false) closes the caption model's canvas before the second model is built on a new
    // canvas.
    canvas.pzc(false);
    ChartModel plainModel = new ChartModel(((PdfNode) ((ChartNode) this).CreateInnerList()).GetContainer(), new PlotSize(this.aloc().plb(), this.aloc().plc()));
    canvas = plainModel.akuw();
    canvas.akva();
    bounds = ObjectItem.trf(plainModel.pym());
    if (a == ChartTarget.Down)
    {
      if (this.GetEditor().amqg() != AnchorMode.Centre)
      {
        if (this.GetEditor().afta().HasValue)
        {
          ColorValue color = this.GetEditor().afta().Value;
          if (color.adbr(out double hue, out double saturation, out double brightness))
            ChartRenderer.mxi((FontCollector) canvas, bounds, new ColorValue?(ColorValue.adbs(hue, saturation, brightness * 0.75)));
        }
      }
      else
        ChartRenderer.mxi((FontCollector) canvas, bounds, this.GetEditor().afta());
      ChartRenderer.mxi((FontCollector) canvas, bounds, this.GetEditor().amqg(), this.GetEditor().amqf(), this.GetEditor().aftb(), this.GetEditor().amqh(), true, this.GetEditor().afta());
    }
    else
    {
      ChartRenderer.mxi((FontCollector) canvas, bounds, this.GetEditor().afta());
      ChartRenderer.mxi((FontCollector) canvas, bounds, this.GetEditor().amqg(), this.GetEditor().amqf(), this.GetEditor().aftb(), this.GetEditor().amqh(), false, this.GetEditor().afta());
    }
    canvas.pzc(false);
    ((ChangeNotifier) this.GetEditor()).addi(a, (ICollection<KeyValuePair<ChartKey, ChartModel>>) null);
    this.GetEditor().addi(a, ChartKey.aght, textModel);
    this.GetEditor().addi(a, ChartKey.aghs, plainModel);
  }

  internal override void RenderAll()
  {
    this.RenderAppearance(ChartTarget.Normal);
    this.RenderAppearance(ChartTarget.Down);
  }

  /// <summary>
  /// The new map carries ixk = jbu, iha = hya and inu = a new GUID string, so any two labels
  /// created here differ in inu.
  /// </summary>
  internal static LabelShape CreateLabelShape()
  {
    ChainedHashMap map = ChainedHashMap.CreateEmpty();
    map.__n1018aae38f822837bed0cb59();
    map[PropertyKey.ixk] = (DataValue) PropertyKey.jbu;
    map[PropertyKey.iha] = (DataValue) PropertyKey.hya;
    map[PropertyKey.inu] = (DataValue) StringValue.pjm(Guid.NewGuid().ToString());
    return new LabelShape(map);
  }

  /// <summary>
  /// Compares references, so another object with equal data still counts as other.
  /// </summary>
  private bool IsOther(ChartElement a) => !object.ReferenceEquals((object) a, (object) this);

  [Serializable]
  private sealed partial class FilterCache
  {
    /// <summary>
    /// trq is the single shared instance whose methods back the selector and predicate delegates.
    /// The tr* fields create those delegates on first use and then reuse them.
    /// </summary>
    static FilterCache()
    {
      LabelShape.FilterCache.trq = new LabelShape.FilterCache();
    }

    public FilterCache()
    {
    }
  }
}

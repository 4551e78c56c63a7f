/*
 * Bundles formatting and layout state as public fields. These include per-attribute ArrayLists of
 * PosStruct entries, ColorBkStruct spans, and UrlStruct, ImgStruct, FootNote and
 * HeaderFooterStruct entries. Many scalar fields cover lines, pages, shapes, page numbers and
 * space counts. TextFormatCopy, the only method, replaces this instance's state with another
 * instance's state. It rebuilds most lists with new element objects, so editing one instance's
 * entries does not change the other's. Every list must already exist on both instances before
 * copying, because the method clears and reads them without null checks.
 */
using System;
using System.Collections;

namespace cyvera
{
  public class TextFormat
  {
    /// <summary>
    /// arColor, arFont, arBold, arItalic, arStrike, arCaps, arV, arUline, arFi, arFs, arUpDn,
    /// arExpnd and arSuperSub must hold only PosStruct elements. TextFormatCopy casts each one and
    /// builds a new PosStruct from it, and any other type throws InvalidCastException.
    /// </summary>
    public System.Collections.ArrayList arColor;
    /// <summary>
    /// arColorBk, arColorBk2 and arColorBkWidth must hold ColorBkStruct elements for the same
    /// reason.
    /// </summary>
    public System.Collections.ArrayList arColorBk;
    public System.Collections.ArrayList arColorBk2;
    public System.Collections.ArrayList arColorBkWidth;
    public System.Collections.ArrayList arFont;
    public System.Collections.ArrayList arBold;
    public System.Collections.ArrayList arItalic;
    public System.Collections.ArrayList arStrike;
    public System.Collections.ArrayList arCaps;
    public System.Collections.ArrayList arV;
    public System.Collections.ArrayList arUline;
    public System.Collections.ArrayList arFi;
    public System.Collections.ArrayList arFs;
    /// <summary>
    /// Each element is copied by unboxing it as float, so this list must hold boxed float values; a
    /// boxed int or double would throw InvalidCastException.
    /// </summary>
    public System.Collections.ArrayList arTabTx;
    public System.Collections.ArrayList arUpDn;
    public System.Collections.ArrayList arExpnd;
    public System.Collections.ArrayList arSuperSub;
    public System.Collections.ArrayList arUrlAddres;
    public System.Collections.ArrayList arImage;
    /// <summary>
    /// The open and close bracket lists are copied element by element without creating new objects,
    /// so a copy shares any reference-type elements with its source.
    /// </summary>
    public System.Collections.ArrayList arPosOpenBrackets;
    public System.Collections.ArrayList arPosCloseBrackets;

    public int maxUpAdd;
    public int maxDnAdd;

    /// <summary>
    /// параметры если пользователь захочет узнать можно ли кусок page где текст разместить
    /// </summary>
    public float shpLeft;
    public float shpTop;
    public float shpRight;
    public float shpBottom;
    public int shpPosClose;
    public int shpwr;

    public float shpGrpLeft;
    public float shpGrpTop;
    public float shpGrpRight;
    public float shpGrpBottom;
    public int shpGrpPosClose;
    public int shpGrpName;

    public float shpPosMinPos;
    public float shpRslt;
    public float shpMaxHeigth;
    public int shpFillColor;
    public int shpLineColor;
    public int shpLineWidth;

    public eShp shpType;

    

    /// <summary>
    /// Must hold FootNote elements; each one is duplicated through the FootNote copy constructor.
    /// </summary>
    public System.Collections.ArrayList arFootnote;
    public bool FootnoteWrite;
    public int numFootnote;
    public float posEndY;
     
    /// <summary>
    /// Elements are copied as they are, the same as arPosNumPages.
    /// </summary>
    public System.Collections.ArrayList sectSbk;
    public int startPosRtfImage;
    public float maxImageHeigth;
    public float lineSpacing;
    public float lineSpacingBeforePar;
    public float lineSpacingAfterPar;
    public int posRtf;
    public int maxHeigthLine;
    public float posEndWordPdf;
    public float posStartLine;
    public bool endLine;
    public bool endLinePar;
    public bool endLineLine;
    public bool endPage;
    public bool imageWrite;
    public bool imageWriteWidth;
    public bool imageWriteHeigth;
    public int headerFooterWrite;
    public bool headerTitlepg;
    public int deleteSpaceBeginLine;
    public int alignmentText;
    public float widthIdle;
    public float spaceWidth;
    public int unicodeWrite;
    public ByteClass fontNamePdf;
    public int fCharSet;
    public ByteClass symbolPdf;
    public ByteClass topText;
    public int valueUnicod;//указывает сколько заменяемых позиций при выводе символа
    /// <summary>
    /// Must hold HeaderFooterStruct elements; each one is duplicated through its copy constructor.
    /// </summary>
    public System.Collections.ArrayList HeaderFooter;
    public int numPageInSect;
    public int sectNumber;
    public System.Collections.ArrayList arAllFooterInEveryPage;
    public bool getParamParagraph;
    public float pageLi;
    public float pageRi;
    public int pnText;
    public bool ignorTrowd;
    public int nesting;
    public int nestingLastRow;
    public bool nestingNeedAddLine;
    public bool RowEnd;
    public int itap;
    public bool isemb;    
    public int pgnStart;
    public float pgnCyrX;
    public float pgnCyrY;
    public int pgnSize;
    public int pgnFont;
    public int pgnCurNumber;
    public int pgnTitle;
    public int pgnAlignment;
    public int posNumPages;
    public System.Collections.ArrayList arPosNumPages;
    public System.Exception errors;

    public int kolSpace;
    public int kolSpace2;
    public int kolSpaceResult;
    public bool writeProp;
    public bool spaceWrite;
    public bool symbolWrite;
    public bool symbolHexWrite;
    public bool symbolUnicodDeleteNext;
    public bool symbolUnicod;
    public int posEndWordRtf;
	public eFirsLineInPage firstLine;
	public int thisBulletParStart;
	public int thisBulletParEnd;
    public int th;
    
    /// <summary>
    /// Overwrites this instance's lists and scalars with values from tf. Each target list is
    /// cleared and then refilled in tf's order, so an empty source list leaves an empty target
    /// list. Passing this instance as tf clears each list before reading it, which leaves the list
    /// empty.
    /// </summary>
    public void TextFormatCopy(TextFormat tf)
      {
      // A null tf leaves every field unchanged.
      if (tf == null) { return; }
      // Existing entries in the target are thrown away, not merged with the new ones.
      arColor.Clear();
      for (int a = 0; a < tf.arColor.Count; a++)
        { arColor.Add(new PosStruct((PosStruct)tf.arColor[a])); }

      arColorBk.Clear();
      for (int a = 0; a < tf.arColorBk.Count; a++)
        {
        // Rebuilt through the seven-argument constructor with shading passed second to match its
        // parameters, so each copy is a separate ColorBkStruct.
        arColorBk.Add(new ColorBkStruct(((ColorBkStruct)tf.arColorBk[a]).color, ((ColorBkStruct)tf.arColorBk[a]).shading, ((ColorBkStruct)tf.arColorBk[a]).bposx, ((ColorBkStruct)tf.arColorBk[a]).dposx, ((ColorBkStruct)tf.arColorBk[a]).bposy, ((ColorBkStruct)tf.arColorBk[a]).dposy, ((ColorBkStruct)tf.arColorBk[a]).posClose));
        }

      arColorBk2.Clear();
      for (int a = 0; a < tf.arColorBk2.Count; a++)
        {
        arColorBk2.Add(new ColorBkStruct(((ColorBkStruct)tf.arColorBk2[a]).color, ((ColorBkStruct)tf.arColorBk2[a]).shading, ((ColorBkStruct)tf.arColorBk2[a]).bposx, ((ColorBkStruct)tf.arColorBk2[a]).dposx, ((ColorBkStruct)tf.arColorBk2[a]).bposy, ((ColorBkStruct)tf.arColorBk2[a]).dposy, ((ColorBkStruct)tf.arColorBk2[a]).posClose));
        }

      arColorBkWidth.Clear();
      for (int a = 0; a < tf.arColorBkWidth.Count; a++)
        {
        arColorBkWidth.Add(new ColorBkStruct(((ColorBkStruct)tf.arColorBkWidth[a]).color, ((ColorBkStruct)tf.arColorBkWidth[a]).shading, ((ColorBkStruct)tf.arColorBkWidth[a]).bposx, ((ColorBkStruct)tf.arColorBkWidth[a]).dposx, ((ColorBkStruct)tf.arColorBkWidth[a]).bposy, ((ColorBkStruct)tf.arColorBkWidth[a]).dposy, ((ColorBkStruct)tf.arColorBkWidth[a]).posClose));
        }

      arFont.Clear();
      for (int a = 0; a < tf.arFont.Count; a++)
        { arFont.Add(new PosStruct((PosStruct)tf.arFont[a])); }

      arBold.Clear();
      for (int a = 0; a < tf.arBold.Count; a++)
        { arBold.Add(new PosStruct((PosStruct)tf.arBold[a])); }

      arItalic.Clear();
      for (int a = 0; a < tf.arItalic.Count; a++)
        { arItalic.Add(new PosStruct((PosStruct)tf.arItalic[a])); }

      arStrike.Clear();
      for (int a = 0; a < tf.arStrike.Count; a++)
        { arStrike.Add(new PosStruct((PosStruct)tf.arStrike[a])); }

      arCaps.Clear();
      for (int a = 0; a < tf.arCaps.Count; a++)
        { arCaps.Add(new PosStruct((PosStruct)tf.arCaps[a])); }

      arV.Clear();
      for (int a = 0; a < tf.arV.Count; a++)
        { arV.Add(new PosStruct((PosStruct)tf.arV[a])); }

      arUline.Clear();
      for (int a = 0; a < tf.arUline.Count; a++)
        { arUline.Add(new PosStruct((PosStruct)tf.arUline[a])); }

      arFi.Clear();
      for (int a = 0; a < tf.arFi.Count; a++)
        { arFi.Add(new PosStruct((PosStruct)tf.arFi[a])); }

      arFs.Clear();
      for (int a = 0; a < tf.arFs.Count; a++)
        { arFs.Add(new PosStruct((PosStruct)tf.arFs[a])); }

      arUpDn.Clear();
      for (int a = 0; a < tf.arUpDn.Count; a++)
        { arUpDn.Add(new PosStruct((PosStruct)tf.arUpDn[a])); }

      arExpnd.Clear();
      for (int a = 0; a < tf.arExpnd.Count; a++)
        { arExpnd.Add(new PosStruct((PosStruct)tf.arExpnd[a])); }

      arSuperSub.Clear();
      for (int a = 0; a < tf.arSuperSub.Count; a++)
        { arSuperSub.Add(new PosStruct((PosStruct)tf.arSuperSub[a])); }

      arUrlAddres.Clear();
      for (int a = 0; a < tf.arUrlAddres.Count; a++)
        {
        // Each entry gets a new UrlStruct whose address is emptied and then given a new ByteClass
        // filled from the source address. yImg is not passed over and stays at the constructor's
        // zero.
        UrlStruct str = new UrlStruct();
        ByteClass b = new ByteClass();
        str.UrlAddres.Clear();
        b.Add(((UrlStruct)tf.arUrlAddres[a]).UrlAddres);
        str.UrlAddres.Add(b);
        str.bposx = ((UrlStruct)tf.arUrlAddres[a]).bposx;
        str.eposx = ((UrlStruct)tf.arUrlAddres[a]).eposx;
        str.bposy = ((UrlStruct)tf.arUrlAddres[a]).bposy;
        str.eposy = ((UrlStruct)tf.arUrlAddres[a]).eposy;
        str.posClose = ((UrlStruct)tf.arUrlAddres[a]).posClose;
        arUrlAddres.Add(str);
        }


      arImage.Clear();
      for (int a = 0; a < tf.arImage.Count; a++)
        {
        // Uses the eleven-argument ImgStruct constructor, which takes no sPosRtf, so copies hold 0
        // there. The source image is passed to Add on the copy's own ByteClass.
        arImage.Add(
        new ImgStruct(
          ((ImgStruct)tf.arImage[a]).bposx, ((ImgStruct)tf.arImage[a]).bposy,
          ((ImgStruct)tf.arImage[a]).dposx, ((ImgStruct)tf.arImage[a]).dposy,
          ((ImgStruct)tf.arImage[a]).scalx, ((ImgStruct)tf.arImage[a]).scaly,
          ((ImgStruct)tf.arImage[a]).width, ((ImgStruct)tf.arImage[a]).heigth,
          ((ImgStruct)tf.arImage[a]).ePosRtf, ((ImgStruct)tf.arImage[a]).typeImage, ((ImgStruct)tf.arImage[a]).image
          ));
        }

      HeaderFooter.Clear();
      for (int a = 0; a < tf.HeaderFooter.Count; a++)
        { HeaderFooter.Add(new HeaderFooterStruct((HeaderFooterStruct)tf.HeaderFooter[a])); }


      arFootnote.Clear();
      for (int a = 0; a < tf.arFootnote.Count; a++)
        { arFootnote.Add(new FootNote((FootNote)tf.arFootnote[a])); }


      FootnoteWrite = tf.FootnoteWrite;
      posEndY = tf.posEndY;
      numFootnote = tf.numFootnote;

      sectSbk.Clear();
      for (int a = 0; a < tf.sectSbk.Count; a++)
        { sectSbk.Add(tf.sectSbk[a]); }

      arPosNumPages.Clear();
      for (int a = 0; a < tf.arPosNumPages.Count; a++)
        { arPosNumPages.Add(tf.arPosNumPages[a]); }

      arPosOpenBrackets.Clear();
      for (int a = 0; a < tf.arPosOpenBrackets.Count; a++)
        { arPosOpenBrackets.Add(tf.arPosOpenBrackets[a]); }

      arPosCloseBrackets.Clear();
      for (int a = 0; a < tf.arPosCloseBrackets.Count; a++)
        { arPosCloseBrackets.Add(tf.arPosCloseBrackets[a]); }

      arTabTx.Clear();
      for (int a = 0; a < tf.arTabTx.Count; a++)
        { arTabTx.Add((float)tf.arTabTx[a]); }

      // symbolPdf keeps its own object, which is cleared and then given tf.symbolPdf through Add.
      // topText is only cleared, so after a copy it is empty whatever tf held.
      symbolPdf.Clear(); symbolPdf.Add(tf.symbolPdf);
      topText.Clear();
      valueUnicod = tf.valueUnicod;
      // From here on, the scalars are independent plain assignments, so their order does not
      // matter. A new scalar field has to be added here by hand, or it keeps the target's value.
      lineSpacing = tf.lineSpacing;
      lineSpacingBeforePar = tf.lineSpacingBeforePar;
      lineSpacingAfterPar = tf.lineSpacingAfterPar;
      posRtf = tf.posRtf;
      maxHeigthLine = tf.maxHeigthLine;
      maxUpAdd = tf.maxUpAdd;
      maxDnAdd = tf.maxDnAdd;
      posEndWordPdf = tf.posEndWordPdf;
      posStartLine = tf.posStartLine;
      endLine = tf.endLine;
      endLinePar = tf.endLinePar;
      endLineLine = tf.endLineLine;
      endPage = tf.endPage;
      imageWrite = tf.imageWrite;
      alignmentText = tf.alignmentText;
      widthIdle = tf.widthIdle;
      spaceWidth = tf.spaceWidth;
      unicodeWrite = tf.unicodeWrite;
      fCharSet = tf.fCharSet;
      // Unlike symbolPdf, this ByteClass is assigned by reference. After a copy both instances
      // share one fontNamePdf object, and a change made through either one shows in both.
      fontNamePdf = tf.fontNamePdf;
      pageLi = tf.pageLi;
      pageRi = tf.pageRi;
      pnText = tf.pnText;

      startPosRtfImage = tf.startPosRtfImage;
	  thisBulletParStart= tf.thisBulletParStart;
	  thisBulletParEnd= tf.thisBulletParEnd;
      maxImageHeigth = tf.maxImageHeigth;
      imageWriteWidth = tf.imageWriteWidth;
      imageWriteHeigth = tf.imageWriteHeigth;

      headerFooterWrite = tf.headerFooterWrite;
      headerTitlepg = tf.headerTitlepg;

      getParamParagraph = tf.getParamParagraph;
      sectNumber = tf.sectNumber;
      nesting = tf.nesting;
      nestingLastRow = tf.nestingLastRow;
      nestingNeedAddLine = tf.nestingNeedAddLine;
      RowEnd = tf.RowEnd;
      ignorTrowd = tf.ignorTrowd;
      itap = tf.itap;
      isemb = tf.isemb;
      numPageInSect = tf.numPageInSect;
      pgnStart = tf.pgnStart;
      pgnCyrX = tf.pgnCyrX;
      pgnCyrY = tf.pgnCyrY;
      pgnSize = tf.pgnSize;
      pgnFont = tf.pgnFont;
      pgnCurNumber = tf.pgnCurNumber;
      posNumPages = tf.posNumPages;

      shpLeft = tf.shpLeft;
      shpTop = tf.shpTop;
      shpRight = tf.shpRight;
      shpBottom = tf.shpBottom;
      shpPosClose = tf.shpPosClose;
      shpwr = tf.shpwr;
      shpFillColor = tf.shpFillColor;
      shpLineColor = tf.shpLineColor;
      shpLineWidth = tf.shpLineWidth;

      shpType = tf.shpType;

      shpGrpLeft = tf.shpGrpLeft;
      shpGrpTop = tf.shpGrpTop;
      shpGrpRight = tf.shpGrpRight;
      shpGrpBottom = tf.shpGrpBottom;
      shpGrpPosClose = tf.shpGrpPosClose;
      shpGrpName = tf.shpGrpName;

      shpPosMinPos = tf.shpPosMinPos;
      shpRslt = tf.shpRslt;
      shpMaxHeigth = tf.shpMaxHeigth;

      kolSpace = tf.kolSpace;
      kolSpace2 = tf.kolSpace2;
      kolSpaceResult = tf.kolSpaceResult;
      writeProp = tf.writeProp;
      spaceWrite = tf.spaceWrite;
      symbolWrite = tf.symbolWrite;
      symbolHexWrite = tf.symbolHexWrite;
      symbolUnicodDeleteNext = tf.symbolUnicodDeleteNext;
      symbolUnicod = tf.symbolUnicod;
      posEndWordRtf = tf.posEndWordRtf;
      // This is the last assignment. arAllFooterInEveryPage, pgnTitle, pgnAlignment, errors and th
      // are never assigned in this method, so they keep the target's own values.
      firstLine = tf.firstLine;
      }
    }
}

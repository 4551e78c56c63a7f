using System;
using System.Runtime.CompilerServices;
using PrivovanSoft;
using System.Security;

namespace cyvera
{
    public partial class Parser
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetAlignmentPar(Byte[] rtfByte, int pos, TextFormat tf, PageProperties pp, PdfMetamorphosis.CTextStyle ts)
        {
#if mc_check
            if (Micro_Check.True10(3660))
                return;
#endif
            int alignPrev = 0;
            tf.thisBulletParStart = 0;
            tf.thisBulletParEnd = 0;
            tf.pnText = 0;

            for (; pos < rtfByte.Length - 5; pos++)
            {
                if (pos < 0) pos = 0;
                if ((rtfByte[pos] != (byte)'\\' && rtfByte[pos + 1] == (byte)'{' &&
                     rtfByte[pos + 2] == (byte)'\\' && rtfByte[pos + 3] == (byte)'*') ||
                    (rtfByte[pos] != (byte)'\\' && rtfByte[pos + 1] == (byte)'\\' && rtfByte[pos + 2] == (byte)'p' &&
                     rtfByte[pos + 3] == (byte)'i' && rtfByte[pos + 4] == (byte)'c' && rtfByte[pos + 5] == (byte)'t' && delimsPar(rtfByte[pos + 6])) ||
                    (rtfByte[pos] != (byte)'\\' && rtfByte[pos + 1] == (byte)'\\' && rtfByte[pos + 2] == (byte)'h' &&
                     rtfByte[pos + 3] == (byte)'e' && rtfByte[pos + 4] == (byte)'a' && rtfByte[pos + 5] == (byte)'d' &&
                     rtfByte[pos + 6] == (byte)'e' && rtfByte[pos + 7] == (byte)'r' && delimsPar(rtfByte[pos + 8]) &&
                     pp.curPage != -1) ||
                    (rtfByte[pos] != (byte)'\\' && rtfByte[pos + 1] == (byte)'\\' && rtfByte[pos + 2] == (byte)'f' &&
                     rtfByte[pos + 3] == (byte)'o' && rtfByte[pos + 4] == (byte)'o' && rtfByte[pos + 5] == (byte)'t' &&
                     rtfByte[pos + 6] == (byte)'e' && rtfByte[pos + 7] == (byte)'r' && delimsPar(rtfByte[pos + 8]) &&
                     pp.curPage != -1) ||
                    (rtfByte[pos] != (byte)'\\' && rtfByte[pos + 1] == (byte)'\\' && rtfByte[pos + 2] == (byte)'h' &&
                     rtfByte[pos + 3] == (byte)'e' && rtfByte[pos + 4] == (byte)'a' && rtfByte[pos + 5] == (byte)'d' &&
                     rtfByte[pos + 6] == (byte)'e' && rtfByte[pos + 7] == (byte)'r' && rtfByte[pos + 8] == (byte)'r' &&
                     delimsPar(rtfByte[pos + 9]) && pp.curPage != -1) ||
                    (rtfByte[pos] != (byte)'\\' && rtfByte[pos + 1] == (byte)'\\' && rtfByte[pos + 2] == (byte)'f' &&
                     rtfByte[pos + 3] == (byte)'o' && rtfByte[pos + 4] == (byte)'o' && rtfByte[pos + 5] == (byte)'t' &&
                     rtfByte[pos + 6] == (byte)'e' && rtfByte[pos + 7] == (byte)'r' && rtfByte[pos + 8] == (byte)'r' &&
                     delimsPar(rtfByte[pos + 9]) && pp.curPage != -1) ||
                    (rtfByte[pos] != (byte)'\\' && rtfByte[pos + 1] == (byte)'\\' && rtfByte[pos + 2] == (byte)'h' &&
                     rtfByte[pos + 3] == (byte)'e' && rtfByte[pos + 4] == (byte)'a' && rtfByte[pos + 5] == (byte)'d' &&
                     rtfByte[pos + 6] == (byte)'e' && rtfByte[pos + 7] == (byte)'r' && rtfByte[pos + 8] == (byte)'f' &&
                     delimsPar(rtfByte[pos + 9]) && pp.curPage != -1) ||
                    (rtfByte[pos] != (byte)'\\' && rtfByte[pos + 1] == (byte)'\\' && rtfByte[pos + 2] == (byte)'f' &&
                     rtfByte[pos + 3] == (byte)'o' && rtfByte[pos + 4] == (byte)'o' && rtfByte[pos + 5] == (byte)'t' &&
                     rtfByte[pos + 6] == (byte)'e' && rtfByte[pos + 7] == (byte)'r' && rtfByte[pos + 8] == (byte)'f' &&
                     delimsPar(rtfByte[pos + 9]) && pp.curPage != -1) ||
                    (rtfByte[pos] != (byte)'\\' && rtfByte[pos + 1] == (byte)'\\' && rtfByte[pos + 2] == (byte)'h' &&
                     rtfByte[pos + 3] == (byte)'e' && rtfByte[pos + 4] == (byte)'a' && rtfByte[pos + 5] == (byte)'d' &&
                     rtfByte[pos + 6] == (byte)'e' && rtfByte[pos + 7] == (byte)'r' && rtfByte[pos + 8] == (byte)'l' &&
                     delimsPar(rtfByte[pos + 9]) && pp.curPage != -1) ||
                    (rtfByte[pos] != (byte)'\\' && rtfByte[pos + 1] == (byte)'\\' && rtfByte[pos + 2] == (byte)'f' &&
                     rtfByte[pos + 3] == (byte)'o' && rtfByte[pos + 4] == (byte)'o' && rtfByte[pos + 5] == (byte)'t' &&
                     rtfByte[pos + 6] == (byte)'e' && rtfByte[pos + 7] == (byte)'r' && rtfByte[pos + 8] == (byte)'l' &&
                     delimsPar(rtfByte[pos + 9]) && pp.curPage != -1) ||
                    (rtfByte[pos] != (byte)'\\' && rtfByte[pos + 1] == (byte)'\\' && rtfByte[pos + 2] == (byte)'s' &&
                     rtfByte[pos + 3] == (byte)'t' && rtfByte[pos + 4] == (byte)'y' && rtfByte[pos + 5] == (byte)'l' &&
                     rtfByte[pos + 6] == (byte)'e' && rtfByte[pos + 7] == (byte)'s' && rtfByte[pos + 8] == (byte)'h' &&
                     rtfByte[pos + 9] == (byte)'e' && rtfByte[pos + 10] == (byte)'e' && rtfByte[pos + 11] == (byte)'t' &&
                     delimsPar(rtfByte[pos + 12])))
                {
                    pos = sz(tf, pos + 3);
                    pos--;
                }

                if (alignPrev > 0 && rtfByte[pos] == (byte)'}')
                    if (alignPrev <= pos) alignPrev = 0;
                if (rtfByte[pos] != (byte)'\\' && rtfByte[pos + 1] == (byte)'}')
                {
                    for (int z1 = tf.arFi.Count - 1; z1 >= 0; z1--)
                        if (((PosStruct)tf.arFi[z1]).epos <= pos)
                            tf.arFi.RemoveAt(z1);
                }

                if (rtfByte[pos] == (byte)'\\')
                {
                    if (ts.TextAligment.value == -1 && rtfByte[pos + 1] == (byte)'q')
                    {
                        if (rtfByte[pos + 2] == (byte)'l' && delimsPar(rtfByte[pos + 3]))
                            tf.alignmentText = 1;
                        if (rtfByte[pos + 2] == (byte)'r' && delimsPar(rtfByte[pos + 3]))
                            tf.alignmentText = 3;
                        if (rtfByte[pos + 2] == (byte)'c' && delimsPar(rtfByte[pos + 3]))
                            tf.alignmentText = 2;
                        if (rtfByte[pos + 2] == (byte)'j' && delimsPar(rtfByte[pos + 3]))
                            tf.alignmentText = 4;
                    }


                    if (rtfByte[pos + 1] == (byte)'f' && rtfByte[pos + 2] == (byte)'i' && rtfByte[pos + 3] == (byte)'-' &&
                        delimsPar(rtfByte[pos + 4]))
                        tf.arFi.Add(new PosStruct(tf.posRtf, sz(tf, pos), -ReadInt(rtfByte, pos + 4) / 20));
                    else if (rtfByte[pos + 1] == (byte)'f' && rtfByte[pos + 2] == (byte)'i' && delimsPar(rtfByte[pos + 3]))
                        tf.arFi.Add(new PosStruct(tf.posRtf, sz(tf, pos), ReadInt(rtfByte, pos + 3) / 20));
                    else if (rtfByte[pos + 1] == (byte)'l' && rtfByte[pos + 2] == (byte)'i' && rtfByte[pos + 3] == (byte)'-' &&
                             delimsPar(rtfByte[pos + 4]))
                        tf.pageLi = -ReadInt(rtfByte, pos + 4) / 20f;
                    else if (rtfByte[pos + 1] == (byte)'l' && rtfByte[pos + 2] == (byte)'i' && delimsPar(rtfByte[pos + 3]))
                        tf.pageLi = ReadInt(rtfByte, pos + 3) / 20f;
                    else if (rtfByte[pos + 1] == (byte)'r' && rtfByte[pos + 2] == (byte)'i' && rtfByte[pos + 3] == (byte)'-' &&
                             delimsPar(rtfByte[pos + 4]))
                        tf.pageRi = -ReadInt(rtfByte, pos + 4) / 20f;
                    else if (rtfByte[pos + 1] == (byte)'r' && rtfByte[pos + 2] == (byte)'i' && delimsPar(rtfByte[pos + 3]))
                        tf.pageRi = ReadInt(rtfByte, pos + 3) / 20f;
                    else
                    {
                        if (rtfByte[pos + 1] == (byte)'t' && rtfByte[pos + 2] == (byte)'x' && delimsPar(rtfByte[pos + 3]))
                        {
                            tf.arTabTx.Add((float)(ReadInt(rtfByte, pos + 3) / 20 - 15));
                        }


                        if (rtfByte[pos + 1] == (byte)'p' && rtfByte[pos + 2] == (byte)'a' && rtfByte[pos + 3] == (byte)'g' &&
                            rtfByte[pos + 4] == (byte)'e' && rtfByte[pos + 5] == (byte)'b' && rtfByte[pos + 6] == (byte)'b' && delimsPar(rtfByte[pos + 7]))
                            tf.endPage = true;

                        if ((rtfByte[pos + 1] == (byte)'c' && rtfByte[pos + 2] == (byte)'b' && rtfByte[pos + 3] == (byte)'p' &&
                             rtfByte[pos + 4] == (byte)'a' && rtfByte[pos + 5] == (byte)'t' && delimsPar(rtfByte[pos + 6])))
                        {
                            if (tf.arColorBkWidth.Count > 0)
                            {
                                if (tbl.flag == -1 && tf.nesting == 0)
                                {
                                    if (((ColorBkStruct)tf.arColorBkWidth[tf.arColorBkWidth.Count - 1]).shading == 10000 &&
                                        ((ColorBkStruct)tf.arColorBkWidth[tf.arColorBkWidth.Count - 1]).dposy == 0)
                                        ((ColorBkStruct)tf.arColorBkWidth[tf.arColorBkWidth.Count - 1]).dposy =
                                            (pp.cury - AddHeigthLine(tf)) -
                                            ((ColorBkStruct)tf.arColorBkWidth[tf.arColorBkWidth.Count - 1]).bposy;

                                    if (((ColorBkStruct)tf.arColorBkWidth[tf.arColorBkWidth.Count - 1]).shading == 10000)
                                    {
                                        ColorBkStruct xxx = new ColorBkStruct();
                                        xxx.color = ReadInt(rtfByte, pos + 6);
                                        xxx.bposy = (pp.cury - AddHeigthLine(tf));
                                        xxx.bposx = (float)(pp.pageMarginLeft + tf.pageLi);
                                        xxx.dposx = (float)(pp.pageWidth - pp.pageMarginLeft - tf.pageLi - pp.pageMarginRight);
                                        xxx.posClose = sz(tf, pos + 6);
                                        tf.arColorBkWidth.Add(xxx);
                                    }
                                    else
                                        ((ColorBkStruct)tf.arColorBkWidth[tf.arColorBkWidth.Count - 1]).color = ReadInt(rtfByte, pos + 6);
                                }
                            }
                            else
                            {
                                if (tbl.flag == -1 && tf.nesting == 0)
                                {
                                    ColorBkStruct xxx = new ColorBkStruct();
                                    xxx.color = ReadInt(rtfByte, pos + 6);
                                    xxx.bposy = (pp.cury - AddHeigthLine(tf));
                                    xxx.bposx = (float)(pp.pageMarginLeft + tf.pageLi);
                                    xxx.dposx = (float)(pp.pageWidth - pp.pageMarginLeft - tf.pageLi - pp.pageMarginRight);
                                    xxx.posClose = sz(tf, pos + 6);
                                    tf.arColorBkWidth.Add(xxx);
                                }
                            }
                        }

                        if ((rtfByte[pos + 1] == (byte)'s' && rtfByte[pos + 2] == (byte)'h' && rtfByte[pos + 3] == (byte)'a' &&
                             rtfByte[pos + 4] == (byte)'d' && rtfByte[pos + 5] == (byte)'i' && rtfByte[pos + 6] == (byte)'n' &&
                             rtfByte[pos + 7] == (byte)'g' && delimsPar(rtfByte[pos + 8])))
                        {
                            if (tf.arColorBkWidth.Count > 0)
                            {
                                if (((ColorBkStruct)tf.arColorBkWidth[tf.arColorBkWidth.Count - 1]).dposy == 0)
                                    ((ColorBkStruct)tf.arColorBkWidth[tf.arColorBkWidth.Count - 1]).shading = ReadInt(rtfByte, pos + 8);
                                else
                                {
                                    ColorBkStruct xxx = new ColorBkStruct();
                                    xxx.bposy = (pp.cury - AddHeigthLine(tf));
                                    xxx.bposx = (float)(pp.pageMarginLeft);
                                    xxx.dposx = (float)(pp.pageWidth - pp.pageMarginLeft - pp.pageMarginRight);
                                    xxx.posClose = sz(tf, pos + 6);
                                    xxx.shading = ReadInt(rtfByte, pos + 8);
                                    tf.arColorBkWidth.Add(xxx);
                                }
                            }
                            else
                            {
                                ColorBkStruct xxx = new ColorBkStruct();
                                xxx.bposy = (pp.cury - AddHeigthLine(tf));
                                xxx.bposx = (float)(pp.pageMarginLeft);
                                xxx.dposx = (float)(pp.pageWidth - pp.pageMarginLeft - pp.pageMarginRight);
                                xxx.shading = ReadInt(rtfByte, pos + 8);
                                xxx.posClose = sz(tf, pos + 8);
                                tf.arColorBkWidth.Add(xxx);
                            }
                        }


                        if ((rtfByte[pos + 1] == (byte)'s' && rtfByte[pos + 2] == (byte)'l' && delimsPar(rtfByte[pos + 3])))
                        {
                            if (tf.shpGrpPosClose < tf.posRtf && tf.shpPosClose < tf.posRtf)
                            {
                                tf.lineSpacing = (float)ReadInt(rtfByte, pos + 3) / 240;
                            }

                            if (tf.lineSpacing == 0)
                                tf.lineSpacing = 1;
                        }


                        if ((rtfByte[pos + 1] == (byte)'s' && rtfByte[pos + 2] == (byte)'l' && rtfByte[pos + 3] == (byte)'-' &&
                             delimsPar(rtfByte[pos + 4])) && tf.shpGrpPosClose < tf.posRtf && tf.shpPosClose < tf.posRtf)
                            tf.lineSpacing = -ReadInt(rtfByte, pos + 4) / 20f;

                        if ((rtfByte[pos + 1] == (byte)'s' && rtfByte[pos + 2] == (byte)'a' && delimsPar(rtfByte[pos + 3])) &&
                            tf.shpGrpPosClose < tf.posRtf && tf.shpPosClose < tf.posRtf)
                        {
                            tf.lineSpacingAfterPar = ReadInt(rtfByte, pos + 3) / 20;
                        }

                        if ((rtfByte[pos + 1] == (byte)'s' && rtfByte[pos + 2] == (byte)'b' && delimsPar(rtfByte[pos + 3])) &&
                            tf.shpGrpPosClose < tf.posRtf && tf.shpPosClose < tf.posRtf)
                            tf.lineSpacingBeforePar = ReadInt(rtfByte, pos + 3) / 20;

                        if ((rtfByte[pos + 1] == (byte)'p' && rtfByte[pos + 2] == (byte)'a' && rtfByte[pos + 3] == (byte)'r' &&
                             delimsPar(rtfByte[pos + 4])))
                        {
                            return;
                        }
                        if ((rtfByte[pos + 1] == (byte)'n' && rtfByte[pos + 2] == (byte)'o' && rtfByte[pos + 3] == (byte)'n' &&
                             rtfByte[pos + 4] == (byte)'e' && rtfByte[pos + 5] == (byte)'s' && rtfByte[pos + 6] == (byte)'t' &&
                             rtfByte[pos + 7] == (byte)'t' && rtfByte[pos + 8] == (byte)'a' && rtfByte[pos + 9] == (byte)'b' &&
                             rtfByte[pos + 10] == (byte)'l' && rtfByte[pos + 11] == (byte)'e' && rtfByte[pos + 12] == (byte)'s' && delimsPar(rtfByte[pos + 13])))
                        {
                            pos = sz(tf, pos + 2);
                        }

                        if ((rtfByte[pos + 1] == (byte)'n' && rtfByte[pos + 2] == (byte)'e' && rtfByte[pos + 3] == (byte)'s' &&
                             rtfByte[pos + 4] == (byte)'t' && rtfByte[pos + 5] == (byte)'c' && rtfByte[pos + 6] == (byte)'e' &&
                             rtfByte[pos + 7] == (byte)'l' && rtfByte[pos + 8] == (byte)'l' && delimsPar(rtfByte[pos + 9])))
                        {
                            return;
                        }
                        // это для следующей ячейки
                        if ((rtfByte[pos + 1] == (byte)'c' && rtfByte[pos + 2] == (byte)'e' && rtfByte[pos + 3] == (byte)'l' &&
                             rtfByte[pos + 4] == (byte)'l' && delimsPar(rtfByte[pos + 5])))
                        {
                            return;
                        }

                        if ((rtfByte[pos + 1] == (byte)'p' && rtfByte[pos + 2] == (byte)'n' && rtfByte[pos + 3] == (byte)'t' &&
                             rtfByte[pos + 4] == (byte)'e' && rtfByte[pos + 5] == (byte)'x' && rtfByte[pos + 6] == (byte)'t' &&
                             delimsPar(rtfByte[pos + 7]))
                            || (rtfByte[pos + 1] == (byte)'l' && rtfByte[pos + 2] == (byte)'i' && rtfByte[pos + 3] == (byte)'s' &&
                                rtfByte[pos + 4] == (byte)'t' && rtfByte[pos + 5] == (byte)'t' && rtfByte[pos + 6] == (byte)'e' &&
                                rtfByte[pos + 7] == (byte)'x' && rtfByte[pos + 8] == (byte)'t' && delimsPar(rtfByte[pos + 9])))
                        {
                            alignPrev = sz(tf, pos);
                            tf.thisBulletParStart = pos + 7;
                            if (rtfByte[pos + 1] != (byte)'p')
                                tf.thisBulletParStart += 2;
                            tf.thisBulletParEnd = alignPrev;

                        }

                        if ((rtfByte[pos + 1] == (byte)'p' && rtfByte[pos + 2] == (byte)'a' && rtfByte[pos + 3] == (byte)'r' &&
                             rtfByte[pos + 4] == (byte)'d' && delimsPar(rtfByte[pos + 5])) && alignPrev <= pos)
                        {
                            if (ts.TextAligment.value == -1)
                                tf.alignmentText = 1;

                            tf.lineSpacing = 1;

                            if (tf.shpGrpPosClose < tf.posRtf && tf.shpPosClose < tf.posRtf)
                            {
                                tf.lineSpacingAfterPar = (0);
                                tf.lineSpacingBeforePar = (0);
                            }

                            if (tblpG != null)
                            {
                                if (tblpG.arTrow.Count == 0)
                                    tf.endPage = false;
                            }
                            else
                                tf.endPage = false;

                            if (tf.arColorBkWidth.Count > 0 &&
                                ((ColorBkStruct)tf.arColorBkWidth[tf.arColorBkWidth.Count - 1]).dposy == 0)
                                ((ColorBkStruct)tf.arColorBkWidth[tf.arColorBkWidth.Count - 1]).dposy =
                                    (pp.cury - AddHeigthLine(tf)) -
                                    ((ColorBkStruct)tf.arColorBkWidth[tf.arColorBkWidth.Count - 1]).bposy;

                            if (alignPrev <= 0)
                            {
                                tf.arFi.Add(new PosStruct(tf.posRtf, sz(tf, pos), 0));
                                tf.arTabTx.Clear();
                                tf.pageLi = 0;
                                tf.pageRi = 0;
                            }
                        }
                    }
                }
            }
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetPropertyBeforeText(Byte[] rtfByte, int pos, TextFormat tf, PageProperties pp, PdfMetamorphosis.CTextStyle ts)
        {
#if mc_check
            if (Micro_Check.True10(3664))
                return;
#endif
            int alignPrev = 0;
            for (; pos < rtfByte.Length - 5; pos++)
            {
                if (pos < 0)
                    pos = 0;

                if ((rtfByte[pos] != (byte)'\\' && rtfByte[pos + 1] == (byte)'{' &&
                     rtfByte[pos + 2] == (byte)'\\' && rtfByte[pos + 3] == (byte)'*') ||
                    (rtfByte[pos] != (byte)'\\' && rtfByte[pos + 1] == (byte)'\\' && rtfByte[pos + 2] == (byte)'p' &&
                     rtfByte[pos + 3] == (byte)'i' && rtfByte[pos + 4] == (byte)'c' && rtfByte[pos + 5] == (byte)'t' && delimsPar(rtfByte[pos + 6])) ||
                    (rtfByte[pos] != (byte)'\\' && rtfByte[pos + 1] == (byte)'\\' && rtfByte[pos + 2] == (byte)'h' &&
                     rtfByte[pos + 3] == (byte)'e' && rtfByte[pos + 4] == (byte)'a' && rtfByte[pos + 5] == (byte)'d' &&
                     rtfByte[pos + 6] == (byte)'e' && rtfByte[pos + 7] == (byte)'r' && delimsPar(rtfByte[pos + 8])) ||
                    (rtfByte[pos] != (byte)'\\' && rtfByte[pos + 1] == (byte)'\\' && rtfByte[pos + 2] == (byte)'f' &&
                     rtfByte[pos + 3] == (byte)'o' && rtfByte[pos + 4] == (byte)'o' && rtfByte[pos + 5] == (byte)'t' &&
                     rtfByte[pos + 6] == (byte)'e' && rtfByte[pos + 7] == (byte)'r' && delimsPar(rtfByte[pos + 8])) ||
                    (rtfByte[pos] != (byte)'\\' && rtfByte[pos + 1] == (byte)'\\' && rtfByte[pos + 2] == (byte)'h' &&
                     rtfByte[pos + 3] == (byte)'e' && rtfByte[pos + 4] == (byte)'a' && rtfByte[pos + 5] == (byte)'d' &&
                     rtfByte[pos + 6] == (byte)'e' && rtfByte[pos + 7] == (byte)'r' && rtfByte[pos + 8] == (byte)'r' &&
                     delimsPar(rtfByte[pos + 9])) ||
                    (rtfByte[pos] != (byte)'\\' && rtfByte[pos + 1] == (byte)'\\' && rtfByte[pos + 2] == (byte)'f' &&
                     rtfByte[pos + 3] == (byte)'o' && rtfByte[pos + 4] == (byte)'o' && rtfByte[pos + 5] == (byte)'t' &&
                     rtfByte[pos + 6] == (byte)'e' && rtfByte[pos + 7] == (byte)'r' && rtfByte[pos + 8] == (byte)'r' &&
                     delimsPar(rtfByte[pos + 9])) ||
                    (rtfByte[pos] != (byte)'\\' && rtfByte[pos + 1] == (byte)'\\' && rtfByte[pos + 2] == (byte)'h' &&
                     rtfByte[pos + 3] == (byte)'e' && rtfByte[pos + 4] == (byte)'a' && rtfByte[pos + 5] == (byte)'d' &&
                     rtfByte[pos + 6] == (byte)'e' && rtfByte[pos + 7] == (byte)'r' && rtfByte[pos + 8] == (byte)'f' &&
                     delimsPar(rtfByte[pos + 9])) ||
                    (rtfByte[pos] != (byte)'\\' && rtfByte[pos + 1] == (byte)'\\' && rtfByte[pos + 2] == (byte)'f' &&
                     rtfByte[pos + 3] == (byte)'o' && rtfByte[pos + 4] == (byte)'o' && rtfByte[pos + 5] == (byte)'t' &&
                     rtfByte[pos + 6] == (byte)'e' && rtfByte[pos + 7] == (byte)'r' && rtfByte[pos + 8] == (byte)'f' &&
                     delimsPar(rtfByte[pos + 9])) ||
                    (rtfByte[pos] != (byte)'\\' && rtfByte[pos + 1] == (byte)'\\' && rtfByte[pos + 2] == (byte)'h' &&
                     rtfByte[pos + 3] == (byte)'e' && rtfByte[pos + 4] == (byte)'a' && rtfByte[pos + 5] == (byte)'d' &&
                     rtfByte[pos + 6] == (byte)'e' && rtfByte[pos + 7] == (byte)'r' && rtfByte[pos + 8] == (byte)'l' &&
                     delimsPar(rtfByte[pos + 9])) ||
                    (rtfByte[pos] != (byte)'\\' && rtfByte[pos + 1] == (byte)'\\' && rtfByte[pos + 2] == (byte)'f' &&
                     rtfByte[pos + 3] == (byte)'o' && rtfByte[pos + 4] == (byte)'o' && rtfByte[pos + 5] == (byte)'t' &&
                     rtfByte[pos + 6] == (byte)'e' && rtfByte[pos + 7] == (byte)'r' && rtfByte[pos + 8] == (byte)'l' &&
                     delimsPar(rtfByte[pos + 9])) ||
                    (rtfByte[pos] != (byte)'\\' && rtfByte[pos + 1] == (byte)'\\' && rtfByte[pos + 2] == (byte)'s' &&
                     rtfByte[pos + 3] == (byte)'t' && rtfByte[pos + 4] == (byte)'y' && rtfByte[pos + 5] == (byte)'l' &&
                     rtfByte[pos + 6] == (byte)'e' && rtfByte[pos + 7] == (byte)'s' && rtfByte[pos + 8] == (byte)'h' &&
                     rtfByte[pos + 9] == (byte)'e' && rtfByte[pos + 10] == (byte)'e' && rtfByte[pos + 11] == (byte)'t' &&
                     delimsPar(rtfByte[pos + 12])))
                {
                    pos = sz(tf, pos + 3);
                    pos--;
                }

                if (alignPrev > 0 && rtfByte[pos] == (byte)'}' && alignPrev <= pos)
                {
                    alignPrev = 0;
                }

                if (rtfByte[pos] == (byte)'\\')
                {
                    if (rtfByte[pos + 1] == (byte)'f' && rtfByte[pos + 2] == (byte)'s' && delimsPar(rtfByte[pos + 3]))
                                if (ts.FontSize == 0)
                                    tf.arFs.Add(new PosStruct(pos, sz(tf, pos), ReadInt(rtfByte, pos + 3) / 2));

                    if (rtfByte[pos + 1] == (byte)'b' && rtfByte[pos + 2] == (byte)'0' && delimsPar(rtfByte[pos + 3]))
                    {
                        tf.arBold.Add(new PosStruct(pp.curx, sz(tf, pos), 0));
                        pos = pos + 2;
                    }
                    else if (rtfByte[pos + 1] == (byte)'b' && delimsPar(rtfByte[pos + 2]))
                    {
                        tf.arBold.Add(new PosStruct(pp.curx, sz(tf, pos)));
                        pos = pos + 1;
                    }
                    else if (rtfByte[pos + 1] == (byte)'i' && rtfByte[pos + 2] == (byte)'0' && delimsPar(rtfByte[pos + 3]))
                    {
                        tf.arItalic.Add(new PosStruct(pp.curx, sz(tf, pos), 0));
                        pos = pos + 2;
                    }
                    else if (rtfByte[pos + 1] == (byte)'i' && delimsPar(rtfByte[pos + 2]))
                    {
                        tf.arItalic.Add(new PosStruct(pp.curx, sz(tf, pos)));
                        pos = pos + 1;
                    }
                    else
                    {
                        if (rtfByte[pos + 1] == (byte)'f' && delimsPar(rtfByte[pos + 2]))
                        {
                            PosStruct xxx = new PosStruct();
                            xxx.item = (ReadInt(rtfByte, pos + 2));
                            xxx.epos = sz(tf, pos);
                            tf.arFont.Add(xxx);
                        }

                        if (rtfByte[pos + 1] == (byte)'c' && rtfByte[pos + 2] == (byte)'f' && delimsPar(rtfByte[pos + 3]))
                        {
                            if (ts.FontColor.red == -1 || ts.FontColor.green == -1
                                                       || ts.FontColor.blue == -1)
                            {
                                PosStruct xxx = new PosStruct();
                                xxx.item = ReadInt(rtfByte, pos + 3);
                                xxx.epos = sz(tf, pos);

                                for (int i = tf.arUline.Count - 1; i >= 0; i--)
                                {
                                    if (((PosStruct)tf.arUline[i]).item == 1)
                                    {
                                        ((PosStruct)tf.arUline[i]).item = 3;
                                        ((PosStruct)tf.arUline[i]).item2 = ((PosStruct)tf.arColor[tf.arColor.Count - 1]).item;
                                        tf.arUline.Add(new PosStruct(pp.curx, ((PosStruct)tf.arUline[i]).epos, 1, xxx.item));
                                    }
                                }

                                tf.arColor.Add(xxx);
                            }
                        }

                        if (rtfByte[pos + 1] == (byte)'p' && rtfByte[pos + 2] == (byte)'a' && rtfByte[pos + 3] == (byte)'r' &&
                            delimsPar(rtfByte[pos + 4]))
                        {
                            return;
                        }
                        if (rtfByte[pos + 1] == (byte)'n' && rtfByte[pos + 2] == (byte)'o' && rtfByte[pos + 3] == (byte)'n' &&
                            rtfByte[pos + 4] == (byte)'e' && rtfByte[pos + 5] == (byte)'s' && rtfByte[pos + 6] == (byte)'t' &&
                            rtfByte[pos + 7] == (byte)'t' && rtfByte[pos + 8] == (byte)'a' && rtfByte[pos + 9] == (byte)'b' &&
                            rtfByte[pos + 10] == (byte)'l' && rtfByte[pos + 11] == (byte)'e' && rtfByte[pos + 12] == (byte)'s' && delimsPar(rtfByte[pos + 13]))
                        {
                            pos = sz(tf, pos + 2);
                        }

                        if (rtfByte[pos + 1] == (byte)'n' && rtfByte[pos + 2] == (byte)'e' && rtfByte[pos + 3] == (byte)'s' &&
                            rtfByte[pos + 4] == (byte)'t' && rtfByte[pos + 5] == (byte)'c' && rtfByte[pos + 6] == (byte)'e' &&
                            rtfByte[pos + 7] == (byte)'l' && rtfByte[pos + 8] == (byte)'l' && delimsPar(rtfByte[pos + 9]))
                        {
                            return;
                        }


                        // это для следующей ячейки
                        if ((rtfByte[pos + 1] == (byte)'c' && rtfByte[pos + 2] == (byte)'e' && rtfByte[pos + 3] == (byte)'l' &&
                             rtfByte[pos + 4] == (byte)'l' && delimsPar(rtfByte[pos + 5])))
                        {
                            return;
                        }
                        if ((rtfByte[pos + 1] == (byte)'p' && rtfByte[pos + 2] == (byte)'n' && rtfByte[pos + 3] == (byte)'t' &&
                             rtfByte[pos + 4] == (byte)'e' && rtfByte[pos + 5] == (byte)'x' && rtfByte[pos + 6] == (byte)'t' &&
                             delimsPar(rtfByte[pos + 7]))
                            || (rtfByte[pos + 1] == (byte)'l' && rtfByte[pos + 2] == (byte)'i' && rtfByte[pos + 3] == (byte)'s' &&
                                rtfByte[pos + 4] == (byte)'t' && rtfByte[pos + 5] == (byte)'t' && rtfByte[pos + 6] == (byte)'e' &&
                                rtfByte[pos + 7] == (byte)'x' && rtfByte[pos + 8] == (byte)'t' && delimsPar(rtfByte[pos + 9])))
                        {
                            alignPrev = sz(tf, pos);
                        }

                        ParseKeyword(rtfByte, ref pos, tf);
                    }
                }
                else if (rtfByte[pos] != (byte)13 && rtfByte[pos] != (byte)10 && rtfByte[pos] != (byte)'}' &&
                         rtfByte[pos] != (byte)'{')
                {
                    return;
                }
            }
        }

    }
}

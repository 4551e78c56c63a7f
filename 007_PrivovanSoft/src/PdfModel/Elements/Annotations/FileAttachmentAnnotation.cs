/*
 * Wraps an annotation dictionary as a file-attachment annotation and reads or writes its Zf.eT
 * entry as a file name. GetFileName accepts that entry as either an Mf value or a dictionary, and
 * SetFileName replaces it with a newly built object. CreateNew fills a fresh dictionary and hands
 * it to Create.
 */
using System;
using System.Collections.Generic;

namespace PdfModel.Elements.Annotations
{
    /// <summary>
    /// 注释类型: 文件附件 (代表 PDF 1.4 规范中的 文件附件 注释).
    /// </summary>
    internal sealed class FileAttachmentAnnotation : vX
    {
        #region Constructors

        private FileAttachmentAnnotation(fI dict)
            : base(dict)
        {
        }

        #endregion

        #region Attributes

        public override cX vXFgZ()
        {
            return cX.FileAttachment;
        }

        /// <summary>
        /// 获取路径; Returns the path of the file to which to the attachment refers.
        /// </summary>
        public String GetFileName()
        {
            var fsObj = SI.C(Cf.Z(this), Zf.eT, true, new wI[] { wI.String, wI.Dictionary });
            var fsStr = fsObj as Mf;
            // Any value that is not an Mf is treated as a dictionary, and the cast throws
            // InvalidCastException for other types.
            if (fsStr == null)
            {
                var fsDict = (fI)fsObj;
                return (Xf.Z(fsDict).kpw());
            }
            else
            {
                return fsStr.ToString();
            }
        }

        public void SetFileName(String value)
        {
            // An empty string is rejected with the same ArgumentNullException as null.
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException(nameof(value));
            }
            var fs = Xf.kps();
            fs.u(value);
            Cf.Z(this)[Zf.eT] = (Cf.Z(fs).iIFgZ(true));
        }

        #endregion

        #region Methods

        static internal FileAttachmentAnnotation Create(fI inputDictionary)
        {
            // The constructor is passed to Cf.Z as a delegate rather than called directly.
            return Cf.Z<FileAttachmentAnnotation>(inputDictionary, () => new FileAttachmentAnnotation(inputDictionary));
        }
        static internal FileAttachmentAnnotation CreateNew()
        {
            // Both entries are set before Create, so the wrapper starts with an Mf.ctg value under
            // Zf.eT.
            fI dic = fI.lft();
            dic[Zf.GS] = Zf.qx;
            dic[Zf.eT] = Mf.ctg;
            return Create(dic);
        }
        #endregion

    }
}

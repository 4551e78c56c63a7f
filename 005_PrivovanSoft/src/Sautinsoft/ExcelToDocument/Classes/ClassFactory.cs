/*
 * Holds the package, target document and options for one conversion and hands out the objects that
 * carry it out. Each object is built on the same DocumentCore and ConvertOptions. Two methods
 * choose a class by options.ScaleType, and the rest always return one fixed class. The two
 * switches accept different sets of scale types. NoScale, ScaleToOnePage and ScaleValue pass both.
 * Raw and the fit and scale-by values pass GetConversionClass but make GetPreparePagesClass throw.
 */
using OfficeOpenXml;
using Sautinsoft.ExcelToDocument.Classes;
using Sautinsoft.ExcelToDocument.Classes.Convert;
using Sautinsoft.ExcelToDocument.Classes.GraphicsConvert;
using PrivovanSoft.Document;
using PrivovanSoft.ExcelToDocument.Classes;
using PrivovanSoft.ExcelToDocument.Classes.CellConvert;
using PrivovanSoft.ExcelToDocument.Classes.Convert;
using PrivovanSoft.ExcelToDocument.Classes.PreparePages;
using System;

namespace Sautinsoft.ExcelToDocument.Classes
{
    internal class ClassFactory
    {
        private ExcelPackage _xls;
        private DocumentCore _doc;
        private ConvertOptions _options;

        internal ClassFactory(ExcelPackage xls, DocumentCore doc, ConvertOptions options)
        {
            _xls = xls;
            _doc = doc;
            _options = options;
        }

        /// <summary>
        /// Every accepted scale type except ScaleValue uses ConvertXlsxToDocumentCore; an unlisted value throws.
        /// </summary>
        internal IConvert GetConversionClass()
        {
            IConvert ret = null;
            switch (_options.ScaleType)
            {                
                case PrivovanSoft.ScaleTypeEnum.ScaleValue:
                    // This is the Convert namespace's ScaleValue, a converter, not the
                    // PreparePages ScaleValue built in GetPreparePagesClass.
                    ret = new Convert.ScaleValue();
                    break;                
                case PrivovanSoft.ScaleTypeEnum.NoScale:
                case PrivovanSoft.ScaleTypeEnum.Raw:
                    ret = new ConvertXlsxToDocumentCore();
                    break;
                case PrivovanSoft.ScaleTypeEnum.ScaleToOnePage:       
                case PrivovanSoft.ScaleTypeEnum.FitByWidth:
                case PrivovanSoft.ScaleTypeEnum.ScaleByWidth:
                case PrivovanSoft.ScaleTypeEnum.FitByHeight:
                case PrivovanSoft.ScaleTypeEnum.ScaleByHeight:
                case PrivovanSoft.ScaleTypeEnum.ScaleByPageBreak:
                    ret = new ConvertXlsxToDocumentCore();
                    break;



                default:
                    throw new Exception("Unknown ScaleType");
            }
            return ret;
        }

        internal IPagesCreator GetPagesCreator()
        {
            return new PagesCreator(_doc, _options);
        }

        internal ITableCreator GetTableCreator()
        {
            return new TableCreator(_doc, _options);
        }

        /// <summary>
        /// Only NoScale, ScaleToOnePage and ScaleValue have page preparers. Any other scale type,
        /// including ones GetConversionClass accepts such as Raw or FitByWidth, throws "Unknown
        /// ScaleType".
        /// </summary>
        internal BasePreparePages GetPreparePagesClass()
        {
            BasePreparePages ret = null;
            switch (_options.ScaleType)
            {
                case PrivovanSoft.ScaleTypeEnum.NoScale:
                    ret = new NoScale(_doc, _options);
                    break;
                case PrivovanSoft.ScaleTypeEnum.ScaleToOnePage:
                    ret = new ScaleToOnePage(_doc, _options);
                    break;
                case PrivovanSoft.ScaleTypeEnum.ScaleValue:
                    ret = new PrivovanSoft.ExcelToDocument.Classes.PreparePages.ScaleValue(_doc, _options);
                    break;
                default:
                    throw new Exception("Unknown ScaleType");
            }
            return ret;
        }

        internal IGraphicsConverter GetGraphicsConverter()
        {
            return new GraphicsConverter(_doc, _options);
        }

        /// <summary>
        /// Unlike the other products, the cell converter gets only the document and not the
        /// options.
        /// </summary>
        internal BaseCellConvert GetCellConvertClass()
        {
            return new CellConvert(_doc);
        }
    }
}

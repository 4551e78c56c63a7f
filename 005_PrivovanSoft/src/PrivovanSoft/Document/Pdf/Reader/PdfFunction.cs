/*
 * Reads the Domain and Range arrays that a function dictionary carries into per-dimension minimum
 * and maximum pairs, and offers a factory that picks a subclass from the FunctionType number.
 * CreateFunction casts the object to a dictionary, reads FunctionType and passes the dictionary to
 * the matching subclass, whose constructor runs this base parsing first. The static Clip and
 * Interpolate helpers bound values and map them linearly between intervals.
 */
namespace PrivovanSoft.Document.Pdf.Reader
{
    internal abstract class PdfFunction
    {

        #region ================================= Members ===================================

        protected int inputNum;

        protected int outputNum;

        /// <summary>
        /// One row per input dimension: column 0 holds the minimum and column 1 the maximum, taken
        /// from Domain.
        /// </summary>
        protected float[,] domain;

        /// <summary>
        /// Laid out the same way as domain but for outputs; stays null when the dictionary has no
        /// Range.
        /// </summary>
        protected float[,] range;

        /** An indirect reference to this function. */
        protected PdfIndirectReference reference;

        /** An dictionary describes this function. */
        protected PdfDictionary dictionary;

        #endregion

        #region ================================= Constructor ===================================

        protected PdfFunction(PdfDictionary dictionary)
        {
            this.dictionary = dictionary;
            PdfArray tmp = dictionary.GetAsArray(PdfName.DOMAIN);
            // Domain lists 2n numbers as min/max pairs, so n is half its size; for example [0 1 0
            // 1] gives inputNum 2, and an odd trailing entry is dropped by integer division.
            this.inputNum = tmp.Size / 2;
            this.domain = new float[this.inputNum, 2];
            for (int i = 0; i < this.inputNum; i++)
            {
                this.domain[i, 0] = tmp.GetAsNumber(i * 2).FloatValue;
                this.domain[i, 1] = tmp.GetAsNumber(i * 2 + 1).FloatValue;
            }
            // Range is optional; when it is absent, outputNum is 0 and range is left null.
            tmp = dictionary.GetAsArray(PdfName.RANGE);
            if (tmp != null)
            {
                this.outputNum = tmp.Size / 2;
                this.range = new float[this.outputNum, 2];
                for (int i = 0; i < this.outputNum; i++)
                {
                    this.range[i, 0] = tmp.GetAsNumber(i * 2).FloatValue;
                    this.range[i, 1] = tmp.GetAsNumber(i * 2 + 1).FloatValue;
                }
            }
            else
            {
                this.outputNum = 0;
            }
        }
        #endregion

        #region ================================= Property ===================================

        /**
        * Gets an indirect reference to this function.
        * 
        * @return	a PdfIndirectReference to this function
        */
        internal PdfIndirectReference Reference
        {
            get
            {
                return this.reference;
            }
        }

        /**
         * The number of input values, corresponding to n in the Domain.
         */
        internal int InputNum
        {
            get
            {
                return this.inputNum;
            }
        }

        /**
         * The number of output values,  corresponding to m in the Range.
         */
        internal int OutputNum
        {
            get
            {
                return this.outputNum;
            }
        }
        #endregion

        #region ================================= Methods ===================================

        /// <summary>
        /// The base version returns null for any input.
        /// </summary>
        public virtual float[] Evaluate(float[] values)
        {
            return null;
        }

        /// <summary>
        /// For example Clip(1.5, 0, 1) is 1 and Clip(-2, 0, 1) is 0; if xmin is greater than xmax
        /// the result is always xmax.
        /// </summary>
        public static float Clip(float xp, float xmin, float xmax)
        {
            return System.Math.Min(System.Math.Max(xp, xmin), xmax);
        }

        public static float Interpolate(float xp, float xmin, float xmax, float ymin, float ymax)
        {
            // An empty input interval would divide by zero, so ymin is returned instead.
            if (xmin == xmax)
                return ymin;
            if (ymin == ymax)
                return ymin;
            // For example Interpolate(0.5, 0, 1, 10, 20) = 10 + 0.5 * 10 / 1 = 15; inputs outside
            // the interval extrapolate rather than clamp.
            return ymin + (xp - xmin) * (ymax - ymin) / (xmax - xmin);
        }
        #endregion

        #region ================================= Static methods ===================================


        /**
         * Gets a PdfFunction for a PDF PdfObject which can either be a DICTIONARY
         * of a STREAM.
         * @param	function	an object that is supposed to represent a function.
         * @return	a PdfFunction
         */
        public static PdfFunction CreateFunction(PdfObject function)
        {
            // The explicit cast throws InvalidCastException when the object is not a
            // PdfDictionary.
            PdfDictionary dic = (PdfDictionary)function;
            
            // Any FunctionType other than 0, 2, 3 or 4 matches no case and yields null.
            switch (dic.GetAsNumber(PdfName.FUNCTIONTYPE).IntValue)
            {
                case 0:
                    return new PdfFunctionType0(dic);
                case 2:
                    return new PdfFunctionType2(dic);
                case 3:
                    return new PdfFunctionType3(dic);
                case 4:
                    return new PdfFunctionType4(dic);
            }
            return null;
        }
        #endregion
    }
}

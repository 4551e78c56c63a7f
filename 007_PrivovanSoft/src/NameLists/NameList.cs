/*
 * Holds an optional ObjectId and an optional array of names, built either from a parsed sequence
 * or directly from the parts. ToAsn1Object turns them back into a sequence. Parsing reads an
 * optional leading ObjectId and then, if an element remains, treats that element as a sequence of
 * names. FromObject decides between returning an existing instance and parsing a sequence.
 */
namespace NameLists {
    using Primitives;
    using NvQnQbk43KC9w6n3hY0;
    using System;
    using vaprcTMyp83ydVtRIyy;

    internal class NameList
        : ra5ovVM2siu3FRANDOV.ij7iZSMwaA0NyYr1tA5
    {
        /// <summary>
        /// Either field may be null, and ToAsn1Object leaves out whichever one is null.
        /// </summary>
        private readonly ObjectId semanticsIdentifier;
        private readonly AbE6c4598kckApmZ0uf.wcxuy05vyV5dFvEUvvl[] generalNames;

        public NameList(
            QiH25XkCB40boHBFyFO seq)
        {
            // An empty sequence is rejected. A sequence holding only an ObjectId is accepted and
            // leaves generalNames null.
            if (seq.Count < 1)
            {
                throw new ArgumentException(Strings.aga("IwBhAGMAdABhAGkAMgB0AA=="));
            }

            System.Collections.IEnumerator en = seq.GetEnumerator();

            en.MoveNext();
            object obj = en.Current;
            // If the first element is not an ObjectId, it is used as the names sequence and
            // semanticsIdentifier stays null; elements after the second are never read.
            if (obj is ObjectId)
            {
                semanticsIdentifier = ObjectId.GRXYF1eMI(obj);
                if (en.MoveNext())
                {
                    obj = en.Current;
                }
                else
                {
                    obj = null;
                }
            }

            if (obj != null)
            {
                QiH25XkCB40boHBFyFO gns = QiH25XkCB40boHBFyFO.jGkYyeMnh(obj);
                // Each element of the inner sequence is converted by ayb in order, so the array
                // length equals gns.Count.
                generalNames = new AbE6c4598kckApmZ0uf.wcxuy05vyV5dFvEUvvl[gns.Count];
                for (int k = 0; k < gns.Count; ++k)
                {
                    generalNames[k] = AbE6c4598kckApmZ0uf.wcxuy05vyV5dFvEUvvl.ayb((object)gns[k]);
                }
            }
        }

        public NameList(
            ObjectId semanticsIdentifier, 
            AbE6c4598kckApmZ0uf.wcxuy05vyV5dFvEUvvl[] generalNames)
        {
            this.semanticsIdentifier = semanticsIdentifier;
            this.generalNames = generalNames;
        }

        public NameList(
            ObjectId semanticsIdentifier)
        {
            this.semanticsIdentifier = semanticsIdentifier;
        }

        public NameList(
            AbE6c4598kckApmZ0uf.wcxuy05vyV5dFvEUvvl[] generalNames)
        {
            this.generalNames = generalNames;
        }

        public static NameList FromObject(
            object obj)
        {
            // Null is returned as null, and an existing NameList is returned as it is. Only a
            // QiH25XkCB40boHBFyFO is parsed; anything else throws with its type name appended to
            // the message.
            if (obj == null || obj is NameList)
            {
                return (NameList)obj;
            }
            if (obj is QiH25XkCB40boHBFyFO)
            {
                return new NameList(
                    QiH25XkCB40boHBFyFO.jGkYyeMnh(obj));
            }

            throw new ArgumentException(Strings.aga("RABJAEcAIABmAGEAYwB0AG8AcgB5ACAAUQBQAHIAbwBmAGkAbABpAG4AZwBJAG4AZgBvACAAZgBhAGkAbABlAGQAOgAgAA==") + obj.GetType().FullName, Strings.aga("bwBiAGoA"));
        }

        [System.Runtime.CompilerServices.SpecialName]
        public ObjectId GetSemanticsIdentifier()
        {
            return semanticsIdentifier;
        }

        public AbE6c4598kckApmZ0uf.wcxuy05vyV5dFvEUvvl[] GetGeneralNames()
        {
            return generalNames;
        }

        public override rl ToAsn1Object()
        {
            // Starts from an empty vector and adds the fields that are present, identifier first;
            // with both fields null the result wraps an empty vector.
            fe.LosY1DMay8Sg5ewaaEi stFp4IQ = new fe.LosY1DMay8Sg5ewaaEi(new ra5ovVM2siu3FRANDOV.ij7iZSMwaA0NyYr1tA5[]{});
            if (semanticsIdentifier != null)
                stFp4IQ.FSZMrlvDc(new ra5ovVM2siu3FRANDOV.ij7iZSMwaA0NyYr1tA5[]{semanticsIdentifier});
            if (generalNames != null)
                stFp4IQ.FSZMrlvDc(new ra5ovVM2siu3FRANDOV.ij7iZSMwaA0NyYr1tA5[]{new HtytDkCxUtLPvgQJWxw.kgwnXICsaHCtkgOALjW(generalNames)});
            return new HtytDkCxUtLPvgQJWxw.kgwnXICsaHCtkgOALjW(stFp4IQ);
        }
    }
}

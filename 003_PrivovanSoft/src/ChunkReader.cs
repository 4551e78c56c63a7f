/*
 * Reads a stream of values lazily from position zero and turns its directive-delimited blocks into
 * (index, line, column) triples. The outer loop tracks nesting through the jgg and jgh keys. It
 * stops once the first level it opens closes again, or when the reader returns null. Four other
 * directive pairs open and close blocks of entries. The jgo and jgs blocks read single entries,
 * and the jgq and jgu blocks expand ranges. The third value comes through mfk in the jgo and jgq
 * blocks, and through an AlignmentCode in the jgs and jgu blocks.
 */
using System.Collections.Generic;

internal sealed partial class ChunkReader : TagReaderBase
{
    internal IEnumerable<(int index, int line, long column)> ReadLocations()
    {
        // Because the method is an iterator, this positioning call runs only when enumeration
        // begins, not when ReadLocations is called.
        qiy(0L);
        var topLevel = true;
        var depth = 0;
        DataValue current;
        // topLevel keeps the loop running through any values before the first jgg; after that,
        // depth falling to zero ends it.
        while ((topLevel || depth > 0) && (current = __n2c806b9641a12633c5af0ac7(NodeKind2.Unspecified)) != null)
        {
            var directive = current as PropertyKey;
            // Values that are not a PropertyKey, or keys failing this check, are skipped between
            // blocks.
            if (directive == null || !directive.__nd17e2b07df6c5ee1c7f2f6eb())
                continue;
            if (PropertyKey.jgg.Equals(directive))
            {
                topLevel = false;
                ++depth;
            }
            else if (PropertyKey.jgh.Equals(directive))
                --depth;
            else if (PropertyKey.jgo.Equals(directive))
            {
                do
                {
                    var item = __n2c806b9641a12633c5af0ac7(NodeKind2.Unspecified);
                    var controlChar = item as PropertyKey;
                    if (controlChar != null
                        && controlChar.__nd17e2b07df6c5ee1c7f2f6eb()
                        && PropertyKey.jgp.Equals(controlChar))
                    {
                        // The closing key ends only this block; the outer loop then carries on
                        // reading directives.
                        break;
                    }
                    // Any other item is cast directly, so a value that is not a StringValue here
                    // raises InvalidCastException.
                    var name = (StringValue)item;
                    yield return ((int)mfk(name), name.akqq(), mfk(__n2c806b9641a12633c5af0ac7(NodeKind2.Unspecified)));
                } while (true);
            }
            else if (PropertyKey.jgq.Equals(directive))
            {
                do
                {
                    var item = __n2c806b9641a12633c5af0ac7(NodeKind2.Unspecified);
                    var controlChar = item as PropertyKey;
                    if (controlChar != null
                        && controlChar.__nd17e2b07df6c5ee1c7f2f6eb()
                        && PropertyKey.jgr.Equals(controlChar))
                    {
                        break;
                    }
                    var node = (StringValue)item;
                    var index = (int)mfk(node);
                    var length = (int)mfk((StringValue)__n2c806b9641a12633c5af0ac7(NodeKind2.Unspecified));
                    var next = __n2c806b9641a12633c5af0ac7(NodeKind2.Unspecified);
                    // The third value is either a TokenArray giving one column per index, or a
                    // single start value that counts up.
                    var list = next as TokenArray;
                    if (list != null)
                    {
                        // In the array case length is ignored: index 7 with a three-element list
                        // yields indexes 7, 8 and 9.
                        for (var j = 0; j < list.Count; ++j, ++index)
                        {
                            yield return (index, node.akqq(), mfk(list[j]));
                        }
                    }
                    else
                    {
                        var token = mfk(next);
                        // Both bounds are inclusive: index 3, length 5 and token 100 yield columns
                        // 100, 101 and 102 for indexes 3 to 5. A length below index yields
                        // nothing.
                        for (; index <= length; ++index, ++token)
                        {
                            yield return (index, node.akqq(), token);
                        }
                    }
                } while (true);
            }
            else if (PropertyKey.jgs.Equals(directive))
            {
                do
                {
                    var item = __n2c806b9641a12633c5af0ac7(NodeKind2.Unspecified);
                    var controlChar = item as PropertyKey;
                    if (controlChar != null
                        && controlChar.__nd17e2b07df6c5ee1c7f2f6eb()
                        && PropertyKey.jgt.Equals(controlChar))
                    {
                        break;
                    }
                    var token = (StringValue)item;
                    // Same shape as the jgo block, but the column comes from pmw() on an
                    // AlignmentCode.
                    yield return ((int)mfk(token), token.akqq(), (long)((AlignmentCode)__n2c806b9641a12633c5af0ac7(NodeKind2.Unspecified)).pmw());
                } while (true);
            }
            else if (PropertyKey.jgu.Equals(directive))
            {
                do
                {
                    var item = __n2c806b9641a12633c5af0ac7(NodeKind2.Unspecified);
                    var controlChar = item as PropertyKey;
                    if (controlChar != null
                        && controlChar.__nd17e2b07df6c5ee1c7f2f6eb()
                        && PropertyKey.jgv.Equals(controlChar))
                    {
                        break;
                    }
                    var node = (StringValue)item;
                    var index = (int)mfk(node);
                    var length = (int)mfk((StringValue)__n2c806b9641a12633c5af0ac7(NodeKind2.Unspecified));
                    long token = ((AlignmentCode)__n2c806b9641a12633c5af0ac7(NodeKind2.Unspecified)).pmw();
                    // Same inclusive range as the jgq block, with the start value taken from an
                    // AlignmentCode.
                    for (; index <= length; ++index, ++token)
                    {
                        yield return (index, node.akqq(), token);
                    }
                } while (true);
            }
        }
    }
}

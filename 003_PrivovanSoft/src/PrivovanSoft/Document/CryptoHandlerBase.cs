/*
 * Base for handlers bound to a CurveContext, which the constructor stores and registers itself
 * with, and which GetLazyValue returns. Its byte-array and DK methods throw
 * NotImplementedException unless a subclass overrides them.
 */
using System;

namespace PrivovanSoft.Document;

internal partial class CryptoHandlerBase : LazyNode {
    protected CryptoHandlerBase(CurveContext context) {
        dvw = context;
        ((IDataScope)dvw).Z(this);
    }

    internal override IDataScope GetLazyValue() {
        return dvw;
    }

    internal virtual void Initialize() {
    }

    internal virtual byte[] Transform(byte[] data) {
        throw new NotImplementedException();
    }

    internal virtual byte[] TransformFinal(byte[] data) {
        throw new NotImplementedException();
    }

    internal virtual void Process(DK value) {
        throw new NotImplementedException();
    }

    internal static CryptoHandlerBase Create(CurveContext context, ReaderSettings settings, byte[] data) {
        // A null return means the lookup did not equal CurveProperties.TC, so callers must check
        // for it.
        if (DictionaryAccess.Z(context, CurveProperties.vT, CurveProperties.ffb).Equals(CurveProperties.TC)) {
            return ki.Z(context, settings, data);
        }

        return null;
    }
}

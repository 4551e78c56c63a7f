/*
 * Handler contract whose Invoke receives an owner, a context and a generic list passed as certSet.
 */
namespace Handshake
{
    using System.Collections.Generic;

    internal interface IHandshakeHandler
    {
        void Invoke(B25GaPR8Cu9xtHmVgJA.IPK7WZRhBixJ81O6L9B owner,
            cx.bBDaAGNapF8wBGklOAq context,
            List<lOnvbgN1BD12BIygNmC.ai3kmyNTxqrIWmroRp2> certSet);
    }
}

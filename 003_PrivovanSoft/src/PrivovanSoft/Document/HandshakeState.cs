/*
 * A mutable holder of three flags, a length and an eight-element sbyte buffer, with no behaviour
 * of its own.
 */
namespace PrivovanSoft.Document;

internal sealed class HandshakeState {
    public bool isActive;

    public int length;

    public bool isReady;

    public bool isClosed;

    public sbyte[] buffer = new sbyte[8];
}

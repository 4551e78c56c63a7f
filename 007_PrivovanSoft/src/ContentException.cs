/*
 * Sealed exception type that has only the base constructors.
 */
using System;

internal sealed class ContentException : Exception {
    public ContentException(string message) : base(message) {
    }

    public ContentException() {
    }
}

/*
 * Exception type carrying an optional message, with no extra state of its own.
 */
using System;

internal sealed class DocumentException : Exception {
    internal DocumentException(string message)
        : base(message) {
    }

    internal DocumentException() {
    }
}

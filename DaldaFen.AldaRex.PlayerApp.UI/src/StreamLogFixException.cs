/*
 * An internal exception type that carries a message and wraps an inner exception as its cause.
 */
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Controls;

using System;

namespace DaldaFen.AldaRex.PlayerApp.UI {
    internal class StreamLogFixException : Exception {
        public StreamLogFixException(string message, Exception innerException) : base(message, innerException) {
        }
    }
}

/*
 * Holds the client version string in a settable static property, null until something assigns it.
 */
using DaldaFen.AldaRex.CRM.Domain.Ex;

using System;

namespace DaldaFen.AldaRex.PlayerApp.UI {
    public static class ClientVersion {
        public static string Version { get; set; } = null;
    }
}

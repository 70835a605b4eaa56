using System;

namespace DaldaFen.AldaRex.PlayerApp.UI
{
    /// <summary>
    /// A setup entry the settings file may hold; registered with the settings serializer so that
    /// files carrying it still load.
    /// </summary>
    [Serializable]
    public class CHSetup
    {
    }
}

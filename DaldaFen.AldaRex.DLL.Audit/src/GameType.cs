namespace DaldaFen.AldaRex.DLL.Audit
{
    /// <summary>
    /// Provides game type.
    /// </summary>
    public enum GameType
    {
        /// <summary>
        /// Sit and go
        /// </summary>
        sitngo,
        /// <summary>
        /// Tournaments
        /// </summary>
        tournaments,
        /// <summary>
        /// Cash games
        /// </summary>
        Cash
    }
}

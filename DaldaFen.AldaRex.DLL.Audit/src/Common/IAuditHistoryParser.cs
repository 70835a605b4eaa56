using System.Linq;

namespace DaldaFen.AldaRex.DLL.Audit.Common
{
    /// <summary>
    /// Auditor history language
    /// </summary>
    public enum AuditLanguage
    {
        /// <summary>
        /// Two English variants are kept apart so each can be handled separately.
        /// </summary>
        EN_EN,

        EN_EU,

        RU,

        UA,

        DE,

        FR,

        None
    }

    /// <summary>
    /// Provides server type.
    /// </summary>
    public enum AuditPokerRoom
    {
        /// <summary>
        /// Member order gives the numeric values, so inserting a room in the middle shifts the
        /// values of those after it.
        /// </summary>
        PokerStars,

        PartyPoker,

        Winamax,

        GGPokerOk
    }

    /// <summary>
    /// Provides the method of converting audit files into the list of standard audit record objects.
    /// </summary>
    public interface IAuditHistoryParser
    {
        /// <summary>
        /// Parses supplied audit file into a list of audit records.
        /// </summary>
        /// <param name="filePath">Audit file path.</param>
        AuditHistoryResult ParseFile(string filePath);

        /// <summary>
        /// Gets pockerroom name associated with supplied audit file.
        /// </summary>
        /// <param name="filePath">Audit file path.</param>
        AuditPokerRoom GetPokerRoom(string filePath);

        /// <summary>
        /// Returns nickname from supplied audit file.
        /// </summary>
        /// <param name="filePath">Audit file path.</param>
        string GetScreenName(string filePath);
    }
}

/*
 * Chooses an audit-history parser from the file's name and extension, then forwards each public
 * call to it. ParseFile, GetPokerRoom and GetScreenName each call GetParser again, so every call
 * builds a new parser and no state is kept between calls.
 */
using DaldaFen.AldaRex.DLL.Audit.Common;
using DaldaFen.AldaRex.DLL.Audit.PartyPoker;
using DaldaFen.AldaRex.DLL.Audit.PokerStars;
using DaldaFen.AldaRex.DLL.Audit.Winamax;
using System;
using System.IO;

namespace DaldaFen.AldaRex.DLL.Audit
{
    public static class AuditHistoryHelper
    {
        public static AuditHistoryResult ParseFile(String filePath)
        {
            return GetParser(filePath).ParseFile(filePath);
        }

        public static AuditPokerRoom GetPokerRoom(String filePath)
        {
            return GetParser(filePath).GetPokerRoom(filePath);
        }

        public static String GetScreenName(String filePath)
        {
            return GetParser(filePath).GetScreenName(filePath);
        }

        /// <summary>
        /// The prefix checks are case-sensitive and look only at the file name, without its folder.
        /// The extension comparison is exact too, so a name ending in .XLSX matches no branch.
        /// </summary>
        private static IAuditHistoryParser GetParser(String filePath)
        {
            String ext = Path.GetExtension(filePath);

            var preFix = Path.GetFileName(filePath);

            if (preFix.StartsWith("Audit_"))
            {
                if (ext == ".xlsx")
                    return new WinamaxAuditHistoryParserXlsImp();
            }
            else
            {
                if (preFix.StartsWith("Party_"))
                {
                    if (ext == ".xlsx")
                        return new PartyPokerAuditHistoryParserXlsImp();
                    if (ext == ".pdf")
                        return new PartyPokerAuditHistoryParserPdfImp();
                }
                else
                {
                    // Any name without either prefix goes to the PokerStars parser whatever its
                    // extension, for example "report.txt".
                    return new PokerStarsAuditHistoryParserImp();
                }
            }

            // Reached only for a known prefix with an unsupported extension, such as "Party_a.csv"
            // or "Audit_a.pdf".
            throw new NotImplementedException("Not implemented audit history parser.");
        }
    }
}

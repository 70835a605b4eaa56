/*
 * Marks whether an archive holds hand histories or tournament summaries, with values fixed at 0
 * and 1.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Ex.HHImport.ArchiveHandlers
{
    public enum ArchiveContentMode
    {
        HandHistory = 0,
        TournSummary = 1
    }
}

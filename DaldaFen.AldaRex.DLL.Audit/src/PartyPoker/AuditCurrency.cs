/*
 * Currencies a parsed balance can carry, matched by exact member name.
 */
namespace DaldaFen.AldaRex.DLL.Audit.PartyPoker
{
    public enum AuditCurrency
    {
        None,
        USD,
        EUR,
        GBP
    }
}

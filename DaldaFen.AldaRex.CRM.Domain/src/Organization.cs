/*
 * A User subtype that adds no members, so it differs only by type.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    public class Organization : User
    {
    }
}

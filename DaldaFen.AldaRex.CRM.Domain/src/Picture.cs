/*
 * Stores a named byte payload owned by one User, linked through UserId and the User navigation
 * property.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    public class Picture
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public string Name { get; set; }
        public byte[] Data { get; set; }
        public byte[] RowVersion { get; set; }

        public virtual User User { get; set; }
    }
}

/*
 * Holds a password string and a role value for one User, linked through UserId and the User
 * navigation property.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    public class UserCredential
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public string Password { get; set; }
        public UserRolesEnum Roles { get; set; }
        public byte[] RowVersion { get; set; }

        public virtual User User { get; set; }
    }
}

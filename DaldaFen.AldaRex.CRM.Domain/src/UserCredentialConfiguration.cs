/*
 * Maps UserCredential to user_credential. A user may hold several credential rows, each tied to
 * one User and reachable as User.Credentials.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
	internal class UserCredentialConfiguration : EntityTypeConfiguration<UserCredential>
	{
		public UserCredentialConfiguration()
		{
			this.ToTable("user_credential");

			// Properties
			Property(p => p.Id).HasColumnName("id");
			Property(p => p.UserId).HasColumnName("user_id");
			// The password column is non-nullable, while Roles carries no constraint here.
			Property(p => p.Password).HasColumnName("password").IsRequired();
			Property(p => p.Roles).HasColumnName("roles");
			// With this row version, concurrent credential updates fail with a concurrency
			// exception instead of silently overwriting each other.
			Property(p => p.RowVersion).IsRowVersion().HasColumnName("row_version");

			// Table & Column Mappings

			// Configure Id as PK
			HasKey(p => p.Id);

			// User
			this.
				HasRequired(p => p.User).
					WithMany(p => p.Credentials).
						HasForeignKey(p => p.UserId);
		}
	}
}

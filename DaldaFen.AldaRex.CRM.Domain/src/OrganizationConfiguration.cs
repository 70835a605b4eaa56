/*
 * Maps Organization to the user_type_organization table; every column follows EF naming
 * conventions.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
	internal class OrganizationConfiguration : EntityTypeConfiguration<Organization>
	{
		public OrganizationConfiguration()
		{
			this.ToTable("user_type_organization");
		}
	}
}

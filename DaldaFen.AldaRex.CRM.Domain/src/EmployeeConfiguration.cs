/*
 * Maps Employee to user_type_employee; only Salary gets an explicit column name, and the rest
 * follow conventions.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
	internal class EmployeeConfiguration : EntityTypeConfiguration<Employee>
	{
		public EmployeeConfiguration()
		{
			this.ToTable("user_type_employee");

			// Properties
			Property(p => p.Salary).HasColumnName("salary");
		}
	}
}

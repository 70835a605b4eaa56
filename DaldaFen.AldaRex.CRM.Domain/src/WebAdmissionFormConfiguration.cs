/*
 * Maps the WebAdmissionForm entity to the web_admission_form table and gives each property an
 * explicit snake_case column name.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebAdmissionFormConfiguration : EntityTypeConfiguration<WebAdmissionForm>
    {
        public WebAdmissionFormConfiguration()
        {
            ToTable("web_admission_form");
            // There is no HasKey call, so the key comes from Entity Framework's convention for a
            // property named Id.
            Property(p => p.Id).HasColumnName("id");
            // Name maps to the column "named", not "name", so queries and migrations must use that
            // column.
            Property(p => p.Name).HasColumnName("named");
            Property(p => p.PsName).HasColumnName("ps_name");
            Property(p => p.About).HasColumnName("about");
            Property(p => p.Email).HasColumnName("email");
            Property(p => p.Skype).HasColumnName("skype");
            Property(p => p.CoachingType).HasColumnName("coaching_type");
            Property(p => p.CoachName).HasColumnName("coach_name");
            Property(p => p.CreateDate).HasColumnName("create_date");
        }
    }
}

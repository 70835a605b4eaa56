/*
 * Maps WebServiceRequest to web_services_requests with Id as key. Every request must reference
 * both a User and a Pool, and each of them exposes its requests as ServicesRequests.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebServicesRequestConfiguration : EntityTypeConfiguration<WebServiceRequest>
    {
        public WebServicesRequestConfiguration()
        {
            ToTable("web_services_requests");
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.UserId).HasColumnName("user_id");
            Property(p => p.PoolId).HasColumnName("pool_id");
            Property(p => p.Status).HasColumnName("status");
            Property(p => p.Service).HasColumnName("service");
            Property(p => p.Action).HasColumnName("action");
            Property(p => p.Comment).HasColumnName("comment");
            Property(p => p.CreatedAt).HasColumnName("created_at");
            // Only UpdatedAt is marked optional here. CreatedAt and the other columns take their
            // nullability from their property types.
            Property(p => p.UpdatedAt).HasColumnName("updated_at").IsOptional();

            HasKey(p => p.Id);

            // Relationships
            HasRequired(p => p.User)
                .WithMany(p => p.ServicesRequests)
                .HasForeignKey(p => p.UserId);
            
            // Together with the user link above, this ties each request to exactly one user and
            // exactly one pool.
            HasRequired(p => p.Pool)
                .WithMany(p => p.ServicesRequests)
                .HasForeignKey(p => p.PoolId);


        }
    }
}

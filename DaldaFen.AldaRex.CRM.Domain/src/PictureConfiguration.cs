/*
 * Maps the Picture entity to the user_picture table. Its bytes go in an image column, and
 * RowVersion becomes a concurrency token.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
  class PictureConfiguration : EntityTypeConfiguration<Picture>
  {
    public PictureConfiguration()
      : base()
    {
      ToTable("user_picture");

      Property(p => p.Id).HasColumnName("id");
      Property(p => p.UserId).HasColumnName("user_id");
      Property(p => p.Name).HasColumnName("name").HasMaxLength(128);
      Property(p => p.Data).HasColumnName("data").HasColumnType("image");
      Property(p => p.RowVersion).HasColumnName("row_version").IsRowVersion();

      HasKey(p => p.Id);

      // Each picture must belong to exactly one user through user_id, and it is listed in that
      // user's Pictures collection.
      HasRequired(p => p.User).WithMany(p => p.Pictures).HasForeignKey(p => p.UserId);
    }
  }
}

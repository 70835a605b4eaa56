/*
 * Maps IPokerSkin to the ipoker_skin table with an id key and a required name; screen_name rows
 * point at it.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
	internal class IPokerSkinConfiguration : EntityTypeConfiguration<IPokerSkin>
	{
		public IPokerSkinConfiguration()
		{
			this.ToTable("ipoker_skin");
			this.Property(p => p.Id).HasColumnName("id");
			// Because IsRequired makes name non-nullable, saving a skin with a null Name fails.
			this.Property(p => p.Name).HasColumnName("name").IsRequired();
			this.HasKey(p => p.Id);
		}
	}
}

/*
 * Maps the User entity and its wallets onto the user and user_wallet tables. The nested property
 * paths into Address, PartyAffDeal and Contact store those members as prefixed columns of the user
 * table rather than in tables of their own. UserWallet ties each wallet row to exactly one user
 * and one wallet type through required foreign keys.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
  internal class UserConfiguration : EntityTypeConfiguration<User>
  {
    public UserConfiguration()
      : base()
    {
      ToTable("user");

      Property(p => p.Id).HasColumnName("id");
      // Username is the only User property marked required here, so it maps to a non-nullable
      // column of 32 characters.
      Property(p => p.Username).HasColumnName("username").HasMaxLength(32).IsRequired();
      Property(p => p.FirstName).HasColumnName("first_name").HasMaxLength(32);
      Property(p => p.LastName).HasColumnName("last_name").HasMaxLength(32);
      Property(p => p.FullName).HasColumnName("full_name").HasMaxLength(128);
      Property(p => p.BirthDate).HasColumnName("birth_date");
      Property(p => p.Gender).HasColumnName("gender");
      Property(p => p.Notes).HasColumnName("notes");

      // Address is flattened into address_ columns. Only Country and Location are made optional,
      // so they map to nullable columns; the other four get length limits only.
      Property(p => p.Address.Street).HasColumnName("address_street").HasMaxLength(1024);
      Property(p => p.Address.City).HasColumnName("address_city").HasMaxLength(64);
      Property(p => p.Address.Region).HasColumnName("address_region").HasMaxLength(64);
      Property(p => p.Address.ZipCode).HasColumnName("address_zip_code").HasMaxLength(32);
      Property(p => p.Address.Country).HasColumnName("address_country").IsOptional();
      Property(p => p.Address.Location).HasColumnName("address_location").IsOptional();

      Property(p => p.PartyWalletUseForAffPayments).HasColumnName("partywallet_use_for_aff_payments");

      // PartyAffDeal is flattened the same way under a partyaffdeal_ prefix. DealType, DealPercent
      // and StartDate are optional, so their columns can hold null.
      Property(p => p.PartyAffDeal.Partner).HasColumnName("partyaffdeal_partner");
      Property(p => p.PartyAffDeal.DealType).HasColumnName("partyaffdeal_deal_type").IsOptional();
      Property(p => p.PartyAffDeal.DealPercent).HasColumnName("partyaffdeal_deal_pct").IsOptional();
      Property(p => p.PartyAffDeal.StartDate).HasColumnName("partyaffdeal_start_date").IsOptional();
      Property(p => p.PartyAffDeal.Login).HasColumnName("partyaffdeal_login").HasMaxLength(64);
      Property(p => p.PartyAffDeal.FirstName).HasColumnName("partyaffdeal_first_name").HasMaxLength(64);
      Property(p => p.PartyAffDeal.LastName).HasColumnName("partyaffdeal_last_name").HasMaxLength(64);
      Property(p => p.PartyAffDeal.Reservation).HasColumnName("partyaffdeal_reservation");

      // Email1 maps to contact_email and PhoneNumber1 to contact_phonenumber, without the 1
      // suffix, so column names cannot be derived from property names.
      Property(p => p.Contact.Email1).HasColumnName("contact_email").HasMaxLength(255);
      Property(p => p.Contact.Email2).HasColumnName("contact_email2").HasMaxLength(255);

      Property(p => p.Contact.Slack).HasColumnName("contact_slack").HasMaxLength(32);
      Property(p => p.Contact.Skype).HasColumnName("contact_skype").HasMaxLength(32);
      Property(p => p.Contact.Discord).HasColumnName("contact_discord").HasMaxLength(1024);
      Property(p => p.Contact.Telegram).HasColumnName("contact_telegram").HasMaxLength(1024);
      Property(p => p.Contact.Instagram).HasColumnName("contact_instagram").HasMaxLength(1024);
      Property(p => p.Contact.Twitch).HasColumnName("contact_twitch").HasMaxLength(1024);
      Property(p => p.Contact.Twitter).HasColumnName("contact_twitter").HasMaxLength(1024);
      Property(p => p.Contact.FaceBook).HasColumnName("contact_facebook").HasMaxLength(1024);
      Property(p => p.Contact.VKontakte).HasColumnName("contact_vkontakte").HasMaxLength(1024);
      Property(p => p.Contact.GipsyTeam).HasColumnName("contact_gipsyteam").HasMaxLength(1024);
      Property(p => p.Contact.TwoPlusTwo).HasColumnName("contact_twoplustwo").HasMaxLength(1024);
      Property(p => p.Contact.PokerStrategy).HasColumnName("contact_pokerstrategy").HasMaxLength(1024);
      Property(p => p.Contact.PhoneNumber1).HasColumnName("contact_phonenumber").HasMaxLength(32);
      Property(p => p.Contact.PhoneNumber2).HasColumnName("contact_phonenumber2").HasMaxLength(32);

      Property(p => p.Contact.Recommendations).HasColumnName("contact_recomendations");
      Property(p => p.Contact.Language).HasColumnName("contact_language");

      // IsRowVersion makes this a store-generated concurrency token. EF puts its original value in
      // the WHERE clause of updates and deletes, so a row changed elsewhere since loading makes
      // SaveChanges throw a concurrency exception.
      Property(p => p.RowVersion).HasColumnName("row_version").IsRowVersion();

      HasKey(p => p.Id);
    }
  }

  internal class UserWalletConfiguration : EntityTypeConfiguration<UserWallet>
  {
    public UserWalletConfiguration()
      : base()
    {
      ToTable("user_wallet");

      Property(p => p.Id).HasColumnName("id");
      Property(p => p.UserId).HasColumnName("user_id");
      Property(p => p.TypeId).HasColumnName("type_id");

      Property(p => p.WalletId).HasMaxLength(256).HasColumnName("wallet_id");

      Property(p => p.IsPoolWallet).HasColumnName("is_pool_wallet");
      Property(p => p.IsPartyWallet).HasColumnName("is_party_wallet");


      HasKey(p => p.Id);


      // Both relations are required, so user_id and type_id are non-nullable foreign keys. Each
      // wallet appears in its user's UserWallets and in its type's UserWallets.
      HasRequired(p => p.User).WithMany(x => x.UserWallets).HasForeignKey(x => x.UserId);
      HasRequired(p => p.Type).WithMany(x => x.UserWallets).HasForeignKey(x => x.TypeId);
    }
  }
}

/*
 * Maps the audit entities onto their database tables for Entity Framework 6, giving each property
 * a snake_case column name and declaring keys, nullability, length limits and concurrency tokens.
 * Each configuration class does all its work in its constructor, so it shapes the model only once
 * an instance is added to the model builder's configurations. The audit record sits at the centre:
 * it must reference a screen name and an action description, and it may reference a game,
 * cash-table or tournament description. The description tables have no foreign keys of their own
 * and are shared by many records, while date ranges hang off a screen name the same way records
 * do.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    internal class AuditRecordConfiguration : EntityTypeConfiguration<AuditRecord>
    {
        public AuditRecordConfiguration()
        {
            ToTable("audit_record");
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.ScreenNameId).HasColumnName("sn_id");
            Property(p => p.DateTime).HasColumnName("date_time");
            // IsOptional lets the column hold NULL, which requires the matching entity property to
            // be of a nullable type.
            Property(p => p.Number).HasColumnName("number").IsOptional();
            Property(p => p.ActionDescriptionId).HasColumnName("action_desc_id");
            Property(p => p.GameDescriptionId).HasColumnName("game_desc_id").IsOptional();
            Property(p => p.TournamentDescriptionId).HasColumnName("tourn_desc_id").IsOptional();
            Property(p => p.CashTableDescriptionId).HasColumnName("cashtable_desc_id").IsOptional();
            Property(p => p.Amount).HasColumnName("amount");
            Property(p => p.Currency).HasColumnName("currency");
            Property(p => p.AccruedTMoney).HasColumnName("t_money");
            Property(p => p.AccruedStarsCoin).HasColumnName("stars_coin");
            Property(p => p.StarsCoinBalance).HasColumnName("stars_coin_balance");
            Property(p => p.FullTextDescription).HasColumnName("full_text").IsOptional();
            // IsRowVersion marks the column as a store-generated concurrency token, so an update
            // whose row_version no longer matches the database fails with a concurrency exception
            // instead of overwriting the newer row.
            Property(p => p.RowVersion).HasColumnName("row_version").IsRowVersion();

            HasKey(p => p.Id);
            // Required links give non-nullable foreign keys, so each record must name an existing
            // screen name and action description; the inverse collections let a screen name or a
            // description reach its records.
            HasRequired(p => p.ScreenName).WithMany(sn => sn.AuditRecords).HasForeignKey(p => p.ScreenNameId);
            HasRequired(p => p.ActionDescription).WithMany(ad => ad.Records).HasForeignKey(p => p.ActionDescriptionId);
            // The three optional links leave their foreign keys nullable, so a record can point to
            // none of these descriptions, and nothing in this mapping stops it from setting more
            // than one.
            HasOptional(p => p.GameDescription).WithMany(gd => gd.Records).HasForeignKey(p => p.GameDescriptionId);
            HasOptional(p => p.CashTableDescription).WithMany(gd => gd.Records).HasForeignKey(p => p.CashTableDescriptionId);
            HasOptional(p => p.TournamentDescription).WithMany(td => td.Records).HasForeignKey(p => p.TournamentDescriptionId);
        }
    }

    /// <summary>
    /// Date ranges carry no row-version column, so updates to them are not checked for concurrency
    /// the way audit records and descriptions are.
    /// </summary>
    internal class AuditDateRangeConfiguration : EntityTypeConfiguration<AuditDateRange>
    {
        public AuditDateRangeConfiguration()
        {
            ToTable("audit_date_range");
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.ScreenNameId).HasColumnName("sn_id");
            Property(p => p.BeginDate).HasColumnName("begin_date");
            Property(p => p.EndDate).HasColumnName("end_date");

            HasKey(p => p.Id);
            HasRequired(p => p.ScreenName).WithMany(sn => sn.AuditDateRanges).HasForeignKey(p => p.ScreenNameId);
        }
    }

    internal class AuditActionDescriptionConfiguration : EntityTypeConfiguration<AuditActionDescription>
    {
        public AuditActionDescriptionConfiguration()
        {
            ToTable("audit_desc_action");
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.ActionType).HasColumnName("action_type");
            // Name is required and capped at 1024 characters, the same limit used for the game,
            // cash-table and tournament description names.
            Property(p => p.Name).HasColumnName("name").HasMaxLength(1024).IsRequired();
            Property(p => p.Language).HasColumnName("language");
            Property(p => p.RowVersion).HasColumnName("row_version").IsRowVersion();

            HasKey(p => p.Id);
        }
    }

    internal class AuditGameDescriptionConfiguration : EntityTypeConfiguration<AuditGameDescription>
    {
        public AuditGameDescriptionConfiguration()
        {
            ToTable("audit_desc_game");
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.Name).HasColumnName("name").HasMaxLength(1024).IsRequired();
            Property(p => p.BuyinRakeValue).HasColumnName("buyin_rake").IsOptional();
            Property(p => p.BuyinPrizePoolValue).HasColumnName("buyin_prize_pool").IsOptional();
            Property(p => p.RowVersion).HasColumnName("row_version").IsRowVersion();

            HasKey(p => p.Id);
        }
    }

    internal class AuditCashTableDescriptionConfiguration : EntityTypeConfiguration<AuditCashTableDescription>
    {
        public AuditCashTableDescriptionConfiguration()
        {
            ToTable("audit_desc_cashtable");
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.Name).HasColumnName("name").HasMaxLength(1024).IsRequired();
            Property(p => p.RowVersion).HasColumnName("row_version").IsRowVersion();

            HasKey(p => p.Id);
        }
    }

    internal class AuditTournamentDescriptionConfiguration : EntityTypeConfiguration<AuditTournDescription>
    {
        public AuditTournamentDescriptionConfiguration()
        {
            ToTable("audit_desc_tourn");
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.Name).HasColumnName("name").HasMaxLength(1024).IsRequired();
            Property(p => p.BuyInCurrency).HasColumnName("buyin_currency").IsOptional();
            Property(p => p.Flags).HasColumnName("tourn_flags").IsOptional();
            Property(p => p.RowVersion).HasColumnName("row_version").IsRowVersion();

            HasKey(p => p.Id);
        }
    }
}

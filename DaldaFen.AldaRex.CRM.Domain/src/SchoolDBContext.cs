/*
 * Defines the Entity Framework 6 context for the CRM database. It binds to the AldaRexDBConnection
 * entry or to a name or connection string the caller passes, builds the model from the
 * configuration classes and complex types in OnModelCreating, and exposes the entity sets the
 * domain queries. A static constructor registers the database initializer for this type before any
 * instance exists. EF builds the model on first use and caches it for later instances, so the
 * mapping is fixed per process. What differs between instances is only the connection and the
 * lazy-loading and change-detection flags each constructor sets.
 */
using System;
using System.Data.Entity;
using DaldaFen.AldaRex.CRM.Domain.EntityConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    /// <summary>
    /// Entities join the model in two ways: through the configuration classes added in
    /// OnModelCreating, and through the public DbSet properties at the end of the class. A type
    /// reached either way is mapped, and a type can appear in both places.
    /// </summary>
    public class SchoolDBContext : DbContext
    {
        /// <summary>
        /// C# runs a static constructor once, before the first instance is created or a static
        /// member is used. That means the initializer is always registered before EF first touches
        /// the database for this context. SetInitializer only records it; EF runs it later, on the
        /// first query, SaveChanges or explicit Database.Initialize of a SchoolDBContext.
        /// </summary>
        static SchoolDBContext()
        {
            Database.SetInitializer(new SchoolDBContextInitializer());
        }

        /// <summary>
        /// The name= prefix makes EF read the key from the config file's connectionStrings instead
        /// of treating the text as a database name by convention. A plain new SchoolDBContext()
        /// binds here, not to the overload with optional parameters, because C# prefers the
        /// candidate that fills in no optional arguments.
        /// </summary>
        public SchoolDBContext() : base("name=AldaRexDBConnection")
        {
            // Both values equal EF's own defaults, so this constructor behaves like the overload
            // below with its arguments left at true. Lazy loading also needs proxy creation, which
            // this class leaves at EF's default, and virtual navigation properties on the
            // entities.
            this.Configuration.LazyLoadingEnabled = true;
            this.Configuration.AutoDetectChangesEnabled = true;
        }

        /// <summary>
        /// This overload is for bulk or read-only work that turns off lazy loading or change
        /// detection. Both parameters default to true, which gives the same behaviour as the
        /// parameterless constructor. The two exclude flags are named only by callers that load
        /// fast and VGG tournament types as well.
        /// </summary>
        public SchoolDBContext(bool lazyLoadingEnabled = true, bool autoDetectChanges = true,
            bool excludeFastTournTypeFromLoad = true, bool excludeVGGTournTypeFromLoad = true)
            : base("name=AldaRexDBConnection")
        {
            // With lazyLoadingEnabled false, navigation properties stay unloaded unless the query
            // uses Include or the caller loads them explicitly. With autoDetectChanges false,
            // SaveChanges misses edits to tracked entities until ChangeTracker.DetectChanges runs
            // or the entity state is set by hand. Add and Attach also skip their scan of the
            // tracker, which is what makes large batches of inserts cheaper.
            this.Configuration.LazyLoadingEnabled = lazyLoadingEnabled;
            this.Configuration.AutoDetectChangesEnabled = autoDetectChanges;
        }

        /// <summary>
        /// When isName is true, the value must be a key in the config file's connectionStrings, and
        /// a missing key throws on first use. For example, ("AldaRexDBConnection", true) becomes
        /// "name=AldaRexDBConnection", the same as the other constructors. When isName is false, the
        /// value is passed unchanged, so it can be a full connection string.
        /// </summary>
        public SchoolDBContext(string nameOrConnectionString, bool isName, bool lazyLoadingEnabled = true, bool autoDetectChanges = true)
            : base(isName ? "name="+nameOrConnectionString : nameOrConnectionString)
        {
            // These flags affect only this instance. The model built by OnModelCreating is shared,
            // so a context opened on another connection string for the same provider still uses
            // the same tables and mappings.
            this.Configuration.LazyLoadingEnabled = lazyLoadingEnabled;
            this.Configuration.AutoDetectChangesEnabled = autoDetectChanges;
        }

        /// <summary>
        /// EF calls this once per context type and provider, when the model is first needed, then
        /// caches the result. Mapping here therefore cannot depend on constructor arguments or
        /// instance state, and a change takes effect only in a new process.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // This convention maps DateTime properties to datetime2 rather than SQL Server's
            // datetime, whose range begins in 1753. For example, a DateTime property never
            // assigned holds year 1. Under datetime, saving it fails with an out-of-range
            // conversion error; datetime2 accepts it because its range starts at year 1 and its
            // precision is finer.
            modelBuilder.Properties<DateTime>()
                .Configure(c => c.HasColumnType("datetime2"));

            // Each configuration class supplies table, key, column and relationship mapping for
            // one entity. An entity configured here is part of the model even when no DbSet
            // property below exposes it. Such an entity is reached through Set<T>() or through
            // navigation properties of other entities.
            modelBuilder.Configurations.Add(new UserConfiguration());
            modelBuilder.Configurations.Add(new PlayerConfiguration());
            modelBuilder.Configurations.Add(new EmployeeConfiguration());
            modelBuilder.Configurations.Add(new OrganizationConfiguration());
            modelBuilder.Configurations.Add(new UserCredentialConfiguration());
            modelBuilder.Configurations.Add(new PictureConfiguration());

            // The order of the Add calls does not change the result. EF collects every registered
            // configuration first and only then builds the model from them together.
            modelBuilder.Configurations.Add(new CoachConfiguration());
            modelBuilder.Configurations.Add(new CoachGroupConfiguration());
            modelBuilder.Configurations.Add(new ContractPaymentConfiguration());
            modelBuilder.Configurations.Add(new MessageConfiguration());

            modelBuilder.Configurations.Add(new IPokerSkinConfiguration());
            modelBuilder.Configurations.Add(new ScreenNameConfiguration());
            modelBuilder.Configurations.Add(new TournamentConfiguration());
            modelBuilder.Configurations.Add(new TransactionConfiguration());
            modelBuilder.Configurations.Add(new TransactionTypeConfiguration());
            modelBuilder.Configurations.Add(new TransactionAccountConfiguration());

            // Each group of Add calls follows the same rule: one configuration instance per
            // entity. A new entity needs its configuration added here, or a DbSet property below,
            // before the context will map it.
            modelBuilder.Configurations.Add(new PoolConfiguration());
            modelBuilder.Configurations.Add(new ContractConfiguration());
            modelBuilder.Configurations.Add(new PokerContractConfiguration());
            modelBuilder.Configurations.Add(new PokerPoolContractConfiguration());
            modelBuilder.Configurations.Add(new PokerStudentContractConfiguration());
            modelBuilder.Configurations.Add(new PokerStakingContractConfiguration());
            modelBuilder.Configurations.Add(new PokerInsuranceContractConfiguration());
            modelBuilder.Configurations.Add(new HandHistorySharingContractConfiguration());
            modelBuilder.Configurations.Add(new ContractTournDescriptionConfiguration());
            modelBuilder.Configurations.Add(new ContractTournDescriptionLogConfiguration());
            modelBuilder.Configurations.Add(new TournamentDescriptionConfiguration());
            modelBuilder.Configurations.Add(new DeferredTransactionConfiguration());
            modelBuilder.Configurations.Add(new NextContractSettingsConfiguration());

            modelBuilder.Configurations.Add(new AuditRecordConfiguration());
            modelBuilder.Configurations.Add(new AuditDateRangeConfiguration());
            modelBuilder.Configurations.Add(new AuditGameDescriptionConfiguration());
            modelBuilder.Configurations.Add(new AuditActionDescriptionConfiguration());
            modelBuilder.Configurations.Add(new AuditCashTableDescriptionConfiguration());
            modelBuilder.Configurations.Add(new AuditTournamentDescriptionConfiguration());
            modelBuilder.Configurations.Add(new DataImportLogConfiguration());
            modelBuilder.Configurations.Add(new HyperTrackerLogConfiguration());
            modelBuilder.Configurations.Add(new HyperTrackerStreamLogConfiguration());
            modelBuilder.Configurations.Add(new TournamentMultipliersSetupConfiguration());
            modelBuilder.Configurations.Add(new TournamentParticipationSetupConfiguration());
            modelBuilder.Configurations.Add(new HandHistorySharingConfiguration());
            modelBuilder.Configurations.Add(new HandHistorySharingReportConfiguration());
            modelBuilder.Configurations.Add(new HandHistorySharingReportItemConfiguration());
            modelBuilder.Configurations.Add(new PoolCorrectionConfiguration());
            modelBuilder.Configurations.Add(new AdvCampaignConfiguration());
            modelBuilder.Configurations.Add(new AdvBannerConfiguration());
            modelBuilder.Configurations.Add(new ManualPaymentCaseConfiguration());
            modelBuilder.Configurations.Add(new WalletConfiguration());
            modelBuilder.Configurations.Add(new WalletPoolSettingsConfiguration());
            modelBuilder.Configurations.Add(new PoolTransactionConfiguration());
            modelBuilder.Configurations.Add(new PoolTransactionBalanceConfiguration());
            modelBuilder.Configurations.Add(new ChangeLogConfiguration());
            modelBuilder.Configurations.Add(new GGPokerokAuditRecordConfiguration());
            modelBuilder.Configurations.Add(new GGPokerokSessionRecordConfiguration());
            modelBuilder.Configurations.Add(new PlayerGroupConfiguration());
            modelBuilder.Configurations.Add(new WalletTypeConfiguration());
            modelBuilder.Configurations.Add(new UserWalletConfiguration());
            modelBuilder.Configurations.Add(new NotificationConfiguration());
            modelBuilder.Configurations.Add(new WalletConstraintConfiguration());
            modelBuilder.Configurations.Add(new TeamConfiguration());
            modelBuilder.Configurations.Add(new TeamPlayerConfiguration());
            modelBuilder.Configurations.Add(new TeamPermissionConfiguration());
            modelBuilder.Configurations.Add(new TeamInvitationConfiguration());
            modelBuilder.Configurations.Add(new TeamPlayerRoleConfiguration());
            modelBuilder.Configurations.Add(new TeamRolePermissionConfiguration());
            modelBuilder.Configurations.Add(new TeamReportConfiguration());
            modelBuilder.Configurations.Add(new TeamReportConfigConfiguration());
            modelBuilder.Configurations.Add(new TeamReportTournamentConfiguration());
            
            // These registrations put the entities behind the web configurations in this context's
            // model. They are written to the same database as the CRM entities above, and a single
            // SaveChanges covers changes to both.
            modelBuilder.Configurations.Add(new WebLoginHistoryConfiguration());
            modelBuilder.Configurations.Add(new WebHistoryLogConfiguration());
            modelBuilder.Configurations.Add(new WebMetaDataConfiguration());
            modelBuilder.Configurations.Add(new WebSessionConfiguration());
            modelBuilder.Configurations.Add(new WebPageConfiguration());
            modelBuilder.Configurations.Add(new WebUserConfiguration());
            modelBuilder.Configurations.Add(new WebBonusConfiguration());
            modelBuilder.Configurations.Add(new WebValidHostConfiguration());
            modelBuilder.Configurations.Add(new WebTransactionConfiguration());
            modelBuilder.Configurations.Add(new WebTrainingLinkConfiguration());
            modelBuilder.Configurations.Add(new WebTrainingLinkTypeConfiguration());
            modelBuilder.Configurations.Add(new WebLessonRequestConfiguration());
            modelBuilder.Configurations.Add(new WebLessonConfiguration());
            modelBuilder.Configurations.Add(new WebTokenConfiguration());
            modelBuilder.Configurations.Add(new WebPoolReportTopConfiguration());
            modelBuilder.Configurations.Add(new WebNewsConfiguration());
            modelBuilder.Configurations.Add(new WebPoolReportGroupConfiguration());
            modelBuilder.Configurations.Add(new WebBlogPostConfiguration());
            modelBuilder.Configurations.Add(new WebBlogCommentConfiguration());
            modelBuilder.Configurations.Add(new WebBlogTagConfiguration());
            modelBuilder.Configurations.Add(new WebBlogStatConfiguration());
            modelBuilder.Configurations.Add(new WebMigrationVersionConfiguration());
            modelBuilder.Configurations.Add(new WebServicesRequestConfiguration());
            modelBuilder.Configurations.Add(new WebQuestionnaireLimitConfiguration());
            modelBuilder.Configurations.Add(new WebTablePresetConfiguration());
            modelBuilder.Configurations.Add(new WebSupportCategoryConfiguration());
            modelBuilder.Configurations.Add(new WebSupportSubcategoryConfiguration());

            // Complex types have no key and no table of their own. Their properties become columns
            // in the table of each entity that holds them, and they cannot be queried, added or
            // tracked separately, so none has a DbSet below. EF6 rejects a null complex-type
            // property on save, so an owning entity must always carry an instance.
            modelBuilder.ComplexType<AddressInfo>();
            modelBuilder.ComplexType<ContactInfo>();
            modelBuilder.ComplexType<PartyAffDeal>();
            modelBuilder.ComplexType<TournamentBuyin>();
            modelBuilder.ComplexType<TournamentSummary>();
            modelBuilder.ComplexType<TournamentCalcSummary>();
            modelBuilder.ComplexType<PoolPeriodResultDetails>();
            modelBuilder.ComplexType<PoolContractResults>();
            modelBuilder.ComplexType<PoolContractResultDetails>();
            modelBuilder.ComplexType<TournamentMultipliersItem>();
            modelBuilder.ComplexType<MultiplierParticipationList>();
            modelBuilder.ComplexType<CorrectionDetails>();
            modelBuilder.ComplexType<PaymentStrategyStandard>();
            modelBuilder.ComplexType<PaymentStrategyFixed>();
            modelBuilder.ComplexType<PokerPoolContractLog>();
            modelBuilder.ComplexType<AlgoGamesCount>();

            // This runs after the explicit mapping above, so any setup in the base implementation
            // comes after this class's configurations and conventions.
            base.OnModelCreating(modelBuilder);
        }

        /// <summary>
        /// DbContext assigns every public DbSet property that has a setter while the instance is
        /// being constructed. These properties are therefore non-null without any code here. A
        /// property name need not match its entity type: Payments exposes ContractPayment.
        /// </summary>
        public DbSet<Coach> Coaches { get; set; }
        public DbSet<CoachGroup> CoachGroups { get; set; }
        public DbSet<ContractPayment> Payments { get; set; }
        public DbSet<Player> Players { get; set; }
        public DbSet<Employee> Employees { get; set; }
        public DbSet<Organization> Organizations { get; set; }
        public DbSet<ScreenName> ScreenNames { get; set; }
        public DbSet<Tournament> Tournaments { get; set; }
        public DbSet<Transaction> Transactions { get; set; }
        public DbSet<TransactionType> TransactionTypes { get; set; }
        public DbSet<TransactionAccount> TransactionAccounts { get; set; }
        public DbSet<Picture> Pictures { get; set; }
        public DbSet<Contract> Contracts { get; set; }
        public DbSet<PokerContract> PokerContracts { get; set; }
        public DbSet<PokerPoolContract> PokerPoolContracts { get; set; }
        public DbSet<PokerStakingContract> PokerStakingContracts { get; set; }
        public DbSet<PokerStudentContract> PokerStudentContracts { get; set; }
        public DbSet<TournamentDescription> TournamentDescriptions { get; set; }
        public DbSet<PokerInsuranceContract> PokerInsuranceContracts { get; set; }
        public DbSet<HandHistorySharingContract> HandHistorySharingContracts { get; set; }
        public DbSet<ContractTournDescription> ContractTournDescriptions { get; set; }
        /// <summary>
        /// Each property here returns the same set that Set&lt;T&gt;() gives for that entity type
        /// on this instance. Queries through either one share this context's change tracker and
        /// connection.
        /// </summary>
        public DbSet<PoolPeriod> PoolPeriods { get; set; }
        public DbSet<Message> Messages { get; set; }
        public DbSet<NextContractSettings> NextContractSettings { get; set; }
        public DbSet<AuditRecord> AuditRecords { get; set; }
        public DbSet<AuditDateRange> AuditDateRanges { get; set; }
        public DbSet<AuditActionDescription> AuditActionDescriptions { get; set; }
        public DbSet<AuditGameDescription> AuditGameDescriptions { get; set; }
        public DbSet<AuditCashTableDescription> AuditCashTableDescriptions { get; set; }
        public DbSet<AuditTournDescription> AuditTournamentDescriptions { get; set; }
        public DbSet<DataImportLog> DataImportLogs { get; set; }
        public DbSet<HyperTrackerLog> HyperTrackerLogs { get; set; }
        public DbSet<HyperTrackerStreamLog> HyperTrackerStreamLogs { get; set; }
        public DbSet<HandHistorySharing> HandHistorySharings { get; set; }
        public DbSet<HandHistorySharingReport> HandHistorySharingReports { get; set; }
        public DbSet<HandHistorySharingReportItem> HandHistorySharingReportItems { get; set; }
        public DbSet<PoolCorrection> PoolCorrections { get; set; }
        public DbSet<AdvCampaign> AdvCampaigns { get; set; }
        public DbSet<AdvBanner> AdvBanners { get; set; }
        public DbSet<TournamentMultipliersSetup> TournamentMultipliersSetups { get; set; }
        public DbSet<TournamentParticipationSetup> TournamentParticipationSetups { get; set; }
        public DbSet<ManualPaymentCase> ManualPaymentCases { get; set; }
        public DbSet<PoolTransaction> PoolTransactions { get; set; }
        public DbSet<PoolTransactionBalance> PoolTransactionBalances { get; set; }
        public DbSet<ChangeLog> ChangeLogs { get; set; }
        public DbSet<GGPokerokAuditRecord> GGPokerokAuditRecords { get; set; }
        public DbSet<GGPokerokSessionRecord> GGPokerokSessionRecords { get; set; }
        public DbSet<PlayerGroup> PlayerGroups { get; set; }
        public DbSet<UserWallet> UserWallets { get; set; }
        public DbSet<WalletType> WalletTypes { get; set; }
        public DbSet<WalletConstraint> WalletConstraints { get; set; }
        /// <summary>
        /// The properties from here on cover the web-side entities. They follow the same rule as
        /// the sets above: a type listed here is mapped even if no configuration class for it was
        /// added in OnModelCreating.
        /// </summary>
        public DbSet<WebUser> WebUsers { get; set; }
        public DbSet<WebServiceRequest> WebServiceRequests { get; set; }
        public DbSet<WebSupportCategory> WebSupportCategories { get; set; }
        public DbSet<WebSupportSubcategory> WebSupportSubcategories { get; set; }
        public DbSet<Team> Teams { get; set; }
        public DbSet<TeamPlayer> TeamPlayers { get; set; }
        public DbSet<TeamPlayerRole> TeamPlayerRoles { get; set; }
        public DbSet<TeamRolePermission> TeamRolePermissions { get; set; }
        public DbSet<TeamInvitation> TeamInvitations { get; set; }
        public DbSet<TeamReport> TeamReports { get; set; }
        public DbSet<TeamReportConfig> TeamReportConfigs { get; set; }
        /// <summary>
        /// Entities loaded through these sets stay tracked by the instance that loaded them. Once
        /// that context is disposed, touching an unloaded lazy navigation property on one of them
        /// throws instead of querying.
        /// </summary>
        public DbSet<TeamReportTournament> TeamReportTournaments { get; set; }
    }
}

/*
 * Groups one repository per entity set around a single SchoolDBContext and commits their pending
 * changes together. Every repository is built in the constructor from the same context, so
 * entities added, edited or removed through any of them share one change tracker and are written
 * by one SaveChanges. Complete and CompleteAsync only save; CompleteWithLogs also turns each
 * deleted, modified and added entry into per-property ChangeLog rows, capturing some before and
 * some after the save. Dispose releases the shared context, ending every repository at once.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Persistence
{
   
    #region using     

    using Repositories;
    using Core;
    using Core.Repositories;
    using System.Data.Entity.Infrastructure;
    using System.Linq;
    using System.Data.Entity;
    using System;
    using System.Collections.Generic;
    using Helpers;

    #endregion

    public class UnitOfWork : IUnitOfWork
    {
        /// <summary>
        /// The single context handed to every repository; this class disposes it in Dispose.
        /// </summary>
        private readonly SchoolDBContext _context;

        /// <summary>
        /// Every repository gets this same instance, so none keeps its own change tracker and a
        /// save through this object covers changes made through all of them.
        /// </summary>
        public UnitOfWork(SchoolDBContext context)
        {
            _context = context;

            Users = new UserRepository(_context);
            Players = new PlayerRepository(_context);
            Employees = new EmployeeRepository(_context);
            Organizations = new OrganizationRepository(_context);
            Coaches = new CoachRepository(_context);
            CoachGroups = new CoachGroupRepository(_context);
            ScreenNames = new ScreenNameRepository(_context);
            Tournaments = new TournamentRepository(_context);
            UserCredential = new UserCredentialRepository(_context);
            PlayerGroups = new PlayerGroupRepository(_context);

            AuditRecords = new AuditRecordRepository(_context);
            AuditDateRanges = new AuditDateRangeRepository(_context);
            AuditGameDescriptions = new AuditGameDescriptionRepository(_context);
            AuditActionDescriptions = new AuditActionDescriptionRepository(_context);
            AuditCashTableDescriptions = new AuditCashTableDescriptionRepository(_context);
            AuditTournDescriptions = new AuditTournDescriptionRepository(_context);

            Contracts = new ContractRepository(_context);
            PokerPoolContracts = new PokerPoolContractRepository(_context);
            PokerStudentContracts = new PokerStudentContractRepository(_context);
            PokerStakingContracts = new PokerStakingContractRepository(_context);
            PokerInsuranceContracts = new PokerInsuranceContractRepository(_context);
            HandHistorySharingContracts = new HandHistorySharingContractRepository(_context);

            ContractTournDescriptionLogs = new ContractTournDescriptionLogRepository(_context);
            ContractTournDescriptions = new ContractTournDescriptionRepository(_context);
            DeferredTransactions = new DeferredTransactionRepository(_context);
            Notifications = new NotificationRepository(_context);
            PoolPeriods = new PoolPeriodRepository(_context);
            Messages = new MessageRepository(_context);
            NextContractSettings = new NextContractSettingsRepository(_context);

            Transactions = new TransactionRepository(_context);
            TransactionTypes = new TransactionTypeRepository(_context);
            TransactionAccounts = new TransactionAccountRepository(_context);
            TournDescriptions = new TournDescriptionRepository(_context);
            DataImportLogs = new DataImportLogRepository(_context);
            HyperTrackerLogs = new HyperTrackerLogRepository(_context);
            HyperTrackerStreamLogs = new HyperTrackerStreamLogRepository(_context);

            HandHistorySharings = new HandHistorySharingRepository(_context);
            HandHistorySharingReports = new HandHistorySharingReportRepository(_context);
            HandHistorySharingReportItems = new HandHistorySharingReportItemRepository(_context);
            TournamentMultipliersSetups = new TournamentMultipliersSetupRepository(_context);
            TournamentParticipationSetups = new TournamentParticipationSetupRepository(_context);
            PoolCorrections = new PoolCorrectionRepository(_context);

            AdvCampaigns = new AdvCampaignRepository(_context);
            AdvBanners = new AdvBannerRepository(_context);

            WebUsers = new WebUserRepository(_context);
            WebTokens = new WebTokenRepository(_context);
            WebServiceRequests = new WebServiceRequestRepository(_context);
            ManualPaymentCases = new ManualPaymentCaseRepository(_context);
            PoolTransactions = new PoolTransactionRepository(_context);
            PoolTransactionBalances = new PoolTransactionBalanceRepository(_context);

            ChangeLogs = new ChangeLogRepository(_context);
            WalletTypes = new WalletTypeRepository(_context);
            UserWallets = new UserWalletRepository(_context);
            WalletConstraints = new WalletConstraintRepository(_context);
            
            GGPokerokAuditRecords = new GGPokerokAuditRecordRepository(_context);
            GGPokerokSessionRecords = new GGPokerokSessionRecordRepository(_context);
            
            Teams = new TeamRepository(_context);
            TeamPlayers = new TeamPlayerRepository(_context);
            TeamPermissions = new TeamPermissionRepository(_context);
            TeamPlayerRoles = new TeamPlayerRoleRepository(_context);
            TeamRolePermissions = new TeamRolePermissionRepository(_context);
            TeamInvitations = new TeamInvitationRepository(_context);
            TeamReports = new TeamReportRepository(_context);
            TeamReportConfigs = new TeamReportConfigRepository(_context);
            TeamReportTournaments = new TeamReportTournamentRepository(_context);
        }

        public IUserRepository Users { get; private set; }
        public IPlayerRepository Players { get; private set; }
        public IEmployeeRepository Employees { get; private set; }
        public IOrganizationRepository Organizations { get; private set; }
        public ICoachRepository Coaches { get; private set; }
        public ICoachGroupRepository CoachGroups { get; private set; }
        public IScreenNameRepository ScreenNames { get; private set; }
        public ITournamentRepository Tournaments { get; private set; }
        public IUserCredentialRepository UserCredential { get; private set; }
        public IPlayerGroupRepository PlayerGroups { get; private set; }

        public IUserWalletRepository UserWallets { get; private set; }
        public IWalletTypeRepository WalletTypes { get; private set; }
        public IWalletConstraint WalletConstraints { get; private set; }

        public IAuditRecordRepository AuditRecords { get; private set; }
        public IAuditDateRangeRepository AuditDateRanges { get; private set; }
        public IAuditGameDescriptionRepository AuditGameDescriptions { get; private set; }
        public IAuditActionDescriptionRepository AuditActionDescriptions { get; private set; }
        public IAuditCashTableDescriptionRepository AuditCashTableDescriptions { get; private set; }
        public IAuditTournDescriptionRepository AuditTournDescriptions { get; private set; }

        public IContractRepository Contracts { get; private set; }
        public IPokerPoolContractRepository PokerPoolContracts { get; private set; }
        public IPokerStudentContractRepository PokerStudentContracts { get; private set; }
        public IPokerStakingContractRepository PokerStakingContracts { get; private set; }
        public IPokerInsuranceContractRepository PokerInsuranceContracts { get; private set; }
        public IHandHistorySharingContractRepository HandHistorySharingContracts { get; private set; }

        /// <summary>
        /// These get-only properties can be assigned only in the constructor, while the private-set
        /// ones around them could still be reassigned from inside the class.
        /// </summary>
        public IContractTournDescriptionLogRepository ContractTournDescriptionLogs { get; }
        public IContractTournDescriptionRepository ContractTournDescriptions { get; }
        public IDeferredTransactionRepository DeferredTransactions { get; }
        public INotificationRepository Notifications { get; }
        public IPoolPeriodRepository PoolPeriods { get; }
        public IMessageRepository Messages { get; }
        public INextContractSettingsRepository NextContractSettings { get; }

        public ITransactionRepository Transactions { get; private set; }
        public ITransactionTypeRepository TransactionTypes { get; private set; }
        public ITransactionAccountRepository TransactionAccounts { get; private set; }
        public ITournDescriptionRepository TournDescriptions { get; private set; }
        public IDataImportLogRepository DataImportLogs { get; private set; }
        public IHyperTrackerLogRepository HyperTrackerLogs { get; private set; }
        public IHyperTrackerStreamLogRepository HyperTrackerStreamLogs { get; private set; }

        public IHandHistorySharingRepository HandHistorySharings { get; private set; }
        public IHandHistorySharingReportRepository HandHistorySharingReports { get; private set; }
        public IHandHistorySharingReportItemRepository HandHistorySharingReportItems { get; private set; }

        public ITournamentMultipliersSetupRepository TournamentMultipliersSetups { get; private set; }
        public ITournamentParticipationSetupRepository TournamentParticipationSetups { get; private set; }

        public IPoolCorrectionRepository PoolCorrections { get; private set; }
        public IAdvCampaignRepository AdvCampaigns { get; private set; }
        public IAdvBannerRepository AdvBanners { get; private set; }

        public IWebUserRepository WebUsers { get; private set; }
        public IWebTokenRepository WebTokens { get; private set; }
        public IWebServiceRequestRepository WebServiceRequests { get; private set; }
        public IManualPaymentCaseRepository ManualPaymentCases { get; private set; }
        public IPoolTransactionRepository PoolTransactions { get; private set; }
        public IPoolTransactionBalanceRepository PoolTransactionBalances { get; private set; }

        public IChangeLogRepository ChangeLogs { get; private set; }
        
        public IGGPokerokAuditRecordRepository GGPokerokAuditRecords { get; private set; }
        public IGGPokerokSessionRecordRepository GGPokerokSessionRecords { get; private set; }
        
        public ITeamRepository Teams { get; private set; }
        public ITeamPlayerRepository TeamPlayers { get; private set; }
        public ITeamPermissionRepository TeamPermissions { get; private set; }
        public ITeamPlayerRoleRepository TeamPlayerRoles { get; private set; }
        public ITeamRolePermissionRepository TeamRolePermissions { get; private set; }
        public ITeamInvitationRepository TeamInvitations { get; private set; }
        public ITeamReportRepository TeamReports { get; private set; }
        public ITeamReportConfigRepository TeamReportConfigs { get; private set; }
        public ITeamReportTournamentRepository TeamReportTournaments { get; private set; }

        /// <summary>
        /// Writes all pending changes from every repository in one SaveChanges and returns the
        /// number of state entries written; no ChangeLog rows are made.
        /// </summary>
        public int Complete()
        {
            return _context.SaveChanges();
        }

        // Saves the data context in asynchronous way and returns the status code
        public async System.Threading.Tasks.Task<int> CompleteAsync()
        {
            // ConfigureAwait(false) lets the continuation run without returning to the caller's
            // synchronization context.
            return await _context.SaveChangesAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Saves pending changes and records ChangeLog rows for them, each stamped with userId,
        /// changeDetails, changeGuid and one UTC time. Returns 0 if the first save writes nothing;
        /// otherwise the count from saving the log rows, or the first count when no property
        /// changes were produced. Example: one modified entity for which GetChanges reports two
        /// properties yields two Modified rows, and the method returns the count from saving those
        /// two rows.
        /// </summary>
        public int CompleteWithLogs(int? userId, string changeDetails, string changeGuid)
        {
            // 20 * 60 = 1200 seconds, as CommandTimeout is in seconds; it stays set on the context
            // after this call, so later commands through any repository also use it.
            _context.Database.CommandTimeout = 20 * 60; // Set timeout 20 minutes

            // Taken once so every log row from this call carries the same DateChanged.
            DateTime now = DateTime.UtcNow;
            List<ChangeLog> changeLogs = new List<ChangeLog>();

            // Deleted and modified entries must be read before SaveChanges, because afterwards
            // deleted entries are detached and modified ones become Unchanged, so these state
            // filters would find nothing.
            foreach (var entry in _context.ChangeTracker.Entries().Where(p => p.State == EntityState.Deleted))
            {
                int entityId = this.GetPrimaryKey(entry);
                string entityName = this.GetEntityName(entry);

                // get data from DB (just for the object properties, we will be work with original values just as the user does)
                // we can get DB data from context.Entry(obj).GetDatabaseValues() function
                var databaseValues = entry.GetDatabaseValues();
                // Replaces the tracked original values with the row as stored now, costing one
                // query per entry; if the row no longer exists GetDatabaseValues returns null and
                // SetValues throws.
                entry.OriginalValues.SetValues(databaseValues);

                // column properties will be based on original values
                List<PropertyChange> propChanges = PropertyChange.GetChanges(null, entry.OriginalValues, null);
                changeLogs.AddRange(propChanges.Select(x => new ChangeLog {
                    PropertyName = x.PropertyName,
                    OldValue = x.OldValue,
                    NewValue = x.NewValue,
                    UserId = userId,
                    EntityId = entityId,
                    EntityName = entityName,
                    ChageType = ChangeLogType.Deleted,
                    ChangeDetails = changeDetails,
                    ChangeGuid = changeGuid,
                    DateChanged = now
                }));
            }

            foreach (var entry in _context.ChangeTracker.Entries().Where(p => p.State == EntityState.Modified))
            {
                int entityId = this.GetPrimaryKey(entry);
                string entityName = this.GetEntityName(entry);

                // get data from DB (just for the object properties, we will be work with original values just as the user does)
                // we can get DB data from context.Entry(obj).GetDatabaseValues() function
                var databaseValues = entry.GetDatabaseValues();
                // With originals refreshed from the database, OldValue reflects the stored row at
                // save time rather than the values loaded earlier.
                entry.OriginalValues.SetValues(databaseValues);

                // column properties will be based on original values
                List<PropertyChange> propChanges = PropertyChange.GetChanges(null, entry.OriginalValues, entry.CurrentValues);
                changeLogs.AddRange(propChanges.Select(x => new ChangeLog {
                    PropertyName = x.PropertyName,
                    OldValue = x.OldValue,
                    NewValue = x.NewValue,
                    UserId = userId,
                    EntityId = entityId,
                    EntityName = entityName,
                    ChageType = ChangeLogType.Modified,
                    ChangeDetails = changeDetails,
                    ChangeGuid = changeGuid,
                    DateChanged = now
                }));
            }

            // Added entries are listed now because the save turns them Unchanged; they are logged
            // only after it, since GetPrimaryKey needs the permanent key the database assigns and
            // fails on a temporary one.
            List<DbEntityEntry> addedEntryList = _context.ChangeTracker.Entries().Where(p => p.State == EntityState.Added).ToList();

            // The ChangeLogs built so far are not yet in the context, so they are not part of this
            // save.
            int result = _context.SaveChanges();
            // When nothing was written, the Deleted and Modified log rows collected above are
            // dropped.
            if (result == 0)
            {
                return 0;
            }

            foreach (var entry in addedEntryList)
            {
                // After the save the entry's key holds the database-generated value, such as a new
                // identity, which GetPrimaryKey reads.
                int entityId = this.GetPrimaryKey(entry);
                string entityName = this.GetEntityName(entry);

                // column properties will be based on row values
                List<PropertyChange> propChanges = PropertyChange.GetChanges(null, null, entry.CurrentValues);
                changeLogs.AddRange(propChanges.Select(x => new ChangeLog {
                    PropertyName = x.PropertyName,
                    OldValue = x.OldValue,
                    NewValue = x.NewValue,
                    UserId = userId,
                    EntityId = entityId,
                    EntityName = entityName,
                    ChageType = ChangeLogType.Added,
                    ChangeDetails = changeDetails,
                    ChangeGuid = changeGuid,
                    DateChanged = now
                }));
            }
                       
            // if no changes detected, skip log saving 
            if (changeLogs.Count != 0)
            {
                // Log rows go out in a second SaveChanges, so the entity changes are already
                // committed when this one runs, and a failure here leaves them saved without logs.
                _context.ChangeLogs.AddRange(changeLogs);
                // The returned count is that of the log save only, not added to result.
                return _context.SaveChanges();
            }

            // Reached when the first save wrote rows but no PropertyChange was produced.
            return result;
        }

        private string GetEntityName(DbEntityEntry entry)
        {
            // Context proxies object and adds "_x_" at the end from the type name
            string name = entry.Entity.GetType().Name;

            // Cuts at the first underscore, so a proxy type named Player followed by an underscore
            // and a suffix yields Player; a plain type name with an underscore past position zero
            // is cut the same way, and one with none or only a leading one is returned whole.
            int split = name.IndexOf("_");
            if (split > 0)
            {
                name = name.Substring(0, split);
            }

            return name;
        }

        // Gets database entity primary key, expects only one attribute as a key
        private int GetPrimaryKey(DbEntityEntry entry)
        {
            // Reads the first member of the entry's EntityKey and unboxes it as int, so only the
            // first column of a composite key is used and a non-int key throws
            // InvalidCastException; the entity must be tracked by the ObjectStateManager.
            return (int)((IObjectContextAdapter)_context).ObjectContext.ObjectStateManager.GetObjectStateEntry(entry.Entity).EntityKey.EntityKeyValues[0].Value;
        }

        /// <summary>
        /// Disposes the context every repository shares, so none of them can be used afterwards.
        /// </summary>
        public void Dispose()
        {
            _context.Dispose();
        }
    }
}

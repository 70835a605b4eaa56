/*
 * Gathers one repository per stored entity set behind a single disposable object, so a caller
 * reaches every set through the same instance, makes its changes through those repositories, and
 * then calls one of the three Complete methods, each of which returns an int. Because the
 * interface extends IDisposable, the instance owns resources that end with Dispose, so a caller
 * should finish any Complete call, including awaiting CompleteAsync, before disposing it. Every
 * repository property is get-only, so callers cannot swap a repository on an existing instance.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core
{
    using Repositories;

    using System;
    using System.Threading.Tasks;
    using System.Data.Entity.Validation;

    public interface IUnitOfWork : IDisposable
    {

        IUserRepository Users { get; }
        IPlayerRepository Players { get; }
        IEmployeeRepository Employees { get; }
        IOrganizationRepository Organizations { get; }
        ICoachRepository Coaches { get; }
        ICoachGroupRepository CoachGroups { get; }
        IScreenNameRepository ScreenNames { get; }
        ITournamentRepository Tournaments { get; }
        IUserCredentialRepository UserCredential { get; }
        IPlayerGroupRepository PlayerGroups { get; }

        /// <summary>
        /// Audit repositories: AuditRecords is queried by screen name id, and AuditDateRanges by
        /// screen name id or player id, through the interfaces declared with them.
        /// </summary>
        IAuditRecordRepository AuditRecords { get; }
        IAuditDateRangeRepository AuditDateRanges { get; }
        IAuditGameDescriptionRepository AuditGameDescriptions { get; }
        IAuditActionDescriptionRepository AuditActionDescriptions { get; }
        IAuditCashTableDescriptionRepository AuditCashTableDescriptions { get; }
        IAuditTournDescriptionRepository AuditTournDescriptions { get; }

        /// <summary>
        /// Contracts answers per-user queries, returning a user's contracts or their count; each of
        /// the five contract kinds below it has its own repository type.
        /// </summary>
        IContractRepository Contracts { get; }
        IPokerPoolContractRepository PokerPoolContracts { get; }
        IPokerStudentContractRepository PokerStudentContracts { get; }
        IPokerStakingContractRepository PokerStakingContracts { get; }
        IPokerInsuranceContractRepository PokerInsuranceContracts { get; }
        IHandHistorySharingContractRepository HandHistorySharingContracts { get; }

        /// <summary>
        /// ContractTournDescriptions reads descriptions by contract, by date range or by pool, and
        /// its pool queries can load untracked; the log entries live in a separate repository.
        /// </summary>
        IContractTournDescriptionRepository ContractTournDescriptions { get; }
        IContractTournDescriptionLogRepository ContractTournDescriptionLogs { get; }

        IDeferredTransactionRepository DeferredTransactions { get; }
        INotificationRepository Notifications { get; }
        IPoolPeriodRepository PoolPeriods { get; }
        IMessageRepository Messages { get; }
        INextContractSettingsRepository NextContractSettings { get; }
        ITournDescriptionRepository TournDescriptions { get; }

        IDataImportLogRepository DataImportLogs { get; }

        IHyperTrackerLogRepository HyperTrackerLogs { get; }

        IHyperTrackerStreamLogRepository HyperTrackerStreamLogs { get; }

        ITransactionRepository Transactions { get; }

        ITransactionTypeRepository TransactionTypes { get; }

        ITransactionAccountRepository TransactionAccounts { get; }

        IHandHistorySharingRepository HandHistorySharings { get; }
        IHandHistorySharingReportRepository HandHistorySharingReports { get; }
        IHandHistorySharingReportItemRepository HandHistorySharingReportItems { get; }

        ITournamentMultipliersSetupRepository TournamentMultipliersSetups { get; }
        ITournamentParticipationSetupRepository TournamentParticipationSetups { get; }
        IPoolCorrectionRepository PoolCorrections { get; }
        
        IAdvCampaignRepository AdvCampaigns { get; }
        IAdvBannerRepository AdvBanners { get; }

        IWebUserRepository WebUsers { get; }
        IWebTokenRepository WebTokens { get; }

        IManualPaymentCaseRepository ManualPaymentCases { get; }
        IPoolTransactionRepository PoolTransactions { get; }
        IPoolTransactionBalanceRepository PoolTransactionBalances { get; }
        IChangeLogRepository ChangeLogs { get; }

        IWalletTypeRepository WalletTypes { get; }
        IUserWalletRepository UserWallets { get; }

        IGGPokerokAuditRecordRepository GGPokerokAuditRecords { get; }
        IGGPokerokSessionRecordRepository GGPokerokSessionRecords { get; }

        ITeamRepository Teams { get; }
        ITeamPlayerRepository TeamPlayers { get; }
        ITeamPermissionRepository TeamPermissions { get; }
        ITeamPlayerRoleRepository TeamPlayerRoles { get; }
        ITeamRolePermissionRepository TeamRolePermissions { get; }
        ITeamInvitationRepository TeamInvitations { get; }

        ITeamReportRepository TeamReports { get; }
        ITeamReportConfigRepository TeamReportConfigs { get; }
        ITeamReportTournamentRepository TeamReportTournaments { get; }


        /// <summary>
        /// Synchronous counterpart of CompleteAsync; both return an int, while CompleteWithLogs
        /// additionally takes the caller's user id, a guid string and details text.
        /// </summary>
        int Complete();
        Task<int> CompleteAsync();
        /// <summary>
        /// userId is nullable, so a call with no known user passes null; guid is typed as a string,
        /// so the compiler does not check its format.
        /// </summary>
        int CompleteWithLogs(int? userId, string guid, string details);
    }
}

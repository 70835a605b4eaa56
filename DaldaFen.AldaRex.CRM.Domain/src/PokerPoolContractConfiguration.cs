/*
 * Maps the pool contract entity onto the contract_type_poker_pool table with Entity Framework's
 * fluent API. Scalar properties get snake_case columns, and the members of nested fee values are
 * flattened into columns of the same table. Four relationships link the contract to a single pool
 * through PoolId, to a set of pools through a join table, and optionally to a deferred transaction
 * and a user wallet. The settings take effect once an instance is added to a model builder's
 * configurations.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    internal class PokerPoolContractConfiguration : EntityTypeConfiguration<PokerPoolContract>
    {
        public PokerPoolContractConfiguration()
        {
            this.ToTable("contract_type_poker_pool");
            // PoolId is nullable and keeps the column name PoolId, unlike the snake_case columns
            // around it. It is also the foreign key of the Pool relationship set up below.
            this.Property(p => p.PoolId).IsOptional().HasColumnName("PoolId");
            this.Property(p => p.DeferredHyperEv).HasColumnName("deferred_hyper_ev");
            this.Property(p => p.DeferredHyperEv).HasColumnName("deferred_hyper_ev");
            this.Property(p => p.DeferredMoneyNet).HasColumnName("deferred_money_net");
            this.Property(p => p.DeferredRakeBack).HasColumnName("deferred_rake_back");
            this.Property(p => p.AutoProlongation).HasColumnName("auto_prolongation");
            this.Property(p => p.Guarantee).HasColumnName("guarantee");
            this.Property(p => p.Alias).HasColumnName("alias");
            this.Property(p => p.Reload).HasColumnName("reload");
            this.Property(p => p.PoolDiscount).HasColumnName("pool_discount");
            this.Property(p => p.PoolDiscountPercentage).HasColumnName("pool_discount_percentage");
            this.Property(p => p.Staking).HasColumnName("staking");
            this.Property(p => p.StakingInvolvement).HasColumnName("staking_involvement");
            this.Property(p => p.StakingPlan).HasColumnName("staking_plan");
            this.Property(p => p.SchoolStakingShare).HasColumnName("school_staking_share");
            // The EV race start date and first tournament id are nullable columns, so a row can be
            // stored before either value exists.
            this.Property(p => p.EvRaceBeginDate).IsOptional().HasColumnName("ev_race_begin_date");
            this.Property(p => p.EvRaceFirstTournId).IsOptional().HasColumnName("ev_race_first_tourn_id");
            this.Property(p => p.AuditFineUsd).HasColumnName("audit_fine_usd");
            this.Property(p => p.PromotionsUsd).HasColumnName("promotions_usd");
            this.Property(p => p.IsAuditFineLock).HasColumnName("is_audit_fine_lock");
            this.Property(p => p.CorrectionAlgorithm).HasColumnName("correction_algorithm");
            this.Property(p => p.FullAnonymity).HasColumnName("full_anonymity");
            // The alias_name column holds at most 32 characters.
            this.Property(p => p.AliasName).HasColumnName("alias_name").HasMaxLength(32);
            // Only the fixed fee amount is marked optional; the nullability of the mode and
            // currency columns follows their CLR types.
            this.Property(p => p.PoolFeeMode).HasColumnName("pool_fee_mode");
            this.Property(p => p.PoolFixedFeeAmount).IsOptional().HasColumnName("pool_fixed_fee_amount");
            this.Property(p => p.PoolFixedFeeCurrency).HasColumnName("pool_fixed_fee_currency");
            // Four fee families (pool, alias, reload, CustomMult) share one shape: a strategy
            // column, a standard part with Discount and DiscountPtg, and a fixed part with
            // FeeAmount and FeeCurrency. Nested members are complex-type properties flattened into
            // this table, so AliasFeeStrategyStandard.DiscountPtg becomes
            // alias_fee_strategy_standard_discount_ptg. Both parts are stored on every row,
            // whatever the strategy value is.
            this.Property(p => p.PoolFeeStrategy).HasColumnName("pool_fee_strategy");
            this.Property(p => p.PoolFeeStrategyStandard.Discount).HasColumnName("pool_fee_strategy_standard_discount");
            this.Property(p => p.PoolFeeStrategyStandard.DiscountPtg).HasColumnName("pool_fee_strategy_standard_discount_ptg");
            this.Property(p => p.PoolFeeStrategyFixed.FeeAmount).HasColumnName("pool_fee_strategy_fixed_ree_amount");
            this.Property(p => p.PoolFeeStrategyFixed.FeeCurrency).HasColumnName("pool_fee_strategy_fixed_ree_currency");
            this.Property(p => p.AliasFeeStrategy).HasColumnName("alias_fee_strategy");
            this.Property(p => p.AliasFeeStrategyStandard.Discount).HasColumnName("alias_fee_strategy_standard_discount");
            this.Property(p => p.AliasFeeStrategyStandard.DiscountPtg).HasColumnName("alias_fee_strategy_standard_discount_ptg");
            this.Property(p => p.AliasFeeStrategyFixed.FeeAmount).HasColumnName("alias_fee_strategy_fixed_ree_amount");
            this.Property(p => p.AliasFeeStrategyFixed.FeeCurrency).HasColumnName("alias_fee_strategy_fixed_ree_currency");
            this.Property(p => p.ReloadFeeStrategy).HasColumnName("reload_fee_strategy");
            this.Property(p => p.ReloadFeeStrategyStandard.Discount).HasColumnName("reload_fee_strategy_standard_discount");
            this.Property(p => p.ReloadFeeStrategyStandard.DiscountPtg).HasColumnName("reload_fee_strategy_standard_discount_ptg");
            this.Property(p => p.ReloadFeeStrategyFixed.FeeAmount).HasColumnName("reload_fee_strategy_fixed_ree_amount");
            this.Property(p => p.ReloadFeeStrategyFixed.FeeCurrency).HasColumnName("reload_fee_strategy_fixed_ree_currency");
            this.Property(p => p.CustomMultFeeStrategy).HasColumnName("custom_mult_fee_strategy");
            this.Property(p => p.CustomMultFeeStrategyStandard.Discount).HasColumnName("custom_mult_fee_strategy_standard_discount");
            this.Property(p => p.CustomMultFeeStrategyStandard.DiscountPtg).HasColumnName("custom_mult_fee_strategy_standard_discount_ptg");
            this.Property(p => p.CustomMultFeeStrategyFixed.FeeAmount).HasColumnName("custom_mult_fee_strategy_fixed_ree_amount");
            this.Property(p => p.CustomMultFeeStrategyFixed.FeeCurrency).HasColumnName("custom_mult_fee_strategy_fixed_ree_currency");
            // The subscription, additional, over-EV and other fees each store an amount and a
            // currency from a nested value, plus a comment of up to 1024 characters. Only the
            // subscription and additional fees also have an enabled flag column.
            this.Property(p => p.SubscriptionFee.FeeAmount).HasColumnName("subscription_fee_amount");
            this.Property(p => p.SubscriptionFee.FeeCurrency).HasColumnName("subscription_fee_currency");
            this.Property(p => p.SubscriptionFeeComment).HasColumnName("subscription_fee_comment").HasMaxLength(1024);
            this.Property(p => p.SubscriptionFeeEnabled).HasColumnName("subscription_fee_enabled");
            this.Property(p => p.AdditionalFee.FeeAmount).HasColumnName("additional_fee_amount");
            this.Property(p => p.AdditionalFee.FeeCurrency).HasColumnName("additional_fee_currency");
            this.Property(p => p.AdditionalFeeComment).HasColumnName("additional_fee_comment").HasMaxLength(1024);
            this.Property(p => p.AdditionalFeeEnabled).HasColumnName("additional_fee_enabled");
            this.Property(p => p.OverEvFee.FeeAmount).HasColumnName("over_ev_fee_amount");
            this.Property(p => p.OverEvFee.FeeCurrency).HasColumnName("over_ev_fee_currency");
            this.Property(p => p.OverEvFeeComment).HasColumnName("over_ev_fee_comment").HasMaxLength(1024);
            this.Property(p => p.OtherFee.FeeAmount).HasColumnName("other_fee_amount");
            this.Property(p => p.OtherFee.FeeCurrency).HasColumnName("other_fee_currency");
            this.Property(p => p.OtherFeeComment).HasColumnName("other_fee_comment").HasMaxLength(1024);
            this.Property(p => p.ExcludedFromPool).HasColumnName("excluded_from_pool");
            // DeferredId is the nullable foreign key of the Deferred relationship below and is
            // stored in deffered_id.
            this.Property(p => p.DeferredId).IsOptional().HasColumnName("deffered_id");
            this.Property(p => p.WebUserAllowAddStake).HasColumnName("web_user_allow_add_stake");
            // WebUserAllowMaxStake is nullable, so a row can hold the add-stake flag without any
            // maximum.
            this.Property(p => p.WebUserAllowMaxStake).IsOptional().HasColumnName("web_user_allow_max_stake");
            this.Property(p => p.UserWalletId).IsOptional().HasColumnName("user_wallet_id");

            // This is an optional many-to-one link from contract to pool through PoolId, and the
            // pool sees it as ContractsOld. Cascade delete is switched off, so deleting a pool
            // does not delete its contracts, and the foreign key constraint is created without
            // cascade.
            this.HasOptional(p => p.Pool)
                .WithMany(p => p.ContractsOld)
                .HasForeignKey(p => p.PoolId)
                .WillCascadeOnDelete(false);

            // This is a second link between contracts and pools, many-to-many, kept only in the
            // pool_period_mm_pool_contract join table and separate from PoolId. Adding a pool to
            // Pools or removing one inserts or deletes join rows, never contract rows.
            this.HasMany(p => p.Pools)
            .WithMany(p => p.Contracts)
            .Map(at => {
                at.MapLeftKey("pool_id");
                at.MapRightKey("contract_id");
                at.ToTable("pool_period_mm_pool_contract");
            });

            // This is an optional link to a deferred transaction through DeferredId, seen from the
            // other side as Contracts. Unlike the Pool link, no cascade setting is given here.
            this.HasOptional(p => p.Deferred)
                .WithMany(p => p.Contracts)
                .HasForeignKey(p => p.DeferredId);

            // This is an optional link to a user wallet through UserWalletId, and the wallet lists
            // its contracts in Contracts.
            this.HasOptional(p => p.UserWallet)
                .WithMany(p => p.Contracts)
                .HasForeignKey(p => p.UserWalletId);
        }
    }
}

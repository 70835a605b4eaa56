/*
 * Plain data holders: a date interval with a display form, and a set of payment settings grouped
 * by fee kind. Neither type checks its values. A DateRange may hold an EndDate earlier than its
 * BeginDate, and every PaymentProperties member can be set or left at its default independently of
 * the others.
 */
using System;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.Helpers
{
    public class DateRange
    {
        /// <summary>
        /// Leaves both dates at default(DateTime), which is DateTime.MinValue, until the setters
        /// are used.
        /// </summary>
        public DateRange()
        {
        }

        public DateRange(DateTime begin, DateTime end)
        {
            this.BeginDate = begin;
            this.EndDate = end;
        }

        public DateTime BeginDate { get; set; }

        public DateTime EndDate { get; set; }        

        /// <summary>
        /// Drops the time of day and formats each date with the current culture's short date
        /// pattern, so the same range prints differently under different cultures; the two parts
        /// are joined by " - ".
        /// </summary>
        public override string ToString()
        {
            return this.BeginDate.Date.ToShortDateString() + " - " + this.EndDate.Date.ToShortDateString();
        }
    }

    /// <summary>
    /// Each fee group pairs a PaymentStrategy value with a Standard and a Fixed variant object;
    /// nothing here links the selector to the variants, so all three may be set at once.
    /// </summary>
    public class PaymentProperties
    {
        #region Stakes

        public decimal MaxStake { get; set; }

        public CurrencyEnum MaxStakeCurrency { get; set; }

        public PokerRoomEnum MaxStakeRoom { get; set; }

        #endregion

        #region Hyper Members

        public bool HasPartialMember { get; set; }

        #endregion

        #region Stake Strategy

        /// <summary>
        /// Has no initializer, so it stays null until a caller assigns a list.
        /// </summary>
        public System.Collections.Generic.List<ContractTournDescription> Stakes { get; set; }

        #endregion

        #region PoolFee Strategy

        public PoolPeriod Pool { get; set; }

        public PaymentStrategy PoolFeeStrategy { get; set; }

        public PaymentStrategyStandard PoolFeeStrategyStandard { get; set; }

        public PaymentStrategyFixed PoolFeeStrategyFixed { get; set; }


        #endregion

        #region Addon Fee

        public bool HasAddon { get; set; }
        public PaymentStrategyFixed AddonFee { get; set; }
        public string AddonFeeComment { get; set; }

        #endregion

        #region Subscription Fee

        public bool HasSubscription { get; set; }
        public PaymentStrategyFixed SubscrFee { get; set; }
        public string SubscrFeeComment { get; set; }

        #endregion

        #region Overlaid Event Fee

        public PaymentStrategyFixed OverEvFee { get; set; }
        public string OverEvFeeComment { get; set; }

        #endregion

        #region Other Fee

        public PaymentStrategyFixed OtherFee { get; set; }
        public string OtherFeeComment { get; set; }

        #endregion

        #region Alias

        public bool HasAlias { get; set; }

        public PaymentStrategy AliasFeeStrategy { get; set; }

        public PaymentStrategyStandard AliasFeeStrategyStandard { get; set; }

        public PaymentStrategyFixed AliasFeeStrategyFixed { get; set; }


        #endregion

        #region Reload

        public bool HasReload { get; set; }

        public PaymentStrategy ReloadFeeStrategy { get; set; }

        public PaymentStrategyStandard ReloadFeeStrategyStandard { get; set; }

        public PaymentStrategyFixed ReloadFeeStrategyFixed { get; set; }

        #endregion

        #region CustomMult Strategy

        /// <summary>
        /// Uses the same selector-plus-two-variants layout as the pool, alias and reload groups,
        /// and adds its own stake cap.
        /// </summary>
        public PaymentStrategy CustomMultFeeStrategy { get; set; }

        public PaymentStrategyStandard CustomMultFeeStrategyStandard { get; set; }

        public PaymentStrategyFixed CustomMultFeeStrategyFixed { get; set; }

        /// <summary>
        /// Mirrors the MaxStake, MaxStakeCurrency and MaxStakeRoom trio above, applied to the
        /// CustomMult group.
        /// </summary>
        public decimal MaxCustomMultStake { get; set; }

        public CurrencyEnum MaxCustomMultStakeCurrency { get; set; }

        public PokerRoomEnum MaxCustomMultStakeRoom { get; set; }

        #endregion
    }
}

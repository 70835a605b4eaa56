/*
 * One audited event for a screen name, holding the amounts, the currency, the time and a free-text
 * description. It links to a required action description and to optional game, cash-table and
 * tournament descriptions. Each optional link stays null when the event has no such context.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class AuditRecord
    {
        /// <summary>
        /// This entity has no collections, so unlike the description entities its constructor has
        /// nothing to set up.
        /// </summary>
        public AuditRecord()
        {
        }

        #region Properties

        public int Id { get; set; }

        public int ScreenNameId { get; set; }

        public long? Number { get; set; }

        public decimal Amount { get; set; }

        public decimal AccruedTMoney { get; set; }

        public decimal AccruedStarsCoin { get; set; }

        public decimal StarsCoinBalance { get; set; }

        public CurrencyEnum Currency { get; set; }

        public DateTime DateTime { get; set; }

        /// <summary>
        /// This id is non-nullable, so every record must name an action, unlike the three optional
        /// description ids below.
        /// </summary>
        public int ActionDescriptionId { get; set; }

        public int? GameDescriptionId { get; set; }

        public int? CashTableDescriptionId { get; set; }

        public int? TournamentDescriptionId { get; set; }

        public string FullTextDescription { get; set; }

        public byte[] RowVersion { get; set; }

        #endregion

        #region Navigation properties

        /// <summary>
        /// Pairs with ScreenNameId, which is the foreign key value that this navigation property
        /// resolves.
        /// </summary>
        public virtual ScreenName ScreenName { get; set; }

        public virtual AuditActionDescription ActionDescription{ get; set; }

        public virtual AuditGameDescription GameDescription{ get; set; }

        public virtual AuditCashTableDescription CashTableDescription { get; set; }

        public virtual AuditTournDescription TournamentDescription{ get; set; }

        #endregion
    }
}

/*
 * Holds one audit line for a screen name (date, type, amount, balance, description, transaction
 * id) and decides whether two such lines are the same entry. SmartCompare tries the strongest key
 * that both records have: AuditId first, then TransactionId, then the full set of values.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    using System;

    public class GGPokerokAuditRecord
    {
        public int Id { get; set; }
        public int ScreenNameId { get; set; }
        public int? AuditId { get; set; } // Id
        public DateTime Date { get; set; } // Date
        public string Type { get; set; } // Type
        public decimal Amount { get; set; } // Amount
        public decimal Balance { get; set; } // Balance
        public string Description { get; set; } // Description
        public string TransactionId { get; set; } // TransactionId

        public virtual ScreenName ScreenName { get; set; }

        public override string ToString()
        {
            return string.Format("{0:yyyy.MM.dd hh:mm:ss fffffff} | {1} | {2}", Date, Description, Amount);
        }

        /// <summary>
        /// A key decides the result only when both sides have it. A record with AuditId 5 compared
        /// to one with a null AuditId falls through to TransactionId. If either TransactionId is
        /// null or empty, all five value fields must match. Id is never compared.
        /// </summary>
        public bool SmartCompare(GGPokerokAuditRecord other)
        {
            if (ScreenNameId != other.ScreenNameId)
            {
                return false;
            }

            if (AuditId != null && other.AuditId != null)
            {
                return AuditId == other.AuditId;
            }

            if (!string.IsNullOrEmpty(TransactionId) && !string.IsNullOrEmpty(other.TransactionId))
            {
                return TransactionId == other.TransactionId;
            }

            return Date == other.Date
                   && Type == other.Type
                   && Amount == other.Amount
                   && Balance == other.Balance
                   && Description == other.Description;
        }
    }
}

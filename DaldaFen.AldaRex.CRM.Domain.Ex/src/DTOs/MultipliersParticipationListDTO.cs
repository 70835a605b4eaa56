/*
 * Wraps a list of decimal participation multipliers.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.DTOs
{
    public class MultipliersParticipationListDTO
    {
        public List<decimal> Items { get; set; }

        /// <summary>
        /// Maps straight onto Items[0]; a null or empty Items makes both get and set throw.
        /// </summary>
        public decimal MultParticipation01
        {
            get { return Items[0];}
            set { Items[0] = value; }
        }
    }
}

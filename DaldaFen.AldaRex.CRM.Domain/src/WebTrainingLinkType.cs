/*
 * A training link type with name, bonus, order, a disabled value, P1 to P5 and a minimum play
 * limit. It is linked to its links and to its valid hosts, and both collections start empty.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebTrainingLinkType
    {
        public WebTrainingLinkType()
        {
            TrainingLinks = new List<WebTrainingLink>();
            ValidHosts = new List<WebValidHost>();
        }
        public int Id { get; set; }
        public string Name { get; set; }
        public int Bonus { get; set; }
        public int? OrderNum { get; set; }
        /// <summary>
        /// IsDisabled is an int rather than a bool.
        /// </summary>
        public int IsDisabled { get; set; }
        public int? P1 { get; set; }
        public int? P2 { get; set; }
        public int? P3 { get; set; }
        public int? P4 { get; set; }
        public int? P5 { get; set; }
        public int MinPlayLimit { get; set; }

        public virtual ICollection<WebTrainingLink> TrainingLinks { get; set; }
        public virtual ICollection<WebValidHost> ValidHosts { get; set; }
    }
}

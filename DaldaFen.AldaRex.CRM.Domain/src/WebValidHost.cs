/*
 * A host name linked to the training link types that list it, through a collection that starts
 * empty.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebValidHost
    {
        public WebValidHost()
        {
            TrainingLinkTypes = new List<WebTrainingLinkType>();
        }

        public int Id { get; set; }
        public string HostName { get; set; }

        public virtual ICollection<WebTrainingLinkType> TrainingLinkTypes { get; set; }
    }
}

/*
 * Holds one banner image of a given size, tied to its owning campaign through CampaignId.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    public class AdvBanner
    {
        public int Id { get; set; }
        public int CampaignId { get; set; }
        public SizeOfBanner Size { get; set; }
        public byte[] Image { get; set; }

        public virtual AdvCampaign Campaign { get; set; }
    }
}

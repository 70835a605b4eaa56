/*
 * Carries one advertising banner: where it is placed, its size, the raw image bytes and the URL it
 * points to.
 */
using DaldaFen.AldaRex.CRM.Domain;

namespace DaldaFen.AldaRex.WebAPI.Models.Banners
{
    public class AdvBannerModel
    {
        public BannerPlace Place { get; set; }

        public SizeOfBanner Size { get; set; }

        public byte[] Image { get; set; }

        public string Url { get; set; }
    }
}

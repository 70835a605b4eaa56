/*
 * Groups the street, city, region and zip parts of an address. Country and Location are both
 * nullable, so either may be unset.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    public class AddressInfo
    {
        public string City { get; set; }
        public string Region { get; set; }
        public string Street { get; set; }
        public string ZipCode { get; set; }
        public CountryEnum? Country { get; set; }
        public CountryEnum? Location { get; set; }
    }
}

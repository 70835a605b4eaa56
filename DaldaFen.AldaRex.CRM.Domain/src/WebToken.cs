/*
 * A token string stored with a name and an Id.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebToken
    {
        public int Id { get; set; }
        public string Token { get; set; }
        public string Name { get; set; }
    }
}

namespace DaldaFen.AldaRex.DLL.GGPokerok.PokerCraft.Models
{
    public class PokerCraftPlayerInfo
    {
        /// <summary>
        /// True when the API key belongs to the account logged in.
        /// </summary>
        public bool IsMine { get; set; }
        public PokerCraftUser User { get; set; }
    }

    public class PokerCraftUser
    {
        public string Nickname { get; set; }
        public string BrandName { get; set; }
        public string BrandId { get; set; }
        public string SiteId { get; set; }
    }
}

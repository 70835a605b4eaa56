/*
 * Names a skin and holds its screen names, a list that starts empty so entries can be added at
 * once.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    using System.Collections.Generic;

    public class IPokerSkin
    {
        public IPokerSkin()
        {
            ScreenNames = new List<ScreenName>();
        }
        public int Id { get; set; }
        public string Name { get; set; }
        public List<ScreenName> ScreenNames { get; set; }
    }
}

/*
 * Plain mutable record pairing a text fragment with a decimal weight, a list of hands and a
 * RangeTextItemType; it has no logic, and Hands stays null until a caller sets it.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.PlayerApp.UI.Business.RangeConverter
{
    public class RangeTextItem
    {
        public string Text
        {
            get;
            set;
        }

        public decimal Weight
        {
            get;
            set;
        }

        public List<Hand> Hands
        {
            get;
            set;
        }
        
        public RangeTextItemType Type
        {
            get;
            set;
        }
    }
}

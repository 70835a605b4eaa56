/*
 * Event payload that carries the filter list and the euro-currency flag that subscribers apply
 * together.
 */
using System;
using System.Collections.Generic;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Controls
{
    public class FiltersChangedArgs : EventArgs
    {
        public List<Filter> Filters { get; }
        public bool UseEuroCurrency { get; }

        public FiltersChangedArgs(List<Filter> filters, bool useEuroCurrency)
        {
            Filters = filters;
            UseEuroCurrency = useEuroCurrency;
        }
    }
}

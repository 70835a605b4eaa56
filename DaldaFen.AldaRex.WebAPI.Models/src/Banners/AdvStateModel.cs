/*
 * Pairs a time stamp with a count, carried together as plain values.
 */
using System;

namespace DaldaFen.AldaRex.WebAPI.Models.Banners
{
    public class AdvStateModel
    {
        public DateTime TimeStamp { get; set; }

        public int Count { get; set; }
    }
}

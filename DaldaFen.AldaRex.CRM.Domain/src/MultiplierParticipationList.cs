/*
 * Keeps ten decimal multiplier slots, each starting at 1.0, and compares or copies them slot by
 * slot against another instance. Items exposes the slots as a list built once, on first read, from
 * the values at that moment. The comparison and copy methods read and write the ten properties
 * directly, never Items.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class MultiplierParticipationList
    {
        /// <summary>
        /// Cached list behind Items; it is null until Items is first read, then kept for the life
        /// of the object.
        /// </summary>
        private List<decimal> _items;

        public List<decimal> Items 
        {
            get
            {
                if (_items == null)
                {
                    // Decimals are value types, so the list holds the ten values as they stand
                    // now. Setting MultParticipation03 to 2.0m afterwards leaves Items[2] at its
                    // old value.
                    _items = new List<decimal>
                    {
                        MultParticipation01,
                        MultParticipation02,
                        MultParticipation03,
                        MultParticipation04,
                        MultParticipation05,
                        MultParticipation06,
                        MultParticipation07,
                        MultParticipation08,
                        MultParticipation09,
                        MultParticipation10,
                    };
                }
                return _items;
            }
        }

        /// <summary>
        /// Every slot defaults to 1.0m, so two new instances compare as same and neither as greater
        /// nor smaller.
        /// </summary>
        public decimal MultParticipation01 { get; set; } = 1.0m;
        public decimal MultParticipation02 { get; set; } = 1.0m;
        public decimal MultParticipation03 { get; set; } = 1.0m;
        public decimal MultParticipation04 { get; set; } = 1.0m;
        public decimal MultParticipation05 { get; set; } = 1.0m;
        public decimal MultParticipation06 { get; set; } = 1.0m;
        public decimal MultParticipation07 { get; set; } = 1.0m;
        public decimal MultParticipation08 { get; set; } = 1.0m;
        public decimal MultParticipation09 { get; set; } = 1.0m;
        public decimal MultParticipation10 { get; set; } = 1.0m;

        /// <summary>
        /// True only when all ten slots are equal. Decimal equality compares numeric value, so 1.0m
        /// matches 1.00m. A null other throws NullReferenceException.
        /// </summary>
        public bool CompareIsSame(MultiplierParticipationList other)
        {
            return this.MultParticipation01 == other.MultParticipation01
                && this.MultParticipation02 == other.MultParticipation02
                && this.MultParticipation03 == other.MultParticipation03
                && this.MultParticipation04 == other.MultParticipation04
                && this.MultParticipation05 == other.MultParticipation05
                && this.MultParticipation06 == other.MultParticipation06
                && this.MultParticipation07 == other.MultParticipation07
                && this.MultParticipation08 == other.MultParticipation08
                && this.MultParticipation09 == other.MultParticipation09
                && this.MultParticipation10 == other.MultParticipation10;
        }
        
        /// <summary>
        /// True as soon as any one slot exceeds the matching slot of other, whatever the rest hold.
        /// With this = (2, 0.5, 1, …) and other = (1, 1, 1, …), slot 1 makes this true.
        /// CompareIsSmaller is also true because of slot 2, so the two results are not opposites.
        /// </summary>
        public bool CompareIsGreater(MultiplierParticipationList other)
        {
            return this.MultParticipation01 > other.MultParticipation01
                || this.MultParticipation02 > other.MultParticipation02
                || this.MultParticipation03 > other.MultParticipation03
                || this.MultParticipation04 > other.MultParticipation04
                || this.MultParticipation05 > other.MultParticipation05
                || this.MultParticipation06 > other.MultParticipation06
                || this.MultParticipation07 > other.MultParticipation07
                || this.MultParticipation08 > other.MultParticipation08
                || this.MultParticipation09 > other.MultParticipation09
                || this.MultParticipation10 > other.MultParticipation10;
        }
        
        /// <summary>
        /// Mirror of CompareIsGreater: true when any single slot is below the other's, and false
        /// for equal lists.
        /// </summary>
        public bool CompareIsSmaller(MultiplierParticipationList other)
        {
            return this.MultParticipation01 < other.MultParticipation01
                || this.MultParticipation02 < other.MultParticipation02
                || this.MultParticipation03 < other.MultParticipation03
                || this.MultParticipation04 < other.MultParticipation04
                || this.MultParticipation05 < other.MultParticipation05
                || this.MultParticipation06 < other.MultParticipation06
                || this.MultParticipation07 < other.MultParticipation07
                || this.MultParticipation08 < other.MultParticipation08
                || this.MultParticipation09 < other.MultParticipation09
                || this.MultParticipation10 < other.MultParticipation10;
        }

        /// <summary>
        /// Overwrites the ten slots from other. If this instance's Items list was already built, it
        /// keeps its earlier values.
        /// </summary>
        public void CopyFrom(MultiplierParticipationList other)
        {
            this.MultParticipation01 = other.MultParticipation01;
            this.MultParticipation02 = other.MultParticipation02;
            this.MultParticipation03 = other.MultParticipation03;
            this.MultParticipation04 = other.MultParticipation04;
            this.MultParticipation05 = other.MultParticipation05;
            this.MultParticipation06 = other.MultParticipation06;
            this.MultParticipation07 = other.MultParticipation07;
            this.MultParticipation08 = other.MultParticipation08;
            this.MultParticipation09 = other.MultParticipation09;
            this.MultParticipation10 = other.MultParticipation10;
        }
    }
}

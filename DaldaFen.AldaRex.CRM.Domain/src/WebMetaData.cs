/*
 * Row of site-wide settings: a unique value, a rules link and an optional bonus validity.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    /// <summary>
    /// Site settings.
    /// </summary>
    public class WebMetaData
    {
        public int Id { get; set; }
        public string UniqueValue { get; set; }
        public string RulesLink { get; set; }
        /// <summary>
        /// Null when no validity is set; this type does not fix its unit.
        /// </summary>
        public int? BonusValidity { get; set; }
        public decimal? K1 { get; set; }
        public decimal? K2 { get; set; }
        public decimal? K3 { get; set; }
        public decimal? K4 { get; set; }
    }
}

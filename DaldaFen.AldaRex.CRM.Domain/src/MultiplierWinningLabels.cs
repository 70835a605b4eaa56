/*
 * Builds display text for the ten multiplier items of a TournamentMultipliersSetup. CreateFrom
 * reads Item01 through Item10 in order and passes each through GetLabel, storing the result in the
 * matching Label property.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    public class MultiplierWinningLabels
    {
        public string Label01 { get; set; }
        public string Label02 { get; set; }
        public string Label03 { get; set; }
        public string Label04 { get; set; }
        public string Label05 { get; set; }
        public string Label06 { get; set; }
        public string Label07 { get; set; }
        public string Label08 { get; set; }
        public string Label09 { get; set; }
        public string Label10 { get; set; }

        public static MultiplierWinningLabels CreateFrom(TournamentMultipliersSetup setup)
        {
            return new MultiplierWinningLabels
            {
                Label01 = GetLabel(setup.Item01),
                Label02 = GetLabel(setup.Item02),
                Label03 = GetLabel(setup.Item03),
                Label04 = GetLabel(setup.Item04),
                Label05 = GetLabel(setup.Item05),
                Label06 = GetLabel(setup.Item06),
                Label07 = GetLabel(setup.Item07),
                Label08 = GetLabel(setup.Item08),
                Label09 = GetLabel(setup.Item09),
                Label10 = GetLabel(setup.Item10),
            };
        }

        private static string GetLabel(TournamentMultipliersItem item)
        {
            // A zero multiplier shows as a dash. Any other value becomes x followed by its default
            // string form, so 3 gives "x3". A null item or setup throws.
            if (item.Multiplier() == 0) return "-";
            return $"x{item.Multiplier()}";
        }
    }
}

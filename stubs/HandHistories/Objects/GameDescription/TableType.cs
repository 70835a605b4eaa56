// Stand-in for the hand-history library's TableType (HandHistories.Objects.GameDescription).
namespace HandHistories.Objects.GameDescription
{
    /// <summary>The table's speed/type descriptor as the site names it ("TURBO", "SPEED", ...).</summary>
    public class TableType
    {
        private readonly string _description;

        private TableType(string description)
        {
            _description = description;
        }

        public static TableType Parse(string tableType)
        {
            return new TableType((tableType ?? string.Empty).Trim().ToUpperInvariant());
        }

        public override string ToString()
        {
            return _description;
        }
    }
}

// Stand-in for the hand-history library's SeatType (HandHistories.Objects.GameDescription).
namespace HandHistories.Objects.GameDescription
{
    /// <summary>The table size (seats at the table).</summary>
    public class SeatType
    {
        private SeatType(int maxPlayers)
        {
            MaxPlayers = maxPlayers;
        }

        public int MaxPlayers { get; }

        /// <param name="realTypes">Callers pass false; the seat count is kept as given either way.</param>
        public static SeatType FromMaxPlayers(int maxPlayers, bool realTypes = false)
        {
            return new SeatType(maxPlayers);
        }
    }
}

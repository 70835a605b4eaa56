// Stand-in for the hand-history library's Street enum (HandHistories.Objects.Cards).
namespace HandHistories.Objects.Cards
{
    /// <summary>Streets in playing order; Null is "no street yet" (antes, status lines).</summary>
    public enum Street
    {
        Null,
        Preflop,
        Flop,
        Turn,
        River,
        Showdown
    }
}

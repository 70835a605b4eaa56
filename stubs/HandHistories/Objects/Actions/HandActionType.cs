// Stand-in for the hand-history library's HandActionType enum (HandHistories.Objects.Actions).
namespace HandHistories.Objects.Actions
{
    public enum HandActionType
    {
        UNKNOWN,
        FOLD,
        CHECK,
        CALL,
        BET,
        RAISE,
        DOUBLE_BET,
        ALL_IN,
        SMALL_BLIND,
        BIG_BLIND,
        POSTS,
        BLIND_POST_MISSED_SMALL_BLIND,
        ANTE,
        UNCALLED_BET,
        SHOWS,
        MUCKS,
        WINS,
        WINS_SIDE_POT,
        SITTING_OUT,
        TIME_OUT,
        DISCONNECTED
    }
}

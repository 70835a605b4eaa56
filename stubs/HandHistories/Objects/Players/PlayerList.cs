// Stand-in for the hand-history library's PlayerList (HandHistories.Objects.Players).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace HandHistories.Objects.Players
{
    /// <summary>The seated players in seat order as added.</summary>
    public class PlayerList : IEnumerable<Player>
    {
        private readonly List<Player> _players = new List<Player>();

        public void Add(Player player)
        {
            _players.Add(player);
        }

        public int Count => _players.Count;

        /// <summary>The player of that name, or null when none is seated.</summary>
        public Player this[string playerName] => _players.FirstOrDefault(x => x != null && x.PlayerName == playerName);

        public IEnumerator<Player> GetEnumerator()
        {
            return _players.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

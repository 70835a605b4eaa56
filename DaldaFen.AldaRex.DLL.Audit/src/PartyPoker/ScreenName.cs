/*
 * Holds a current and a previous name, both set by the constructor and read-only outside the
 * class.
 */
namespace DaldaFen.AldaRex.DLL.Audit.PartyPoker {
    public class ScreenName {
        public ScreenName(string name, string oldName) {
            Name = name;
            OldName = oldName;
        }

        public string Name { get; private set; }
        public string OldName { get; private set; }
    }
}

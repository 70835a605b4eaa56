namespace DaldaFen.AldaRex.CRM.Domain.Ex.IPoker
{
    /// <summary>
    /// Outcome of IPokerSplitHelper.IsIPokerSplit: the split kind and the tournament figures it
    /// leaves in force.
    /// </summary>
    public class IPokerSplitResult
    {
        public IPokerSplit? IPokerSplit { get; set; }
        public decimal MoneyNetWon { get; set; }
        public double? Multiplier { get; set; }
        public bool? IsComplete { get; set; }
    }
}

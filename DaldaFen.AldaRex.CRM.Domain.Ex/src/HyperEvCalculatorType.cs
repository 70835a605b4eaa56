namespace DaldaFen.AldaRex.CRM.Domain.Ex
{
    /// <summary>
    /// Type of the ev calculator
    /// </summary>
    public enum HyperEvCalculatorType
    {
        /// <summary>
        /// Selects which hyper EV calculation is used.
        /// </summary>
        Default,

        Contract
    }
}

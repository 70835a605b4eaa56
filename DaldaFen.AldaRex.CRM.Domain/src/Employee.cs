/*
 * A User subtype that adds a salary amount held as a decimal.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    public class Employee : User
    {
        public decimal Salary { get; set; }
    }
}

/*
 * Abstract base that gives result types an error code and an error message.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Ex.DTOs
{
    public abstract class ErrorResultDTO
    {
        public int ErrorCode { get; set; }

        public string ErrorMessage { get; set; }
    }
}

/*
 * Defines an attachment as just a URL, through an interface and its plain implementation.
 */
namespace DaldaFen.AldaRex.WebAPI.Models.Omnidesk
{
    public interface IOmnideskAttachment
    {
        string Url { get; set; }
    }
    public class OmnideskAttachment : IOmnideskAttachment
    {
        public string Url { get; set; }
    }
}

/*
 * Collects a user's contact details as free-form strings: two email addresses, two phone numbers,
 * several messaging and social handles, and a recommendations note, plus a preferred language.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    public class ContactInfo
    {
        public string Email1 { get; set; }
        public string Email2 { get; set; }
        public string Slack { get; set; }
        public string Skype { get; set; }
        public string Discord { get; set; }
        public string Telegram { get; set; }
        public string Instagram { get; set; }
        public string Twitch { get; set; }
        public string FaceBook { get; set; }
        public string Twitter { get; set; }
        public string VKontakte { get; set; }
        public string GipsyTeam { get; set; }
        public string TwoPlusTwo { get; set; }
        public string PokerStrategy { get; set; }
        public string PhoneNumber1 { get; set; }
        public string PhoneNumber2 { get; set; }
        public string Recommendations { get; set; }
        /// <summary>
        /// Not nullable, so an instance that never sets it carries the enum's default value.
        /// </summary>
        public LanguageEnum Language { get; set; }
    }
}

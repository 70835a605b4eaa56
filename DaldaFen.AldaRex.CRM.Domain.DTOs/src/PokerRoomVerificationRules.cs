/*
 * Supplies fixed URL validation rules for several poker rooms: for each room, lists of regular
 * expression strings that a zip download link must match, plus the message to show when it does
 * not. The static Get method builds the whole rule object, and the DTO classes hold one pattern
 * set per room.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain.DTOs
{
    public static class PokerRoomVerificationRules
    {
        /// <summary>
        /// Builds a new object graph and new lists on each call, so a caller that edits the lists
        /// does not change what later calls return.
        /// </summary>
        public static PokerRoomVerificationRulesDTO Get() {
            // Every room gets a hand history pattern list and message. Audit history patterns and
            // message are set for the first room only, so they stay null on the other two.
            return new PokerRoomVerificationRulesDTO() {
                PokerStars = new PokerRoomVerificationRulesDTO.PokerRoomPatternsDTO() {
                    AuditHistoryRegexPatterns = new List<string>() { @"^http:\/\/reports\.rationalwebservices\.com\/reports\/.+\.zip$",
                        @"^http:\/\/www7\.pokerstars\.it\/reports\/.+\.zip$",
                        @"^http:\/\/www7\.pokerstars\.fr\/reports\/.+\.zip$",
                        @"^http:\/\/www7\.pokerstars\.biz\/reports\/.+\.zip$" },
                    AuditHistoryWrongFormatMessage = "Wrong download url format. Download url must be in one of the following formats: http://reports.rationalwebservices.com/reports/filename.zip or " +
                       "http//www7.pokerstars.fr/reports/filename.zip or http//www7.pokerstars.it/reports/filename.zip",
                    HandHistoryRegexPatterns = new List<string>() { @"^http:\/\/reports\.rationalwebservices\.com\/hands\/.+\.zip$",
                        @"^http:\/\/www7\.pokerstars\.it\/reports\/.+\.zip$",
                        @"^http:\/\/www7\.pokerstars\.fr\/reports\/.+\.zip$",
                        @"^http:\/\/www7\.pokerstarspa\.com\/hands\/.+\.zip$"
                    },
                   HandHistoryWrongFormatMessage = "Wrong download url format. Download url must be in one of the following formats: http://reports.rationalwebservices.com/hands/filename.zip or " +
                       "http//www7.pokerstars.fr/reports/filename.zip or http//www7.pokerstars.it/reports/filename.zip",


                },
                Winamax = new PokerRoomVerificationRulesDTO.PokerRoomPatternsDTO() {
                    HandHistoryRegexPatterns = new List<string>() { @"^http:\/\/dl.winamax.es/hh/.+\.zip$",
                        @"^http:\/\/dl.winamax.fr/hh/.+\.zip$",
                        @"^https:\/\/dl.winamax.fr/hh/.+\.zip$",
                    },
                    HandHistoryWrongFormatMessage = "Wrong download url format. Download url must be in one of the following formats: http://dl.winamax.es/hh/filename.zip or " +
                       "http://dl.winamax.fr/hh/filename.zip"
                },
                IPoker = new PokerRoomVerificationRulesDTO.PokerRoomPatternsDTO() {
                    HandHistoryRegexPatterns = new List<string>() { 
                        @"^https:\/\/pokerpublicapi\..+\.com\/hhexport\/.+\.zip$",
                        @"^https:\/\/pokerwebservice\..+\.com\/hhexport\/.+\.zip$",
                    },
                    HandHistoryWrongFormatMessage = "Wrong download url format. Download url must be in one of the following formats: https://pokerpublicapi.playtech.com/hhexport/filename.zip or " +
                       "https://pokerwebservice.ipokerfr.com/hhexport/filename.zip"
                }
            };
            
        }
    }

    /// <summary>
    /// Holds one rule set per room. A property stays null unless it is assigned, as Get does for
    /// all three.
    /// </summary>
    public class PokerRoomVerificationRulesDTO
    {
        public PokerRoomPatternsDTO PokerStars { get; set; }
        public PokerRoomPatternsDTO Winamax { get; set; }
        public PokerRoomPatternsDTO IPoker { get; set; }

        /// <summary>
        /// One room's rules, with pattern lists paired with the message to show when a URL matches
        /// none of them.
        /// </summary>
        public class PokerRoomPatternsDTO
        {
            /// <summary>
            /// Null unless assigned. Get fills it for one room only, so check for null before using
            /// it.
            /// </summary>
            public List<string> AuditHistoryRegexPatterns { get; set; }
            /// <summary>
            /// Each pattern starts with ^ and ends with $, so the whole URL must match. For
            /// example, a link ending in ".zip?x=1" fails, while "/hh/a.zip" passes because ".+"
            /// needs at least one character before ".zip".
            /// </summary>
            public List<string> HandHistoryRegexPatterns { get; set; }
            /// <summary>
            /// The text to show when an audit history URL matches none of the patterns in
            /// AuditHistoryRegexPatterns.
            /// </summary>
            public string AuditHistoryWrongFormatMessage { get; set; }
            /// <summary>
            /// The text to show when a hand history URL matches none of the patterns in
            /// HandHistoryRegexPatterns.
            /// </summary>
            public string HandHistoryWrongFormatMessage { get; set; }
        }
    }
}

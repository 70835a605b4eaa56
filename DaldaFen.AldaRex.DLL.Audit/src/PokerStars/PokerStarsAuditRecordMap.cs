/*
 * Cleans raw PokerStars audit CSV cells and binds them to record properties. The map reads most
 * named columns directly, parsing numeric ones with NumberStyles.Number. It derives the remaining
 * properties through MultiValueColumn, which strips markup from text cells and pulls a number and
 * one of two descriptions out of the combined table/player/tournament column. The helpers share
 * static compiled regexes and keep no state between rows.
 */
using CsvHelper.TypeConversion;
using System;
using System.Text.RegularExpressions;
using System.Globalization;
using CsvHelper.Configuration;
using CsvHelper;

namespace DaldaFen.AldaRex.DLL.Audit.PokerStars
{
    static class MultiValueColumn
    {        
        /// <summary>
        /// Replaces a whole span element whose opening tag contains "euro", inner text included,
        /// with the euro sign. It must run before _regexHtml, which would otherwise strip only the
        /// tags and leave the inner text behind.
        /// </summary>
        private static Regex _regexEuro = new Regex(@"<span.+?euro.+?>(.+?)</span>", RegexOptions.Compiled);
        private static Regex _regexHtml = new Regex(@"<.*?>", RegexOptions.Compiled);
        private static Regex _regexMultiWhitespace = new Regex(@"\s+", RegexOptions.Compiled);
        private static string _singleSpace = " ";
        private static string _euroSign = "€";

        private static Regex _regexNumberOnly = new Regex(@"^\d+$", RegexOptions.Compiled);
        private static Regex _regexCashTableOnly = new Regex(@"^\D+$", RegexOptions.Compiled);
        private static Regex _regexNumberAndTournamentOLD = new Regex(@"^(\d+)(\D.+)$", RegexOptions.Compiled);
        private static Regex _regexNumberAndTournament_10DigitsTournNumber = new Regex(@"^(\d{10})(.+\D.+)$", RegexOptions.Compiled);

        /// <summary>
        /// Return 9-digit or 10-digit tournament or null if not found
        /// </summary>
        public static long? GetNumber(string text)
        {            
            long? number = null;

            if (string.IsNullOrEmpty(text))
            {
                return number;
            }                        

            // Digits-only text is parsed whole at any length, so a run past the Int64 range throws
            // OverflowException. Otherwise a number is taken only from a ten-digit prefix followed
            // by text containing a non-digit: "1234567890 Sunday Million" gives 1234567890, while
            // "123456789 Sunday" gives null. The raw, untrimmed text is matched, not the cleaned
            // one.
            if (_regexNumberOnly.IsMatch(text))
            {
                number = Int64.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
            }
            else if (_regexNumberAndTournament_10DigitsTournNumber.IsMatch(text))
            {
                number = Int64.Parse(_regexNumberAndTournament_10DigitsTournNumber.Match(text).Groups[1].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture);
            }            

            return number;
        }

        public static string GetGameDescription(string text)
        {
            // Trim throws on a null cell. Euro spans then become the sign, remaining tags are
            // removed and whitespace runs collapse to one space, so "<b>Hold'em</b>\n  No Limit"
            // becomes "Hold'em No Limit".
            string cleared = text.Trim();
            cleared = _regexEuro.Replace(cleared, _euroSign);
            cleared = _regexHtml.Replace(cleared, string.Empty);
            cleared = _regexMultiWhitespace.Replace(cleared, _singleSpace);
            return cleared;
        }

        public static string GetActionDescription(string text)
        {
            string cleared = text.Trim();
            cleared = _regexEuro.Replace(cleared, _euroSign);
            cleared = _regexHtml.Replace(cleared, string.Empty);
            cleared = _regexMultiWhitespace.Replace(cleared, _singleSpace);
            return cleared;
        }

        public static string GetCashTableDescription(string text)
        {
            string cleared = text.Trim();
            cleared = _regexEuro.Replace(cleared, _euroSign);
            cleared = _regexHtml.Replace(cleared, string.Empty);
            cleared = _regexMultiWhitespace.Replace(cleared, _singleSpace);
            // Keeps the cleaned text only if it is non-empty and has no digit at all, so "Altair
            // III" is returned while "Table 5" or an empty cell gives null.
            if (_regexCashTableOnly.IsMatch(cleared))
            {
                return cleared;
            }                

            return null;
        }

        public static string GetTournamentDescription(string text)
        {
            string cleared = text.Trim();
            cleared = _regexEuro.Replace(cleared, _euroSign);
            cleared = _regexHtml.Replace(cleared, string.Empty);
            cleared = _regexMultiWhitespace.Replace(cleared, _singleSpace);
            // Matches the cleaned text, unlike GetNumber. For "1234567890 Sunday Million", group 2
            // is " Sunday Million", trimmed to "Sunday Million"; text without the ten-digit prefix
            // gives null.
            if (_regexNumberAndTournament_10DigitsTournNumber.IsMatch(cleared))
            {
                cleared = _regexNumberAndTournament_10DigitsTournNumber.Match(cleared).Groups[2].ToString().Trim();
                return cleared;
            }                

            return null;
        }
    }

    sealed class PokerStarsAuditRecordMapEn : ClassMap<AuditRecordMap>
    {
        public PokerStarsAuditRecordMapEn()
        {
            Map(m => m.DateTime).Name("Date/Time");
            Map(m => m.AccountCurrency).Name("Account Currency");
            Map(m => m.TableNamePlus).Name("Table Name / Player / Tournament #");
            Map(m => m.Amount).Name("Amount").TypeConverterOption.NumberStyles(NumberStyles.Number);
            Map(m => m.AccruedTMoney).Name("T Money").TypeConverterOption.NumberStyles(NumberStyles.Number);
            Map(m => m.AccruedStarsCoin).Name("Accrued StarsCoin").TypeConverterOption.NumberStyles(NumberStyles.Number);
            Map(m => m.StarsCoinBalance).Name("Total Accrued StarsCoin After this Transaction").TypeConverterOption.NumberStyles(NumberStyles.Number);

            Map(m => m.Game).ConvertUsing(row => MultiValueColumn.GetGameDescription(row.GetField("Game")));
            Map(m => m.Action).ConvertUsing(row => MultiValueColumn.GetActionDescription(row.GetField("Action")));
            // Number, CashTableDescription and TournDescription all read this one column. For
            // plain values, a ten-digit-prefixed value fills Number and TournDescription, a
            // digit-free value fills only CashTableDescription, and a digits-only value fills only
            // Number.
            Map(m => m.Number).ConvertUsing(row => MultiValueColumn.GetNumber(row.GetField("Table Name / Player / Tournament #")));
            Map(m => m.CashTableDescription).ConvertUsing(row => MultiValueColumn.GetCashTableDescription(row.GetField("Table Name / Player / Tournament #")));
            Map(m => m.TournDescription).ConvertUsing(row => MultiValueColumn.GetTournamentDescription(row.GetField("Table Name / Player / Tournament #")));            
        }
    }
}

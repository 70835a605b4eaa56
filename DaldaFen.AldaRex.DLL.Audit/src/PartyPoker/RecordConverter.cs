/*
 * CsvHelper class maps bind audit CSV headers to PartyPokerAuditRecordMap properties, with custom
 * converters turning date, table id and balance cells into typed values. The two maps are the same
 * except that the XLS map marks Table Id optional. Members with several names accept alternative
 * header spellings of the same column.
 */
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace DaldaFen.AldaRex.DLL.Audit.PartyPoker
{
    /// <summary>
    /// Here Table Id carries no Optional, so the header must be present.
    /// </summary>
    internal sealed class PartyPokerAuditRecordPdfMap : ClassMap<PartyPokerAuditRecordMap>
    {
        public PartyPokerAuditRecordPdfMap()
        {
            Map(m => m.Transaction)
             .Name("Transaction");

            Map(m => m.TableId)
                .Name("Table Id")
                .TypeConverter<LongConverter>();

            Map(m => m.DateTime)
                .Name("Date (in ET)")
                .TypeConverter<DateConverter>();

            // The row must have a header matching one of these names.
            Map(m => m.InitBalance)
                .Name("Initial Account Balance", "Initial Balance")
                .TypeConverter<BalanceConverter>();
                
            Map(m => m.GameBalance)
                .Name("Game Balance in AC", "Game Balance", "Amount" )
                .TypeConverter<BalanceConverter>();

            Map(m => m.FinalBalance)
                .Name("Final Balance")
                .TypeConverter<BalanceConverter>();

            Map(m => m.Type)
                .Name("Db/Cr");
        }
    }


    internal sealed class PartyPokerAuditRecordMapXls : ClassMap<PartyPokerAuditRecordMap>
    {
        public PartyPokerAuditRecordMapXls()
        {
            Map(m => m.Transaction)
             .Name("Transaction");

            // Optional lets files with no Table Id column be read, leaving TableId null.
            Map(m => m.TableId)
                .Name("Table Id")
                .TypeConverter<LongConverter>().Optional();

            Map(m => m.DateTime)
                .Name("Date (in ET)")
                .TypeConverter<DateConverter>();

            Map(m => m.InitBalance)
                .Name("Initial Account Balance", "Initial Balance")
                .TypeConverter<BalanceConverter>();

            Map(m => m.GameBalance)
                .Name("Game Balance in AC", "Game Balance", "Amount")
                .TypeConverter<BalanceConverter>();

            Map(m => m.FinalBalance)
                .Name("Final Balance")
                .TypeConverter<BalanceConverter>();

            Map(m => m.Type)
                .Name("Db/Cr");
        }
    }


    public class DateConverter : ITypeConverter
    {
        public bool CanConvertFrom(Type type)
        {
            return true;
        }

        public bool CanConvertTo(Type type)
        {
            return true;
        }

        public object ConvertFromString(string text, CsvHelper.IReaderRow row, MemberMapData memberMapData)
        {
            // Cuts the text at the first "ET" and drops the rest, so "10:30 ET" becomes "10:30 "
            // before the standard DateTimeConverter parses it.
            var etIndex = text.IndexOf("ET");
            if (etIndex >= 0)
                text = text.Remove(etIndex);
            return new DateTimeConverter().ConvertFromString(text, row, memberMapData);
        }

        public string ConvertToString(object value, CsvHelper.IWriterRow row, MemberMapData memberMapData)
        {
            return value.ToString();
        }
    }

    public class LongConverter : ITypeConverter
    {
        public bool CanConvertFrom(Type type)
        {
            return true;
        }

        public bool CanConvertTo(Type type)
        {
            return true;
        }

        public object ConvertFromString(string text, CsvHelper.IReaderRow row, MemberMapData memberMapData)
        {
            long val;
            // Empty or non-numeric text yields null instead of throwing, so TableId stays unset.
            return long.TryParse(text, out val) ? (long?)val : null;
        }

        public string ConvertToString(object value, CsvHelper.IWriterRow row, MemberMapData memberMapData)
        {
            return value.ToString();
        }
    }


    public class BalanceConverter : ITypeConverter
    {
        public bool CanConvertFrom(Type type)
        {
            return true;
        }

        public bool CanConvertTo(Type type)
        {
            return true;
        }

        public object ConvertFromString(string text, CsvHelper.IReaderRow row, MemberMapData memberMapData)
        {
            // Splits on single spaces: "12.50 USD" gives Amount 12.50 and Currency USD.
            var textPart = text.Split(' ');
            Balance balance = null;

            // Text with no space (an empty cell, or an amount with no currency) returns a null
            // Balance.
            if (textPart.Length > 1)
            {
                balance = new Balance();
                // Invariant culture requires '.' as the decimal separator, and a bad number
                // throws. The currency name must match an AuditCurrency member exactly, or
                // Enum.Parse throws.
                balance.Amount = Decimal.Parse(textPart[0], CultureInfo.InvariantCulture);
                balance.Currency = (AuditCurrency)Enum.Parse(typeof(AuditCurrency), textPart[1]);

                // With four or more tokens the fourth is added to the amount and the third is
                // skipped: "10.00 USD x 2.50" gives 12.50 USD.
                if(textPart.Length >= 4)
                {
                    var tmp = Decimal.Parse(textPart[3], CultureInfo.InvariantCulture);
                    balance.Amount += tmp;
                }
            }

            return balance;
        }

        public string ConvertToString(object value, CsvHelper.IWriterRow row, MemberMapData memberMapData)
        {
            // Writes "amount currency", which reads back through ConvertFromString as the same
            // two-token form; any added fourth token has already been summed into the amount.
            return ((Balance)value).Amount.ToString() + " " + ((Balance)value).Currency.ToString();
        }
    }
}

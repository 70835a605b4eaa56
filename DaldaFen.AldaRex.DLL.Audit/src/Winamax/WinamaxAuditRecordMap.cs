/*
 * Reads Winamax tournament CSV exports with English or French headers into WinamaxAuditRecordMap
 * records. Both maps bind the same six properties and let each property accept several header
 * spellings. Money columns go through CurrencyValueConverter and date columns through
 * DateTimeConverter, and both converters parse with the culture from the member's converter
 * options.
 */
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using System;
using System.Globalization;

namespace DaldaFen.AldaRex.DLL.Audit.Winamax
{
    public class WinamaxAuditRecordMap
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public decimal Buyin { get; set; }
        public DateTime BeginDate { get; set; }
        public DateTime EndDate { get; set; }
        public decimal Winnings { get; set; }
        /// <summary>
        /// Neither map binds this property, so reading a file leaves it null.
        /// </summary>
        public string FullTextDescription { get; set; }
    }

    sealed class WinamaxAuditRecordMapEn : ClassMap<WinamaxAuditRecordMap>
    {
        public WinamaxAuditRecordMapEn()
        {
            // Each Name call lists alternatives, and CsvHelper binds to the first of them found in
            // the header row.
            Map(m => m.Id).Name("Tournament ID", "Tournament id");
            Map(m => m.Name).Name("Tournament Name", "Tournament name");
            Map(m => m.Buyin).Name("Buy-In", "Buy-in").TypeConverter<CurrencyValueConverter>();
            Map(m => m.BeginDate).Name("Start Date", "Start date", "Start").TypeConverter<DateTimeConverter>();
            Map(m => m.EndDate).Name("End Date", "End date", "End", "Finish").TypeConverter<DateTimeConverter>();
            Map(m => m.Winnings).Name("Winnings").TypeConverter<CurrencyValueConverter>();
        }
    }

    sealed class WinamaxAuditRecordMapFr : ClassMap<WinamaxAuditRecordMap>
    {
        public WinamaxAuditRecordMapFr()
        {
            Map(m => m.Id).Name("Identifiant du tournoi");
            Map(m => m.Name).Name("Nom du tournoi");
            Map(m => m.Buyin).Name("Montant des frais d'inscription").TypeConverter<CurrencyValueConverter>();
            Map(m => m.BeginDate).Name("Date de début", "Date de d?but", "Date de d\u0082but").TypeConverter<DateTimeConverter>();
            Map(m => m.EndDate).Name("Date de fin").TypeConverter<DateTimeConverter>();
            Map(m => m.Winnings).Name("Montant gagné", "Montant gagn?", "Montant gagn\u0082").TypeConverter<CurrencyValueConverter>();
        }
    }

    public class DateTimeConverter : ITypeConverter
    {
        /// <summary>
        /// Looked up once, when the type is first used, and shared by every instance. A failed
        /// lookup surfaces at that first use rather than per row.
        /// </summary>
        static readonly TimeZoneInfo easternZone = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");

        public bool CanConvertFrom(Type type)
        {
            return true;
        }

        public bool CanConvertTo(Type type)
        {
            return true;
        }

        public object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
        {
            // The parsed value is treated as UTC and shifted to Eastern time, so 17:00 becomes
            // 12:00 in winter and 13:00 under daylight saving.
            DateTime localTime = DateTime.Parse(text, memberMapData.TypeConverterOptions.CultureInfo);
            return TimeZoneInfo.ConvertTimeFromUtc(localTime, DateTimeConverter.easternZone);
        }

        public string ConvertToString(object value, IWriterRow row, MemberMapData memberMapData)
        {
            return value.ToString();
        }
    }

    public class CurrencyValueConverter : ITypeConverter
    {
        static readonly TimeZoneInfo easternZone = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");

        public bool CanConvertFrom(Type type)
        {
            return true;
        }

        public bool CanConvertTo(Type type)
        {
            return true;
        }

        public object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
        {
            text = text.Replace("\u0088", string.Empty);
            return Decimal.Parse(text, memberMapData.TypeConverterOptions.CultureInfo);
        }

        public string ConvertToString(object value, IWriterRow row, MemberMapData memberMapData)
        {
            return value.ToString();
        }
    }
}

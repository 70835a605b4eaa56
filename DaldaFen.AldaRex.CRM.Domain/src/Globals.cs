/*
 * Shared domain vocabulary: one equality interface and a set of enums for import sources and
 * statuses, currencies, countries, contracts, audit actions, banners and correction modes. Each
 * enum member has an explicit integer, so reordering members does not change their values. Display
 * attributes from System.ComponentModel.DataAnnotations give user-facing labels where the member
 * name is unsuitable. AutoGenerateField = false marks a member that automatic UI field generation
 * should leave out. The only bit-flag type is BannerPlace, whose members can be combined.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DaldaFen.AldaRex.CRM.Domain
{
    #region enum's

    /// <summary>
    /// Lets a type declare its own comparison against another instance, separate from Equals and
    /// GetHashCode; what counts as equal is left to each implementer.
    /// </summary>
    public interface IEntityEquality<T>
    {
        bool EntityEquals(T value);
    }

    /// <summary>
    /// The zero member is labelled "All", so default(DataImportSourceEnum) reads as a no-filter
    /// choice. No member has value 2, so a stored 2 converts to an unnamed enum value.
    /// </summary>
    public enum DataImportSourceEnum
    {
        [Display(Name = "All")]
        None = 0,
        [Display(Name = "CRM Admin")]
        CRMApp = 1,
        [Display(Name = "HT Verified")]
        HTVerified = 3,
        [Display(Name = "HT Manual")]
        HTManual = 4,
        [Display(Name = "Website")]
        Website = 5,
        [Display(Name = "API")]
        WebAPI = 6,
    }

    /// <summary>
    /// Zero again means "All"; the other statuses run from 1 to 4 with no display labels, so their
    /// member names are what gets shown.
    /// </summary>
    public enum DataImportStatusEnum
    {
        [Display(Name = "All")]
        None = 0,
        Success = 1,
        Canceled = 2,
        Warning = 3,
        Error = 4
    }

    /// <summary>
    /// Short labels "HH" and "Audit" replace the longer member names when displayed.
    /// </summary>
    public enum DataImportTypeEnum
    {
        [Display(Name = "All")]
        None = 0,
        [Display(Name = "HH")]
        HandHistoryFile = 1,
        [Display(Name = "Audit")]
        AuditHistoryFile = 2,
    }

    /// <summary>
    /// Only USD and EUR leave AutoGenerateField at its default, so generated UI lists offer just
    /// those two. The other currencies, and the "---" placeholder at zero, stay valid stored values
    /// but are hidden.
    /// </summary>
    public enum CurrencyEnum
    {
        [Display(Name = "---", AutoGenerateField = false)]
        None = 0,
        [Display(Name = "USD")]
        USD = 1,
        [Display(Name = "EUR")]
        EUR = 2,
        [Display(Name = "GBP", AutoGenerateField = false)]
        GBP = 3,
        [Display(Name = "CAD", AutoGenerateField = false)]
        CAD = 4,
        [Display(Name = "RUB", AutoGenerateField = false)]
        RUB = 5,
        [Display(Name = "BTC", AutoGenerateField = false)]
        Crypto_BTC = 6,
        [Display(Name = "USDT (ERC20)", AutoGenerateField = false)]
        Crypto_USDT_Ethereum = 7,
        [Display(Name = "USDT (TRС20)", AutoGenerateField = false)]
        Crypto_USDT_Tron = 8,
        [Display(Name = "USDT (BEP20)", AutoGenerateField = false)]
        Crypto_USDT_Bsc = 9,
        [Display(Name = "USDC (ERC20)", AutoGenerateField = false)]
        Crypto_USDC = 10,
        [Display(Name = "RON", AutoGenerateField = false)]
        RON = 11,
        [Display(Name = "UST", AutoGenerateField = false)]
        Crypto_UST = 12,
        [Display(Name = "CHP", AutoGenerateField = false)]
        CHP = 13
    }

    /// <summary>
    /// Values run without gaps from 1 to 194, so any integer in that range maps to a member. None
    /// is hidden from generated fields. Only members whose labels need spaces or punctuation carry
    /// a Display name.
    /// </summary>
    public enum CountryEnum
    {
        [Display(AutoGenerateField = false)]
        None = 0,
        Andorra = 1,
        UnitedArabEmirates = 2,
        Afghanistan = 3,
        AntiguaAndBarbuda = 4,
        Albania = 5,
        Armenia = 6,
        Angola = 7,
        Argentina = 8,
        Austria = 9,
        Australia = 10,
        Azerbaijan = 11,
        BosniaAndHerzegovina = 12,
        Barbados = 13,
        Bangladesh = 14,
        Belgium = 15,
        BurkinaFaso = 16,
        Bulgaria = 17,
        Bahrain = 18,
        Burundi = 19,
        Benin = 20,
        BruneiDarussalam = 21,
        Bolivia = 22,
        Brazil = 23,
        Bahamas = 24,
        Bhutan = 25,
        Botswana = 26,
        Belarus = 27,
        Belize = 28,
        Canada = 29,
        DemocraticRepublic = 30,
        CentralAfricanRepublic = 31,
        Congo = 32,
        Switzerland = 33,
        Chile = 34,
        Cameroon = 35,
        China = 36,
        Colombia = 37,
        CostaRica = 38,
        Cuba = 39,
        CapeVerde = 40,
        Cyprus = 41,
        CzechRepublic = 42,
        Germany = 43,
        Djibouti = 44,
        Denmark = 45,
        Dominica = 46,
        DominicanRepublic = 47,
        Algeria = 48,
        Ecuador = 49,
        Estonia = 50,
        Egypt = 51,
        Eritrea = 52,
        Spain = 53,
        Ethiopia = 54,
        Finland = 55,
        Fiji = 56,
        France = 57,
        Gabon = 58,
        GreatBritain = 59,
        NorthernIreland = 60,
        Grenada = 61,
        Georgia = 62,
        Ghana = 63,
        Gambia = 64,
        Guinea = 65,
        EquatorialGuinea = 66,
        Greece = 67,
        Guatemala = 68,
        GuineaBissau = 69,
        Guyana = 70,
        Honduras = 71,
        Croatia = 72,
        Haiti = 73,
        Hungary = 74,
        Indonesia = 75,
        Ireland = 76,
        Israel = 77,
        India = 78,
        Iraq = 79,
        Iran = 80,
        Iceland = 81,
        Italy = 82,
        Jamaica = 83,
        Jordan = 84,
        Japan = 85,
        Kenya = 86,
        Kyrgyzstan = 87,
        Cambodia = 88,
        Kiribati = 89,
        Comoros = 90,
        [Display(Name = "Cote d'Ivoire")]
        CoteDIvoire = 91,
        SouthKorea = 92,
        NorthKorea = 93,
        Kuwait = 94,
        Kazakhstan = 95,
        Laos = 96,
        Lebanon = 97,
        SaintLucia = 98,
        Liechtenstein = 99,
        SriLanka = 100,
        Liberia = 101,
        Lesotho = 102,
        Lithuania = 103,
        Luxembourg = 104,
        Latvia = 105,
        LibyanArabJamahiriya = 106,
        Morocco = 107,
        Monaco = 108,
        Moldova = 109,
        Montenegro = 110,
        Madagascar = 111,
        MarshallIslands = 112,
        Macedonia = 113,
        Mali = 114,
        Myanmar = 115,
        Mongolia = 116,
        Mauritania = 117,
        Malta = 118,
        Mauritius = 119,
        Maldives = 120,
        Malawi = 121,
        Mexico = 122,
        Malaysia = 123,
        Mozambique = 124,
        Namibia = 125,
        Niger = 126,
        Nigeria = 127,
        Nicaragua = 128,
        Netherlands = 129,
        Norway = 130,
        Nepal = 131,
        Nauru = 132,
        NewZealand = 133,
        Oman = 134,
        Panama = 135,
        Peru = 136,
        PapuaNewGuinea = 137,
        Philippines = 138,
        Pakistan = 139,
        Poland = 140,
        Portugal = 141,
        Palau = 142,
        Paraguay = 143,
        Qatar = 144,
        Romania = 145,
        Serbia = 146,
        Russian = 147,
        Rwanda = 148,
        SaudiArabia = 149,
        SolomonIslands = 150,
        Seychelles = 151,
        Sudan = 152,
        Sweden = 153,
        Singapore = 154,
        Slovenia = 155,
        Slovakia = 156,
        SierraLeone = 157,
        SanMarino = 158,
        Senegal = 159,
        Somalia = 160,
        Suriname = 161,
        SouthSudan = 162,
        [Display(Name = "Sao Tome and Principe")]
        SaoTomeAndPrincipe = 163,
        ElSalvador = 164,
        Syrian = 165,
        Swaziland = 166,
        Chad = 167,
        Togo = 168,
        Thailand = 169,
        Tajikistan = 170,
        [Display(Name = "Timor-Leste")]
        TimorLeste = 171,
        Turkmenistan = 172,
        Tunisia = 173,
        Tonga = 174,
        Turkey = 175,
        [Display(Name = "Trinidad and Tobago")]
        TrinidadAndTobago = 176,
        Tuvalu = 177,
        Tanzania = 178,
        Ukraine = 179,
        Uganda = 180,
        USA = 181,
        Uruguay = 182,
        Uzbekistan = 183,
        [Display(Name = "Saint Vincent and the Grenadines")]
        SaintVincentAndTheGrenadines = 184,
        Venezuela = 185,
        VietNam = 186,
        Vanuatu = 187,
        Samoa = 188,
        Yemen = 189,
        SouthAfrica = 190,
        Zambia = 191,
        Zimbabwe = 192,
        Macao = 193,
        Donbass = 194,
    }

    /// <summary>
    /// None is the default but is hidden, so generated choices show only Male and Female.
    /// </summary>
    public enum GenderEnum
    {
        [Display(AutoGenerateField = false)]
        None = 0,
        Male = 1,
        Female = 2,
    }

    /// <summary>
    /// No Display attributes, so member names are shown as they stand; None at zero is what an
    /// unset contract status holds.
    /// </summary>
    public enum ContractStatusEnum
    {
        None = 0,
        Active = 1,
        Paused = 2,
        Complete = 3,
        Scam = 4,
    }

    /// <summary>
    /// Default is zero, so an uninitialized field reads as Default rather than Normal.
    /// </summary>
    public enum CampaignType
    {
        Default = 0,
        Normal = 1,
    }

    /// <summary>
    /// Added is zero and so is the default for a new change-log entry.
    /// </summary>
    public enum ChangeLogType
    {
        Added = 0,
        Deleted = 1,
        Modified = 2,
    }

    /// <summary>
    /// None at zero covers an action of unknown kind; values 1 to 11 name each kind of audited
    /// activity.
    /// </summary>
    public enum AuditActionTypeEnum 
    {
        None = 0,
        TournamentComplete = 1,
        StarsCoinEarned = 2,
        TournamentRegistration = 3,
        TournamentUnregistration = 4,
        TournamentWon = 5,
        Cashier = 6,
        CashGames = 7,
        CasinoGames = 8,
        StarsRewards = 9,
        PartyCashback = 10,
        SportBets = 11,
    }

    /// <summary>
    /// Pending is zero, so a newly created sharing record starts as Pending without an explicit
    /// assignment. Processing was given 3, after Failed, and keeps that value regardless of the
    /// order shown.
    /// </summary>
    public enum HHSharingStatus
    {
        Pending = 0,
        Done = 1,
        Failed = 2,
        Processing = 3
    }

    /// <summary>
    /// None is the only member, so any nonzero value cast to this type has no name.
    /// </summary>
    public enum CreateTournSource
    {
        None = 0,
    }

    /// <summary>
    /// Each place is its own bit, so a banner can target several places at once: HT_Session |
    /// Website_MainPage = 2 + 32 = 34. Bit 0 (value 1) is unused because the first shift is 1
    /// &lt;&lt; 1. The shifts are int expressions widened to long.
    /// </summary>
    [Flags]
    public enum BannerPlace : long
    {
        None = 0,
        HT_Session = 1 << 1,
        HT_Verification = 1 << 2,
        HT_Converter = 1 << 3,
        HT_Settings = 1 << 4,
        Website_MainPage = 1 << 5,
        Website_PoolReport = 1 << 6,
    }

    /// <summary>
    /// CheckVerification is zero, so an unset correction mode defaults to checking verification.
    /// </summary>
    public enum CorrectionAlgorithmEnum
    {
        CheckVerification = 0,
        IgnoreVerification = 1,
    }

    #endregion
} 

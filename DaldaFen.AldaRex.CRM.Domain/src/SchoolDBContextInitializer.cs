/*
 * Seeds lookup rows into a newly created database: audit action names in English and Russian,
 * Sit&Go game names with their buy-in split into prize pool and rake, and Spin and Go tournament
 * names with their currency. Seed only adds entities to the context's sets and never calls
 * SaveChanges itself. Because the class derives from CreateDatabaseIfNotExists, EF runs the seed
 * when it creates the database, not on later starts against an existing one. Edits to these lists
 * therefore reach only new databases.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;

namespace DaldaFen.AldaRex.CRM.Domain
{
  class SchoolDBContextInitializer : CreateDatabaseIfNotExists<SchoolDBContext>
  {
    /// <summary>
    /// EF calls this after creating the schema and saves the context once it returns, so all rows
    /// below are inserted together. An exception anywhere here, such as a failed parse further
    /// down, leaves the new database without these rows. Because the database now exists, later
    /// starts will not seed it again.
    /// </summary>
    protected override void Seed(SchoolDBContext db)
    {
      // Thirty action descriptions: ten English cashier entries, ten Russian cashier entries, then
      // five tournament actions in each language. ActionType is shared by many names: all twenty
      // cashier entries use Cashier, and three English names use TournamentUnregistration, so
      // ActionType alone does not identify a row. List.ForEach calls Add in list order, and Add
      // only marks each entity as added.
      new List<AuditActionDescription>
        {
            // EN
            new AuditActionDescription { Name = "Cashout", Language = LanguageEnum.EN, ActionType = AuditActionTypeEnum.Cashier },
            new AuditActionDescription { Name = "Deposit (Player)", Language = LanguageEnum.EN, ActionType = AuditActionTypeEnum.Cashier },
            new AuditActionDescription { Name = "Real Money Transfer Sent", Language = LanguageEnum.EN, ActionType = AuditActionTypeEnum.Cashier },
            new AuditActionDescription { Name = "Real Money Transfer Received", Language = LanguageEnum.EN, ActionType = AuditActionTypeEnum.Cashier },
            new AuditActionDescription { Name = "Transfer Received (Admin)", Language = LanguageEnum.EN, ActionType = AuditActionTypeEnum.Cashier },
            new AuditActionDescription { Name = "Transfer Rejected (Admin)", Language = LanguageEnum.EN, ActionType = AuditActionTypeEnum.Cashier },
            new AuditActionDescription { Name = "Good Will Credit (Admin)", Language = LanguageEnum.EN, ActionType = AuditActionTypeEnum.Cashier },
            new AuditActionDescription { Name = "Withdrawal", Language = LanguageEnum.EN, ActionType = AuditActionTypeEnum.Cashier },
            new AuditActionDescription { Name = "Withdrawal (Admin)", Language = LanguageEnum.EN, ActionType = AuditActionTypeEnum.Cashier },
            new AuditActionDescription { Name = "Withdrawal Canceled", Language = LanguageEnum.EN, ActionType = AuditActionTypeEnum.Cashier },

            // RU
            new AuditActionDescription { Name = "Вывод средств", Language = LanguageEnum.RU, ActionType = AuditActionTypeEnum.Cashier },
            new AuditActionDescription { Name = "Депозит (игрок)", Language = LanguageEnum.RU, ActionType = AuditActionTypeEnum.Cashier },
            new AuditActionDescription { Name = "Деньги отправлены", Language = LanguageEnum.RU, ActionType = AuditActionTypeEnum.Cashier },
            new AuditActionDescription { Name = "Деньги получены", Language = LanguageEnum.RU, ActionType = AuditActionTypeEnum.Cashier },
            new AuditActionDescription { Name = "Перевод получен (админ)", Language = LanguageEnum.RU, ActionType = AuditActionTypeEnum.Cashier },
            new AuditActionDescription { Name = "Перевод отклонен (админ)", Language = LanguageEnum.RU, ActionType = AuditActionTypeEnum.Cashier },
            new AuditActionDescription { Name = "Зачисление гудвила (админ)", Language = LanguageEnum.RU, ActionType = AuditActionTypeEnum.Cashier },
            new AuditActionDescription { Name = "Вывод средств", Language = LanguageEnum.RU, ActionType = AuditActionTypeEnum.Cashier },
            new AuditActionDescription { Name = "Вывод средств отменен", Language = LanguageEnum.RU, ActionType = AuditActionTypeEnum.Cashier },
            new AuditActionDescription { Name = "Вывод средств отменен (админ)", Language = LanguageEnum.RU, ActionType = AuditActionTypeEnum.Cashier },
            // === Other actions ===
            new AuditActionDescription { Name = "Tournament Won", Language = LanguageEnum.EN, ActionType = AuditActionTypeEnum.TournamentWon },
            new AuditActionDescription { Name = "Tournament Registration", Language = LanguageEnum.EN, ActionType = AuditActionTypeEnum.TournamentRegistration },
            new AuditActionDescription { Name = "Tournament Unregistration", Language = LanguageEnum.EN, ActionType = AuditActionTypeEnum.TournamentUnregistration },
            new AuditActionDescription { Name = "Tournament Unregistration (System)", Language = LanguageEnum.EN, ActionType = AuditActionTypeEnum.TournamentUnregistration },
            new AuditActionDescription { Name = "Mass Unregistration (Admin)", Language = LanguageEnum.EN, ActionType = AuditActionTypeEnum.TournamentUnregistration },
            new AuditActionDescription { Name = "Победа в турнире", Language = LanguageEnum.RU, ActionType = AuditActionTypeEnum.TournamentWon },
            new AuditActionDescription { Name = "Регистрация в турнире", Language = LanguageEnum.RU, ActionType = AuditActionTypeEnum.TournamentRegistration },
            new AuditActionDescription { Name = "Отмена регистрации в турнире", Language = LanguageEnum.RU, ActionType = AuditActionTypeEnum.TournamentUnregistration },
            new AuditActionDescription { Name = "Отмена регистрации в турнире (система)", Language = LanguageEnum.RU, ActionType = AuditActionTypeEnum.TournamentUnregistration },
            new AuditActionDescription { Name = "Массовая отмена регистрации (админ)", Language = LanguageEnum.RU, ActionType = AuditActionTypeEnum.TournamentUnregistration }
        }
        .ForEach(d => db.AuditActionDescriptions.Add(d));

      // Thirty-four game names. Each block of eight buy-ins is listed once with '.' and once with
      // ',' as the decimal separator, and the last two lines do the same for one smaller buy-in.
      // Both spellings of a pair become separate rows with equal amounts, for example '28.20/1.80'
      // and '28,20/1,80' both give 28.20 and 1.80.
      new List<string>
      {
        "NL Hold'em Sit&Go Buy-In: 95.00/5.00",
        "NL Hold'em Sit&Go Buy-In: 57.00/3.00",
        "NL Hold'em Sit&Go Buy-In: 28.20/1.80",
        "NL Hold'em Sit&Go Buy-In: 14.10/0.90",
        "NL Hold'em Sit&Go Buy-In: 6.51/0.49",
        "NL Hold'em Sit&Go Buy-In: 4.60/0.40",
        "NL Hold'em Sit&Go Buy-In: 2.76/0.24",
        "NL Hold'em Sit&Go Buy-In: 0.92/0.08",

        "NL Hold'em Sit&Go Buy-In: 95,00/5,00",
        "NL Hold'em Sit&Go Buy-In: 57,00/3,00",
        "NL Hold'em Sit&Go Buy-In: 28,20/1,80",
        "NL Hold'em Sit&Go Buy-In: 14,10/0,90",
        "NL Hold'em Sit&Go Buy-In: 6,51/0,49",
        "NL Hold'em Sit&Go Buy-In: 4,60/0,40",
        "NL Hold'em Sit&Go Buy-In: 2,76/0,24",
        "NL Hold'em Sit&Go Buy-In: 0,92/0,08",

        "NL Hold'em Sit&Go Buy-In: 93.00/7.00",
        "NL Hold'em Sit&Go Buy-In: 46.50/3.50",
        "NL Hold'em Sit&Go Buy-In: 23.25/1.75",
        "NL Hold'em Sit&Go Buy-In: 18.60/1.40",
        "NL Hold'em Sit&Go Buy-In: 9.30/0.70",
        "NL Hold'em Sit&Go Buy-In: 4.65/0.35",
        "NL Hold'em Sit&Go Buy-In: 1.86/0.14",
        "NL Hold'em Sit&Go Buy-In: 0.93/0.07",

        "NL Hold'em Sit&Go Buy-In: 93,00/7,00",
        "NL Hold'em Sit&Go Buy-In: 46,50/3,50",
        "NL Hold'em Sit&Go Buy-In: 23,25/1,75",
        "NL Hold'em Sit&Go Buy-In: 18,60/1,40",
        "NL Hold'em Sit&Go Buy-In: 9,30/0,70",
        "NL Hold'em Sit&Go Buy-In: 4,65/0,35",
        "NL Hold'em Sit&Go Buy-In: 1,86/0,14",
        "NL Hold'em Sit&Go Buy-In: 0,93/0,07",

        "NL Hold'em Sit&Go Buy-In: 0.23/0.02",
        "NL Hold'em Sit&Go Buy-In: 0,23/0,02",
      }
        .ForEach(name =>
        {
          // The prize pool and rake are read from the name, as the audit import does for names it
          // has not seen.
          var values = name.Substring(name.IndexOf(':') + 1).Replace(',', '.').Split('/');
          // For 'NL Hold'em Sit&Go Buy-In: 6,51/0,49' the text after the first ':' is '
          // 6,51/0,49'. Replacing commas gives ' 6.51/0.49', and splitting on '/' yields ' 6.51'
          // and '0.49'. decimal.Parse accepts the leading space under its default number style,
          // and the invariant culture fixes '.' as the separator whatever the thread culture, so
          // the prize pool is 6.51 and the rake 0.49. A name without '/' makes values[1] throw. A
          // name without ':' is parsed from its start and fails on the letters.
          db.AuditGameDescriptions.Add(new AuditGameDescription { Name = name,
            BuyinPrizePoolValue = decimal.Parse(values[0], System.Globalization.CultureInfo.InvariantCulture),
            BuyinRakeValue = decimal.Parse(values[1], System.Globalization.CultureInfo.InvariantCulture) });
        });

      // Thirty tournament names, all flagged SpinAndGo: ten USD names in each of two wordings,
      // then ten EUR names. Unlike the game names, no amount is parsed from them. BuyInCurrency is
      // set explicitly, and nothing here checks it against the currency symbol in the name.
      new List<AuditTournDescription>
      {
        // The bracketed marker is stored as part of the Name text and is not interpreted here. The
        // 0.25 buy-in again appears with both '.' and ',' as separate rows.
        new AuditTournDescription{Name = "$100 NLHE [#?SpinGo#]", Flags = TournamentFlagEnum.SpinAndGo, BuyInCurrency = CurrencyEnum.USD},
        new AuditTournDescription{Name = "$60 NLHE [#?SpinGo#]", Flags = TournamentFlagEnum.SpinAndGo, BuyInCurrency = CurrencyEnum.USD},
        new AuditTournDescription{Name = "$30 NLHE [#?SpinGo#]", Flags = TournamentFlagEnum.SpinAndGo, BuyInCurrency = CurrencyEnum.USD},
        new AuditTournDescription{Name = "$15 NLHE [#?SpinGo#]", Flags = TournamentFlagEnum.SpinAndGo, BuyInCurrency = CurrencyEnum.USD},
        new AuditTournDescription{Name = "$7 NLHE [#?SpinGo#]", Flags = TournamentFlagEnum.SpinAndGo, BuyInCurrency = CurrencyEnum.USD},
        new AuditTournDescription{Name = "$5 NLHE [#?SpinGo#]", Flags = TournamentFlagEnum.SpinAndGo, BuyInCurrency = CurrencyEnum.USD},
        new AuditTournDescription{Name = "$3 NLHE [#?SpinGo#]", Flags = TournamentFlagEnum.SpinAndGo, BuyInCurrency = CurrencyEnum.USD},
        new AuditTournDescription{Name = "$1 NLHE [#?SpinGo#]", Flags = TournamentFlagEnum.SpinAndGo, BuyInCurrency = CurrencyEnum.USD},
        new AuditTournDescription{Name = "$0.25 NLHE [#?SpinGo#]", Flags = TournamentFlagEnum.SpinAndGo, BuyInCurrency = CurrencyEnum.USD},
        new AuditTournDescription{Name = "$0,25 NLHE [#?SpinGo#]", Flags = TournamentFlagEnum.SpinAndGo, BuyInCurrency = CurrencyEnum.USD},

        new AuditTournDescription{Name = "$100 NLHE Spin & Go", Flags = TournamentFlagEnum.SpinAndGo, BuyInCurrency = CurrencyEnum.USD},
        new AuditTournDescription{Name = "$60 NLHE Spin & Go", Flags = TournamentFlagEnum.SpinAndGo, BuyInCurrency = CurrencyEnum.USD},
        new AuditTournDescription{Name = "$30 NLHE Spin & Go", Flags = TournamentFlagEnum.SpinAndGo, BuyInCurrency = CurrencyEnum.USD},
        new AuditTournDescription{Name = "$15 NLHE Spin & Go", Flags = TournamentFlagEnum.SpinAndGo, BuyInCurrency = CurrencyEnum.USD},
        new AuditTournDescription{Name = "$7 NLHE Spin & Go", Flags = TournamentFlagEnum.SpinAndGo, BuyInCurrency = CurrencyEnum.USD},
        new AuditTournDescription{Name = "$5 NLHE Spin & Go", Flags = TournamentFlagEnum.SpinAndGo, BuyInCurrency = CurrencyEnum.USD},
        new AuditTournDescription{Name = "$3 NLHE Spin & Go", Flags = TournamentFlagEnum.SpinAndGo, BuyInCurrency = CurrencyEnum.USD},
        new AuditTournDescription{Name = "$1 NLHE Spin & Go", Flags = TournamentFlagEnum.SpinAndGo, BuyInCurrency = CurrencyEnum.USD},
        new AuditTournDescription{Name = "$0.25 NLHE Spin & Go", Flags = TournamentFlagEnum.SpinAndGo, BuyInCurrency = CurrencyEnum.USD},
        new AuditTournDescription{Name = "$0,25 NLHE Spin & Go", Flags = TournamentFlagEnum.SpinAndGo, BuyInCurrency = CurrencyEnum.USD},

        new AuditTournDescription{Name = "€100 Spin and Go", Flags = TournamentFlagEnum.SpinAndGo, BuyInCurrency = CurrencyEnum.EUR},
        new AuditTournDescription{Name = "€50 Spin and Go", Flags = TournamentFlagEnum.SpinAndGo, BuyInCurrency = CurrencyEnum.EUR},
        new AuditTournDescription{Name = "€25 Spin and Go", Flags = TournamentFlagEnum.SpinAndGo, BuyInCurrency = CurrencyEnum.EUR},
        new AuditTournDescription{Name = "€20 Spin and Go", Flags = TournamentFlagEnum.SpinAndGo, BuyInCurrency = CurrencyEnum.EUR},
        new AuditTournDescription{Name = "€10 Spin and Go", Flags = TournamentFlagEnum.SpinAndGo, BuyInCurrency = CurrencyEnum.EUR},
        new AuditTournDescription{Name = "€5 Spin and Go", Flags = TournamentFlagEnum.SpinAndGo, BuyInCurrency = CurrencyEnum.EUR},
        new AuditTournDescription{Name = "€2 Spin and Go", Flags = TournamentFlagEnum.SpinAndGo, BuyInCurrency = CurrencyEnum.EUR},
        new AuditTournDescription{Name = "€1 Spin and Go", Flags = TournamentFlagEnum.SpinAndGo, BuyInCurrency = CurrencyEnum.EUR},
        new AuditTournDescription{Name = "€0.25 Spin and Go", Flags = TournamentFlagEnum.SpinAndGo, BuyInCurrency = CurrencyEnum.EUR},
        new AuditTournDescription{Name = "€0,25 Spin and Go", Flags = TournamentFlagEnum.SpinAndGo, BuyInCurrency = CurrencyEnum.EUR}
      }
        .ForEach(desc => db.AuditTournamentDescriptions.Add(desc));

      // Called last, after every row has been added to the context. The initializer saves the
      // context once Seed returns.
      base.Seed(db);
    }
  }
}

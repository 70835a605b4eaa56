/*
 * Converts audit, balance and PokerCraft tournament records to and from domain and API models, and
 * maps audit enums to domain enums. The four record conversions delegate to the static Mapper on
 * ServiceMapperProfile9, so its configuration decides the field mapping. The enum conversions are
 * hand-written and throw on values they don't cover.
 */
using DaldaFen.AldaRex.DLL.Audit.Common;
using DaldaFen.AldaRex.DLL.GGPokerok.Audit;
using DaldaFen.AldaRex.DLL.GGPokerok.AuditCsv;
using DaldaFen.AldaRex.DLL.GGPokerok.PokerCraft.Models;
using System;

namespace DaldaFen.AldaRex.CRM.Domain.Ex
{
  public static class Extensions
  { 
    public static AuditItemModel ToDto(this GGPokerokAuditRecord value)
    {
      return ServiceMapperProfile9.Mapper.Map<GGPokerokAuditRecord, AuditItemModel>(value);
    }

    public static GGPokerokAuditRecord ToDomain(this AuditItemModel value)
    {
      return ServiceMapperProfile9.Mapper.Map<AuditItemModel, GGPokerokAuditRecord>(value);
    }

    public static GGPokerokAuditRecord ToDomain(this GGPokerokBalanceRecord value)
    {
      return ServiceMapperProfile9.Mapper.Map<GGPokerokBalanceRecord, GGPokerokAuditRecord>(value);
    }

    public static GGPokerokSessionRecord ToDomain(this PokerCraftTournament value)
    {
      return ServiceMapperProfile9.Mapper.Map<PokerCraftTournament, GGPokerokSessionRecord>(value);
    }

    public static PokerRoomEnum ToDomain(this AuditPokerRoom value)
    {
      switch (value)
      {
        case AuditPokerRoom.GGPokerOk: return PokerRoomEnum.GGPoker;
        case AuditPokerRoom.PokerStars: return PokerRoomEnum.PokerStars;
        case AuditPokerRoom.PartyPoker: return PokerRoomEnum.PartyPoker;
        case AuditPokerRoom.Winamax: return PokerRoomEnum.Winamax;
        // Any room other than these four throws rather than falling back to a default.
        default: throw new NotImplementedException("Not implemented domain poker room.");
      }
    }

    public static LanguageEnum ToDomain(this AuditLanguage value)
    {
      // None counts as English, so an unset language yields EN instead of failing.
      if (value == AuditLanguage.None || value == AuditLanguage.EN_EN)
        return LanguageEnum.EN;
      if (value == AuditLanguage.RU)
        return LanguageEnum.RU;

      // Every remaining language value throws a plain Exception, unlike the room conversion, which
      // throws NotImplementedException.
      throw new System.Exception($"Not supported audit language {value}.");
    }
  }
}

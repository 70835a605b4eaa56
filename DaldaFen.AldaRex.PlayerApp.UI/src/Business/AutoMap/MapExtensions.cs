using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels;
using AutoMapper;
using Microsoft.Win32;
using DaldaFen.AldaRex.DLL.Audit;

namespace DaldaFen.AldaRex.PlayerApp.UI.Business.AutoMap
{
    public static class MapExtensions
    {
        /// <summary>
        /// The runtime runs this once, before the first call to any method here, so CreateMapper
        /// has already run whenever a method reads Mapper.
        /// </summary>
        static MapExtensions()
        {
            MapperProfileWrapper.CreateMapper();
        }

        /// <summary>
        /// The mapper creates the destination here, unlike the overload below that fills an
        /// instance the caller passes in.
        /// </summary>
        public static TournamentBase ToDomain(this TournamentDTO value)
        {
            return MapperProfileWrapper.Mapper.Map<TournamentDTO, TournamentBase>(value);
        }

        /// <summary>
        /// Maps onto the given instance, updating it in place, and returns it.
        /// </summary>
        public static TournamentBase ToDomain(this TournamentDTO source, TournamentBase destination)
        {
            return MapperProfileWrapper.Mapper.Map<TournamentDTO, TournamentBase>(source, destination);
        }

        /// <summary>
        /// Converts app objects into the service's transfer objects for sending.
        /// </summary>
        public static TournamentDTO ToService(this TournamentDetailViewModel value)
            => MapperProfileWrapper.Mapper.Map<DaldaFen.AldaRex.PlayerApp.UI.ViewModels.TournamentDetailViewModel, TournamentDTO>(value);

        public static AuditRecordMapDTO ToService(this AuditRecordMap value)
            => MapperProfileWrapper.Mapper.Map<DaldaFen.AldaRex.DLL.Audit.AuditRecordMap, AuditRecordMapDTO>(value);
    }
}

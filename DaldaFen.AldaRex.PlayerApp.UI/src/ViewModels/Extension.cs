/*
 * Builds tracker log records for application lifecycle, room tracking, session tracker and custom
 * user events, as extension methods on PlayerProfile. Each method returns a new LogDTO stamped
 * with the local time and one TrackerLogTypeEnum value. Every method except the shutdown one also
 * carries the caller's description. Nothing is sent or stored here; the caller decides what
 * happens to the record.
 */
using System;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels
{
	public static class Extension
	{
        /// <summary>
        /// Takes no description, so LogDescription keeps whatever default LogDTO gives it.
        /// </summary>
        public static LogDTO OnApplicationShutdown(this PlayerProfile playerProfile)
        {
            // PlayerId is read from the PlayerProfile.Instance singleton, not from the
            // playerProfile argument. GetValueOrDefault turns a missing CRM id into the default of
            // its type instead of throwing, so a record is still built before the id is known.
            return new LogDTO
            {
                PlayerId = PlayerProfile.Instance.UserCrmID.GetValueOrDefault(),
                DateTime = DateTime.Now,
                LogType = TrackerLogTypeEnum.ApplicationShutdown,
            };
        }

        /// <summary>
        /// The description is passed through unchanged, null included.
        /// </summary>
        public static LogDTO OnApplicationStartup(this PlayerProfile playerProfile, string description)
        {
            return new LogDTO
            {
                PlayerId = PlayerProfile.Instance.UserCrmID.GetValueOrDefault(),
                DateTime = DateTime.Now,
                LogType = TrackerLogTypeEnum.ApplicationStartup,
                LogDescription = description
            };
        }

        /// <summary>
        /// Marks the start of room tracking; the matching stop and error records follow below with
        /// the same shape.
        /// </summary>
        public static LogDTO OnRoomTrackingStarted(this PlayerProfile playerProfile, string description)
		{
			return new LogDTO
			{
				PlayerId = PlayerProfile.Instance.UserCrmID.GetValueOrDefault(),
				DateTime = DateTime.Now,
				LogType = TrackerLogTypeEnum.RoomTrackingStarted,
				LogDescription = description
			};
		}

		public static LogDTO OnRoomTrackingStopped(this PlayerProfile playerProfile, string description)
		{
			return new LogDTO
			{
				PlayerId = PlayerProfile.Instance.UserCrmID.GetValueOrDefault(),
				DateTime = DateTime.Now,
				LogType = TrackerLogTypeEnum.RoomTrackingStopped,
				LogDescription = description
			};
		}
		
		public static LogDTO OnRoomTrackingError(this PlayerProfile playerProfile, string description)
        {
            return new LogDTO
            {
                PlayerId = PlayerProfile.Instance.UserCrmID.GetValueOrDefault(),
                DateTime = DateTime.Now,
                LogType = TrackerLogTypeEnum.RoomTrackingError,
                LogDescription = description
            };
        }

        public static LogDTO OnCustomUserEvent(this PlayerProfile playerProfile, string description)
        {
            return new LogDTO
            {
                PlayerId = PlayerProfile.Instance.UserCrmID.GetValueOrDefault(),
                DateTime = DateTime.Now,
                LogType = TrackerLogTypeEnum.CustomUserEvent,
                LogDescription = description
            };
        }

        /// <summary>
        /// Used for session tracker failures, kept apart from the room tracking error type.
        /// </summary>
        public static LogDTO OnSessionTrackerError(this PlayerProfile playerProfile, string description)
        {
            return new LogDTO
            {
                PlayerId = PlayerProfile.Instance.UserCrmID.GetValueOrDefault(),
                DateTime = DateTime.Now,
                LogType = TrackerLogTypeEnum.SessionTrackerError,
                LogDescription = description
            };
        }
    }
}

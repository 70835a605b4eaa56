using HandHistories.Parser.Parsers;
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using HandHistories.Objects.Players;
using HandHistories.Objects.Actions;
using HandHistories.Objects.Hand;
using HandHistories.Objects.Cards;
using HandHistories.Parser;

namespace DaldaFen.AldaRex.DLL.Audit.PartyPoker
{
    /// <summary>
    /// Provides types of actions used on casino web site
    /// </summary>
    public struct WebHandActionType
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="handActionType">Type of the action</param>
        /// <param name="isAllIn">Equals true if action is all in</param>
        public WebHandActionType(HandActionType handActionType, bool isAllIn)
            : this()
        {
            // Setting properties in a struct constructor needs the this() call above, so every
            // field is assigned first.
            ActionType = handActionType;
            IsAllIn = isAllIn;
        }

        /// <summary>
        /// Type of the action
        /// </summary>
        public HandActionType ActionType { get; private set; }
        /// <summary>
        /// Equals true if action is all in
        /// </summary>
        public bool IsAllIn { get; private set; }
    }

    /// <summary>
    /// Provides type of error occured while parsing hand history
    /// </summary>
    public class WebHandHistoryError
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="handId">Identificator of hand history</param>
        /// <param name="errorMessage">Error message</param>
        /// <param name="fullErrorMessage">Full error information</param>
        public WebHandHistoryError(long handId, string errorMessage, string fullErrorMessage)
        {
            // HandId ties the error to the hand that failed, so one bad hand can be reported
            // without dropping the rest.
            HandId = handId;
            ErrorMessage = errorMessage;
            FullErrorMessage = fullErrorMessage;
        }

        /// <summary>
        /// Identificator of hand history
        /// </summary>
        public long HandId { get; private set; }
        /// <summary>
        /// Error message
        /// </summary>
        public string ErrorMessage { get; private set; }
        /// <summary>
        /// Full error information
        /// </summary>
        public string FullErrorMessage { get; private set; }
    }
    /// <summary>
    /// Provides result of parsing web site hand histories
    /// </summary>
    public class WebHandHistoryResult
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public WebHandHistoryResult() { }

        /// <summary>
        /// Parsed hand histories
        /// </summary>
        public List<HandHistory> HandHistory { get; set; }
        /// <summary>
        /// Errors
        /// </summary>
        public List<WebHandHistoryError> Errors { get; set; }
    }
}

/*
 * Declares the event-argument types that carry parsed hand histories, tournament summaries or an
 * error. The hand-history and tournament-summary types each take either a single item or a list,
 * and the single item is wrapped in a one-element list. Subscribers therefore always read a list,
 * whichever way the event was raised.
 */
using HandHistories.Objects.GameDescription;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace DaldaFen.AldaRex.PlayerApp.UI.Tracker
{
    public class HandHistoryEventArgs : EventArgs
    {
        public HandHistoryEventArgs(HandHistories.Objects.Hand.HandHistory hh)
        {
            // Wraps the single hand in a new one-element list.
            this.HandHistoryList = new List<HandHistories.Objects.Hand.HandHistory> { hh };
        }

        public HandHistoryEventArgs(List<HandHistories.Objects.Hand.HandHistory> list)
        {
            // Stores the caller's list itself, not a copy, so later changes by the caller are
            // visible through HandHistoryList.
            this.HandHistoryList = list;
        }

        public List<HandHistories.Objects.Hand.HandHistory> HandHistoryList { get; set; }
    }

    public class TournSummaryEventArgs : EventArgs
    {
        public TournSummaryEventArgs(HandHistories.Objects.Tournament.TournSummary ts)
        {
            // Wraps the single summary in a new one-element list.
            this.TournSummaryList = new List<HandHistories.Objects.Tournament.TournSummary> { ts };
        }

        public TournSummaryEventArgs(List<HandHistories.Objects.Tournament.TournSummary> list)
        {
            this.TournSummaryList = list;
        }

        public List<HandHistories.Objects.Tournament.TournSummary> TournSummaryList { get; set; }
    }
    
    public class ErrorEventArgs : EventArgs
    {
        public ErrorEventArgs(Exception ex)
        {
            // Carries the exception as given; nothing here checks it for null.
            this.Exception = ex;
        }

        public Exception Exception { get; set; }
    }   
}

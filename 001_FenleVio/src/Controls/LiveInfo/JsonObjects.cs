using System;
using System.Collections.Generic;

using BetfairAPI.ApiNg_Proxy;

namespace FenleVio.Controls.LiveInfo.JsonObjects
{
    /// <summary>
    /// Live information on one event: its state (status, time played, score) and the two runners
    /// of its match odds market.
    /// </summary>
    public class Event
    {
        public long EventId { get; set; }
        public long EventTypeId { get; set; }
        public string MarketId { get; set; }
        public Runners Runners { get; set; }
        public State State { get; set; }
    }

    public class Runners
    {
        public long Runner1SelectionId { get; set; }
        public long Runner2SelectionId { get; set; }
    }

    public class State
    {
        public string Status { get; set; }
        /// <summary>
        /// Minutes played.
        /// </summary>
        public int TimeElapsed { get; set; }
        public EventScore Score { get; set; }
        /// <summary>
        /// The incidents of the event so far.
        /// </summary>
        public List<UpdateDetail> UpdateDetails { get; set; }
    }

    public class EventScore
    {
        public TeamScore Home { get; set; } = new TeamScore();
        public TeamScore Away { get; set; } = new TeamScore();
    }

    /// <summary>
    /// One side's score; Sets and Games are for tennis.
    /// </summary>
    public class TeamScore
    {
        public string Score { get; set; } = "";
        public string Sets { get; set; } = "";
        public string Games { get; set; } = "";
    }

    /// <summary>
    /// One incident of an event (a goal, a card, ...).
    /// </summary>
    public class UpdateDetail
    {
    }

    /// <summary>
    /// Asks the exchange's scores service for the live state of the events given.
    /// </summary>
    public class LiveInfoService
    {
        public List<long> EventIDs = new List<long>();

        /// <summary>
        /// The events the service knows of, with their status; an event it does not know of, or a
        /// failed call, gives nothing. The service's reply carries no market or runner ids.
        /// </summary>
        public List<Event> getEventsSynchronous()
        {
            List<Event> events = new List<Event>();
            try
            {
                ListScores scores = new ListScores { UpdateKeys = new List<UpdateKey>() };
                foreach (long id in EventIDs)
                {
                    scores.UpdateKeys.Add(new UpdateKey { EventId = id.ToString() });
                }
                ListScoresResult response = ApiNgService.Instance.MakeCall<ListScoresResult>(new ListScoresRequest { Params = scores });
                if (response == null || response.Result == null)
                {
                    return events;
                }
                foreach (BetfairAPI.ApiNg_Proxy.Score score in response.Result)
                {
                    long eventId, eventTypeId;
                    long.TryParse(score.EventId, out eventId);
                    long.TryParse(score.EventTypeId, out eventTypeId);
                    events.Add(new Event
                    {
                        EventId = eventId,
                        EventTypeId = eventTypeId,
                        State = new State { Status = score.EventStatus.ToString(), Score = new EventScore(), UpdateDetails = new List<UpdateDetail>() },
                    });
                }
            }
            catch (Exception e)
            {
                ErrorManager.LogException("LiveInfoService", "getEventsSynchronous()", e);
            }
            return events;
        }
    }
}

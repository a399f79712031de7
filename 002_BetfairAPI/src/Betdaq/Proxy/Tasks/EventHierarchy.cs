/*
 * Fetches Betdaq event classifiers with GetEventSubTreeNoSelections and caches every classifier it
 * receives, nested ones included, in a dictionary keyed by Id. GetEvent answers from the cache
 * when allowed and otherwise asks for direct children only. GetAllEvents asks for the whole
 * subtrees of many ids in one call, and both methods feed AddToCache. GetEventPath climbs ParentId
 * links through GetEvent, and GetEventType and GetMenuLevel read the root and the depth of that
 * path.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BetfairAPI.Betdaq.Proxy.Tasks
{
    public class EventHierarchy : BetdaqTask
    {
        /// <summary>
        /// Shared by every lookup on this instance and locked on every read and write; this class
        /// only adds or overwrites entries.
        /// </summary>
        protected Dictionary<long, EventClassifierType> events = new Dictionary<long, EventClassifierType>();

        public GetEventSubTreeNoSelectionsResponse GetEvent(long eventID)
        {
            return GetEvent(eventID, true);
        }

        public GetEventSubTreeNoSelectionsResponse GetEvent(long eventID, bool canBeCached)
        {
            if (canBeCached)
            {
                // Ids 0 and 1 get a success with null EventClassifiers and no server call, which
                // is what ends the climb in GetEventPath; with canBeCached false they go to the
                // server like any other id.
                if (eventID == 0 || eventID == 1)
                    return new GetEventSubTreeNoSelectionsResponse()
                    {
                        EventClassifiers = null,
                        ReturnStatus = new ReturnStatus()
                        {
                            Code = 0,
                        },
                    };
                // Lock on events during both read and write to avoid messing with enumerators and other
                // such hideousness.
                lock (events)
                {
                    if (events.ContainsKey(eventID))
                        return new GetEventSubTreeNoSelectionsResponse()
                        {
                            EventClassifiers = new EventClassifierType[]{ events[eventID] },
                            ReturnStatus = new ReturnStatus()
                            {
                                Code = 0,
                            },
                        };
                }
            }
            
            // A miss fetches the event and its direct children, without play markets, and caches
            // the result before returning it.
            GetEventSubTreeNoSelectionsRequest request = new GetEventSubTreeNoSelectionsRequest()
            {
                EventClassifierIds = new long[] { eventID },
                WantDirectDescendentsOnly = true,
                WantDirectDescendentsOnlySpecified = true,
                WantPlayMarkets = false,
                WantPlayMarketsSpecified = true,
            };
            GetEventSubTreeNoSelectionsResponse response = MakeCall(request);

            if (response.EventClassifiers != null)
                AddToCache(response.EventClassifiers);

            return response;
        }


        /// <summary>
        /// Ids whose response has no classifiers are dropped, so the array can be shorter than the
        /// input and no longer lines up with it by index.
        /// </summary>
        public GetEventSubTreeNoSelectionsResponse GetEvents(long[] eventID, bool canBeCached)
        {
            // Naive implementation of multiple calls.
            List<EventClassifierType> eventClassifiers = new List<EventClassifierType>();

            foreach (long id in eventID)
            {
                GetEventSubTreeNoSelectionsResponse response = GetEvent(id, canBeCached);

                if(response.EventClassifiers != null && response.EventClassifiers.Length > 0)
                    eventClassifiers.Add(response.EventClassifiers[0]);
            }


            return new GetEventSubTreeNoSelectionsResponse()
            {
                ReturnStatus = new ReturnStatus() { Code = 0 },
                EventClassifiers = eventClassifiers.ToArray(), // Obviously this returns when one response doesn't fail, rather than returning an exception on the first call that does fail.
            };
        }

        /// <summary>
        /// Skips the cache and requests the full subtree of every id in one call. Caching the
        /// result lets later GetEvent calls for any descendant avoid the server.
        /// </summary>
        public GetEventSubTreeNoSelectionsResponse GetAllEvents(long[] eventIDs)
        {
            List<long> allEventIDs = new List<long>();

            foreach (long eventID in eventIDs)
                allEventIDs.Add(eventID);

            GetEventSubTreeNoSelectionsRequest request = new GetEventSubTreeNoSelectionsRequest()
            {
                EventClassifierIds = allEventIDs.ToArray(),
                WantDirectDescendentsOnly = false,
                WantDirectDescendentsOnlySpecified = true,
                WantPlayMarkets = false,
                WantPlayMarketsSpecified = true,
            };

            GetEventSubTreeNoSelectionsResponse response = MakeCall(request);

            if (response.EventClassifiers != null)
                AddToCache(response.EventClassifiers);

            return response;
        }

        /// <summary>
        /// For event 500 with parent 20 whose parent is 1, the loop collects 500 and then 20, stops
        /// when GetEvent(1) returns null classifiers, and reverses the list to [20, 500], root
        /// first.
        /// </summary>
        public List<EventClassifierType> GetEventPath(long eventID)
        {
            List<EventClassifierType> path = new List<EventClassifierType>();

            for (var parentId = GetEvent(eventID); parentId.EventClassifiers != null; parentId = GetEvent(parentId.EventClassifiers[0].ParentId))
                path.Add(parentId.EventClassifiers[0]);

            path.Reverse();

            return path;
        }


        /// <summary>
        /// Root of the path, which is 20 for the example in GetEventPath, or 0 when nothing was
        /// found.
        /// </summary>
        public long GetEventType(long eventID)
        {
            List<EventClassifierType> path = GetEventPath(eventID);

            if (path.Count > 0)
                return path[0].Id;

            return 0;
        }


        /// <summary>
        /// Counts the event and its ancestors, which gives 2 for the GetEventPath example and 0
        /// when nothing is found.
        /// </summary>
        public int GetMenuLevel(long eventID)
        {
            return GetEventPath(eventID).Count;
        }

        protected virtual GetEventSubTreeNoSelectionsResponse MakeCall(GetEventSubTreeNoSelectionsRequest request)
        {
            List<string> eventIds = new List<string>();
            foreach (long id in request.EventClassifierIds)
            {
                eventIds.Add(id.ToString());
            }

            return Betdaq.MakeWeightedCall<GetEventSubTreeNoSelectionsResponse>(() => Betdaq.ReadOnly.GetEventSubTreeNoSelections(request));
        }

        /// <summary>
        /// Replaces any entry with the same Id and recurses into nested classifiers, so every level
        /// of a subtree is cached. The parameter hides the field, hence this.events.
        /// </summary>
        protected void AddToCache(EventClassifierType[] events)
        {
            foreach (EventClassifierType classifier in events)
            {
                lock (this.events)
                {
                    this.events[classifier.Id] = classifier;
                }

                if (classifier.EventClassifiers != null)
                    AddToCache(classifier.EventClassifiers);
            }
        }
    }
}

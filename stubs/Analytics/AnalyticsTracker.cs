// Stand-in for the Google Analytics service: a plain tracker that keeps every event it is sent, for the host or a test to read.
using System.Collections.Generic;
using UnityEngine;

namespace Analytics
{
    /// <summary>One event as it was sent.</summary>
    public class AnalyticsEvent
    {
        public readonly string Category;
        public readonly string Action;

        public AnalyticsEvent(string category, string action)
        {
            Category = category;
            Action = action;
        }

        public override string ToString() { return Category + " / " + Action; }
    }

    public static class AnalyticsTracker
    {
        /// <summary>The events sent so far, oldest first; emptied by Host.Reset.</summary>
        public static readonly List<AnalyticsEvent> Events = new List<AnalyticsEvent>();

        /// <summary>The id the tracker was started with; null until Start.</summary>
        public static string TrackingId { get; private set; }

        static AnalyticsTracker()
        {
            Host.Resetting += () => { Events.Clear(); TrackingId = null; };
        }

        public static void Start(string trackingId)
        {
            TrackingId = trackingId;
        }

        public static void LogEvent(string category, string action)
        {
            Events.Add(new AnalyticsEvent(category, action));
        }
    }
}

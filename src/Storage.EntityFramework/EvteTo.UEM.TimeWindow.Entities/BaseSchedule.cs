using System;

namespace EvteTo.UEM.TimeWindow.Entities
{
    /// <summary>
    /// A schedule of a time window.
    /// </summary>
    public class BaseSchedule
    {
        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }
    }
}

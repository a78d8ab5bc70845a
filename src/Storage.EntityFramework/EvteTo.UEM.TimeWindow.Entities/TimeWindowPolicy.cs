using System;

namespace EvteTo.UEM.TimeWindow.Entities
{
    /// <summary>
    /// Reference to the time window that a step keeps to.
    /// </summary>
    public class TimeWindowPolicy
    {
        public Guid TimeWindowUuid { get; set; }
    }
}

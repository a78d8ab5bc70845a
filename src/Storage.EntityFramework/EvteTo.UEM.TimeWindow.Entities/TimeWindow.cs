/*
 * Holds a time window: its schedules, whether it allows or blocks, its time zone, its version and
 * its active flag.
 */
using System;
using System.Collections.Generic;

namespace EvteTo.UEM.TimeWindow.Entities
{
    /// <summary>
    /// A time window.
    /// </summary>
    public class TimeWindow
    {
        public Guid TimeWindowUuid { get; set; }
        public string Name { get; set; }
        public ICollection<BaseSchedule> Schedules { get; set; }
        public TimeWindowType Type { get; set; }
        public TimeWindowTimeZone TimeZone { get; set; }
        /// <summary>
        /// This is an int, unlike the string Version of DeviceTimeWindow.
        /// </summary>
        public int Version { get; set; }
        public bool IsActive { get; set; }
    }
}

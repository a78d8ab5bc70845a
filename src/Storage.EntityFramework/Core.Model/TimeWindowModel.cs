/*
 * Flat row of a time window, with all of its schedules kept in one string.
 */
using System;

namespace Core.Model
{
    /// <summary>
    /// Database row of a time window.
    /// </summary>
    public class TimeWindowModel
    {
        public string Uuid { get; set; }
        public string Name { get; set; }
        public string Schedules { get; set; }
        public string Type { get; set; }
        public string TimeZone { get; set; }
        /// <summary>
        /// This is an int, as in TimeWindow, but DeviceTimeWindow carries Version as a string.
        /// </summary>
        public int Version { get; set; }
        public bool IsActive { get; set; }
        public DateTime LastUpdatedOn { get; set; }
    }
}

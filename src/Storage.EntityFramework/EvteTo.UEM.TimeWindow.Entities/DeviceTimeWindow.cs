/*
 * Holds a time window in the form sent to a device: the fields of TimeWindow plus LastUpdatedOn.
 */
using System;
using System.Collections.Generic;

namespace EvteTo.UEM.TimeWindow.Entities
{
    /// <summary>
    /// A time window as sent to a device.
    /// </summary>
    public class DeviceTimeWindow
    {
        public Guid TimeWindowUuid { get; set; }
        public string Name { get; set; }
        public ICollection<BaseSchedule> Schedules { get; set; }
        public TimeWindowType Type { get; set; }
        public TimeWindowTimeZone TimeZone { get; set; }
        /// <summary>
        /// This is a string here, while TimeWindow and TimeWindowModel hold an int.
        /// </summary>
        public string Version { get; set; }
        public bool IsActive { get; set; }
        public DateTime LastUpdatedOn { get; set; }
    }
}

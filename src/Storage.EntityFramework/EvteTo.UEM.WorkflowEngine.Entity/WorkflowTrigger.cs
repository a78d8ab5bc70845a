/*
 * Holds a workflow trigger: its type, an event value, a schedule value in minutes and its
 * device-state events.
 */
using System.Collections.Generic;

namespace EvteTo.UEM.WorkflowEngine.Entity
{
    /// <summary>
    /// A trigger of a workflow.
    /// </summary>
    public class WorkflowTrigger
    {
        public int TriggerId { get; set; }
        public TriggerType TriggerType { get; set; }
        public TriggerEvent TriggerEventValue { get; set; }
        /// <summary>
        /// This is a long count of minutes, where the row stores a string.
        /// </summary>
        public long ScheduleTriggerValueInMins { get; set; }
        public IEnumerable<string> DeviceStateEvents { get; set; }
    }
}

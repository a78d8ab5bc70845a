/*
 * Flat row of a workflow trigger, with its event and schedule values held as strings.
 */
using System.Collections.Generic;

namespace Core.Model
{
    /// <summary>
    /// Database row of a workflow trigger.
    /// </summary>
    public class WorkflowTriggerModel
    {
        public int WorkflowTriggerId { get; set; }
        public string ConfigBundleId { get; set; }
        public string TriggerType { get; set; }
        public string EventTriggerValue { get; set; }
        public string SchedulerTriggerValue { get; set; }
        /// <summary>
        /// This is a List here but an IEnumerable in WorkflowTrigger.
        /// </summary>
        public List<string> DeviceStateEvents { get; set; }
    }
}

using System;

namespace EvteTo.UEM.WorkflowEngine.Entity
{
    /// <summary>
    /// A workflow's status on a device.
    /// </summary>
    public class DeviceWorkflow
    {
        public Guid WorkflowUuid { get; set; }
        public Guid DeviceUuid { get; set; }
        public WorkflowStatus Status { get; set; }
        public DateTime LastModifiedOn { get; set; }
    }
}

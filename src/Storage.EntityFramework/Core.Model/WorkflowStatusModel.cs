using System;

namespace Core.Model
{
    /// <summary>
    /// Database row of a workflow's status on a device.
    /// </summary>
    public class WorkflowStatusModel
    {
        public string WorkflowUuid { get; set; }
        public string ContextIdentifier { get; set; }
        public string Status { get; set; }
        public DateTime LastModifiedOn { get; set; }
    }
}

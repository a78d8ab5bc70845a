using System;
using System.Collections.Generic;

namespace EvteTo.UEM.WorkflowEngine.Entity
{
    /// <summary>
    /// A workflow's config bundle and triggers.
    /// </summary>
    public class WorkflowConfig
    {
        public Guid WorkflowUuid { get; set; }
        public Guid ConfigBundleId { get; set; }
        public List<WorkflowTrigger> Triggers { get; set; }
    }
}

/*
 * Holds a workflow definition: its steps and the Guid of the step it starts at.
 */
using System;
using System.Collections.Generic;

namespace EvteTo.UEM.WorkflowEngine.Entity
{
    /// <summary>
    /// A workflow definition.
    /// </summary>
    public class Workflow
    {
        public Guid WorkflowUuid { get; set; }
        public Guid StartAt { get; set; }
        public string WorkflowName { get; set; }
        public string Comment { get; set; }
        public string Version { get; set; }
        public string SchemaVersion { get; set; }
        /// <summary>
        /// Each step also holds a WorkflowUuid of its own.
        /// </summary>
        public List<WorkflowStep> Steps { get; set; }
    }
}

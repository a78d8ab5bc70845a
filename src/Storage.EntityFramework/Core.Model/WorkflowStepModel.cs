/*
 * Flat row of a workflow step that also carries per-step status fields, with nested parts stored
 * as strings.
 */
using EvteTo.UEM.WorkflowEngine.Entity;
using System;

namespace Core.Model
{
    /// <summary>
    /// Database row of a workflow step.
    /// </summary>
    public class WorkflowStepModel
    {
        public string Uuid { get; set; }
        public string WorkflowUuid { get; set; }
        public string StepName { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// Catches, Retries and TimeWindowPolicy below are strings here but a list, a list and an
        /// object in WorkflowStep.
        /// </summary>
        public string Children { get; set; }
        public string Next { get; set; }
        public string Parameters { get; set; }
        public string Resource { get; set; }
        public string Scope { get; set; }
        public string Catches { get; set; }
        public string Retries { get; set; }
        public string TimeWindowPolicy { get; set; }
        public string Status { get; set; }
        public string Reason { get; set; }
        public bool End { get; set; }
        /// <summary>
        /// This is nullable here but a plain int in WorkflowStep.
        /// </summary>
        public int? TimeoutSeconds { get; set; }
        public WorkflowStepStatusReason StepStatusReason { get; set; }
        public DateTime LastModifiedOn { get; set; }
    }
}

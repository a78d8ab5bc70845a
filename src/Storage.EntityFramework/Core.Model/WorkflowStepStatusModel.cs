/*
 * Flat row of a step's status for one context, storing as strings what DeviceWorkflowStep keeps as
 * Guids, JTokens, an ExecutionErrorCode and a Retry.
 */
using System;

namespace Core.Model
{
    /// <summary>
    /// Database row of a workflow step's status on a device.
    /// </summary>
    public class WorkflowStepStatusModel
    {
        public string StepUuid { get; set; }
        public string ContextIdentifier { get; set; }
        public string Status { get; set; }
        public string Reason { get; set; }
        public string Input { get; set; }
        public string Output { get; set; }
        public string ExecutionErrorCode { get; set; }
        public string AttemptedRetryPlan { get; set; }
        /// <summary>
        /// IsErrorCaught and LastModifiedOn are the only non-string fields.
        /// </summary>
        public bool IsErrorCaught { get; set; }
        public DateTime LastModifiedOn { get; set; }
    }
}

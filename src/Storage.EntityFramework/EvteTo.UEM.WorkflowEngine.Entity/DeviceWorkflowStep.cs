/*
 * Holds a step's status on one device, with its input and output as JTokens and the retry plan it
 * tried.
 */
using EvteTo.UEM.WorkflowEngine.Enums;
using Newtonsoft.Json.Linq;
using System;

namespace EvteTo.UEM.WorkflowEngine.Entity
{
    /// <summary>
    /// A workflow step's status on a device.
    /// </summary>
    public class DeviceWorkflowStep
    {
        public Guid StepUuid { get; set; }
        public Guid WorkflowUuid { get; set; }
        public Guid DeviceUuid { get; set; }
        public WorkflowStepStatus Status { get; set; }
        /// <summary>
        /// Reason is a bare string beside StepStatusReason, which also carries a JToken of
        /// additional information.
        /// </summary>
        public string Reason { get; set; }
        public WorkflowStepStatusReason StepStatusReason { get; set; }
        public JToken Input { get; set; }
        public JToken Output { get; set; }
        public ExecutionErrorCode ExecutionErrorCode { get; set; }
        public bool IsErrorCaught { get; set; }
        public Retry AttemptedRetryPlan { get; set; }
        public DateTime LastModifiedOn { get; set; }
    }
}

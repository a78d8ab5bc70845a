/*
 * Builds a two-step workflow in memory, turns it into a WorkflowModel row with ToWorkflowEntity
 * and back into a Workflow with ToWorkflowModel, and prints what came back. It then builds a
 * WorkflowStepStatusModel row for the first step and turns it into a DeviceWorkflowStep with
 * ToDeviceWorkflowStepModel. The workflow's Guid is passed in separately because that row has no
 * field for it.
 */
using Core.Model;
using EvteTo.UEM.WorkflowEngine;
using EvteTo.UEM.WorkflowEngine.Entity;
using Storage.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Storage.EntityFramework.Example
{
    /// <summary>
    /// What a storage adapter does: stores a workflow and reads a step's status back.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Guid workflowUuid = Guid.NewGuid();
            // The install step's Guid is used twice, as the workflow's StartAt and as that step's
            // StepUuid, so the workflow starts at that step.
            Guid installUuid = Guid.NewGuid();
            var workflow = new Workflow
            {
                WorkflowUuid = workflowUuid,
                StartAt = installUuid,
                WorkflowName = "onboard",
                Version = "1",
                Steps = new List<WorkflowStep>
                {
                    new WorkflowStep
                    {
                        StepUuid = installUuid,
                        WorkflowUuid = workflowUuid,
                        StepName = "install-agent",
                        Type = StateType.Task,
                        TimeoutSeconds = 300,
                        Retries = new List<Retry> { new Retry { ErrorEquals = new List<string> { "Timeout" }, IntervalSeconds = 30, MaxAttempts = 3, BackoffRate = 2 } },
                    },
                    new WorkflowStep { StepUuid = Guid.NewGuid(), WorkflowUuid = workflowUuid, StepName = "report", Type = StateType.Task, End = true },
                },
            };

            WorkflowModel row = workflow.ToWorkflowEntity();
            Workflow stored = row.ToWorkflowModel();
            // Indexes the first read-back step and its first retry, so this throws if either list
            // came back null or empty.
            Retry retry = stored.Steps[0].Retries[0];
            Console.WriteLine($"workflow row {row.Uuid}: {stored.WorkflowName}, steps {string.Join(", ", stored.Steps.Select(s => s.StepName))}");
            Console.WriteLine($"retry of {stored.Steps[0].StepName}: {string.Join(",", retry.ErrorEquals)} every {retry.IntervalSeconds}s, at most {retry.MaxAttempts} times, backoff {retry.BackoffRate}");

            // The status row keeps ids as strings, so the install step's Guid goes in through
            // ToString.
            var statusRow = new WorkflowStepStatusModel
            {
                StepUuid = installUuid.ToString(),
                ContextIdentifier = Guid.NewGuid().ToString(),
                Status = "Failed",
                Reason = "Installer timed out",
            };
            DeviceWorkflowStep step = statusRow.ToDeviceWorkflowStepModel(workflowUuid);
            Console.WriteLine($"step {step.StepUuid} on device {step.DeviceUuid}: {step.Status}, reason: {step.Reason}");
        }
    }
}

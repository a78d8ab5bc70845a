/*
 * Holds one step of a workflow: where it goes next, whether it ends the workflow, which errors it
 * retries or catches, its timeout and its time window.
 */
using EvteTo.UEM.TimeWindow.Entities;
using System;
using System.Collections.Generic;

namespace EvteTo.UEM.WorkflowEngine.Entity
{
    /// <summary>
    /// A step of a workflow definition.
    /// </summary>
    public class WorkflowStep
    {
        public Guid StepUuid { get; set; }
        public Guid WorkflowUuid { get; set; }
        public string StepName { get; set; }
        public string Children { get; set; }
        public string Next { get; set; }
        public string Parameters { get; set; }
        public string Resource { get; set; }
        public string Scope { get; set; }
        public StateType Type { get; set; }
        public bool End { get; set; }
        public List<Catch> Catches { get; set; }
        public List<Retry> Retries { get; set; }
        /// <summary>
        /// This is a plain int, so an unset timeout reads as 0, while the row type keeps it
        /// nullable.
        /// </summary>
        public int TimeoutSeconds { get; set; }
        public TimeWindowPolicy TimeWindowPolicy { get; set; }
    }
}

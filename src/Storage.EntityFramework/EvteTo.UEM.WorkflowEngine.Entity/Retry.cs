using System.Collections.Generic;

namespace EvteTo.UEM.WorkflowEngine.Entity
{
    /// <summary>
    /// How a step is retried on the errors it names.
    /// </summary>
    public class Retry
    {
        public List<string> ErrorEquals { get; set; }
        public int IntervalSeconds { get; set; }
        public int MaxAttempts { get; set; }
        public double BackoffRate { get; set; }
    }
}

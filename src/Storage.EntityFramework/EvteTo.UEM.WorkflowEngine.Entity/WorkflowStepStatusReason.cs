using Newtonsoft.Json.Linq;

namespace EvteTo.UEM.WorkflowEngine.Entity
{
    /// <summary>
    /// Reason of a step's status, with additional information.
    /// </summary>
    public class WorkflowStepStatusReason
    {
        public string Reason { get; set; }
        public JToken AdditionalInformation { get; set; }
    }
}

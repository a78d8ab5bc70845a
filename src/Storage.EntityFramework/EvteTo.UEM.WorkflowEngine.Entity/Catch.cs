using System.Collections.Generic;

namespace EvteTo.UEM.WorkflowEngine.Entity
{
    /// <summary>
    /// Where a step goes on the errors it catches.
    /// </summary>
    public class Catch
    {
        public List<string> ErrorEquals { get; set; }
        public string Next { get; set; }
    }
}

/*
 * Flat row of a workflow definition, holding its steps as WorkflowStepModel rows.
 */
using System.Collections.Generic;

namespace Core.Model
{
    /// <summary>
    /// Database row of a workflow definition.
    /// </summary>
    public class WorkflowModel
    {
        public string Uuid { get; set; }
        public string Name { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// This is a string holding the start step's id, which Workflow keeps as a Guid.
        /// </summary>
        public string StartAt { get; set; }
        public string Version { get; set; }
        public string SchemaVersion { get; set; }
        public string Type { get; set; }
        public List<WorkflowStepModel> WorkflowSteps { get; set; }
    }
}

namespace Core.Model
{
    /// <summary>
    /// Database row that maps a workflow to a config bundle.
    /// </summary>
    public class WorkflowConfigMapModel
    {
        public string WorkflowUuid { get; set; }
        public string ConfigBundleUuid { get; set; }
    }
}

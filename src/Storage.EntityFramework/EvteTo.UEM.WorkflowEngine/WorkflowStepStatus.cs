namespace EvteTo.UEM.WorkflowEngine
{
    /// <summary>
    /// Status of a workflow step on a device.
    /// </summary>
    public enum WorkflowStepStatus
    {
        InProgress = 0,
        Completed = 1,
        Pending = 2,
        Failed = 3
    }
}

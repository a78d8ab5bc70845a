namespace EvteTo.UEM.WorkflowEngine
{
    /// <summary>
    /// Status of a workflow on a device.
    /// </summary>
    public enum WorkflowStatus
    {
        InProgress = 0,
        Completed = 1,
        Pending = 2,
        Failed = 3
    }
}

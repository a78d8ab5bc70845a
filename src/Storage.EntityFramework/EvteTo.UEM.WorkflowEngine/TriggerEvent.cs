namespace EvteTo.UEM.WorkflowEngine
{
    /// <summary>
    /// Event that starts a workflow.
    /// </summary>
    public enum TriggerEvent
    {
        None,
        DeviceState
    }
}

namespace EvteTo.UEM.WorkflowEngine
{
    /// <summary>
    /// What starts a workflow.
    /// </summary>
    public enum TriggerType
    {
        Event,
        Schedule
    }
}

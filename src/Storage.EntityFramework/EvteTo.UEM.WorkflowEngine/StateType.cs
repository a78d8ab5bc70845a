namespace EvteTo.UEM.WorkflowEngine
{
    /// <summary>
    /// Type of a workflow step.
    /// </summary>
    public enum StateType
    {
        Task,
        Parallel
    }
}

namespace EvteTo.UEM.DesiredStateManagement.Entity
{
    /// <summary>
    /// Status of a desired-state action.
    /// </summary>
    public enum ActionStatus
    {
        Pending,
        InProgress,
        Completed,
        Failed
    }
}

namespace EvteTo.UEM.DesiredStateManagement.Entity.Overrides
{
    /// <summary>
    /// Status of an override.
    /// </summary>
    public enum OverrideStatus
    {
        Active,
        Inactive
    }
}

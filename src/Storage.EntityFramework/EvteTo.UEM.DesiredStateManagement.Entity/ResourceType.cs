namespace EvteTo.UEM.DesiredStateManagement.Entity
{
    /// <summary>
    /// Type of a managed resource.
    /// </summary>
    public enum ResourceType
    {
        Application,
        Profile,
        Script
    }
}

namespace EvteTo.UEM.DesiredStateManagement.Entity
{
    /// <summary>
    /// Policy of a resource.
    /// </summary>
    public class ResourcePolicy
    {
        public string Name { get; set; }
    }
}

namespace EvteTo.UEM.DesiredStateManagement.Entity.Overrides
{
    /// <summary>
    /// Source of an override.
    /// </summary>
    public class SourceInfo
    {
        public string Name { get; set; }
    }
}

namespace EvteTo.UEM.DesiredStateManagement.Entity.Overrides
{
    /// <summary>
    /// Who made an override.
    /// </summary>
    public enum OverrideType
    {
        Admin,
        User
    }
}

namespace EvteTo.UEM.TimeWindow.Entities
{
    /// <summary>
    /// Time zone of a time window's schedules.
    /// </summary>
    public enum TimeWindowTimeZone
    {
        Local,
        Utc
    }
}

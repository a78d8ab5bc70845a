namespace EvteTo.UEM.TimeWindow.Entities
{
    /// <summary>
    /// Whether a time window allows or blocks.
    /// </summary>
    public enum TimeWindowType
    {
        Allow,
        Block
    }
}

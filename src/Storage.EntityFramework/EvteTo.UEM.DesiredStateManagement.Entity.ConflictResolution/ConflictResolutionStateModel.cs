using System;

namespace EvteTo.UEM.DesiredStateManagement.Entity.ConflictResolution
{
    /// <summary>
    /// A resource's state in a conflict execution trail.
    /// </summary>
    public class ConflictResolutionStateModel
    {
        public Guid ResourceUuid { get; set; }
        public string State { get; set; }
    }
}

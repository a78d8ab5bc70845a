using System;

namespace EvteTo.UEM.DesiredStateManagement.Entity.ConflictResolution
{
    /// <summary>
    /// A node of a resource's execution hierarchy.
    /// </summary>
    public class ResourceHierarchyNode
    {
        public Guid Uuid { get; set; }
        public string Name { get; set; }
    }
}

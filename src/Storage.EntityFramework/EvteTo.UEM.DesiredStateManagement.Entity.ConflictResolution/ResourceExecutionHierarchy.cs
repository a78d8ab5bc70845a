namespace EvteTo.UEM.DesiredStateManagement.Entity.ConflictResolution
{
    /// <summary>
    /// A resource's execution hierarchy: the nodes it is executed through.
    /// </summary>
    public class ResourceExecutionHierarchy
    {
        public ResourceExecutionHierarchy(string resourceIdentifier, ResourceType resourceType, ResourceHierarchyNode[] nodes)
        {
            ResourceIdentifier = resourceIdentifier;
            ResourceType = resourceType;
            Nodes = nodes;
        }

        public string ResourceIdentifier { get; }
        public ResourceType ResourceType { get; }
        public ResourceHierarchyNode[] Nodes { get; }
    }
}

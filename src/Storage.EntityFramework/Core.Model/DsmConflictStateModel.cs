namespace Core.Model
{
    /// <summary>
    /// Database row of a resource's conflict state.
    /// </summary>
    public class DsmConflictStateModel
    {
        public string ResourceIdentifier { get; set; }
        public string ResourceType { get; set; }
        public string ResourceHierarchyNode { get; set; }
        public string ConflictExecutionTrail { get; set; }
    }
}

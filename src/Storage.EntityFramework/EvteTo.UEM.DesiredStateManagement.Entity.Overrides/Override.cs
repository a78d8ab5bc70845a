/*
 * Holds an override of a resource's desired state for one user, device and resource, with typed
 * ids, enums and nested policy and source objects.
 */
using System;

namespace EvteTo.UEM.DesiredStateManagement.Entity.Overrides
{
    /// <summary>
    /// An override of a resource's desired state.
    /// </summary>
    public class Override
    {
        public int OverrideId { get; set; }
        public Guid UserUuid { get; set; }
        public Guid DeviceUuid { get; set; }
        public Guid ResourceUuid { get; set; }
        public ResourceType ResourceType { get; set; }
        public string ActionType { get; set; }
        public string Target { get; set; }
        public string Source { get; set; }
        public string MetaData { get; set; }
        public string Version { get; set; }
        public SourceInfo SourceInfo { get; set; }
        public ResourcePolicy Policy { get; set; }
        public OverrideType OverrideType { get; set; }
        /// <summary>
        /// This is nullable, so an override may carry no status at all, unlike OverrideType.
        /// </summary>
        public OverrideStatus? Status { get; set; }
        /// <summary>
        /// Both times may be null.
        /// </summary>
        public DateTime? CreatedTime { get; set; }
        public DateTime? LastModifiedTime { get; set; }
    }
}

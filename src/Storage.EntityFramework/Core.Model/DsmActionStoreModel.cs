/*
 * Flat row of a desired-state action, with its uuids, resource type and status stored as text.
 */
using System;

namespace Core.Model
{
    /// <summary>
    /// Database row of a desired-state action.
    /// </summary>
    public class DsmActionStoreModel
    {
        public int ActionId { get; set; }
        public string ActionType { get; set; }
        /// <summary>
        /// ActionUuid, UserUuid, DeviceUuid and ResourceUuid are strings here but Guids in
        /// ActionEntity.
        /// </summary>
        public string ActionUuid { get; set; }
        public string UserUuid { get; set; }
        public string DeviceUuid { get; set; }
        public string ResourceUuid { get; set; }
        public string ResourceType { get; set; }
        public string Source { get; set; }
        public string Sources { get; set; }
        public string Policy { get; set; }
        public string Target { get; set; }
        public string Version { get; set; }
        public string Metadata { get; set; }
        /// <summary>
        /// This is a plain string, whereas ActionEntity keeps its status in a separate
        /// ActionStatusEntity.
        /// </summary>
        public string Status { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime LastModifiedOn { get; set; }
    }
}

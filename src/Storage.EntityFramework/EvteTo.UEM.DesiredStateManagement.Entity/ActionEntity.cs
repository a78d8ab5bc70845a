/*
 * Holds a desired-state action on a device's resource. Its status lives in a linked
 * ActionStatusEntity, which points back to the action through ActionId and Action.
 */
using System;

namespace EvteTo.UEM.DesiredStateManagement.Entity
{
    /// <summary>
    /// A desired-state action on a device's resource.
    /// </summary>
    public class ActionEntity
    {
        public int ActionId { get; set; }
        /// <summary>
        /// ActionId is an int, while ActionUuid and the other uuids are Guids.
        /// </summary>
        public Guid ActionUuid { get; set; }
        public Guid UserUuid { get; set; }
        public Guid DeviceUuid { get; set; }
        public Guid ResourceUuid { get; set; }
        public ResourceType ResourceType { get; set; }
        public string ActionType { get; set; }
        public string Source { get; set; }
        public string Sources { get; set; }
        public string Policy { get; set; }
        public string Target { get; set; }
        public string Version { get; set; }
        public string MetaData { get; set; }
        public ActionStatusEntity ActionStatus { get; set; }
    }
}

/*
 * Holds an action's status and the time it changed, linked to the action both by ActionId and by
 * the Action reference.
 */
using System;

namespace EvteTo.UEM.DesiredStateManagement.Entity
{
    /// <summary>
    /// Status of a desired-state action.
    /// </summary>
    public class ActionStatusEntity
    {
        public int ActionStatusId { get; set; }
        public int ActionId { get; set; }
        public ActionEntity Action { get; set; }
        public ActionStatus Status { get; set; }
        public DateTime LastModifiedTime { get; set; }
    }
}

/*
 * Flat row of an override, holding as strings what Override keeps as Guids, enums and objects.
 */
using System;

namespace Core.Model
{
    /// <summary>
    /// Database row of an override.
    /// </summary>
    public class OverrideModel
    {
        public int Id { get; set; }
        public string UserUuid { get; set; }
        public string DeviceUuid { get; set; }
        public string ResourceUuid { get; set; }
        public string ResourceType { get; set; }
        public string ActionType { get; set; }
        public string Target { get; set; }
        public string Source { get; set; }
        /// <summary>
        /// SourceInfo and Policy are single strings here, while Override holds SourceInfo and
        /// ResourcePolicy objects.
        /// </summary>
        public string SourceInfo { get; set; }
        public string Policy { get; set; }
        public string Metadata { get; set; }
        public string OverrideType { get; set; }
        public string Status { get; set; }
        public string Version { get; set; }
        /// <summary>
        /// Both timestamps are nullable, as in Override.
        /// </summary>
        public DateTime? CreatedTime { get; set; }
        public DateTime? LastModifiedTime { get; set; }
    }
}

/*
 * Holds the outcome of a script run as text: its status, errors, result and logs.
 */
using System;

namespace Core.Model
{
    /// <summary>
    /// Database row of a script's execution details.
    /// </summary>
    public class ScriptExecutionDetailsModel
    {
        public string ExecutionStatus { get; set; }
        public string ExecutionErrors { get; set; }
        public string ExecutionResult { get; set; }
        public string ExecutionLogs { get; set; }
        /// <summary>
        /// Both times are nullable, so either may be absent.
        /// </summary>
        public DateTime? ExecutionTime { get; set; }
        public DateTime? LastExecutionTime { get; set; }
    }
}

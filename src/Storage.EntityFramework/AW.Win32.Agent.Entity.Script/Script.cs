/*
 * Holds a script that the agent runs, with its text, its run settings and its variables.
 */
using System;
using System.Collections.Generic;

namespace AW.Win32.Agent.Entity.Script
{
    /// <summary>
    /// A script that the agent runs.
    /// </summary>
    public class Script
    {
        public string Name { get; set; }
        public string ScriptData { get; set; }
        public string ExecutionArchitecture { get; set; }
        public string ExecutionContext { get; set; }
        public string OgName { get; set; }
        public string Platform { get; set; }
        public string ScriptType { get; set; }
        public bool AllowedInCatalog { get; set; }
        /// <summary>
        /// OgUuid and VersionUuid are Guids here, while ScriptDetailsModel stores both as strings.
        /// </summary>
        public Guid OgUuid { get; set; }
        public Guid VersionUuid { get; set; }
        /// <summary>
        /// This is nullable, unlike the int TimeOut of ScriptDetailsModel.
        /// </summary>
        public int? TimeOut { get; set; }
        public List<ScriptVariable> ScriptVariables { get; set; }
    }
}

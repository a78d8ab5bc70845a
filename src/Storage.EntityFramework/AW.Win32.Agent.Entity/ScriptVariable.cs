namespace AW.Win32.Agent.Entity
{
    /// <summary>
    /// A variable of a script.
    /// </summary>
    public class ScriptVariable
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public bool IsLookUpValue { get; set; }
    }
}

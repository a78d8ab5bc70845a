namespace Core.Model
{
    /// <summary>
    /// Database row of a script variable.
    /// </summary>
    public class ScriptVariableModel
    {
        public string Id { get; set; }
        public string ScriptUuid { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public string IsLooKUpValue { get; set; }
    }
}

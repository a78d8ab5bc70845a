namespace EvteTo.UEM.WorkflowEngine.Enums
{
    /// <summary>
    /// Error code of a step's execution, kept by its value.
    /// </summary>
    public class ExecutionErrorCode
    {
        public string Value { get; private set; }

        public static ExecutionErrorCode FromValue(string value)
        {
            return new ExecutionErrorCode { Value = value };
        }
    }
}

using pririvo.GUI.Enums;

namespace pririvo.GUI.Model
{
    /// <summary>
    /// What a background job hands to its completed handler: a value and how the job ended.
    /// </summary>
    public class BackgroundWorkerResult
    {
        public object Value { get; set; }
        public BackgroundWorkerResultStatus Status { get; set; }
    }
}

using pririvo.GUI.Enums;

namespace pririvo.GUI.Model
{
    /// <summary>
    /// Check of one entry of the start summary; msg describes the result.
    /// </summary>
    public delegate SummaryStatus SummaryCheck(out string msg);

    /// <summary>
    /// One entry of the start summary: what is shown, the dialog or field HyperlinkTag leads to,
    /// and the check that sets Status.
    /// </summary>
    public class TargetSummaryData
    {
        private readonly SummaryCheck _check;

        public TargetSummaryData(SummaryDataType eType, SummaryStatus eStatus, string sCaption, string sValue, string sHyperlinkTag, SummaryCheck check)
        {
            DataType = eType;
            Status = eStatus;
            Caption = sCaption;
            Value = sValue;
            HyperlinkTag = sHyperlinkTag;
            Message = string.Empty;
            _check = check;
        }

        public SummaryDataType DataType { get; private set; }
        public SummaryStatus Status { get; private set; }
        public string Caption { get; private set; }
        public string Value { get; private set; }
        public string HyperlinkTag { get; private set; }

        /// <summary>
        /// The text of the last check.
        /// </summary>
        public string Message { get; private set; }

        public void Check()
        {
            string sMsg;
            Status = _check(out sMsg);
            Message = sMsg;
        }

        public override string ToString()
        {
            return Caption + ": " + Value + " [" + Status + "] " + Message;
        }
    }
}

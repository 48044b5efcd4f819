/*
 * Error data whose message is split into prefix text, one hyperlink's text and suffix text, plus a
 * Tag string.
 */
using System;

namespace pririvo.GUI.Model
{
[Serializable()]    
    public class ErrorTypeSingleHyperlink: ErrorBase
    {
        public String ErrMsgPrefix { get; set; }
        public String HyperlinkTxt { get; set; }
        public String ErrMsgSuffix { get; set; }
        public String Tag { get; set; }
    }
}

/*
 * Extends ErrorBase with seven settable strings: three message parts, two hyperlink texts and two
 * tags, all null until assigned.
 */
using System.Windows;
using pririvo.GUI.Enums;
using pririvo.MainFunctions;

namespace pririvo.GUI.Model
{
	public class ErrorTypeMultipleHyperlinks : ErrorBase
	{
        public string ErrMsgPrefix { get; set; }
        public string ErrMsgMid { get; set; }
        public string ErrMsgSuffix { get; set; }

        public string HyperlinkFirstTxt { get; set; }
        public string HyperlinkSecondTxt { get; set; }

        public string TagFirst { get; set; }
        public string TagSecond { get; set; }
    }
}

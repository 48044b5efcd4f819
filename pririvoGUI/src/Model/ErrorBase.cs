using System;

namespace pririvo.GUI.Model
{
    /// <summary>
    /// Common base of the error message models (ErrorTypeSingleHyperlink, ErrorTypeMultipleHyperlinks).
    /// </summary>
    [Serializable()]
    public class ErrorBase
    {
    }
}

using pririvo.Logging;
namespace pririvo.MainFunctions
{
    /// <summary>
    /// This class is used to report a migration error of a migration or cleanup step to the caller.
    /// it has a link to the source object if available
    /// and contains an error attribute to identify the position where the error
    /// happened and an error message that is displayed to the caller
    /// </summary>
    public class ACSErrorRecord
    {
        public object m_oSource { get; set; }

        public string m_sVersion { get; set; }

        public string m_sErrorAttribute { get; set; }

        public string m_sErrorMsg { get; set; }

        public LogSeverities m_eErrorSeverity { get; set; }
        public MigrationPrerequisites m_eMigrationPrerequisites { get; set; }

        /// <summary>
        /// The parameterless form starts severity at Error and every string at empty rather than
        /// null.
        /// </summary>
        public ACSErrorRecord()
        {
            m_oSource = null;
            m_sVersion = string.Empty;
            m_sErrorAttribute = string.Empty;
            m_sErrorMsg = string.Empty;
            m_eErrorSeverity = LogSeverities.Error;
        }

        /// <summary>
        /// This overload leaves severity and prerequisites at their enum defaults, not at the Error
        /// set by the parameterless constructor.
        /// </summary>
        public ACSErrorRecord(object oSource, string sVersion, string sErrorAttribute, string sErrorMsg)
        {
            m_oSource = oSource;
            m_sVersion = sVersion;
            m_sErrorAttribute = sErrorAttribute;
            m_sErrorMsg = sErrorMsg;
        }

        public ACSErrorRecord(object oSource, string sVersion, string sErrorAttribute, string sErrorMsg, LogSeverities eLogSeverity, MigrationPrerequisites eMigrationPrerequisites)
        {
            m_oSource = oSource;
            m_sVersion = sVersion;
            m_sErrorAttribute = sErrorAttribute;
            m_sErrorMsg = sErrorMsg;
            m_eErrorSeverity = eLogSeverity;
            m_eMigrationPrerequisites = eMigrationPrerequisites;
        }

        /// <summary>
        /// The message alone is what callers display.
        /// </summary>
        public override string ToString()
        {
            return m_sErrorMsg;
        }

    }
}

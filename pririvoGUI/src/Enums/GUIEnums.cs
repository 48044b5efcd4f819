using System;

namespace pririvo.GUI.Enums
{
    /// <summary>
    /// Options of PMMessageBox: which button is the default, and whether Esc answers No.
    /// </summary>
    [Flags]
    public enum MessageBoxFlags
    {
        DefaultButtonFirst = 0x1,
        DefaultButtonSecond = 0x2,
        DefaultButtonThird = 0x4,
        EscSameAsNoKey = 0x8
    }

    /// <summary>
    /// Which group of the general settings SetDefaultSettings resets.
    /// </summary>
    public enum ResetOptions
    {
        All,
        GeneralSettings,
        LogFile,
        Update
    }

    /// <summary>
    /// How an update of the ACS data or of the program is handled.
    /// </summary>
    public enum UpdateSetting
    {
        AskUser,
        Automatic,
        Never
    }

    public enum StringModelType
    {
        VersionName
    }

    /// <summary>
    /// Outcome of a background job; None until the job sets one.
    /// </summary>
    public enum BackgroundWorkerResultStatus
    {
        None = 0,
        Success,
        General_Error,
        General_CanceledByUser,
        General_TimeOut,
        General_NoConnection,
        General_BadResponse,
        SignIn_CanceledByUser,
        SignIn_TimeOut,
        SignIn_NoConnection,
        SignIn_StatusRequestFailed,
        SignIn_NotActive,
        SignIn_AuthenticationFailed,
        SignIn_UnknownUser,
        SignUp_Failed,
        Update_NewACSUpdate,
        Update_NewPMVersion
    }

    public enum DefaultProfileParameter
    {
        WindowsDir,
        Bitness,
        ProgramFilesDir,
        UserProfileDir
    }

    /// <summary>
    /// The input field a network error message belongs to.
    /// </summary>
    public enum NetworkErrorType
    {
        UserName,
        Password,
        PasswordConfirmation,
        EMailAddress
    }

    public enum SummaryStatus
    {
        Unchecked,
        Ok,
        Warning,
        Error
    }

    /// <summary>
    /// The group of an entry of the start summary.
    /// </summary>
    public enum SummaryDataType
    {
        Sources,
        Target,
        DefaultProfile,
        Applications
    }
}

using System;

using pririvo.CoreFunctions;

namespace pririvo.MainFunctions
{
    /// <summary>
    /// Result of matching an object against an inclusion/exclusion list.
    /// </summary>
    [Flags]
    public enum InExResult
    {
        ObjectNotFoundInCollection = 0,
        Included = 0x1,
        Excluded = 0x2,
        /// <summary>Below a container entry without Recurse: not to be descended into.</summary>
        NoRecurse = 0x4,
        /// <summary>Excluded, but an included entry lies below it: to be descended into.</summary>
        ExcludedWithIncludedSubItems = 0x8 | Excluded
    }

    /// <summary>
    /// When a registry key or value of an ACS version is created on the target.
    /// </summary>
    public enum CreationFlags
    {
        None = 0,
        /// <summary>The default of the ACS format: copy only what the source holds.</summary>
        CopyWhenPresentInSource = None,
        CreateWhenNotInSource = 1,
        CreateAlways = 2
    }

    /// <summary>
    /// Registry value types of the ACS format (Type element: REG_SZ, REG_BINARY ...).
    /// </summary>
    public enum RegValueType
    {
        ACSUnspecified = 0,
        ACSRegSZ,
        ACSRegExpandSZ,
        ACSRegBinary,
        ACSRegDword,
        ACSRegQword,
        ACSRegMultiSZ
    }

    /// <summary>
    /// Functions of an ACS version condition: RegKeyExists, RegValueExists, DirExists, FileExists, ProfileType.
    /// </summary>
    public enum ConditionTypes
    {
        RegistryKey,
        RegistryValue,
        FileSystemDirectory,
        FileSystemFile,
        ProfileType
    }

    /// <summary>
    /// Marks per-version data of an ACS object.
    /// </summary>
    public interface IVersionData
    {
    }

    /// <summary>
    /// Prerequisites of a migration that an error record refers to.
    /// </summary>
    public enum MigrationPrerequisites
    {
    }

    /// <summary>
    /// Kind of a source item: a folder or share holding profiles, or an Active Directory OU.
    /// </summary>
    public enum SourceItemType
    {
        Share,
        OU
    }

    /// <summary>
    /// Which profile path of the user account is updated after a migration.
    /// </summary>
    public enum UpdateUserMode
    {
        none,
        ProfilePath,
        RDSProfilePath
    }

    /// <summary>
    /// Console control events (values of SetConsoleCtrlHandler) and the cancel of the GUI.
    /// </summary>
    public enum CtrlType
    {
        CTRL_C = 0,
        CTRL_USERBREAK = 1,
        CTRL_CLOSE = 2,
        CTRL_LOGOFF = 5,
        CTRL_SHUTDOWN = 6,
        CTRL_CANCEL_EVENT = 0x100
    }

    /// <summary>
    /// What an update run fetches: ACS data or a new program version.
    /// </summary>
    [Flags]
    public enum UpdateTypeFlags
    {
        ACSData = 0x1,
        PMUpdate = 0x2
    }

    public static class ConstAppSettings
    {
        /// <summary>
        /// Target version of an ACS migration.
        /// </summary>
        public enum AppVersion
        {
            /// <summary>Same version as the source.</summary>
            unchanged = 0,
            /// <summary>The version named by the migration config.</summary>
            defined = 1
        }
    }

    public static class ConstAppDefinitions
    {
        /// <summary>
        /// Type bit of ACS objects that are general jobs rather than files or registry data; no
        /// object type holds it.
        /// </summary>
        public const FileRegTypes ObjTypeGeneralJobs = (FileRegTypes)0x40000000;
    }
}

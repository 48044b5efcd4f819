/*
 * Holds the GUI's general preferences in one shared instance that is created on first access, and
 * passes some changes straight on to other components: the log path, level and size go to Logger,
 * and the tooltip flag goes to GuiController. FillValues copies a loaded or edited settings object
 * into the current one. It skips some fields when the source value is blank or unset, and it falls
 * back to a default log path from the controller. Clone builds a separate copy for editing, but it
 * fills that copy through the same setters, so building a clone can itself reach Logger and the
 * controller.
 */
using System;
using pririvo.Logging;
using pririvo.GUI.Resources;
using pririvo.GUI.Model;
using pririvo.GUI.Controller;

namespace pririvo.GUI
{
[Serializable()]
    public class GeneralSettings : System.ICloneable
    {
        #region members

        /// <summary>
        /// Backing field for CurrentGeneralSettings, filled only by that getter.
        /// </summary>
        private static GeneralSettings _generalSettings;
        private pririvo.GUI.Model.NetworkSettings _NetworkSettings;
        private String _acsDirectory        = String.Empty;
        private String _userName            = String.Empty;
        private String _userPassword        = String.Empty;
        private String _logFilePath         = String.Empty;
        private LogSeverities _logLevel     = LogSeverities.Error;
        /// <summary>
        /// Stored in megabytes; the LogSize setter converts it, so a value of 5 reaches Logger as 5
        /// * GUIConstants.nMegaByte.
        /// </summary>
        private UInt32 _logSize             = GUIConstants.nDefaultLogsize;
        private bool _confirmRemoveEntries  = true;
        private bool _confirmRemoveACS      = true;
        private bool _toolTipsEnabled       = true;
        private String _ADSecurityGroup     = String.Empty;
        /// <summary>
        /// FillValues copies this only when the source's showCmd is above zero, so a zeroed
        /// placement never overwrites the current one.
        /// </summary>
        private WINDOWPLACEMENT _windowPlacement;
        /// <summary>
        /// Unlike the other strings, the two column-width fields start as null, which is why Clone
        /// null-checks only these two.
        /// </summary>
        String _cachedColumnWidth;
        String _currentColumnWidth;

        #endregion

        #region properites

        /// <summary>
        /// The first access creates the instance and points its NetworkSettings at
        /// NetworkSettings.CurrentNetworkSettings, so both shared objects refer to the same network
        /// settings.
        /// </summary>
        public static GeneralSettings CurrentGeneralSettings
        {
            get
            {
                if (_generalSettings == null)
                {
                    _generalSettings = new GeneralSettings();
                    _generalSettings._NetworkSettings = pririvo.GUI.Model.NetworkSettings.CurrentNetworkSettings;
                }
                return GeneralSettings._generalSettings;
            }
            // The empty private setter discards any value assigned, so the getter is the only
            // place the instance is set.
            private set{}
        }
        public pririvo.GUI.Model.NetworkSettings NetworkSettings { get { return _NetworkSettings; } set { _NetworkSettings = value; } }
        public String ACSDirectory 
        { 
            get { return _acsDirectory; }
            set 
            { 
                // Setters assign only on change; for LogFilePath and ToolTipsEnabled this check
                // also keeps the side-effect call from repeating when the value is unchanged.
                if(value != _acsDirectory)
                {
                    _acsDirectory = value;
                }
            }
        }

        public String UserName
        {
            get { return _userName; }
            set
            {
                if (value != _userName)
                {
                    _userName = value;
                }
            }
        }

        public String UserPassword
        {
            get { return _userPassword; }
            set
            {
                if (value != _userPassword)
                {
                    _userPassword = value;
                }
            }
        }

        public String LogFilePath
        {
            get { return _logFilePath; }
            set 
            {
                if (value != _logFilePath)
                {
                    _logFilePath = value;
                    // Logger switches files only when the path actually differs from the stored
                    // one.
                    Logger.SetLogFile(value);
                }
            }
        }

        public LogSeverities LogLevel
        {
            get { return _logLevel; }
            set 
            {
                    // Unlike most setters here, this one and LogSize notify Logger on every
                    // assignment, even when the value is the same.
                    _logLevel = value;
                    Logger.SetLogLevel(value);
            }
        }

        public UInt32 LogSize
        {
            get { return _logSize; }
            set 
            {
                    _logSize = value;
                    Logger.SetMaxLogFileSize(value*GUIConstants.nMegaByte);
            }
        }

        public bool ConfirmRemoveEntries
        {
            get { return _confirmRemoveEntries; }
            set
            {
                if (value != _confirmRemoveEntries)
                {
                    _confirmRemoveEntries = value;
                }
            }
        }

        public bool ConfirmRemoveACS
        {
            get { return _confirmRemoveACS; }
            set
            {
                if (value != _confirmRemoveACS)
                {
                    _confirmRemoveACS = value;
                }
            }
        }

        public bool ToolTipsEnabled
        {
            get { return _toolTipsEnabled; }
            set
            {
                if (value != _toolTipsEnabled)
                {
                    _toolTipsEnabled = value;
                    // Because instances start with tooltips enabled, setting false (including
                    // inside Clone) triggers this controller call.
                    pririvo.GUI.Controller.GuiController.CurrentController.SetToolTipStatus(value);
                }
            }
        }

        public String ADSecurityGroup
        {
            get { return _ADSecurityGroup; }
            set
            {
                if (value != _ADSecurityGroup)
                {
                    _ADSecurityGroup = value;
                }
            }
        }

        public WINDOWPLACEMENT WindowPlacement
        {
            get { return _windowPlacement; }
            set { _windowPlacement = value; }
        }

        public String CachedColumnWidth
        {
            get { return _cachedColumnWidth; }
            set { _cachedColumnWidth = value; }
        }
        public String CurrentColumnWidth
        {
            get { return _currentColumnWidth; }
            set { _currentColumnWidth = value; }
        }

        #endregion
        
        #region constructor

        /// <summary>
        /// Private, so in this code new instances come only from CurrentGeneralSettings and Clone.
        /// </summary>
        private GeneralSettings()
        {
        }

        #endregion

        #region methods

        /// <summary>
        /// oSettings and its NetworkSettings must be non-null. The order matters: the log path is
        /// copied first, and only then replaced by the controller default if it is empty.
        /// </summary>
        public void FillValues(GeneralSettings oSettings)
        {
            // ACSDirectory, window placement, column widths and the AD group keep their current
            // values when the source has none; user name, password, log settings and flags are
            // always copied.
            if (!String.IsNullOrEmpty(oSettings.ACSDirectory))
            {
                this.ACSDirectory = oSettings.ACSDirectory;
            }
            this.UserName = oSettings.UserName;
            this.UserPassword = oSettings.UserPassword;
            this.LogFilePath = oSettings.LogFilePath;
            this.LogLevel = oSettings.LogLevel;
            this.LogSize = oSettings.LogSize;
            // An empty path from the source is first passed to Logger and then replaced here by
            // the controller's default path.
            if (String.IsNullOrEmpty(this.LogFilePath))
            {
                this.LogFilePath = GuiController.CurrentController.GetDefaultLogFilePath();
            }
            this.ConfirmRemoveEntries = oSettings.ConfirmRemoveEntries;
            this.ConfirmRemoveACS = oSettings.ConfirmRemoveACS;
            this.ToolTipsEnabled = oSettings.ToolTipsEnabled;
            if(oSettings.WindowPlacement.showCmd > 0)
                this.WindowPlacement = oSettings.WindowPlacement;
            if(!String.IsNullOrEmpty(oSettings.CachedColumnWidth))
                this.CachedColumnWidth = oSettings.CachedColumnWidth;
            if(!String.IsNullOrEmpty(oSettings.CurrentColumnWidth))
                this.CurrentColumnWidth = oSettings.CurrentColumnWidth;
            if(!String.IsNullOrEmpty(oSettings.ADSecurityGroup))
                this.ADSecurityGroup = oSettings.ADSecurityGroup;
            // Only these three network fields are copied, one by one into the existing object, so
            // the NetworkSettings reference shared with CurrentNetworkSettings is kept.
            this.NetworkSettings.ACSUpdate = oSettings.NetworkSettings.ACSUpdate;
            this.NetworkSettings.PMUpdate = oSettings.NetworkSettings.PMUpdate;
            this.NetworkSettings.UpdateInterval = oSettings.NetworkSettings.UpdateInterval;
        
        }

        #endregion

        #region interfaces

        /// <summary>
        /// Every string except the two column widths must be non-null, since each is dereferenced
        /// for Clone(). The copy takes its NetworkSettings from NetworkSettings.Clone instead of
        /// sharing the current reference.
        /// </summary>
        public object Clone()
        {
            return new GeneralSettings()
            {
                ACSDirectory = this.ACSDirectory.Clone().ToString(),
                ADSecurityGroup = this.ADSecurityGroup.Clone().ToString(),
                CachedColumnWidth = this.CachedColumnWidth == null ? null : this.CachedColumnWidth.Clone().ToString(),
                ConfirmRemoveACS = this.ConfirmRemoveACS,
                ConfirmRemoveEntries = this.ConfirmRemoveEntries,
                CurrentColumnWidth = this.CurrentColumnWidth == null ? null : this.CurrentColumnWidth.Clone().ToString(),
                LogFilePath = this.LogFilePath.Clone().ToString(),
                LogLevel = this.LogLevel,
                LogSize = this.LogSize,
                NetworkSettings = (NetworkSettings)this.NetworkSettings.Clone(),
                ToolTipsEnabled = this.ToolTipsEnabled,
                UserName = this.UserName.Clone().ToString(),
                UserPassword = this.UserPassword.Clone().ToString(),
                WindowPlacement = this.WindowPlacement
            };
        }

        #endregion

    }
}

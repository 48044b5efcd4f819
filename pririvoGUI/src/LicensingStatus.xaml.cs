/*
 * Shows the licensing status in a user control whose bindings point at the control itself, with
 * every text worked out fresh on each read from
 * GuiController.CurrentController.LicensingComponent, mostly keyed on HighestLicenseTypeAvailable.
 * The string setters store nothing; they only raise PropertyChanged so that bound views read the
 * getter again, and Refresh does this for the three display texts. LicenseError is the only stored
 * state, and it is set as a side effect inside the LicensedUsers and LicenseExpiration getters, so
 * its value reflects whichever of those two getters ran last.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using pririvo.GUI.Resources;
using pririvo.GUI.Controller;
using pririvo.Licensing;
using pririvo.CoreFunctions;
using System.IO;

namespace pririvo.GUI
{
    /// <summary>
    /// Interaction logic for LicensingStatus.xaml
    /// </summary>
    public partial class LicensingStatus : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing value for LicenseError, written only through its setter so a notification fires
        /// only when the value really changes.
        /// </summary>
        private bool _licenseError;

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public LicensingStatus()
        {
            // Set before InitializeComponent so the bindings created from the XAML resolve against
            // this control's own properties from the start.
            DataContext = this;
            InitializeComponent();
            // Hands this instance to the same controller the getters read from.
            GuiController.CurrentController.RegisterLicensingStatusControl(this);
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets / sets the string for the license type textbox.
        /// </summary>
        public string LicenseType
        {
            get
            {
                string licType = string.Empty;
                // EvaluationWithKey shares the Evaluation text, and any value not listed gives an
                // empty type text.
                switch (GuiController.CurrentController.LicensingComponent.HighestLicenseTypeAvailable)
                {
                    case PMLicenseTypeEnum.ExpiredEvaluation:
                        licType = LicensingResources.ExpiredEvaluationText;
                        break;
                    case PMLicenseTypeEnum.Evaluation:
                        licType = LicensingResources.EvaluationText;
                        break;
                    case PMLicenseTypeEnum.EvaluationWithKey:
                        licType = LicensingResources.EvaluationText;
                        break;
                    case PMLicenseTypeEnum.Licensed:
                        licType = LicensingResources.LicensedText;
                        break;
                    case PMLicenseTypeEnum.ASP:
                        licType = LicensingResources.ASPText;
                        break;
                    case PMLicenseTypeEnum.SystemIntegrator:
                        licType = LicensingResources.SystemIntegratorText;
                        break;
                    case PMLicenseTypeEnum.OEM:
                        licType = LicensingResources.OEMText;
                        break;
                    default:
                        licType = string.Empty;
                        break;
                }

                // For example, a Licensed key with registration name "X" gives the licensed text
                // followed by " - X". Types at or below Evaluation have an empty LicensedTo, so no
                // suffix is added.
                string licensedTo = LicensedTo;
                if (!string.IsNullOrEmpty(licensedTo))
                {
                    licType += " - " + licensedTo;
                }
                return licType;
            }
            set
            {
                // The assigned value is ignored. Any assignment just tells bindings to call the
                // getter again.
                this.NotifyPropertyChanged("LicenseType");
            }
        }

        /// <summary>
        /// Gets / sets the licensed to Label
        /// </summary>
        public string LicensedTo
        {
            get
            {
                // Relies on the declared order of PMLicenseTypeEnum. Only types above
                // Evaluation take the registration name from the matching entry in
                // LicenseKeyList.
                if (GuiController.CurrentController.LicensingComponent.HighestLicenseTypeAvailable > PMLicenseTypeEnum.Evaluation)
                {
                    // Takes the first key in the list whose type equals the highest available type
                    // and reads its RegistrationName through the PririvoLicenseKey cast.
                    return ((PririvoLicenseKey)GuiController.CurrentController.LicensingComponent.LicenseKeyList.Find(delegate(PMLicenseKey o) { return o.PMLicenseType == GuiController.CurrentController.LicensingComponent.HighestLicenseTypeAvailable; })).RegistrationName;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                this.NotifyPropertyChanged("LicensedTo");
            }
        }

        /// <summary>
        /// Gets / sets the string for the licensed users textbox
        /// </summary>
        public string LicensedUsers
        {
            get
            {
                // If there are zero licensed users the text is empty whatever the license type,
                // and LicenseError is left unchanged.
                if (GuiController.CurrentController.LicensingComponent.NumOfLicensedUsers == 0)
                {
                    return string.Empty;
                }
                else
                {
                    // Only types above EvaluationWithKey get the migrated/licensed ratio
                    // and the mismatch check.
                    if (GuiController.CurrentController.LicensingComponent.HighestLicenseTypeAvailable > PMLicenseTypeEnum.EvaluationWithKey)
                    {
                        int migratedUserCount;
                        // Both branches build the same "migrated / licensed suffix" text; only
                        // LicenseError differs. For example, 12 migrated and 10 licensed shows "12
                        // / 10" plus the suffix, and the flag follows the boolean the mismatch
                        // check returns for the configured AD security group.
                        if (GuiController.CurrentController.LicensingComponent.DoesLicensingMismatchExist(GuiController.CurrentGeneralSettings.ADSecurityGroup, out migratedUserCount))
                        {
                            this.LicenseError = true;
                            return migratedUserCount.ToString() + " / " + GuiController.CurrentController.LicensingComponent.NumOfLicensedUsers.ToString() + " " + GUIResource.LicensedUsersSuffix;
                        }
                        else
                        {
                            this.LicenseError = false;
                            return migratedUserCount.ToString() + " / " + GuiController.CurrentController.LicensingComponent.NumOfLicensedUsers.ToString() + " " + GUIResource.LicensedUsersSuffix;
                        }
                    }
                    else if (GuiController.CurrentController.LicensingComponent.HighestLicenseTypeAvailable == PMLicenseTypeEnum.Evaluation)
                    {
                        // A plain Evaluation shows only the fixed per-migration profile limit, not
                        // a count taken from the licensing component.
                        uint numMigrationsInEval = global::pririvo.Licensing.PMLicensingConstants.NumberOfMigrationsInEvalualitionVersion;
                        return numMigrationsInEval.ToString() + " " + GUIResource.ProfilesPerMigrationAppendix;
                    }
                    else if (GuiController.CurrentController.LicensingComponent.HighestLicenseTypeAvailable == PMLicenseTypeEnum.EvaluationWithKey)
                    {
                // For EvaluationWithKey the count comes from the static MigratedUsers tracker,
                // which counts migrated and migrating users, joined with "/" and no spaces.
                return global::pririvo.Licensing.PMLicensingComponent.MigratedUsers.NumberofMigratedAndMigratingUsers + "/" + GuiController.CurrentController.LicensingComponent.NumOfLicensedUsers.ToString() + " " + GUIResource.MaxProfilesPerMigration; 
                    }
                    else
                    {
                        // Reached for any remaining type, and only when NumOfLicensedUsers is
                        // non-zero.
                        return string.Empty;
                    }
                }
            }
            set
            {
                this.NotifyPropertyChanged("LicensedUsers");
            }
        }

        /// <summary>
        /// Gets / sets the string for the license Expiration textbox
        /// </summary>
        public string LicenseExpiration
        {
            get
            {
                // Overwrites whatever LicensedUsers set, so after this getter runs the flag is
                // true only for ExpiredEvaluation.
                if (GuiController.CurrentController.LicensingComponent.HighestLicenseTypeAvailable == PMLicenseTypeEnum.ExpiredEvaluation)
                {
                    this.LicenseError = true;
                }
                else
                {
                    this.LicenseError = false;
                }
                if (GuiController.CurrentController.LicensingComponent.HighestLicenseTypeAvailable > PMLicenseTypeEnum.Evaluation)
                {
                    // The expiration text comes from the same matching key as LicensedTo. An empty
                    // or null date is returned as it is, without the prefix.
                    string expiDate = ((PMLicenseKey)GuiController.CurrentController.LicensingComponent.LicenseKeyList.Find(delegate(PMLicenseKey o) { return o.PMLicenseType == GuiController.CurrentController.LicensingComponent.HighestLicenseTypeAvailable; })).ExpirationDateString;
                    if (!string.IsNullOrEmpty(expiDate))
                    {
                        expiDate = GUIResource.LicenseExpirationPrefix + " " + expiDate;
                    }
                    return expiDate;
                }
                else if (GuiController.CurrentController.LicensingComponent.HighestLicenseTypeAvailable == PMLicenseTypeEnum.Evaluation)
                {
                    // For Evaluation the end date is the stored seed date plus
                    // NumberOfDaysInEvalualitionVersion days. DateTime.MinValue is taken to mean
                    // no seed, and then the running executable's last write time is used as the
                    // start instead.
                    DateTime seed = SecurityFunctions.ReadSeedInformation();
                    if (seed == DateTime.MinValue)
                    {
                        // The "d" format gives the short date pattern of the current culture.
                        return GUIResource.LicenseExpirationPrefix + " " + new FileInfo(System.Windows.Forms.Application.ExecutablePath).LastWriteTime.AddDays(PMLicensingConstants.NumberOfDaysInEvalualitionVersion).ToString("d");
                    }
                    else
                    {
                        return GUIResource.LicenseExpirationPrefix + " " + seed.AddDays(PMLicensingConstants.NumberOfDaysInEvalualitionVersion).ToString("d");
                    }
                }
                else
                {
                    // Types below Evaluation show no expiration.
                    return string.Empty;
                }
            }
            set
            {
                this.NotifyPropertyChanged("LicenseExpiration");
            }
        }

        /// <summary>
        /// Gets / sets the bool if there are any licensing issues.
        /// </summary>
        public bool LicenseError
        {
            get
            {
                return _licenseError;
            }
            set
            {
                // The check means getters that set the same value on every read raise no extra
                // events. Note that a changed value raises PropertyChanged while another
                // property's getter is still running.
                if (value != _licenseError)
                {
                    _licenseError = value;
                    this.NotifyPropertyChanged("LicenseError");
                }
            }
        }

        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
        #region UpdateText

        /// <summary>
        /// Notifies an objet of a property change
        /// </summary>
        /// <param name="info">the info object</param>
        public void NotifyPropertyChanged(string info)
        {
            // With no subscribers there is no one to notify, so nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// Refreshes the controls content
        /// </summary>
        public void Refresh()
        {
            // LicensedTo is not raised here because its text reaches the view through LicenseType.
            // LicenseError is announced by its own setter whenever these getters change it.
            this.NotifyPropertyChanged("LicensedUsers");
            this.NotifyPropertyChanged("LicenseExpiration");
            this.NotifyPropertyChanged("LicenseType");
        }

        #endregion

    }
}

/*
 * Binds one target-profile parameter to a labelled row: Type chooses which field of the
 * controller's ProjectData.TargetProfileProperties the Value property reads and writes, and
 * Description and Help hold the text shown with it. For bitness, Value translates between the
 * stored Bitness enum and the three display strings that TargetBitnessValues offers, so a picker
 * bound to both round-trips. Each write through Value sets ProjectDataChanged and raises a Value
 * notification. Writes to Bitness or ProgramFilesDir also call UpdateMigConfigs with the current
 * bitness and program files directory.
 */
using pririvo.CoreFunctions;
using pririvo.GUI.Controller;
using pririvo.GUI.Enums;
using pririvo.GUI.Resources;
using System;
using System.Collections.ObjectModel;

namespace pririvo.GUI.Model
{
    public class DefaultProfileSettings : BindableObject
    {
        private string _sDescription;
        private string _help;
        private DefaultProfileParameter _eType;
        private ObservableCollection<string> _targetBitnessValues;
        /// <summary>
        /// Taken once from GuiController.CurrentController in the constructor and never reassigned,
        /// so Value keeps working against the controller that was current when this object was
        /// built.
        /// </summary>
        private GuiController _controller;

        public DefaultProfileSettings(string sDescription, string help, DefaultProfileParameter eType)
        {
            this.Type = eType;
            this.Description = sDescription;
            this.Help = help;
            // Lists exactly the three strings that the Bitness branch of Value returns and
            // accepts, so any entry chosen from this list can be written back without throwing.
            this.TargetBitnessValues = new ObservableCollection<string>();
            this.TargetBitnessValues.Add(GUIResource.TargetBitness_NoSelectionMade);
            this.TargetBitnessValues.Add(GUIResource.TargetBitnessx86_32Bit);
            this.TargetBitnessValues.Add(GUIResource.TargetBitnessx64_64Bit);
            this._controller = GuiController.CurrentController;
        }

        public string Description
        {
            get
            {
                return _sDescription; ;
            }
            set
            {
                // String != compares by content, so assigning equal text raises no change
                // notification.
                if (value != this._sDescription)
                {
                    this._sDescription = value;
                    NotifyPropertyChanged("Description");
                }
            }
        }

        public string Help
        {
            get
            {
                return _help;
            }
            set
            {
                if (value != this._help)
                {
                    this._help = value;
                    NotifyPropertyChanged("Help");
                }
            }
        }
        public DefaultProfileParameter Type
        {
            get
            {
                return _eType;
            }
            set
            {
                if (value != this._eType)
                {
                    this._eType = value;
                    NotifyPropertyChanged("Type");
                }
            }
        }

        /// <summary>
        /// The meaning depends on Type: each case maps to one field of TargetProfileProperties. For
        /// example, Type UserProfileDir reads and writes ProfilesDir. A Type without a case throws
        /// NotImplementedException in both the getter and the setter.
        /// </summary>
        public string Value
        {
            get
            {
                switch (this._eType)
                {
                    case DefaultProfileParameter.WindowsDir:
                        return this._controller.ProjectData.TargetProfileProperties.WindowsDir;

                    case DefaultProfileParameter.Bitness:
                        {
                            // Maps the stored enum to its display string. For example, Bitness.x64
                            // gives TargetBitnessx64_64Bit, and any value outside the three known
                            // ones throws.
                            switch (this._controller.ProjectData.TargetProfileProperties.Bitness)
                            {
                                case ConstCommons.Bitness.x64:
                                    return GUIResource.TargetBitnessx64_64Bit;
                                case ConstCommons.Bitness.x86:
                                    return GUIResource.TargetBitnessx86_32Bit;
                                case ConstCommons.Bitness.uninitialized:
                                    return GUIResource.TargetBitness_NoSelectionMade;
                                default:
                                    throw new NotImplementedException("set TargetBitness");
                            }
                        }
                    case DefaultProfileParameter.ProgramFilesDir:
                        return this._controller.ProjectData.TargetProfileProperties.ProgramFilesDir;

                    case DefaultProfileParameter.UserProfileDir:
                        return this._controller.ProjectData.TargetProfileProperties.ProfilesDir;

                }
                throw new NotImplementedException("get _eType");
            }
            // There is no equality check here, so every assignment marks the project as changed
            // and raises the Value notification, even when the text is unchanged.
            set
            {
                switch (this._eType)
                {
                    case DefaultProfileParameter.WindowsDir:
                        this._controller.ProjectData.TargetProfileProperties.WindowsDir = value; 

                        break;

                    case DefaultProfileParameter.Bitness:
                        // Matches the text against the display strings. Unknown text throws before
                        // anything is stored, so the profile and ProjectDataChanged stay as they
                        // were.
                        if (value == GUIResource.TargetBitnessx64_64Bit)
                        {
                            this._controller.ProjectData.TargetProfileProperties.Bitness = ConstCommons.Bitness.x64; 
                        }
                        else if (value == GUIResource.TargetBitnessx86_32Bit)
                        {
                            this._controller.ProjectData.TargetProfileProperties.Bitness = ConstCommons.Bitness.x86; 
                        }
                        else if (value == GUIResource.TargetBitness_NoSelectionMade)
                        {
                            this._controller.ProjectData.TargetProfileProperties.Bitness = ConstCommons.Bitness.uninitialized;
                        }
                        else
                        {
                            throw new NotImplementedException("set TargetBitness");
                        }
                        // Runs after the enum is stored, so UpdateMigConfigs receives the new
                        // bitness together with the current program files directory.
                        this._controller.UpdateMigConfigs(this._controller.ProjectData.TargetProfileProperties.Bitness, this._controller.ProjectData.TargetProfileProperties.ProgramFilesDir);

                        break;

                    case DefaultProfileParameter.ProgramFilesDir:
                        this._controller.ProjectData.TargetProfileProperties.ProgramFilesDir = value;
                        // Passes the new directory with the stored bitness, so both inputs of
                        // UpdateMigConfigs reflect the latest values.
                        this._controller.UpdateMigConfigs(this._controller.ProjectData.TargetProfileProperties.Bitness, value);
                        break;

                    case DefaultProfileParameter.UserProfileDir:
                        this._controller.ProjectData.TargetProfileProperties.ProfilesDir = value;
                        break;

                    default:
                        throw new NotImplementedException("set _eType");
                }
                // Reached only when a case finished without throwing.
                this._controller.ProjectDataChanged = true;
                NotifyPropertyChanged("Value");
            }
        }

        /// <summary>
        /// Only the constructor assigns this list.
        /// </summary>
        public ObservableCollection<string> TargetBitnessValues
        {
            get
            {
                return this._targetBitnessValues;
            }
            private set
            {
                this._targetBitnessValues = value;
            }
        }
    }
}

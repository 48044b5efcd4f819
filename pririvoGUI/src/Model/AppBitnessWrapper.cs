using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using pririvo.CoreFunctions;
using System.Windows;

namespace pririvo.GUI.Model
{
    /// <summary>
    /// This class is necessary to implement INotifyPropertyChanged which sadly can't be done by
    /// Enum-Classes.
    /// </summary>
    public class AppBitnessWrapper : INotifyPropertyChanged
    {
        private String description = string.Empty;

        private ConstCommons.Bitness bitness;

        /// <summary>
        /// Initializes a new WrapperClass Object
        /// </summary>
        /// <param name="_description">The application bitness Description e.g. "32-bit (x86)"</param>
        /// <param name="_bitness">The application bitness</param>
        public AppBitnessWrapper(string _description, ConstCommons.Bitness _bitness)
        {
            // Assigned through the properties. No handler can be attached yet, so construction
            // raises no events, and an empty description leaves the field unchanged.
            Description = _description;
            Bitness = _bitness;
        }

        /// <summary>
        /// Gets / sets the OS bitness Description
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                if (value != description)
                {
                    description = value;
                    NotifyPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Gets / sets the OS bitness
        /// </summary>
        public pririvo.CoreFunctions.ConstCommons.Bitness Bitness
        {
            get
            {
                return bitness;
            }
            set
            {
                if (value != bitness)
                {
                    bitness = value;
                    NotifyPropertyChanged("Bitness");
                }
            }
        }

        #region INotifyPropertyChanged Implememtation

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        #endregion INotifyPropertyChanged Implememtation
        /// <summary>
        /// Returns the description, so any control that shows the object as plain text displays it,
        /// e.g. "32-bit (x86)".
        /// </summary>
        public override string ToString()
        {
            return Description;
        }
    }
}

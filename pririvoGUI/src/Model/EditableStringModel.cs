/*
 * A StringModel that adds an IsEditable flag which raises a change notification, so bound views
 * can react when editing is switched on or off.
 */
using pririvo.GUI.Enums;
using pririvo.MainFunctions;

namespace pririvo.GUI.Model
{
    /// <summary>
    /// This class represents a string ressource which can be changed
    /// </summary>
	public class EditableStringModel : StringModel
	{

        #region Data Members
        #region Private Data Members

        /// <summary>
        /// Starts false; the constructor does not set it.
        /// </summary>
        private bool _isEditable;

        #endregion
        #endregion

        #region Constructors

        public EditableStringModel(ACSCollection oACSCollection, StringModelType eModelType, string sVersionName)
            : base(oACSCollection, eModelType, sVersionName)
		{
		}


        #endregion

        #region Accessors

        #region Public Accessors

        public bool IsEditable
        {
            get
            {
                return _isEditable;
            }

            set
            {

                // Notifying only on a real change avoids redundant notifications when the same
                // value is set again.
                if (value != _isEditable)
                {
                    _isEditable = value;
                    NotifyPropertyChanged("IsEditable");
                }
            }
        }

        #endregion

        #endregion

    }
}

using pririvo.GUI.Enums;
using pririvo.MainFunctions;

namespace pririvo.GUI.Model
{
    /// <summary>
    /// A string of an ACS collection shown in the GUI. For a version name a new Value renames the
    /// version throughout the collection's definition.
    /// </summary>
    public class StringModel : BindableObject
    {
        private readonly ACSCollection _ACSCollection;
        private readonly StringModelType _eModelType;
        private string _value;

        public StringModel(ACSCollection oACSCollection, StringModelType eModelType, string sValue)
        {
            _ACSCollection = oACSCollection;
            _eModelType = eModelType;
            _value = sValue;
        }

        public string Value
        {
            get { return _value; }
            set
            {
                if (value == _value)
                {
                    return;
                }
                if (_eModelType == StringModelType.VersionName)
                {
                    _ACSCollection.FirstACSDefinition.ChangeVersionName(_value, value);
                }
                _value = value;
                NotifyPropertyChanged("Value");
            }
        }
    }
}

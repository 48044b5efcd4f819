/*
 * Holds a variable name together with its value. The name is fixed by the constructor through a
 * private setter, while the value can still be changed afterwards.
 */
namespace pririvo.MainFunctions
{
    public class ADVariableWrapper
    {
        private string _variable;
        private string _value;
        public string Variable
        {
            get { return _variable; }
            private set
            {
                if (value != _variable)
                {
                    _variable = value;
                }
            }
        }
        public string Value
        {
            get { return _value; }
            set
            {
                if (value != _value)
                {
                    _value = value;
                }
            }
        }

        /// <summary>
        /// Both arguments go through the property setters, and null is accepted for either.
        /// </summary>
        public ADVariableWrapper(string var, string val)
        {
            Variable = var;
            Value = val;
        }
    }
}

/*
 * A WPF ValidationRule that accepts a value only when its text matches a configurable regular
 * expression and reports ErrorMessage otherwise.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace pririvo.GUI.Rules
{
    public class RegExMatchRule : ValidationRule
    {
        #region Data Members
        #region Private Data Members

        private string _regEx;
        private string _errorMessage;

        #endregion
        #endregion

        #region Properties
        #region Public Properties

        /// <summary>
        /// The pattern passed to Regex.IsMatch; it must be set before Validate runs.
        /// </summary>
        public string RegEx
        {
            get
            {
                return _regEx;
            }

            set
            {
                _regEx = value;
            }
        }

        /// <summary>
        /// Becomes the ErrorContent of a failed result, so bindings show it as the validation
        /// error.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }

            set
            {
                _errorMessage = value;
            }
        }

        #endregion
        #endregion

        #region Member Functions
        #region Public Member Functions
        /// <summary>
        /// Validates the specified value against the RegEx. If value doesn't match the
        /// RegEx Returns error messages
        /// </summary>
        /// <param name="value">The value to be checked</param>
        /// <param name="cultureInfo">The culture info</param>
        public override ValidationResult Validate(Object value, CultureInfo cultureInfo)
        {
            // Starts as valid with no error content and is replaced only on failure.
            ValidationResult vRes = new ValidationResult(true, null);

            // Null always fails. Matching ignores case and searches anywhere in the text, so the
            // pattern abc accepts xABCx unless the pattern is anchored with ^ and $.
            if (value == null || !System.Text.RegularExpressions.Regex.IsMatch(value.ToString(), RegEx, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                vRes = new ValidationResult(false, ErrorMessage);
            }

            return vRes;
        }


        #endregion
        #endregion
    }
}

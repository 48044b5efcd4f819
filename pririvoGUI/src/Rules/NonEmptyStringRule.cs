using System.Globalization;
using System.Windows.Controls;
using pririvo.GUI.Resources;

namespace pririvo.GUI.Rules
{
    /// <summary>
    /// Rejects null, empty and whitespace-only input; the text is trimmed only for the check, so
    /// the bound value keeps its spaces.
    /// </summary>
    internal class NonEmptyStringRule : ValidationRule
    {
        #region Methods

        /// <summary>
        /// Performs validation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="cultureInfo">The culture information.</param>
        /// <returns>Returns <see cref="ValidationResult"/> that describes the result of validation rule.</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ValidationResult validationResult = new ValidationResult(true, null);
            // ToString runs only after the null check, so a null value fails validation instead of
            // throwing.
            if (value == null || string.IsNullOrEmpty(value.ToString().Trim()))
            {
                validationResult = new ValidationResult(false, GUIResource.EditorStringEmpty);
            }
            return validationResult;
        }

        #endregion
    }
}

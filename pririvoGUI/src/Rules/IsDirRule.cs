/*
 * Validates a bound path. It fails when the path names something that exists but is not a
 * directory, or when reading its attributes throws any other error. A path that does not exist
 * passes.
 */
using System.Windows.Controls;
using System.Globalization;
using System.IO;
using System;
using pririvo.GUI.Resources;

namespace pririvo.GUI.Rules
{
    public class IsDirRule: ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            try
            {
                // A null value throws here, and the general catch reports it as invalid.
                string sDirectory = value.ToString();
                if (((File.GetAttributes(sDirectory)) & FileAttributes.Directory) != FileAttributes.Directory)
                {
                    // Thrown only to reach the general catch below, which reports InvalidDir for
                    // an existing file.
                    throw new ArgumentException();
                }
            }
            catch (System.IO.FileNotFoundException)
            {
                return ValidationResult.ValidResult;
            }
            catch (System.IO.DirectoryNotFoundException)
            {
                return ValidationResult.ValidResult;
            }
            catch
            {
                return new ValidationResult(false, GUIResource.InvalidDir);
            }
            return ValidationResult.ValidResult;
        } // Validate
    } // class IsDirRule

} // namespace pririvo.GUI.Rules

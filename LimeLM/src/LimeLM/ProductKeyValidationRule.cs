/*
 * Checks the product key format for WPF data binding with a regular expression and reports only
 * pass or fail, with no error message.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace LimeLM
{
    /// <summary>
    /// A <see cref="ValidationRule"/> which validates the format of a product key.
    /// </summary>
    public class ProductKeyValidationRule : ValidationRule
    {
        /// <summary>
        /// A non-string value, or a regex failure, leaves isValid false.
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            bool isValid = false;
            if (value is string)
            {
                try
                {
                    // Seven groups of four uppercase letters or digits joined by hyphens, anchored
                    // only at the end. Example: ABCD-1234-ABCD-1234-ABCD-1234-ABCD matches, but a
                    // lowercase letter or a six-group key does not.
                    Regex productKeyRegex = new Regex(@"([A-Z0-9]{4}-){6}[A-Z0-9]{4}$");
                    isValid = productKeyRegex.Match(value as string).Success;
                }
                catch
                {

                }
            }
            return new ValidationResult(isValid, null);
        }
    }
}

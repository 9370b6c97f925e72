/*
 * Binding validation rule that accepts text only if it parses as an int within Min to Max
 * inclusive, which default to 0 and int.MaxValue.
 */
using System.Linq;
using System.Windows.Controls;
using System.Globalization;

namespace Welbetor.LS.CVPP.CVPPWindow
{
    class TextToIntValidationRule : ValidationRule
    {
        public TextToIntValidationRule()
        {
            this.Max = int.MaxValue;
            this.Min = 0;
        }
        public int Max { get; set; }
        public int Min { get; set; }
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            int number;
            // A value that is not a string becomes null and fails parsing, as does text like 12.5
            // or a number beyond int's range.
            if (!(int.TryParse(value as string, out number)))
            {
                return new ValidationResult(false, string.Format("The value must be from {0} to {1}", Min, Max));
            }
            // Bounds are inclusive: with Min 1 and Max 10, the values 1 and 10 pass while 0 and 11
            // fail.
            if (number < Min)
            {
                return new ValidationResult(false, string.Format("The value must be more than {0}", Min));
            }
            if (number > Max)
            {
                return new ValidationResult(false, string.Format("The value must be less than {0}", Max));
            }
            return ValidationResult.ValidResult;
        }
    }
}

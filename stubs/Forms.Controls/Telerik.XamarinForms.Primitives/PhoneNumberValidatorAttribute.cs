// Stand-in for Telerik's Telerik.XamarinForms.Common.DataAnnotations.PhoneNumberValidatorAttribute:
// checks that a value is a phone number (an optional leading '+', then digits with optional
// spaces, dashes, dots and brackets; 6 to 15 digits in all).
using System;
using System.Text.RegularExpressions;

namespace Telerik.XamarinForms.Common.DataAnnotations
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PhoneNumberValidatorAttribute : Attribute
    {
        private static readonly Regex PhonePattern = new Regex(@"^\+?[0-9 ().\-]+$");

        public virtual bool Validate(object value)
        {
            if (!(value is string text))
            {
                return false;
            }

            text = text.Trim();
            if (!PhonePattern.IsMatch(text))
            {
                return false;
            }

            var digits = 0;
            foreach (var c in text)
            {
                if (char.IsDigit(c))
                {
                    digits++;
                }
            }

            return digits >= 6 && digits <= 15;
        }
    }
}

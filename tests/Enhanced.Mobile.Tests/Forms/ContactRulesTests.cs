/*
 * Checks ContactValidator and PhoneNumberOrEmptyValidator on an edit-contact view model filled
 * with valid values. Failures returns only the property names of the errors, running either the
 * default rules or just the named rule sets. This lets each test see which rules fire under which
 * set.
 */
using System.Linq;
using Enhanced.Mobile.Forms.Shared.ViewModel.Contacts;
using FluentValidation;
using Xunit;

namespace Enhanced.Mobile.Tests.Forms
{
    public class ContactRulesTests
    {
        private static UpdateContactDetailsViewModel ValidContact()
        {
            // The view model is built with null dependencies and serves only as a holder of field
            // values for the validator.
            var contact = new UpdateContactDetailsViewModel(null, null, null, null);
            contact.FirstName.Value = "Ann";
            contact.LastName.Value = "Lee";
            contact.Relationship.Value = "Mother";
            contact.Address.Value = "1 Main Street";
            contact.Suburb.Value = "Carlton";
            contact.State.Value = "VIC";
            contact.Postcode.Value = "3053";
            return contact;
        }

        private static string[] Failures(UpdateContactDetailsViewModel contact, params string[] ruleSets)
        {
            // With no rule set named, only the default rules run; naming sets runs those sets
            // alone.
            var result = ruleSets.Length == 0
                ? new ContactValidator().Validate(contact)
                : new ContactValidator().Validate(contact, options => options.IncludeRuleSets(ruleSets));
            return result.Errors.Select(e => e.PropertyName).ToArray();
        }

        [Fact]
        public void A_phone_number_is_asked_for_only_by_its_rule_set()
        {
            var contact = ValidContact();

            Assert.Empty(Failures(contact));
            // No phone field is set, so the AtLeastOnePhoneNumber set reports exactly one failure,
            // and filling the Work field clears it.
            Assert.Single(Failures(contact, "AtLeastOnePhoneNumber"));

            contact.Work.Value = "03 9999 0000";
            Assert.Empty(Failures(contact, "AtLeastOnePhoneNumber"));
        }

        [Fact]
        public void Each_postcode_rule_reports_on_its_own_and_email_is_optional()
        {
            var contact = ValidContact();
            // An email of only spaces counts as empty, and an empty email is not an error.
            contact.Email.Value = "  ";
            Assert.Empty(Failures(contact));

            contact.Email.Value = "not-an-email";
            contact.Postcode.Value = "12a";
            var failures = new ContactValidator().Validate(contact).Errors;
            // Exactly two errors arise: one for the email and one for the postcode. The postcode
            // 12a is both too short and not all digits, yet it adds only one error.
            Assert.Equal(2, failures.Count);

            contact.Email.Value = "ann@example.com";
            contact.Postcode.Value = "12345";
            // With the email fixed, the five-digit postcode 12345 still yields one error, so
            // length is checked apart from the digits.
            Assert.Single(new ContactValidator().Validate(contact).Errors);
        }

        [Fact]
        public void A_phone_field_may_be_blank_but_not_wrong()
        {
            var validator = new PhoneNumberOrEmptyValidator();

            // Whitespace passes as empty but null fails, so blank and missing are not treated
            // alike.
            Assert.True(validator.Validate(" "));
            Assert.False(validator.Validate(null));
            Assert.False(validator.Validate("call me"));
            Assert.True(validator.Validate("0412 345 678"));
        }
    }
}

/*
 * Validates a user role definition from the UI with FluentValidation and returns localized error
 * messages. The constructor registers all rules once, and each validation run evaluates them all,
 * so one bad field can produce several errors. Name and condition limits apply to trimmed text.
 * Group, folder, license and delegate lists check the raw length of each entry.
 */
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
using System;
using System.Globalization;
using System.Linq;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Organization.UserRoles
{
    public class UserRoleDefinitionUiValidator : AbstractValidator<UserRoleDefinitionUi>
    {
        private const int NameMaxLength = 256;
        private const int ConditionMaxLength = 50;
        private const int GroupNameMaxLength = 50;
        private const int FolderNameMaxLength = 256;
        private const int LicenseOfferMaxLength = 200;
        private const int DelegateMaxLength = 200;

        public UserRoleDefinitionUiValidator(IStringLocalizer<UserRoleDefinitionUiValidator> localize)
        {
            RuleFor(r => r.Name)
                .Must(name => !string.IsNullOrWhiteSpace(name))
                .WithMessage(localize["NameRequired"]);

            // Length is counted after trimming, so "  abc  " counts as 3. A null name passes here
            // and is reported only by the rule above.
            RuleFor(r => r.Name)
                .Must(name => (name?.Trim().Length ?? 0) <= NameMaxLength)
                .WithMessage(localize["NameTooLong"]);

            // Each conditions rule below accepts a null list, so a missing list yields only this
            // NotNull error.
            RuleFor(r => r.Conditions).NotNull();

            RuleFor(r => r.Conditions)
                .Must(conditions => conditions == null || conditions.All(c => c != null && !string.IsNullOrWhiteSpace(c.Value)))
                .WithMessage(localize["ConditionValueRequired"]);

            // Location conditions skip the 50-character limit because their value is checked as an
            // integer instead.
            RuleFor(r => r.Conditions)
                .Must(conditions => conditions == null || conditions.All(c => c == null
                    || c.Type == UserRoleConditionType.Location
                    || (c.Value?.Trim().Length ?? 0) <= ConditionMaxLength))
                .WithMessage(localize["ConditionValueTooLong"]);

            // Blank location values pass here because the earlier rule already reports them. Under
            // invariant culture "12" passes, while "1.5" or "12a" fail.
            RuleFor(r => r.Conditions)
                .Must(conditions => conditions == null || conditions.All(c => c == null
                    || c.Type != UserRoleConditionType.Location
                    || string.IsNullOrWhiteSpace(c.Value)
                    || int.TryParse(c.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out _)))
                .WithMessage(localize["LocationConditionInvalid"]);

            // RuleForEach checks every entry, and MaximumLength lets null entries pass.
            RuleForEach(r => r.SecurityGroups)
                .MaximumLength(GroupNameMaxLength)
                .WithMessage(localize["ValueTooLong"]);

            RuleForEach(r => r.DistributionLists)
                .MaximumLength(GroupNameMaxLength)
                .WithMessage(localize["ValueTooLong"]);

            RuleForEach(r => r.Microsoft365Groups)
                .MaximumLength(GroupNameMaxLength)
                .WithMessage(localize["ValueTooLong"]);

            RuleForEach(r => r.SharedFolders)
                .MaximumLength(FolderNameMaxLength)
                .WithMessage(localize["ValueTooLong"]);

            RuleForEach(r => r.LicensesOffers)
                .MaximumLength(LicenseOfferMaxLength)
                .WithMessage(localize["ValueTooLong"]);

            // The three delegate lists share the 200-character limit and the same message key.
            RuleForEach(r => r.FullAccessUsers)
                .MaximumLength(DelegateMaxLength)
                .WithMessage(localize["ValueTooLong"]);

            RuleForEach(r => r.SendAsUsers)
                .MaximumLength(DelegateMaxLength)
                .WithMessage(localize["ValueTooLong"]);

            RuleForEach(r => r.SendOnBehalfUsers)
                .MaximumLength(DelegateMaxLength)
                .WithMessage(localize["ValueTooLong"]);
        }
    }
}

/*
 * Validates distribution group general settings by requiring at least one manager and then asking
 * the injected controller whether each manager's mailbox exists. Both messages come from the
 * localizer. Because the second rule uses MustAsync, the validator has to be run with
 * ValidateAsync.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;
using System.Linq;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Validators.Organizations.ExchangeOnline
{
    public class EODistributionGroupGeneralSettingsValidator : AbstractValidator<EODistributionGroupGeneralSettings>
    {
        public EODistributionGroupGeneralSettingsValidator(
            IExchangeOnlineSharedController exchangeOnlineSharedController,
            IStringLocalizer<EODistributionGroupGeneralSettingsValidator> localise)
        {
            RuleFor(settings => settings.ManagedBy)
                .NotEmpty()
                .WithMessage(localise["FieldIsRequired"]);
            
            // Runs only for a non-null, non-empty list, so the loop never sees null; the empty
            // case is reported by the rule above.
            RuleFor(settings => settings.ManagedBy)
                .MustAsync(async (accounts, c) =>
                {
                    // Mailboxes are checked one at a time and the first missing one fails the
                    // whole list, e.g. for [a, missing, b] the check on b never runs.
                    foreach (var e in accounts)
                    {
                        if (!await exchangeOnlineSharedController.IsMailboxExists(e.OrgItemId,
                            e.PrimaryEmailAddress))
                            return false;
                    }
                    return true;
                })
                .WithMessage(localise["Mailbox does not exist"])
                .When(settings => settings.ManagedBy != null && settings.ManagedBy.Any(),
                    ApplyConditionTo.AllValidators);
        }
    }
}

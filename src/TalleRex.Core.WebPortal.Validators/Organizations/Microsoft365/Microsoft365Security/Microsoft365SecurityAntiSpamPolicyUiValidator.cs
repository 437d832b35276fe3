/*
 * Validates anti-spam policy settings from the UI: two numeric fields have fixed inclusive ranges,
 * and text or recipient fields become required only when some action that uses them is selected. A
 * single matching action among several is enough to make the dependent field mandatory. Recipient
 * fields must also match a list of one or more addresses.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Microsoft365.Microsoft365Security
{
    public class Microsoft365SecurityAntiSpamPolicyUiValidator: AbstractValidator<Microsoft365SecurityAntiSpamPolicyUi>
    {
        public Microsoft365SecurityAntiSpamPolicyUiValidator()
        {
            // Accepts 1 through 9, so both 0 and 10 fail.
            RuleFor(x => x.BulkThreshold)
                .InclusiveBetween(1, 9);

            // Accepts 1 through 30 inclusive, so zero fails.
            RuleFor(x => x.QuarantineRetentionPeriod)
                .InclusiveBetween(1, 30);

            When(x => x.SpamAction == Microsoft365SecurityAntiSpamSpamActionUi.AddXHeader
                            || x.HighConfidenceSpamAction == Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi.AddXHeader
                            || x.PhishSpamAction == Microsoft365SecurityAntiSpamPhishSpamActionUi.AddXHeader
                            || x.BulkSpamAction == Microsoft365SecurityAntiSpamBulkSpamActionUi.AddXHeader, () =>
            {
                // The null-forgiving operator only silences nullable warnings. NotEmpty still
                // fails on null, empty or whitespace-only strings.
                RuleFor(x => x.AddXHeaderValue!)
                    .NotEmpty();
            });

            When(x => x.SpamAction == Microsoft365SecurityAntiSpamSpamActionUi.ModifySubject
                            || x.HighConfidenceSpamAction == Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi.ModifySubject
                            || x.PhishSpamAction == Microsoft365SecurityAntiSpamPhishSpamActionUi.ModifySubject
                            || x.BulkSpamAction == Microsoft365SecurityAntiSpamBulkSpamActionUi.ModifySubject, () =>
            {
                RuleFor(x => x.ModifySubjectValue!)
                    .NotEmpty();
            });

            // HighConfidencePhishAction counts only for Redirect, not for the header or subject
            // conditions.
            When(x => x.SpamAction == Microsoft365SecurityAntiSpamSpamActionUi.Redirect
                            || x.HighConfidenceSpamAction == Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi.Redirect
                            || x.PhishSpamAction == Microsoft365SecurityAntiSpamPhishSpamActionUi.Redirect
                            || x.BulkSpamAction == Microsoft365SecurityAntiSpamBulkSpamActionUi.Redirect
                            || x.HighConfidencePhishAction == Microsoft365SecurityAntiSpamHighConfidencePhishActionUi.Redirect, () =>
            {
                RuleFor(x => x.RedirectToRecipients!)
                    .NotEmpty()
                    .Matches(@"^([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15}(?:[,;]\s*([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15})*$");
            });

            When(x => x.TestModeAction == Microsoft365SecurityAntiSpamTestModeActionUi.Bcc, () =>
            {
                // Test-mode Bcc recipients follow the same required address-list rules, checked
                // only when the test mode action is Bcc.
                RuleFor(x => x.TestModeBccToRecipients!)
                    .NotEmpty()
                    .Matches(@"^([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15}(?:[,;]\s*([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15})*$");
            });
        }
    }
}

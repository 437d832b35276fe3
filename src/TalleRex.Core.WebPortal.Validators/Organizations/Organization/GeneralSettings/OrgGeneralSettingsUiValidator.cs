/*
 * Validates the organization general-settings form model with FluentValidation, so that each check
 * runs only when its related feature toggle is on. A few fields are always checked: the service
 * level must be set, the report name override must contain no whitespace, and the archive age must
 * not be negative. Each notification toggle that is on requires its recipient field. That field is
 * split on commas and every entry is checked with EmailValidator. The Google contacts sync, Azure
 * storage, ManageEngine SDP and UKG toggles each add their own required or format checks.
 */
using System.Linq;
using FluentValidation;
using FluentValidation.Validators;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Organization.GeneralSettings
{
    public class OrgGeneralSettingsUiValidator : AbstractValidator<OrganizationGeneralSettingsUi>
    {
        public OrgGeneralSettingsUiValidator()
        {
            RuleFor(model => model.OrganizationServiceLevelId)
                .NotNull();
            // The pattern allows no whitespace anywhere, so "Acme Corp" fails and "AcmeCorp"
            // passes; null or empty values skip the check entirely.
            RuleFor(model => model.OverrideOrganizationNameInReports)
                .Matches("^\\S+$").WithMessage("Spaces are not allowed.")
                .When(model => !string.IsNullOrEmpty(model.OverrideOrganizationNameInReports));
            // Zero is accepted and any negative value fails.
            RuleFor(model => model.MaxUsersArchivesAge)
            .GreaterThanOrEqualTo(0);
            When(x => x.EnableInactiveUsersNotifications, () =>
            {
                // NotEmpty and Must both run under the default cascade, so the Must lambda can
                // still receive null and has to guard against it.
                RuleFor(model => model.EnableInactiveUsersEmail)
                    .NotEmpty().Must(x =>
                    {
                        if (x == null)
                            return false;

                        var emails = x.Split(',').Select(a => a.Trim()).Where(b => !string.IsNullOrWhiteSpace(b));

                        // One EmailValidator instance is created per evaluation and reused for
                        // every entry; All stops at the first invalid address.
                        var emailValidator = new EmailValidator();
                        return emails.All(c => emailValidator.Validate(new EmailAddressModel(c)).IsValid);
                    }).WithMessage("Some of values is not valid email");
            });
            When(x => x.NotifyMissingManager, () =>
            {
                // Same comma-separated recipient check as the inactive-users email, applied when
                // missing-manager notifications are on.
                RuleFor(model => model.NotifyMissingManagerEmail)
                    .NotEmpty().Must(x =>
                    {
                        if (x == null)
                            return false;

                        var emails = x.Split(',').Select(a => a.Trim()).Where(b => !string.IsNullOrWhiteSpace(b));

                        var emailValidator = new EmailValidator();
                        return emails.All(c => emailValidator.Validate(new EmailAddressModel(c)).IsValid);
                    }).WithMessage("Some of values is not valid email");
            });
            When(x => x.NotifyInvalidFileNames, () =>
            {
                // Same recipient-list check, applied when invalid-file-name notifications are on.
                RuleFor(model => model.NotifyInvalidFileNamesEmail)
                    .NotEmpty().Must(x =>
                    {
                        if (x == null)
                            return false;

                        var emails = x.Split(',').Select(a => a.Trim()).Where(b => !string.IsNullOrWhiteSpace(b));
                        var emailValidator = new EmailValidator();
                        return emails.All(c => emailValidator.Validate(new EmailAddressModel(c)).IsValid);
                    }).WithMessage("Some of values is not valid email");
            });
            When(x => x.EnablePasswordChangesPendingNotifications, () =>
            {
                // Same recipient-list check, applied when pending-password-change notifications
                // are on.
                RuleFor(model => model.PasswordChangesPendingEmail)
                    .NotEmpty().Must(x =>
                    {
                        if (x == null)
                            return false;

                        var emails = x.Split(',').Select(a => a.Trim()).Where(b => !string.IsNullOrWhiteSpace(b));
                        var emailValidator = new EmailValidator();
                        return emails.All(c => emailValidator.Validate(new EmailAddressModel(c)).IsValid);
                    }).WithMessage("Some of values is not valid email");
            });
            When(x => x.NotifyAboutEmptyDistributionListsEnabled, () =>
            {
                // Same recipient-list check, applied when empty-distribution-list notifications
                // are on.
                RuleFor(model => model.NotifyAboutEmptyDistributionListsEmailAddressToNotify)
                    .NotEmpty().Must(x =>
                    {
                        if (x == null)
                            return false;

                        var emails = x.Split(',').Select(a => a.Trim()).Where(b => !string.IsNullOrWhiteSpace(b));
                        var emailValidator = new EmailValidator();
                        return emails.All(c => emailValidator.Validate(new EmailAddressModel(c)).IsValid);
                    }).WithMessage("Some of values is not valid email");
            });
            When(x => x.OverrideNotifyDomainExpirationNotification, () =>
            {
                RuleFor(model => model.OverrideNotifyDomainExpirationNotificationEmail)
                    .NotEmpty().Must(x =>
                    {
                        if (x == null)
                            return false;

                        return new EmailValidator().Validate(new EmailAddressModel(x)).IsValid;
                    }).WithMessage("Some of values is not valid email");
            });
            When(x => x.GoogleDomainSharedContactsSyncEnabled, () =>
            {
                RuleFor(model => model.GoogleDomainSharedContactsSyncClientId)
                    .NotEmpty();
                
                // The secret is required only when the user is not keeping the already stored one,
                // so an edit form can leave it blank while reusing it.
                RuleFor(model => model.GoogleDomainSharedContactsSyncClientSecret)
                    .NotEmpty()
                    .When(model => !model.UseExistingGoogleDomainSharedContactsSyncClientSecret);
                
                RuleFor(model => model.GoogleDomainSharedContactsSyncRedirectUri)
                    .NotEmpty();
                
                RuleFor(model => model.GoogleDomainSharedContactsSyncClientDirectoryName)
                    .NotEmpty();
                
                RuleFor(model => model.GoogleDomainSharedContactsSyncDomains)
                    .NotEmpty();
            });
            When(x => x.EnableAzureStorageAccount, () =>
            {
                // The key is required only when a resource id is given and the stored key cannot
                // be reused. With UseExisting true and KeyExists true it is optional; with
                // UseExisting true but KeyExists false, or with UseExisting false, it is required.
                When(x => !string.IsNullOrEmpty(x.AzureStorageAccountResourceId) && (!x.UseExistingAzureStorageAccountKey || !x.AzureStorageAccountKeyExists), () =>
                {
                    RuleFor(model => model.AzureStorageAccountKey)
                        .NotEmpty();
                });
            });
            // ManageEngine SDP
            When(x => x.ManageEngineSdpSyncEnabled, () =>
            {
                // The notify address is optional for this sync. It is checked only when it holds
                // non-whitespace text, and then it uses the same comma-separated rule as the
                // notification fields.
                When(x => !string.IsNullOrWhiteSpace(x.ManageEngineSdpEmailAddressToNotify), () =>
                {
                    RuleFor(model => model.ManageEngineSdpEmailAddressToNotify)
                        .Must(x =>
                        {
                            if (x == null) return false;
                            var emails = x.Split(',').Select(a => a.Trim()).Where(b => !string.IsNullOrWhiteSpace(b));
                            var emailValidator = new EmailValidator();
                            return emails.All(c => emailValidator.Validate(new EmailAddressModel(c)).IsValid);
                        }).WithMessage("Some of values is not valid email");
                });
                RuleFor(model => model.ManageEngineSdpAccountsServerRedirectUri)
                    .NotEmpty();
                RuleFor(model => model.ManageEngineSdpClientId)
                    .NotEmpty();
                // As with the Google secret, a blank value is allowed while the existing stored
                // secret is reused.
                RuleFor(model => model.ManageEngineSdpClientSecret)
                    .NotEmpty()
                    .When(model => !model.UseExistingManageEngineSdpClientSecret);
                RuleFor(model => model.ManageEngineSdpSyncTechnicianEmailId)
                    .NotEmpty();
                RuleFor(model => model.ManageEngineSdpSyncConnectWiseCompanyId)
                    .NotEmpty();
                RuleFor(model => model.ManageEngineSdpSyncConnectWiseBoardName)
                    .NotEmpty();
                RuleFor(model => model.ManageEngineSdpSyncCwUnassignedRequestAutoCloseStatusName)
                    .NotEmpty();
            });

            // UKG
            When(x => x.UltimateSyncEnabled, () =>
            {
                // This field uses FluentValidation's built-in EmailAddress rule rather than
                // EmailValidator. It takes a single address, no list. Null or empty passes, and
                // the AspNetCoreCompatible mode only checks for an @ that is neither first nor
                // last.
                RuleFor(model => model.AssignUkgTicketToHrManager)
                    .EmailAddress(EmailValidationMode.AspNetCoreCompatible).WithMessage("Some of values is not valid email");
            });
        }
    }
}

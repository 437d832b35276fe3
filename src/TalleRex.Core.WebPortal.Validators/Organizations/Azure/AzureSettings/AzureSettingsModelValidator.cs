/*
 * Validates the Azure settings form only while IsOpening is false; while it is true, no rule below
 * runs. Bulk token, retention, notification and budget fields are checked directly. The new-tenant
 * rules switch on NewTenant.NewTenantMode: attaching an external tenant checks the tenant ID and
 * admin fields, and attaching an existing tenant needs FreeTenantId. Creating a tenant checks the
 * admin fields plus the profile and address through their own validators, which receive the second
 * and third localizers.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using FluentValidation;
using FluentValidation.Results;
using FluentValidation.Validators;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Azure.AzureSettings;

public class AzureSettingsModelValidator : AbstractValidator<AzureSettingsModel>
{
    public AzureSettingsModelValidator(
        IStringLocalizer<AzureSettingsModelValidator> localize,
        IStringLocalizer<TenantProfileUiValidator> localize1,
        IStringLocalizer<TenantAddressUiValidator> localize2)
    {
        if (localize == null)
        {
            throw new ArgumentNullException("localize");
        }

        When(x => !x.IsOpening, () =>
        {
            // The token is required only when a bulk token object exists and is not reusing an
            // existing token; the AzureBulkToken null check also keeps these rules from reading
            // through a null object.
            RuleFor(model => model.AzureBulkToken.BulkToken).NotNull().NotEmpty()
                .When(x => x.AzureBulkToken != null && !x.AzureBulkToken.UseExistingBulkToken);
            RuleFor(model => model.AzureBulkToken.BulkTokenExpirationDate).NotNull()
                .When(x => x.AzureBulkToken != null);
            RuleFor(model => model.AzureBulkToken.PackageUserUpn).NotNull().NotEmpty()
                .When(x => x.AzureBulkToken != null);
            // The custom message attaches only to the range check, so an empty value reports the
            // default NotEmpty message, while 29 or 366 fails with ShouldBeInsideRange.
            RuleFor(model => model.OneDriveRetentionDays).NotEmpty().InclusiveBetween(30, 365).WithMessage(localize["ShouldBeInsideRange"]);
            RuleFor(model => model.AddressesToNotify).EmailAddress(EmailValidationMode.AspNetCoreCompatible).When(model => !string.IsNullOrEmpty(model.AddressesToNotify)).WithMessage(localize["Invalid Email"]);
            // Unlike AddressesToNotify, this field may hold several addresses, which
            // BeValidEmailList checks one by one.
            RuleFor(model => model.BudgetAlertEmail).Must(BeValidEmailList).When(model => !string.IsNullOrEmpty(model.BudgetAlertEmail)).WithMessage(localize["Invalid Email"]);
            RuleFor(model => model.AzureBudget).GreaterThanOrEqualTo(0).When(model => model.AzureBudgetVisible && model.AzureBudget.HasValue).WithMessage(localize["Invalid Budget"]);
            RuleFor(model => model.AzureAdvisorReportEmail).NotEmpty().Matches("^([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15}$").When(model => model.AzureBudgetVisible && model.IsAzureAdvisorReportEnabled).WithMessage(localize["Invalid Email"]);
            // Both When conditions must hold. The pattern accepts 32 hex digits in 8-4-4-4-12
            // groups with each hyphen optional, so a GUID passes with or without hyphens.
            RuleFor(model => model.NewTenant.TenantId).Matches("^([0-9A-Fa-f]{8}[-]?[0-9A-Fa-f]{4}[-]?[0-9A-Fa-f]{4}[-]?[0-9A-Fa-f]{4}[-]?[0-9A-Fa-f]{12})$").When(model => model.IsNewTenantMode)
                .When(model => model.NewTenant.NewTenantMode == NewTenantMode.AttachExternalTenant)
             .WithMessage(localize["Invalid Tenant ID"]);
            RuleFor(model => model.NewTenant.FreeTenantId)
                .NotEmpty().When(m => m.IsNewTenantMode && m.NewTenant.NewTenantMode == NewTenantMode.AttachExistingTenant).WithMessage(localize["Select Tenant for attaching"]);
            // The rule targets AdminUpn, but the lambda reads its AdminCustomer; the next rule
            // does the same for AdminName, so both errors are reported under AdminUpn.
            RuleFor(model => model.NewTenant.AdminUpn).Must((_, upnModel) => !string.IsNullOrEmpty(upnModel.AdminCustomer))
                .When(model => model.IsNewTenantMode && (model.NewTenant.NewTenantMode == NewTenantMode.CreateNewTenant ||
                                                         model.NewTenant.NewTenantMode == NewTenantMode.AttachExternalTenant))
                .WithMessage(localize["Customer is required"]);
            RuleFor(model => model.NewTenant.AdminUpn).Must((_, upnModel) => !string.IsNullOrEmpty(upnModel.AdminName))
                .When(model => model.IsNewTenantMode && (model.NewTenant.NewTenantMode == NewTenantMode.CreateNewTenant ||
                                                         model.NewTenant.NewTenantMode == NewTenantMode.AttachExternalTenant))
                .WithMessage(localize["Name is required"]);
            RuleFor(model => model.ProfileInfo).SetValidator(new TenantProfileUiValidator(localize1))
                .When(model => model.IsNewTenantMode && model.NewTenant.NewTenantMode == NewTenantMode.CreateNewTenant);
            RuleFor(model => model.ProfileInfo.Address).SetValidator(new TenantAddressUiValidator(localize2))
                .When(model => model.IsNewTenantMode && model.NewTenant.NewTenantMode == NewTenantMode.CreateNewTenant);
            // Applies only when the country code is US, compared case-insensitively; for example,
            // (555) 123-4567 and 555-123-4567 both match.
            RuleFor(model => model.ProfileInfo.Address.PhoneNumber).Matches("\\(?\\d{3}\\)?-? *\\d{3}-? *-?\\d{4}")
                .When(model => !string.IsNullOrEmpty(model.ProfileInfo?.Address.PhoneNumber) &&
                               string.Equals(model.ProfileInfo.Address.Country?.Code, "US", StringComparison.InvariantCultureIgnoreCase));
         });
    }

    private static bool BeValidEmailList(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return true;
        }

        var attr = new EmailAddressAttribute();

        return value
            .Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)
            .All(e => attr.IsValid(e.Trim()));
    }
}

/*
 * Validates web publishing account settings: a required account name, capped at 20 chars when
 * either publishing mode is on, a password checked by the shared password validator, and a
 * matching confirmation. PreValidate fills root context data before any rule runs, so child
 * validators such as the password validator share the user, the web resource group and the
 * password type.
 */
using FluentValidation;
using FluentValidation.Results;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Validators.Shared;

namespace TalleRex.Core.WebPortal.Validators.Web;

/// <summary>
/// DTO validator for editing web publishing settings
/// </summary>
public class AddEditWebPublishingValidator : AbstractValidator<WebPublishingAddEditSettings>
{
    public AddEditWebPublishingValidator(IStringLocalizer<AddEditWebPublishingValidator> loc,
        PasswordValidator passwordValidator)
    {
        RuleFor(profile => profile.AccountName).NotEmpty().Custom((accountName, context) =>
        {
            // Either flag being anything other than false turns the cap on, including null if the
            // flag is nullable.
            var isWebRemoteManagementEnabled = context.InstanceToValidate.WebDeployPublishingEnabled != false ||
                                               context.InstanceToValidate.WebRemoteManagementEnabled != false;
            // A null name skips the cap here; NotEmpty reports it instead.
            if (isWebRemoteManagementEnabled && accountName?.Length > MaxLenghtOfAccountName)
            {
                context.AddFailure(loc["MaxLenghtOfAccountNameError"]);
            }
        });

        RuleFor(profile => profile.Password).SetValidator(passwordValidator);

        // The match is skipped only when both fields are null or empty.
        RuleFor(profile => profile.ConfirmPassword)
            .Equal(profile => profile.Password).When((profile) =>
                !string.IsNullOrEmpty(profile.Password) || !string.IsNullOrEmpty(profile.ConfirmPassword))
            .WithMessage(loc["ConfirmPasswordError"]);
    }

    protected override bool PreValidate(ValidationContext<WebPublishingAddEditSettings> context,
        ValidationResult result)
    {
        if (context != null)
        {
            context.RootContextData["UserId"]
                = context.InstanceToValidate.UserId;
            context.RootContextData["ResourceGroup"] =
                ResourceGroupsUi.Web;
            context.RootContextData["WebPasswordType"]
                = context.InstanceToValidate.WebPasswordType;
        }

        return base.PreValidate(context, result);
    }

    private const int MaxLenghtOfAccountName = 20;
}

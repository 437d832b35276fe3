/*
 * Validates a mail list form, and its rules depend on which mail editor the package's mail service
 * provider uses. Each conditional block asks the package controller for that provider, so one
 * validation run can make several provider lookups. Mail lists on the IceWarp editor get header
 * and limit checks, and SmarterMail ones get a check that the moderator's domain matches the
 * list's domain. Member addresses are always checked, and the shared name and uniqueness rules
 * come from the included service provider item validator.
 */
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Controllers.Mail;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Mail;
using TalleRex.Core.WebPortal.Dto.Mail.Lists;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Validators.Shared;

namespace TalleRex.Core.WebPortal.Validators.Mail;

public class MailListUiValidator : AbstractValidator<MailListUi>
{
    private readonly IPackageController _packageController;

    private const string IceWarp = "IceWarp";
    private const string SmarterMail = "SmarterMail";

    public MailListUiValidator(IMailController mailController, 
        IPackageController packageController,
        IStringLocalizer<ServiceProviderItemUiValidator> loc,
        IStringLocalizer<PrincipalNameValidator> principalNameLoc)
    {
        _packageController = packageController;

        RuleFor(model => model.PrincipalName);
        
        // A moderator address is required only when the mail provider's editor is exactly IceWarp
        // or starts with SmarterMail.
        WhenAsync(async (model, _, _) => await ModeratorAddressRequired(model.PackageId), () =>
        {
            RuleFor(model => model.ModeratorAddress)
                .NotEmpty();
        });

        // These rules apply only when the editor control equals IceWarp exactly, and a missing
        // provider counts as not IceWarp.
        WhenAsync(async (model, _, _) =>
        {
            var info = await packageController.GetPackageServiceProvider(model.PackageId, ResourceGroupsUi.Mail);

            return info?.EditorControl == IceWarp;
        }, () =>
        {
            RuleFor(model => model.FromHeader)
                .NotNull();

            RuleFor(model => model.ReplyToHeader)
                .NotNull();

            // The upper bound is int.MaxValue, so this and the next two limit rules in effect only
            // reject negative values.
            RuleFor(model => model.MaxMessageSize)
                .InclusiveBetween(0, int.MaxValue);

            RuleFor(model => model.MaxMembers)
                .InclusiveBetween(0, int.MaxValue);

            RuleFor(model => model.MaxMessagesPerMinute)
                .InclusiveBetween(0, int.MaxValue);

            // Choosing the set-to-value header option means an explicit list From address must be
            // given.
            When(model => model.FromHeader == IceWarpListFromAndReplyToHeaderUi.SetToValue, () =>
            {
                RuleFor(model => model.ListFromAddress)
                    .NotEmpty();
            });

            When(model => model.ReplyToHeader == IceWarpListFromAndReplyToHeaderUi.SetToValue, () =>
            {
                RuleFor(model => model.ListReplyToAddress)
                    .NotEmpty();
            });
        });

        // Format and domain checks run only when a moderator address was entered, so an empty
        // optional moderator is not flagged here.
        When(model => !string.IsNullOrEmpty(model.ModeratorAddress), () =>
        {
            RuleFor(model => model.ModeratorAddress)
                .EmailAddress();

            WhenAsync(async (model, _, _) =>
                {
                    var info = await packageController.GetPackageServiceProvider(model.PackageId,
                        ResourceGroupsUi.Mail);

                    // The prefix match accepts any editor name beginning with SmarterMail, and a
                    // missing provider or editor yields false.
                    return info?.EditorControl?.StartsWith(SmarterMail, StringComparison.InvariantCulture) ?? false;
                },
                () =>
                {
                    RuleFor(model => model.ModeratorAddress)
                        .Custom((moderatorAddress, context) =>
                        {
                            if (!string.Equals(GetDomainName(moderatorAddress), context.InstanceToValidate.PrincipalName.Domain, StringComparison.OrdinalIgnoreCase))
                            {
                                context.AddFailure(loc["ModeratorDomainError"]);
                            }
                        });
                });
        });

        RuleFor(model => model.Members)
            .NotEmpty();

        RuleFor(model => model.Members)
            .Custom((members, context) =>
            {
                // Every invalid member address is reported in one failure, joined with commas into
                // the localized message.
                var invalidAddresses = MailAddressFormat.Invalid(members!);
                if (invalidAddresses.Length > 0)
                {
                    context.AddFailure(string.Format(loc["InvalidMemberAddresses"],  string.Join(", ",invalidAddresses)));
                }
            });

        // Brings in the new-item name format and address uniqueness rules shared with other mail
        // item validators.
        Include(new ServiceProviderItemUiValidator(mailController, loc, principalNameLoc));
    }

    /// <summary>
    /// Looks up the package's mail provider and checks its editor control against the same two
    /// editor names used by the rules above.
    /// </summary>
    private async Task<bool> ModeratorAddressRequired(int packageId)
    {
        var editorControl = await _packageController.GetPackageServiceProvider(packageId, ResourceGroupsUi.Mail);

        return editorControl?.EditorControl == IceWarp ||
               editorControl?.EditorControl?.StartsWith(SmarterMail, StringComparison.InvariantCulture) == true;
    }
    
    /// <summary>
    /// If there is no @, IndexOf returns -1 and Substring(0) returns the whole string, so "bob"
    /// yields "bob".
    /// </summary>
    private static string GetDomainName(string email)
    {
        if (!string.IsNullOrEmpty(email))
        {
            return email.Substring(email.IndexOf("@", StringComparison.Ordinal) + 1);
        }

        return string.Empty;
    }
}

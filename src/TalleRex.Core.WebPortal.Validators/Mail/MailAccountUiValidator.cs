/*
 * Validates the mail account form with FluentValidation, where most rule groups are switched on by
 * asynchronous lookups of the account's package: its mailbox size and forwarding quotas and the
 * editor control of its mail service provider. The password rule first stores the effective user's
 * id in the shared root context data and then hands the value to the injected password validator.
 * The rules for the mailbox size limit, the provider-specific fields and the forwarding count are
 * each evaluated separately. The shared service provider item rules are included last.
 */
#region

using System.Linq;
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Mail;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Mail.Accounts;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Validators.Mail;
using TalleRex.Core.WebPortal.Validators.Shared;

#endregion

namespace TalleRex.Core.WebPortal.Validators.Mail;

public class MailAccountUiValidator : AbstractValidator<MailAccountUi>
{
    private const string MDaemon = "MDaemon";
    private const string IceWarp = "IceWarp";
    /// <summary>
    /// Used as an inclusive upper bound, so 63 passes and 64 fails.
    /// </summary>
    private const int MaxRespondPeriodInDays = 63; // 9 weeks since week starts up next Monday, validator counts as exceeded any day from 9th week

    public MailAccountUiValidator(
        IPackageQuotasController packageQuotasController,
        IPackageController packageController,
        IMailController mailController,
        IHomeController homeController,
        PasswordValidator passwordValidator,
        IStringLocalizer<ServiceProviderItemUiValidator> loc,
        IStringLocalizer<TalleRex.Core.WebPortal.Validators.Shared.PrincipalNameValidator> principalNameLoc)
    {
        //NotEmpty rule not used as it interferes with calling model
        //validation via fluent validation from various controllers.
        When(model => !string.IsNullOrEmpty(model.Password), () =>
        {
            // Components of one rule run in order, so the custom step puts UserId into
            // RootContextData before the chained password validator reads the same context.
            this.RuleFor(model => model.Password)
                .CustomAsync(async (_, context, _) =>
                {
                    var editDetails = await homeController.GetEffectiveUserEditDetails();
                    context.RootContextData["UserId"] = editDetails.UserId;
                }).SetValidator(passwordValidator);
        });

        WhenAsync(
            async(model, _, _) =>
            {
                var quota = await packageQuotasController.GetQuota(
                    model.PackageId,
                    QuotaUi.Mail_MaxMailboxSize_0);
                // The mailbox size rules apply only when the Mail_MaxMailboxSize_0 quota has an
                // allocated value of exactly 0.
                return quota.QuotaAllocatedValue == 0;
            }, 
            () =>
            {
                // A size is required unless the account is marked unlimited.
                When(model => !model.UnlimitedSize, () =>
                {
                    this.RuleFor(model => model.MaxMailboxSize)
                        .NotEmpty();
                });

                // This range check is not gated by UnlimitedSize, so it runs even for accounts
                // marked unlimited.
                this.RuleFor(model => model)
                           .CustomAsync(async (model, context, _) =>
                           {
                               var maxValue = await packageQuotasController.GetQuota(model.PackageId,
                                   QuotaUi.Mail_MaxMailboxSize_1);

                               // Only a positive allocated value imposes a limit; for example,
                               // with 500, sizes 0 and 501 fail and 1 to 500 pass.
                               if (maxValue.QuotaAllocatedValue > 0)
                               {
                                   if (model.MaxMailboxSize < 1 || model.MaxMailboxSize > maxValue.QuotaAllocatedValue)
                                   {
                                       context.AddFailure("MaxMailboxSize", loc["MaxMailBoxSizeLimitError"]);
                                   }
                               }
                           });
                 
            });

        // Editor specific validations
        WhenAsync(
           async (model, _, _) =>
           {
               // Each provider-dependent group repeats this lookup on its own.
               var provider = await packageController.GetPackageServiceProvider(
                   model.PackageId,
                   ResourceGroupsUi.Mail);
               
               // A null provider makes the comparison false, so the MDaemon-only name rules are
               // skipped.
               return provider?.EditorControl == MDaemon;
           },
           () =>
           {
               this.RuleFor(model => model.FirstName)
                   .NotEmpty();
               this.RuleFor(model => model.LastName)
                   .NotEmpty();
           });

        WhenAsync(
          async (model, _, _) =>
          {
              var provider = await packageController.GetPackageServiceProvider(
                  model.PackageId,
                  ResourceGroupsUi.Mail);

              // A null provider also skips the IceWarp-only day rules.
              return provider?.EditorControl == IceWarp;
          },
          () =>
          {
              this.RuleFor(model => model.RespondPeriodInDays)
                 .InclusiveBetween(0, MaxRespondPeriodInDays);
              this.RuleFor(model => model.DeleteOlderDays)
                .GreaterThanOrEqualTo(0);
              this.RuleFor(model => model.ForwardOlderDays)
                .GreaterThanOrEqualTo(0);
          });

        this.RuleFor(model => model)
                     .CustomAsync(async (model, context, _) =>
                     {
                         var quota = await packageQuotasController.GetQuota(model.PackageId,
                             QuotaUi.Mail_Forwarding_0);

                         var package = await packageController.GetPackageContext(model.PackageId);
                         // The quota name returned by GetQuota is looked up in the package
                         // context's quota list, and a missing entry skips the check.
                         var maxValue = package.QuotasArray.FirstOrDefault(x => x.QuotaName == quota.QuotaName);
                         // An allocated value of -1 or lower imposes no forwarding limit.
                         if (maxValue is not null && maxValue.QuotaAllocatedValue > -1)
                         {
                             // A null address list counts as zero; for example, an allocation of 2
                             // with three addresses fails, while an allocation of 0 with no list
                             // passes.
                             if (maxValue.QuotaAllocatedValue < (model.ForwardingAddresses?.Length ?? 0))
                             {
                                 context.AddFailure("ForwardingAddresses", loc["ForwardingQuotaExceeded"]);
                             }
                         }
                     });

        // The shared item rules are added after the mail-specific ones.
        Include(new ServiceProviderItemUiValidator(mailController, loc, principalNameLoc));
    }
}

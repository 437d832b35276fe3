/*
 * Validates a virtual machine creation request in four named rule sets, so each wizard step can be
 * checked alone by naming its set. No rule here is outside a named set, so validation with no rule
 * set chosen checks none of them. PreValidate runs first and stores the package id and a resource
 * group value in the root context data, where nested validators such as the template validator can
 * read them. The external network set asks the package IP controller for unallocated public
 * addresses, so it has to be run through asynchronous validation.
 */
using FluentValidation;
using FluentValidation.Validators;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Validators.Shared;
using System;
using System.Linq;

namespace TalleRex.Core.WebPortal.Validators.HyperV.VirtualMachines
{
    public class CreateVirtualMachineValidator : AbstractValidator<CreateVirtualMachineModel>
    {
        protected override bool PreValidate(ValidationContext<CreateVirtualMachineModel> context, FluentValidation.Results.ValidationResult result)
        {
            ArgumentNullException.ThrowIfNull(context);
            // RootContextData is shared with every child validator for the whole run, so these
            // values must be stored before any rule executes.
            context.RootContextData["PackageId"] = context.InstanceToValidate.PackageId;

            context.RootContextData["ResourceGroup"] = "vps";

            return base.PreValidate(context, result);
        }

        public CreateVirtualMachineValidator(
            PasswordValidator passwordValidator,
            IpAddressValidator ipAddressValidator,
            IStringLocalizer<PasswordValidator> passwordValidatorLocalize,
            IPackageIpAddressesController packageIpAddressesController,
            IStringLocalizer<PrincipalNameValidator> principalNameLoc)
        {
            RuleSet("NameAndOs", () =>
            {
                RuleFor(x => x.HostName).SetValidator(new PrincipalNameValidator(principalNameLoc, 15));
                // The two template rules pair up: with both the id and the file name null, both
                // report empty; with only one set, the remaining rule runs and passes; with both
                // set, neither rule runs.
                When(x => x.Template.ScvmmTemplaetId is null, () =>
                {
                    RuleFor(x => x.Template.FileTemplateName).NotEmpty();
                });

                When(x => x.Template.FileTemplateName is null, () =>
                {
                    RuleFor(x => x.Template.ScvmmTemplaetId).NotEmpty();
                });

                RuleFor(user => user.AdminPassword).NotEmpty().SetValidator(passwordValidator);

                // The localized message is looked up once, when the validator is built, not on
                // each validation.
                RuleFor(user => user.ConfirmAdminPassword).NotEmpty()
                    .Equal(user => user.AdminPassword)
                    .WithMessage(passwordValidatorLocalize["Message.BothIdentical"]);

                When(x => x.SendSummary, () =>
                {
                    RuleFor(x => x.SummaryEmail).NotEmpty();
                });
            });

            RuleSet("Configuration", () =>
            {
                RuleFor(x => x.Template).SetValidator(new VirtualMachineTemplateUiValidator());
            });

            RuleSet("AddExternalNetwork", () =>
            {
                // The condition holds only when the package has no free public address and the
                // user kept the external network. Skip is then false, so the Equal(true) rule
                // below always fails, which forces the user to skip this step.
                WhenAsync(async (model, _) =>
                {
                    var ips = await packageIpAddressesController.GetPackageUnallocatedIpAddresses(model.PackageId, 0, IPAddressPoolUi.Public);
                    return ips.Length == 0 && model.ExternalNetwork is not null && !model.ExternalNetwork.Skip;
                }, () =>
                {
                    RuleFor(x => x.ExternalNetwork.Skip).Equal(true);
                });


                When(x => x.ExternalNetwork is not null && !x.ExternalNetwork.Skip, () =>
                {
                    // Otherwise covers IsRandom set to true: a count is then required, so 0 fails
                    // and 1 passes.
                    When(x => x.ExternalNetwork is not null && !x.ExternalNetwork.IsRandom, () =>
                    {
                        RuleFor(model => model.ExternalNetwork.IpAddresses)
                           .NotEmpty();
                    }).Otherwise(() =>
                    {
                        RuleFor(model => model.ExternalNetwork.RandomAddressesCount).GreaterThan(0);
                    });
                });
            });

            RuleSet("AddPrivateNetwork", () =>
            {
                When(x => x.PrivateNetwork is not null && !x.PrivateNetwork.Skip, () =>
                {
                    When(x => x.PrivateNetwork is not null && !x.PrivateNetwork.IsRandom, () =>
                    {
                        RuleFor(model => model.PrivateNetwork.IpAddresses)
                           .NotEmpty();

                        // Each private address must be non-empty and parse as IPv4. The returned
                        // family is not used, and the error text is fetched once at construction.
                        RuleForEach(model => model.PrivateNetwork.IpAddresses).NotEmpty().Must(x =>
                        {
                            return ipAddressValidator.ValidateIpAddress(x, IpAddressValidator.IpValidationMode.V4, out var family);
                        }).WithMessage(ipAddressValidator.GetInvalidIpMessage(IpAddressValidator.IpValidationMode.V4));
                    }).Otherwise(() =>
                    {
                        RuleFor(model => model.PrivateNetwork.RandomAddressesCount).GreaterThan(0);
                    });
                });
            });
        }
    }
}

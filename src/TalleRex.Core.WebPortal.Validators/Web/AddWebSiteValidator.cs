/*
 * Validates a new-website request, and the rules that run depend on the package's quotas. When the
 * package has the web-aliases quota, the host name is format- and length-checked, and the combined
 * host-and-domain name is looked up among the package's existing sites. Otherwise only the bare
 * domain name is looked up. A selected domain is always required. The Let's Encrypt agreement is
 * required only when the package has the secured-application quota, and both quota checks go
 * through the held package quota controller.
 */
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Validators.Web;

public class AddWebSiteValidator : AbstractValidator<WebsiteAddSettingsUi>
{
    private readonly IPackageQuotasController _packageQuotasController;

    public AddWebSiteValidator(IPackageQuotasController packageQuotasController, IDomainController domainController, 
        IWebsiteController websiteController, IStringLocalizer<AddWebSiteValidator> loc)
    {
        _packageQuotasController = packageQuotasController;

        WhenAsync(async (model, cancellation) => await IsHostNameAvailable(model.PackageId), () =>
        {
            // Accepts an empty string or one or more ASCII letters and digits only, so "www"
            // passes while "my-site" or "a.b" fails.
            RuleFor(website => website.HostName).Matches(@"(^$)|(^([0-9a-zA-Z])*[0-9a-zA-Z]+$)")
                .WithMessage(loc["NotValidHostName"])
                .MaximumLength(64)
                .CustomAsync(async (hostName, context, cancellation) =>
                {
                    int domainId = context.InstanceToValidate.DomainId;

                    // A DomainId of zero or less skips the lookup, because the DomainId rule below
                    // already reports the missing domain.
                    if (domainId > 0)
                    {
                        int packageId = context.InstanceToValidate.PackageId;

                        string domainName = (await domainController.GetDomain(domainId)).Name;
                        
                        var fullDomainName = string.IsNullOrEmpty(hostName) ? domainName : $"{hostName}.{domainName}";

                        if (await websiteController.WebsiteExist(packageId, fullDomainName))
                        {
                            context.AddFailure(loc["WebsiteAlreadyExists"]);
                        }
                    }
                });
        }).Otherwise(() =>
        {
            RuleFor(website => website.DomainId).CustomAsync(async (domainId, context, cancellation) =>
            {
                if (domainId > 0)
                {
                    int packageId = context.InstanceToValidate.PackageId;

                    string domainName = (await domainController.GetDomain(domainId)).Name;

                    if (await websiteController.WebsiteExist(packageId, domainName))
                    {
                        context.AddFailure(loc["WebsiteAlreadyExists"]);
                    }
                }
            });
        });
        
        // Sits outside both quota branches, so it applies to every request.
        RuleFor(website => website.DomainId).GreaterThan(0).WithMessage(loc["DomainIsNotSelected"]);

        WhenAsync(async (model, cancellation) => await IsSSLAvailable(model.PackageId), () =>
        {
            RuleFor(website => website.LetsEncryptTermsAgreed).Equal(true).WithMessage(loc["LetsEncryptAgreementIsRequired"]);
        });
    }

    private async Task<bool> IsHostNameAvailable(int packageId)
    {
        return await _packageQuotasController.PackageHasQuota(packageId, QuotaUi.WebAliases);
    }

    private async Task<bool> IsSSLAvailable(int packageId)
    {
        return await _packageQuotasController.PackageHasQuota(packageId, QuotaUi.WebSecuredApplication);
    }
}

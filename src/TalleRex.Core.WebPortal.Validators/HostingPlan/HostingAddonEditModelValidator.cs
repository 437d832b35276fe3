/*
 * Validates a hosting add-on edit model. The plan name must be non-empty, and the product goes
 * through the product validator only when it is present. The async condition that makes that
 * choice also stores, under "isDomain" in the root context data, whether the add-on's quotas
 * allocate the top-level-domains quota.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Packages;

namespace TalleRex.Core.WebPortal.Validators.HostingPlan
{
    public class HostingAddonEditModelValidator: AbstractValidator<HostingAddonEditModel>
    {
        private readonly IDomainDnsController _domainDnsController;
        public HostingAddonEditModelValidator(
            IUsersController usersController,
            IDomainDnsController domainDnsController)
        {
            _domainDnsController = domainDnsController;
            
            RuleFor(x => x.PlanName)
                .NotEmpty();
            
            WhenAsync(async (model, context, arg3) =>
            {
                // The flag is written on every run, even when Product is null and the product
                // rules are skipped.
                context.RootContextData["isDomain"] = await IsDomain(model.QuotaGroups);
                return model.Product != null;
            }, () =>
            {
                RuleFor(x => x.Product)
                    .SetValidator(new ProductEditModelValidator());
            });
        }

        private async Task<bool> IsDomain(List<DataSetQuotaGroupUi> quotas)
        {
            var topLevelQuotaId = await _domainDnsController.GetTopLevelDomainsQuotaId();
            // Null quota groups or inner lists count as no quotas, and "== true" turns a null
            // result into false.
            return quotas?.SelectMany(x => x.Quotas ?? new())
                    .Any(o => o.QuotaId == topLevelQuotaId && o.QuotaAllocatedValue != 0) == true;
        }
    }
}

using FluentValidation;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Packages;

namespace TalleRex.Core.WebPortal.Validators.HostingPlan
{
    public class HostingPlanEditModelValidator : AbstractValidator<HostingPlanEditModel>
    {
        public HostingPlanEditModelValidator(IUsersController usersController)
        {
            RuleFor(x => x.PlanName)
                .NotEmpty();

            When(x => x.Product != null, () =>
            {
                RuleFor(x => x.Product)
                    .SetValidator(new ProductEditModelValidator());
            });

            // The user's role is fetched on every validation. Administrators must pick a server and
            // every other role a package (as the edit page offers them); zero means none selected.
            WhenAsync(async (x, ct) => (await usersController.GetUserInfo(x.UserId)).Role == Dto.Users.UserRoleUi.Administrator,()=>
            {
                RuleFor(x => x.ServerId)
                    .NotEqual(0);
            }).Otherwise(()=>
            {
                RuleFor(x => x.PackageId)
                    .NotEqual(0);
            });
        }
    }
}

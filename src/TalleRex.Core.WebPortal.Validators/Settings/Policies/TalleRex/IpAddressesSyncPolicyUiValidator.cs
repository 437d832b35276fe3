/*
 * Checks the IP ban connection settings only when IP banning is enabled. The user name and server
 * address are then always required, and the password only in some cases.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Settings;

namespace TalleRex.Core.WebPortal.Validators.Settings.Policies.TalleRex
{
    public class IpAddressesSyncPolicyUiValidator : AbstractValidator<IpAddressesSyncPolicyUi>
    {
        public IpAddressesSyncPolicyUiValidator()
        {
            When(x => x.EnableIpBan, () =>
            {
                RuleFor(x => x.IpBanUserName)
                    .NotEmpty();

                // The password is required only for a non-platform source that is not reusing the
                // existing password; either condition alone exempts it.
                RuleFor(x => x.IpBanPassword)
                    .NotEmpty()
                    .When(x => x.Source != SettingsSource.platform && !x.UseExistingIpBanPassword);

                RuleFor(x => x.IpBanServerAddress)
                    .NotEmpty();
            });
        }
    }
}

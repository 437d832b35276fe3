/*
 * Validates the extended password policy form only while the policy is enabled, and nested
 * conditions gate the complexity, breach lookup, lockout and MFA groups on their own flags. Many
 * rules compare fields with each other, so lengths, ages and character counts must agree together
 * as well as each being in range.
 */
using System;
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;

namespace TalleRex.Core.WebPortal.Validators.Settings.Policies;

public class PasswordPolicyExtendedUiValidator : AbstractValidator<PasswordPolicyExtendedUi>
{
    public PasswordPolicyExtendedUiValidator()
    {
        When(model => model.PolicyEnabled, () =>
        {
            RuleFor(model => model.MinLength).NotNull().GreaterThanOrEqualTo(0).StringLength(1, 3)
                .LessThan(x => x.MaxLength);
            // The sum check runs even when complexity is off: MinUpperCase 2, MinNumbers 2 and
            // MinSymbols 1 need a MaxLength of at least 5. The custom message applies only to that
            // last rule.
            RuleFor(model => model.MaxLength)
                .NotNull().GreaterThanOrEqualTo(0).GreaterThan(x => x.MinLength)
                .StringLength(1, 3)
                .GreaterThanOrEqualTo(x => x.MinUpperCase + x.MinNumbers + x.MinSymbols)
                .WithMessage("'{PropertyName}' must be greater than or equal to sum of Uppercase, Numbers and Symbols");
            RuleFor(model => model.EnforcePasswordHistory).NotNull().GreaterThanOrEqualTo(0).StringLength(1, 3);
            RuleFor(model => model.PasswordNotificationDays).NotNull().GreaterThanOrEqualTo(0).InclusiveBetween(1, 30);
            // The trailing When covers every rule before it in this chain, so a max age of 0 skips
            // them all, while 10 fails the 14 to 730 range.
            RuleFor(model => model.PasswodMaxAge).NotNull().GreaterThanOrEqualTo(0)
                .GreaterThanOrEqualTo(x => x.PasswordMinAge).InclusiveBetween(14, 730)
                .When(x => x.PasswodMaxAge > 0);
            // This When covers only the rules up to LessThan; the 0 to 729 range after it always
            // runs, so MaxAge 0 with MinAge 800 still fails.
            RuleFor(model => model.PasswordMinAge).NotNull().GreaterThanOrEqualTo(0).LessThan(x => x.PasswodMaxAge)
                .When(x => x.PasswodMaxAge > 0)
                .InclusiveBetween(0, 729);

            RuleFor(model => model.ResetCodeLifeSpan).NotNull().GreaterThanOrEqualTo(0).InclusiveBetween(0, 30);
            When(x => x.PasswordComplexityEnabled, () =>
            {
                RuleFor(model => model.MinUpperCase).NotNull().GreaterThanOrEqualTo(0)
                    .StringLength(1, 3).LessThan(x => x.MaxLength);
                RuleFor(model => model.MinNumbers).NotNull().GreaterThanOrEqualTo(0)
                    .StringLength(1, 3).LessThan(x => x.MaxLength);
                RuleFor(model => model.MinSymbols).NotNull().GreaterThanOrEqualTo(0)
                    .StringLength(1, 3).LessThan(x => x.MaxLength);
            });

            RuleFor(model => model.InviteExpiresAfterHours).NotNull().GreaterThanOrEqualTo(0);

            When(x => x.BreachLookupEnabled, () =>
            {
                RuleFor(model => model.BreachTolerance).NotNull().GreaterThanOrEqualTo(0).StringLength(1, 10);
            });

            When(x => x.AccountLockoutEnabled, () =>
            {
                // NotEmpty also rejects the default value, so a zero threshold, duration or reset
                // counter fails while lockout is enabled.
                RuleFor(model => model.AccountLockoutThreshold)
                    .NotEmpty().GreaterThanOrEqualTo(0).StringLength(1, 10);
                RuleFor(model => model.AccountLockoutDuration)
                    .NotEmpty().GreaterThanOrEqualTo(0).StringLength(1, 3);
                RuleFor(model => model.AccountLockoutResetCounterAfter)
                    .NotEmpty().GreaterThanOrEqualTo(0).StringLength(1, 10);
            });

            When(x => x.MfaRequired, () =>
            {
                // The comparison ignores case, so any casing of the EmailCode provider name is
                // rejected.
                RuleFor(model => model.MfaProvider).NotEmpty().NotEqual(TwoFactorProviders.EmailCode.ToString(),
                    StringComparer.OrdinalIgnoreCase);
            });
        });
    }
}

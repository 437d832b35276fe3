/*
 * Validates check-in policy settings only while the policy is enabled; a disabled policy passes
 * whatever its fields hold.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using System;

namespace TalleRex.Core.WebPortal.Validators.Settings.Policies.TalleRex
{
    public class CheckInPolicyUiValidator : AbstractValidator<CheckInPolicyUi>
    {
        public CheckInPolicyUiValidator()
        {
            When(x => x.PolicyEnabled, () =>
            {
                // StringLength(1, 1) demands exactly one character, and FluentValidation's length
                // check lets a null value pass.
                RuleFor(x => x.LunchScheduleType)
                    .StringLength(1, 1);

                RuleFor(x => x.VacationScheduleType)
                    .StringLength(1, 1);

                // Both bounds are inclusive, so 0 and 100 pass and 101 fails.
                RuleFor(x => x.MinUtilizationRate)
                    .InclusiveBetween(0, 100);

                // The upper bound is exclusive: 23:59:59 passes, while 24:00 (one whole day) and
                // any negative span fail.
                RuleFor(x => x.WorkWeekStartTime)
                    .Must(time => time >= TimeSpan.Zero && time < TimeSpan.FromDays(1))
                    .WithMessage("Work week start time must be between 00:00 and 23:59");
            });
        }
    }
}

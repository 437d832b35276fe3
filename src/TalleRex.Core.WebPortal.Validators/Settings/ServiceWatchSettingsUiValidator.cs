/*
 * Bounds the service-watch widget settings: FollowUpThreshold must lie in 1 to 50 inclusive, and
 * OldTicketAgeDays must be at least 1.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings.Widgets;

namespace TalleRex.Core.WebPortal.Validators.Settings;

    public class ServiceWatchSettingsUiValidator : AbstractValidator<ServiceWatchSettingsUi>
    {
        public ServiceWatchSettingsUiValidator()
        {
            RuleFor(model => model.FollowUpThreshold).InclusiveBetween(1, 50);
            RuleFor(model => model.OldTicketAgeDays).GreaterThanOrEqualTo(1);
        }
    }

/*
 * Checks the Windows agent settings form model with FluentValidation: a required name, numeric
 * settings kept in inclusive ranges, a folder name and URLs checked by pattern, and two rule
 * groups that run only when a condition holds. Each setting is read through its Value member, so
 * WithName puts the outer property's name in error messages instead of "Value".
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Organization.Device;

public class WinAgentSettingsUiValidator : AbstractValidator<WinAgentSettingsUi>
{
    public WinAgentSettingsUiValidator()
    {
        RuleFor(model => model.Name).NotEmpty();

        // The range is inclusive from 0 to 99999, so 0 passes and 100000 fails; the next three
        // settings use the same bounds.
        RuleFor(model => model.MaxUploadSize.Value).GreaterThanOrEqualTo(0).LessThanOrEqualTo(99999).WithName(nameof(WinAgentSettingsUi.MaxUploadSize));
        RuleFor(model => model.UploadTimeout.Value).GreaterThanOrEqualTo(0).LessThanOrEqualTo(99999).WithName(nameof(WinAgentSettingsUi.UploadTimeout));
        RuleFor(model => model.LowSpaceAlert.Value).GreaterThanOrEqualTo(0).LessThanOrEqualTo(99999).WithName(nameof(WinAgentSettingsUi.LowSpaceAlert));
        RuleFor(model => model.NumberOfDaysBeforeOrphaned.Value).GreaterThanOrEqualTo(0).LessThanOrEqualTo(99999).WithName(nameof(WinAgentSettingsUi.NumberOfDaysBeforeOrphaned));
        // The folder name needs at least one character and may not contain any of / \ : * ? " < >
        // |, which Windows forbids in file names.
        RuleFor(model => model.RemoteAppFolderName.Value).NotEmpty().Matches(@"^[^/\\:*?""<>|]+$").WithName(nameof(WinAgentSettingsUi.RemoteAppFolderName));

        // Only this URL is also required. For the URL rules below, Matches alone lets a null value
        // pass, because FluentValidation's pattern check skips null.
        RuleFor(model => model.WsusServerUrl.Value).NotEmpty().Matches(@"^http(s)?://([\w-]+.)+[\w-]+([\w- ./?%&=])*$").WithName(nameof(WinAgentSettingsUi.WsusServerUrl));
        RuleFor(model => model.ScreenConnectUrl.Value).Matches(@"^http(s)?://([\w-]+.)+[\w-]+([\w- ./?%&=])*$").WithName(nameof(WinAgentSettingsUi.ScreenConnectUrl));
        // This timeout has a lower cap of 9999.
        RuleFor(model => model.ScreenSaveTimeOut.Value).GreaterThanOrEqualTo(0).LessThanOrEqualTo(9999).WithName(nameof(WinAgentSettingsUi.ScreenSaveTimeOut));
        RuleFor(model => model.LogAnalyticsUrl32.Value).Matches(@"^http(s)?://([\w-]+.)+[\w-]+([\w- ./?%&=])*$").WithName(nameof(WinAgentSettingsUi.LogAnalyticsUrl32));
        RuleFor(model => model.LogAnalyticsUrl64.Value).Matches(@"^http(s)?://([\w-]+.)+[\w-]+([\w- ./?%&=])*$").WithName(nameof(WinAgentSettingsUi.LogAnalyticsUrl64));
        RuleFor(model => model.AzureMonitorUrl.Value).Matches(@"^http(s)?://([\w-]+.)+[\w-]+([\w- ./?%&=])*$").WithName(nameof(WinAgentSettingsUi.AzureMonitorUrl));
        RuleFor(model => model.LogAnalyticsDependencyUrl.Value).Matches(@"^http(s)?://([\w-]+.)+[\w-]+([\w- ./?%&=])*$").WithName(nameof(WinAgentSettingsUi.LogAnalyticsDependencyUrl));
        RuleFor(model => model.LogAnalyticsRulesUrl.Value).Matches(@"^http(s)?://([\w-]+.)+[\w-]+([\w- ./?%&=])*$").WithName(nameof(WinAgentSettingsUi.LogAnalyticsRulesUrl));

        // The SLA rule runs only when a patch management object is present, so SLAForNumberOfDays
        // is never read from a null Value.
        When(model => model.WindowsPatchManagement.Value != null, () =>
        {
            RuleFor(model => model.WindowsPatchManagement.Value.SLAForNumberOfDays)
                .GreaterThanOrEqualTo(0)
                .LessThanOrEqualTo(99999)
                .WithName(nameof(WinAgentSettingsUi.WindowsPatchManagement));
        });

        // When rotation is on, the interval must be above 0, so 0 fails here. When rotation is
        // off, the interval is not checked.
        When(model => model.AutoRotateLocalAdminPassword.Value, () =>
        {
            RuleFor(model => model.AutoRotateLocalAdminPasswordInterval.Value)
                .GreaterThan(0)
                .LessThanOrEqualTo(99999)
                .WithName(nameof(WinAgentSettingsUi.AutoRotateLocalAdminPasswordInterval));
        });
    }
}

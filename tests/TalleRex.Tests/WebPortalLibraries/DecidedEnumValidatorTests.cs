using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using TalleRex.Core.WebPortal.Dto.Backup;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Organizations.Shared;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;
using TalleRex.Core.WebPortal.Validators.Backup;
using TalleRex.Core.WebPortal.Validators.HostingPlan;
using TalleRex.Core.WebPortal.Validators.Organizations.Shared;
using TalleRex.Core.WebPortal.Validators.Settings.Policies.Documentation;
using ScheduleTypeUi = TalleRex.Core.WebPortal.Dto.Organizations.Shared.ScheduleTypeUi;

namespace TalleRex.Tests.WebPortalLibraries;

/// <summary>
/// Validator families whose rules hang on enum members whose names were decided from their callers.
/// </summary>
public class DecidedEnumValidatorTests
{
    [Fact]
    public void BackupLocations_EachLocationRequiresItsOwnPath()
    {
        var validator = new BackupLocationsModelValidator();

        var serverDisk = validator.Validate(new BackupLocationsEntryUi { SelectedBackupLocation = BackupLocation.ServerDisk, SelectedSpacePath = "x" });
        var hostingSpace = validator.Validate(new BackupLocationsEntryUi { SelectedBackupLocation = BackupLocation.HostingSpace, ServerBackupPath = "x" });

        Assert.Equal(nameof(BackupLocationsEntryUi.ServerBackupPath), Assert.Single(serverDisk.Errors).PropertyName);
        Assert.Equal(nameof(BackupLocationsEntryUi.SelectedSpacePath), Assert.Single(hostingSpace.Errors).PropertyName);
    }

    [Fact]
    public void PhotosPolicy_ConnectionStringIsNeededOnlyWhenTheSettingsAreTheTenantsOwn()
    {
        var validator = new PhotosPolicyUiValidator();
        PhotosPolicyUi Policy(SettingsSource source) =>
            new() { PhotosEnabled = true, UseExistingBlobStorageConnectionString = false, Source = source };

        Assert.False(validator.Validate(Policy(SettingsSource.OverrideHost)).IsValid);
        Assert.True(validator.Validate(Policy(SettingsSource.platform)).IsValid);
    }

    [Fact]
    public void ProductPrice_UnitPricingChecksTheModelsPriceOtherSchemesTheTiers()
    {
        var validator = new ProductPriceEditModelValidator();
        ProductPriceEditModel Price(PricingSchemeUi scheme) =>
            new() { Name = "Monthly", Interval = 1, PricingScheme = scheme, QuantityIntervals = [] };

        var unit = validator.Validate(Price(PricingSchemeUi.UnitPricing));
        var volume = validator.Validate(Price(PricingSchemeUi.Volume));

        Assert.Contains(unit.Errors, e => e.PropertyName == nameof(ProductPriceEditModel.Price));
        Assert.True(volume.IsValid);
    }

    [Fact]
    public void SendReportSchedule_WeeklyNeedsADayAndMonthlyADayOfTheMonth()
    {
        var validator = new RunSendReportTaskUiModelValidator(new StringLocalizer<RunSendReportTaskUiModelValidator>(
            new ResourceManagerStringLocalizerFactory(Options.Create(new LocalizationOptions()), NullLoggerFactory.Instance)));

        var weekly = validator.Validate(new RunSendReportTaskUiModel
            { Schedule = ScheduleTypeUi.Weekly, WeekDays = ScheduleWeekDaysUi.None, MaxExecutionTimeInSeconds = 60 });
        var monthly = validator.Validate(new RunSendReportTaskUiModel
            { Schedule = ScheduleTypeUi.Monthly, WeekDays = ScheduleWeekDaysUi.None, MonthDay = 32, MaxExecutionTimeInSeconds = 60 });

        Assert.Equal(nameof(RunSendReportTaskUiModel.WeekDays), Assert.Single(weekly.Errors).PropertyName);
        Assert.Equal(nameof(RunSendReportTaskUiModel.MonthDay), Assert.Single(monthly.Errors).PropertyName);
    }
}

/*
 * Renders an editor for a cleanup settings object: a TaskSchedule child for its schedule, then a
 * grid of CheckBoxFor<bool> children, one per boolean cleanup option. Each child gets the current
 * value plus a callback that writes the new value straight back onto the same Settings instance,
 * so edits change the parent's object in place rather than producing a copy. OnInitialized
 * supplies a default object when none is passed, and BuildRenderTree draws nothing while Settings
 * is null. AddCheckBox is the shared helper that every checkbox row goes through.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components;

public class CleanupSettings : ComponentBase
{
    /// <summary>
    /// Whitespace text inserted between neighbouring checkboxes so the rendered markup keeps line
    /// breaks and indentation between them.
    /// </summary>
    private const string Separator = "\r\n        ";

    /// <summary>
    /// Mutated in place by the callbacks built in BuildRenderTree, so the caller's object reflects
    /// every edit without a reassignment.
    /// </summary>
    [Parameter]
    public CleanupSettingsUi Settings { get; set; }

    [Parameter]
    public EventCallback<CleanupSettingsUi> SettingsChanged { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    /// <summary>
    /// Runs once per component instance; when the parent passed no Settings, a default is created
    /// whose schedule starts at midnight of the current local date.
    /// </summary>
    protected override void OnInitialized()
    {
        if (Settings is null)
        {
            CleanupSettingsUi newCleanupSettingsUi;
            Settings = newCleanupSettingsUi = new CleanupSettingsUi()
            {
                TaskSchedule = new TaskScheduleUi()
                {
                    StartTime = DateTimeOffset.Now.Date
                }
            };
        }

        base.OnInitialized();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // A parent can still pass null on a later parameter update, after OnInitialized has run,
        // so rendering stops here instead of dereferencing a null object.
        if (Settings is null)
        {
            return;
        }

        // The schedule editor takes sequence numbers 0 to 3; its change callback replaces the
        // TaskSchedule reference rather than editing the old one.
        builder.OpenComponent<TaskSchedule>(0);
        builder.AddComponentParameter(1, "Disabled", Disabled);
        builder.AddComponentParameter(2, "Schedule", Settings.TaskSchedule);
        // Creating the callback with this as receiver makes Blazor re-render this component after
        // the assignment.
        builder.AddComponentParameter(3, "ScheduleChanged",
            EventCallback.Factory.Create<TaskScheduleUi>(this, value => Settings.TaskSchedule = value));
        builder.CloseComponent();

        // Sequence 4 to 5 belong to the grid container; the checkbox rows start at 7.
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "display-grid");

        // Each row takes six sequence numbers: AddCheckBox uses sequence to sequence+4 and the
        // separator uses sequence+5, so the next row starts at sequence+6 (7 to 11, then 12, then
        // 13). Sequence numbers must stay fixed per call site for the diff to match, so inserting
        // a row means renumbering every later call.
        AddCheckBox(builder, 7, () => Settings.TemporarySetupFiles, Settings.TemporarySetupFiles, value => Settings.TemporarySetupFiles = value);
        builder.AddMarkupContent(12, Separator);
        AddCheckBox(builder, 13, () => Settings.OldChkdskFiles, Settings.OldChkdskFiles, value => Settings.OldChkdskFiles = value);
        builder.AddMarkupContent(18, Separator);
        AddCheckBox(builder, 19, () => Settings.SetupLogFiles, Settings.SetupLogFiles, value => Settings.SetupLogFiles = value);
        builder.AddMarkupContent(24, Separator);
        AddCheckBox(builder, 25, () => Settings.MicrosoftDefenderAntivirus, Settings.MicrosoftDefenderAntivirus, value => Settings.MicrosoftDefenderAntivirus = value);
        builder.AddMarkupContent(30, Separator);
        AddCheckBox(builder, 31, () => Settings.DiagnosticDataViewerDatabaseFiles, Settings.DiagnosticDataViewerDatabaseFiles, value => Settings.DiagnosticDataViewerDatabaseFiles = value);
        builder.AddMarkupContent(36, Separator);
        AddCheckBox(builder, 37, () => Settings.DownloadedProgramFiles, Settings.DownloadedProgramFiles, value => Settings.DownloadedProgramFiles = value);
        builder.AddMarkupContent(42, Separator);
        AddCheckBox(builder, 43, () => Settings.TemporaryInternetFiles, Settings.TemporaryInternetFiles, value => Settings.TemporaryInternetFiles = value);
        builder.AddMarkupContent(48, Separator);
        AddCheckBox(builder, 49, () => Settings.SystemErrorMemoryDumpFiles, Settings.SystemErrorMemoryDumpFiles, value => Settings.SystemErrorMemoryDumpFiles = value);
        builder.AddMarkupContent(54, Separator);
        AddCheckBox(builder, 55, () => Settings.SystemErrorMinidumpFiles, Settings.SystemErrorMinidumpFiles, value => Settings.SystemErrorMinidumpFiles = value);
        builder.AddMarkupContent(60, Separator);
        AddCheckBox(builder, 61, () => Settings.WindowsErrorReports, Settings.WindowsErrorReports, value => Settings.WindowsErrorReports = value);
        builder.AddMarkupContent(66, Separator);
        AddCheckBox(builder, 67, () => Settings.BranchCache, Settings.BranchCache, value => Settings.BranchCache = value);
        builder.AddMarkupContent(72, Separator);
        AddCheckBox(builder, 73, () => Settings.DirectXShaderCache, Settings.DirectXShaderCache, value => Settings.DirectXShaderCache = value);
        builder.AddMarkupContent(78, Separator);
        AddCheckBox(builder, 79, () => Settings.DeliveryOptimizationFiles, Settings.DeliveryOptimizationFiles, value => Settings.DeliveryOptimizationFiles = value);
        builder.AddMarkupContent(84, Separator);
        AddCheckBox(builder, 85, () => Settings.LanguageResourcesFiles, Settings.LanguageResourcesFiles, value => Settings.LanguageResourcesFiles = value);
        builder.AddMarkupContent(90, Separator);
        AddCheckBox(builder, 91, () => Settings.RecycleBin, Settings.RecycleBin, value => Settings.RecycleBin = value);
        builder.AddMarkupContent(96, Separator);
        AddCheckBox(builder, 97, () => Settings.RetailDemoOfflineContent, Settings.RetailDemoOfflineContent, value => Settings.RetailDemoOfflineContent = value);
        builder.AddMarkupContent(102, Separator);
        AddCheckBox(builder, 103, () => Settings.TemporaryFiles, Settings.TemporaryFiles, value => Settings.TemporaryFiles = value);
        builder.AddMarkupContent(108, Separator);
        AddCheckBox(builder, 109, () => Settings.Thumbnails, Settings.Thumbnails, value => Settings.Thumbnails = value);
        builder.AddMarkupContent(114, Separator);
        AddCheckBox(builder, 115, () => Settings.UserFileHistory, Settings.UserFileHistory, value => Settings.UserFileHistory = value);
        builder.AddMarkupContent(120, Separator);
        AddCheckBox(builder, 121, () => Settings.CatalogFilesForContentIndexer, Settings.CatalogFilesForContentIndexer, value => Settings.CatalogFilesForContentIndexer = value);
        builder.AddMarkupContent(126, Separator);
        AddCheckBox(builder, 127, () => Settings.Downloads, Settings.Downloads, value => Settings.Downloads = value);
        builder.AddMarkupContent(132, Separator);
        AddCheckBox(builder, 133, () => Settings.OfflineFiles, Settings.OfflineFiles, value => Settings.OfflineFiles = value);
        builder.AddMarkupContent(138, Separator);
        AddCheckBox(builder, 139, () => Settings.WindowsUpgradeLogFiles, Settings.WindowsUpgradeLogFiles, value => Settings.WindowsUpgradeLogFiles = value);
        builder.AddMarkupContent(144, Separator);
        AddCheckBox(builder, 145, () => Settings.WindowsUpdateCleanup, Settings.WindowsUpdateCleanup, value => Settings.WindowsUpdateCleanup = value);

        // Closes the grid div opened at sequence 4, after the last row (145 to 149), which has no
        // trailing separator.
        builder.CloseElement();
    }

    /// <summary>
    /// Opens one checkbox component and fills its four parameters using sequence+1 to sequence+4,
    /// so callers must leave five consecutive sequence numbers free for it.
    /// </summary>
    private void AddCheckBox(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value, Action<bool> setValue)
    {
        builder.OpenComponent<CheckBoxFor<bool>>(sequence);
        // The expression names the bound property, while value carries its current state; both
        // must refer to the same property for the row to be consistent.
        builder.AddComponentParameter(sequence + 1, "For", field);
        builder.AddComponentParameter(sequence + 2, "Disabled", Disabled);
        builder.AddComponentParameter(sequence + 3, "Value", value);
        // Wrapping setValue with this as receiver re-renders this component after a toggle, so
        // Disabled and other rows pick up the changed Settings.
        builder.AddComponentParameter(sequence + 4, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
        builder.CloseComponent();
    }
}

/*
 * Renders a table of the restore points of one backup copy on one device and serves as the details
 * row of the copy table. The table uses GetRestorePoints as its data source, which calls the
 * injected dashboard controller with the DeviceId and CopyId parameters. The Type and IsCorrupted
 * cells show localized text in place of the raw values.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.VeeamBackupsDashboard;

public class VmObjectCopyRestorePoints : ComponentBase
{
    //Properties
    [Parameter] public int CopyId { get; set; }
    [Parameter] public int DeviceId { get; set; }
    
    
    //Dependency Injection
    [Inject] private IJSRuntime JS { get; set; }
    [Inject] private IVeeamBackupsDashboardController VeeamBackupsProxy { get; set; }

    //Render
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Components.SimpleTable.SimpleTable<BackupRestorePointUi>>(0);
        builder.AddComponentParameter(1, "Title", LocalizationHelper.Localize(this, "Restore Points"));
        builder.AddComponentParameter(2, "Data", new Func<Task<BackupRestorePointUi[]>>(GetRestorePoints));
        builder.AddComponentParameter(3, "DefaultOrderByAsc", (Expression<Func<BackupRestorePointUi, object>>)(x => x.ObjectName));
        builder.AddAttribute(4, "Columns", (RenderFragment)(columns =>
        {
            AddColumn<BackupRestorePointUi>(columns, 5, x => x.CreationTime);
            // The cell text is looked up under a key built from the value with a fixed prefix, so
            // every type the controller returns needs a matching localization entry.
            AddColumn<BackupRestorePointUi>(columns, 8, x => x.Type, context => cell =>
            {
                cell.AddContent(11, LocalizationHelper.Localize(this, $"RestorePointType.{context.Type}"));
            });
            AddColumn<BackupRestorePointUi>(columns, 13, x => x.IsCorrupted, context => cell =>
            {
                // A value of false gives the key RestorePointStatus.False, because the
                // interpolation uses the value's string form.
                cell.AddContent(16, LocalizationHelper.Localize(this, $"RestorePointStatus.{context.IsCorrupted}"));
            });
        }));
        builder.CloseComponent();
    }
    /// <summary>
    /// Uses sequence through sequence + 2, so the columns start at 5, 8 and 13. Cell content is
    /// written by the fragment's own builder, so 11 and 16 do not clash with the column numbers.
    /// </summary>
    private static void AddColumn<TItem>(RenderTreeBuilder builder, int sequence, Expression<Func<TItem, object>> field, RenderFragment<TItem> childContent = null)
    {
        builder.OpenComponent<Components.SimpleTable.SimpleColumn<TItem>>(sequence);
        builder.AddComponentParameter(sequence + 1, "Field", field);
        if (childContent is not null) builder.AddAttribute(sequence + 2, "ChildContent", childContent);
        builder.CloseComponent();
    }

    //Override
    protected override async Task OnInitializedAsync()
    {
        // Any exception from base initialization is shown as a toast instead of being thrown to
        // the renderer.
        try { await base.OnInitializedAsync(); }
        catch (Exception x) { await ErrorHelper.ToastError(JS, x); }
    }
    protected async Task<BackupRestorePointUi[]> GetRestorePoints()
    {
        // Reads the parameters at call time, so it uses the DeviceId and CopyId the parent last
        // passed.
        return await VeeamBackupsProxy.GetBackupReportCopyRestorePoints(DeviceId, CopyId);
    }
}

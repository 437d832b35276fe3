/*
 * Shows a modal dialog that lists the backup copies of one object on one device, with a
 * restore-point sub-table under each row. The component must render once so the dialog reference
 * is captured before a caller runs Open with the device, object and result filter. Open stores
 * these values, marks the dialog as shown and re-renders, so the table appears and loads its rows
 * through GetCopies from the injected dashboard controller. Closing the dialog clears the flag,
 * which removes the table until the next Open.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.VeeamBackupsDashboard;

public class VmObjectCopyModal : ComponentBase
{
    //Fields
    private Components.FormControls.ModalDialog _modal;
    /// <summary>
    /// Controls the dialog body: while false the body renders nothing, so no table exists and no
    /// copy rows are requested.
    /// </summary>
    private bool _isShown;
    private int _deviceId;
    private int _objectId;
    /// <summary>
    /// Optional result filter passed unchanged to the controller, so a null value is forwarded as
    /// null.
    /// </summary>
    private BackupReportEventResultTypeUi? _result;
    /// <summary>
    /// Set by the reference capture on the table and used by the link buttons to expand a row's
    /// details.
    /// </summary>
    private Components.SimpleTable.SimpleTable<VeeamReportObjectCopyRow> _table;

    //Dependency Injection
    [Inject] private IVeeamBackupsDashboardController VeeamBackupsProxy { get; set; }
    [Inject] private IJSRuntime JS { get; set; }

    //Render
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Components.FormControls.ModalDialog>(0);
        builder.AddComponentParameter(1, "ShowOkButton", false);
        builder.AddComponentParameter(2, "OnClosed", EventCallback.Factory.Create(this, OnClosed));
        builder.AddComponentParameter(3, "Width", "1024px");
        builder.AddAttribute(4, "Header", (RenderFragment)(header =>
        {
            header.AddContent(5, LocalizationHelper.Localize(this, "Header"));
        }));
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
        {
            // The table leaves the render tree whenever this flag is false, so each Open after a
            // close builds a new table that asks for rows with the current device, object and
            // result.
            if (!_isShown) return;

            content.OpenComponent<Components.SimpleTable.SimpleTable<VeeamReportObjectCopyRow>>(7);
            content.AddComponentParameter(8, "Title", LocalizationHelper.Localize(this, "Header"));
            // The table gets a delegate rather than rows, so GetCopies reads the fields at the
            // moment the table calls it.
            content.AddComponentParameter(9, "Data", new Func<Task<VeeamReportObjectCopyRow[]>>(GetCopies));
            content.AddComponentParameter(10, "DefaultOrderByAsc", (Expression<Func<VeeamReportObjectCopyRow, object>>)(x => x.JobName));
            content.AddAttribute(11, "Columns", (RenderFragment)(columns =>
            {
                // Sequence numbers step by at least three because AddColumn uses sequence,
                // sequence + 1 and sequence + 2. The column at 22 also reserves 25 to 28 for its
                // cell content, so the next column starts at 30.
                AddColumn<VeeamReportObjectCopyRow>(columns, 12, x => x.JobName, filterable: true);
                AddColumn<VeeamReportObjectCopyRow>(columns, 16, x => x.JobIsRunning);
                AddColumn<VeeamReportObjectCopyRow>(columns, 19, x => x.LastBackupDate);
                AddColumn<VeeamReportObjectCopyRow>(columns, 22, x => x.ValidRestorePointsCountStr, childContent: context => cell =>
                {
                    cell.OpenComponent<Components.FormControls.LinkButton>(25);
                    // Clicking the restore-point count toggles this row's details row, which the
                    // Details fragment fills.
                    cell.AddComponentParameter(26, "OnClick", EventCallback.Factory.Create(this, () => { _table.ToggleDetailsRow(context); }));
                    cell.AddAttribute(27, "ChildContent", (RenderFragment)(link =>
                    {
                        link.AddContent(28, context?.ValidRestorePointsCountStr);
                    }));
                    cell.CloseComponent();
                });
                AddColumn<VeeamReportObjectCopyRow>(columns, 30, x => x.FullBackupIsOk);
                AddColumn<VeeamReportObjectCopyRow>(columns, 33, x => x.LastBackupIsOk);
                AddColumn<VeeamReportObjectCopyRow>(columns, 36, x => x.LastBackupDateIsOk);
                AddColumn<VeeamReportObjectCopyRow>(columns, 39, x => x.RestorePointsCountIsOk);
                AddColumn<VeeamReportObjectCopyRow>(columns, 42, x => x.LastJobSessionReason, filterable: true);
            }));
            // Each expanded row gets its own restore-point component built from that row's
            // DeviceId and copy Id.
            content.AddAttribute(45, "Details", (RenderFragment<VeeamReportObjectCopyRow>)(context => details =>
            {
                details.OpenComponent<VmObjectCopyRestorePoints>(46);
                details.AddComponentParameter(47, "DeviceId", context.DeviceId);
                details.AddComponentParameter(48, "CopyId", context.Id);
                details.CloseComponent();
            }));
            content.AddComponentReferenceCapture(49, value => _table = (Components.SimpleTable.SimpleTable<VeeamReportObjectCopyRow>)value);
            content.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(50, value => _modal = (Components.FormControls.ModalDialog)value);
        builder.CloseComponent();
    }
    private static void AddColumn<TItem>(RenderTreeBuilder builder, int sequence, Expression<Func<TItem, object>> field, bool? filterable = null, RenderFragment<TItem> childContent = null)
    {
        builder.OpenComponent<Components.SimpleTable.SimpleColumn<TItem>>(sequence);
        builder.AddComponentParameter(sequence + 1, "Field", field);
        // Filterable is sent only when the caller gives it, so otherwise the column keeps the
        // table's own default.
        if (filterable.HasValue) builder.AddComponentParameter(sequence + 2, "Filterable", filterable.Value);
        if (childContent is not null) builder.AddAttribute(sequence + 2, "ChildContent", childContent);
        builder.CloseComponent();
    }
    
    //Methods
    public async Task Open(int deviceId, int objectId, BackupReportEventResultTypeUi? result)
    {
        // The spinner is disposed in the finally block even if opening the dialog throws, and a
        // null spinner is skipped.
        var spinner = await JsHelper.ShowSpinner(JS);
        try
        {
            //Set the properties
            _deviceId = deviceId;
            // These fields are set before _isShown, so the table created by the next render reads
            // the new values.
            _objectId = objectId;
            _result = result;
            
            //Indicate the dialog is shown
            _isShown = true;
            
            //Open Dialog
            await _modal.OpenDialog();
            // Re-renders so the body, now with _isShown true, adds the table.
            StateHasChanged();   
        }
        finally
        {
            if (spinner is not null) await spinner.DisposeAsync();
        }
    }
    private async Task<VeeamReportObjectCopyRow[]> GetCopies()
    {
        return await VeeamBackupsProxy.GetBackupReportObjectCopies(_deviceId, _objectId, _result);
    }
    /// <summary>
    /// Runs from the dialog's OnClosed callback, and the next render then removes the table.
    /// </summary>
    private void OnClosed() { _isShown = false; }
}

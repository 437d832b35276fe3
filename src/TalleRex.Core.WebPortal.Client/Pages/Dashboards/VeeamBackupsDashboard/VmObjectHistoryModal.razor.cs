/*
 * A modal dialog that shows the history rows of one backup object for a given device and date.
 * Open stores the three query values, marks the dialog as shown and opens it. While shown, the
 * dialog body holds a table whose data delegate fetches rows from the injected controller using
 * those stored values. Closing clears the flag, so the table leaves the render tree until the next
 * Open.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Pages.Dashboards;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Threading.Tasks;


namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.VeeamBackupsDashboard
{
    public class VmObjectHistoryModal : ComponentBase
    {
        private TalleRex.Core.WebPortal.Components.FormControls.ModalDialog _modal;
        /// <summary>
        /// Gates the dialog body: set in Open and cleared in OnClosed.
        /// </summary>
        private bool _isShown;
        /// <summary>
        /// Query arguments written by Open and read later by GetDataSource when the table asks for
        /// its rows.
        /// </summary>
        private int _deviceId;
        private Guid _objectId;
        private DateTime _date;
        private TalleRex.Core.WebPortal.Components.SimpleTable.SimpleTable<VeeamReportObjectHistoryRow> _table;

        [Inject]
        private IVeeamBackupsDashboardController VeeamBackupsProxy { get; set; }
        [Inject] private IJSRuntime JS { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ModalDialog>(0);
            builder.AddComponentParameter(1, "ShowOkButton", false);
            // Created with this component as receiver, so after OnClosed runs, this component
            // re-renders and drops the table.
            builder.AddComponentParameter(2, "OnClosed", EventCallback.Factory.Create(this, OnClosed));
            builder.AddComponentParameter(3, "Width", "1024px");
            builder.AddAttribute(4, "Header", (RenderFragment)(header =>
                header.AddContent(5, LocalizationHelper.Localize(this, "Header", null))));
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
            {
                // Keeps the body empty until Open; after a close, the table is built anew on the
                // next Open.
                if (!_isShown)
                    return;

                content.OpenComponent<SimpleTable<VeeamReportObjectHistoryRow>>(7);
                content.AddComponentParameter(8, "Title", LocalizationHelper.Localize(this, "Header", null));
                // Only the delegate is passed here; the table decides when to call it.
                content.AddComponentParameter(9, "Data", new Func<Task<VeeamReportObjectHistoryRow[]>>(GetDataSource));
                content.AddComponentParameter(10, "DefaultOrderByDesc", (Expression<Func<VeeamReportObjectHistoryRow, object>>)(x => x.Date));
                // Each AddColumn call uses up to three sequence numbers from its start value, so
                // the start values are spaced apart to avoid clashes; for example, 33 takes 33, 34
                // and 35.
                content.AddAttribute(11, "Columns", (RenderFragment)(columns =>
                {
                    AddColumn(columns, 12, x => x.Date);
                    AddColumn(columns, 15, x => x.SuccessCopiesCountStr);
                    AddColumn(columns, 18, x => x.WarningCopiesCount);
                    AddColumn(columns, 21, x => x.ErrorCopiesCount);
                    AddColumn(columns, 24, x => x.LastBackupDate);
                    AddColumn(columns, 27, x => x.NumberOfDaysSinceLastSeen);
                    AddColumn(columns, 30, x => x.NumberOfDaysSinceLastBackup);
                    AddColumn(columns, 33, x => x.ResultStr, true);
                    AddColumn(columns, 37, x => x.ReasonStr, true);
                    AddColumn(columns, 41, x => x.Notes, true);
                    AddColumn(columns, 45, x => x.StatusStr, true);
                }));
                content.AddComponentReferenceCapture(48, value => _table = (SimpleTable<VeeamReportObjectHistoryRow>)value);
                content.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(49, value => _modal = (ModalDialog)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// A null filterable leaves the Filterable parameter unset, so the column keeps its own
        /// default.
        /// </summary>
        private static void AddColumn(RenderTreeBuilder builder, int sequence, Expression<Func<VeeamReportObjectHistoryRow, object>> field, bool? filterable = null)
        {
            builder.OpenComponent<SimpleColumn<VeeamReportObjectHistoryRow>>(sequence);
            builder.AddComponentParameter(sequence + 1, "Field", field);
            if (filterable.HasValue)
                builder.AddComponentParameter(sequence + 2, "Filterable", filterable.Value);
            builder.CloseComponent();
        }

        public async Task Open(int deviceId, Guid objectId, DateTime date)
        {
            // The spinner is disposed when the method returns, after the dialog has opened.
            await using var spinner = await JsHelper.ShowSpinner(JS);

            _deviceId = deviceId;
            _objectId = objectId;
            _date = date;
            // The flag is set before the dialog opens, and StateHasChanged then re-renders this
            // component so the body includes the table.
            _isShown = true;
            await _modal.OpenDialog();
            StateHasChanged();
        }

        private async Task<VeeamReportObjectHistoryRow[]> GetDataSource()
        {
            var result = await VeeamBackupsProxy.GetBackupReportObjectHistory(_deviceId, _objectId, _date);
            return result;
        }

        private void OnClosed()
        {
            // Runs through the dialog's OnClosed callback; the re-render that follows removes the
            // table.
            _isShown = false;
        }
    }
}

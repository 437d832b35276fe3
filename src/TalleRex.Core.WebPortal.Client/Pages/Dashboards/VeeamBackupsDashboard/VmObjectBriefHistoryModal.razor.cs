/*
 * Shows a modal with brief backup history rows for one object on one device at one date. Open
 * stores the device, object and date, sets _isShown and opens the dialog. GetDataSource reads
 * those stored fields whenever it is called, so Open has to set them first. OnClosed clears only
 * the shown flag.
 */
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.VeeamBackupsDashboard
{
    // ReSharper disable once PartialTypeWithSinglePart
    public partial class VmObjectBriefHistoryModal
    {
        [Inject]
        private IVeeamBackupsDashboardController VeeamBackupsProxy { get; set; }

        [Inject]
        private IJSRuntime JS { get; set; }

        /* REFERENCES */

        private ModalDialog _modal;
        private bool _isShown;
        private int _deviceId;
        private Guid _objectId;
        private DateTime _date;
        private SimpleTable<VeeamReportObjectBriefHistoryRow> _table;

        /* PUBLIC METHODS */

        public async Task Open(int deviceId, Guid objectId, DateTime date)
        {
            var spinner = await JsHelper.ShowSpinner(JS);
            try
            {
                _deviceId = deviceId;
                _objectId = objectId;
                _date = date;
                // The flag is set before the dialog opens, and only OnClosed clears it.
                _isShown = true;
                await _modal.OpenDialog();
                StateHasChanged();
            }
            finally
            {
                if (spinner != null) await spinner.DisposeAsync();
            }
        }

        /* PRIVATE METHODS */

        private async Task<VeeamReportObjectBriefHistoryRow[]> GetDataSource()
        {
            // Uses the device, object and date that the last Open call stored. Before any Open
            // these are still 0, Guid.Empty and DateTime.MinValue.
            var result = await VeeamBackupsProxy.GetBackupReportBriefHistory(_deviceId, _objectId, _date);
            return result;
        }

        private void OnClosed()
        {
            // The stored device, object and date stay in place until the next Open overwrites
            // them.
            _isShown = false;
        }
    }
}

/*
 * Code-behind for a Blazor component that lists DNS records for a server, a service or a package,
 * and lets the user add, edit and delete them. GetGlobalDNSRecords supplies the table rows. The
 * open methods store the target record or id in a field, then show either a modal or an inline
 * form. The save and delete handlers call the form or the controller, reload the table, and report
 * any exception as an error toast. The table, modal and form reference fields must be non-null
 * before these handlers use them.
 */
namespace TalleRex.Core.WebPortal.Client.Shared.Server;

using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Components.FormControls;
using Components.FormControls.Button;
using Components.FormControls.EditForm;
using Components.Helpers;
using Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Server;
using TalleRex.Core.WebPortal.Shared.Helpers;

#pragma warning disable

public partial class GlobalDNSRecords : ComponentBase
{

    [Inject] private IJSRuntime JS { get; set; }
    [Inject] private IServerController ServerController { get; set; }


    /// <summary>
    ///  Serverid for DNS records, set -1 if it packege DNS records
    /// </summary>
    [Parameter]
    public int ServerId { get; set; } = -1;

    /// <summary>
    /// Optional parameter, if set, will be used to filter DNS records by RP
    /// </summary>
    [Parameter]
    public int PackageId { get; set; } = 0;

    /// <summary>
    /// Optional parameter, if set, will be used to filter DNS records related to the service
    /// </summary>
    [Parameter]
    public int ServiceId { get; set; } = 0;

    [Parameter]
    public bool OpenInModal { get; set; } = true;

    [Parameter]
    public bool ShowInPanel { get; set; } = false;

    [Parameter]
    public bool IsServiceDnsRecordsByPackageId { get; set; } = false;

    [Parameter]
    public string BackButtonRedirectUrl { get; set; }


    private ISimpleTable _table;
    private ModalDialog _deleteDNSRecordModal;
    private ModalDialog _addEditDNSRecordModal;
    private AddEditDnsRecord _addEditDnsRecordForm;
    private GlobalDnsRecordUi _globalDnsRecord;
    /// <summary>
    /// Carries the id from OpenDeleteDNSRecordModal to DeleteDNSRecord across the confirmation
    /// dialog.
    /// </summary>
    private int _dnsRecordIdForDelete;
    /// <summary>
    /// Shows the inline add/edit form when OpenInModal is false; it is cleared only after a
    /// successful inline save.
    /// </summary>
    private bool _isAddEditFormVisible = false;

    /// <summary>
    /// Init Dns Records table Data
    /// </summary>
    private async Task<GlobalDnsRecordUi[]> GetGlobalDNSRecords()
    {
        try
        {
            // The first matching branch wins: package service records only when the flag is set,
            // then ServiceId, ServerId, PackageId. For example, ServerId 5 with PackageId 3 and
            // the flag off queries by server. Both the ServerId default of -1 and 0 skip the
            // server branch.
            if (IsServiceDnsRecordsByPackageId && PackageId > 0)
            {
                return await ServerController.GetServiceDnsRecordsByPackageId(PackageId, ResourceGroupsUi.Web);
            }
            else if (ServiceId > 0)
            {
                return await ServerController.GetGlobalDnsRecordsByServiceId(ServiceId);
            }
            else if (ServerId > 0)
            {
                return await ServerController.GetGlobalDnsRecordsByServerId(ServerId);
            } 
            else if (PackageId > 0)
            {
                return await ServerController.GetGlobalDnsRecordsByPackageId(PackageId);
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }

        // Reached when no filter id is positive or a call throws, so the table gets no rows
        // instead of an exception.
        return [];
    }

    private async Task ModalAddEditDnsRecord()
    {
        try
        {
            _addEditDNSRecordModal.SetInProcess(true);
            await _addEditDnsRecordForm?.SaveDnsRecord();
            await _table.Reload();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
        finally
        {
            _addEditDNSRecordModal.SetInProcess(false);
            // Closing happens in finally, so the dialog also closes after a failed save, once the
            // error toast has shown.
            await _addEditDNSRecordModal.Close();
        }
    }

    private async Task FormAddEditDnsRecord()
    {
        GlobalSpinner spinner = await JsHelper.ShowSpinner(JS);
        try
        {
            // A missing form falls back to a completed task, so the success toast and reload still
            // run.
            await (_addEditDnsRecordForm?.SaveDnsRecord() ?? Task.CompletedTask);
            await JsHelper.ToastSuccess(JS);
            await _table.Reload();
            // Runs only if the save and reload succeed; after an exception the inline form stays
            // visible.
            _isAddEditFormVisible = false;
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
        finally
        {
            if (spinner != null)
            {
                // Disposed in finally so the spinner is released whether the save succeeded or
                // failed.
                await spinner.DisposeAsync();
            }
        }
    }

    private async Task DeleteDNSRecord()
    {
        try
        {
            _deleteDNSRecordModal.SetInProcess(true);
            // Uses the id stored by OpenDeleteDNSRecordModal, so that method must run first.
            await ServerController.DeleteDnsRecord(_dnsRecordIdForDelete);
            await _table.Reload();
            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<GlobalDNSRecords>(this, "DeleteDNSRecordSuccess"));
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
        finally
        {
            _deleteDNSRecordModal.SetInProcess(false);
            await _deleteDNSRecordModal.Close();
        }
    }

    private async Task OpenAddEditDnsRecordForm(GlobalDnsRecordUi dnsRecord)
    {
        if (dnsRecord == null)
        {
            // A new record gets each positive context id, type A, and empty name and data. Ids
            // that are not positive keep the record's defaults.
            _globalDnsRecord = new GlobalDnsRecordUi();
            if (ServerId > 0)
            {
                _globalDnsRecord.ServerId = ServerId;
            }

            if (ServiceId > 0)
            {
                _globalDnsRecord.ServiceId = ServiceId;
            }

            if (PackageId > 0)
            {
                _globalDnsRecord.PackageId = PackageId;
            }

            _globalDnsRecord.RecordType = DnsRecordType.A;
            _globalDnsRecord.RecordName = string.Empty;
            _globalDnsRecord.RecordData = string.Empty;
        }
        else
        {
            _globalDnsRecord = dnsRecord;
        }

        // OpenInModal picks the dialog; otherwise the inline form is shown via
        // _isAddEditFormVisible.
        if (OpenInModal)
        {
            await _addEditDNSRecordModal.OpenDialog();
        }
        else
        {
            _isAddEditFormVisible = true;
        }
    }

    private async Task OpenDeleteDNSRecordModal(int dnsRecordId)
    {
        _dnsRecordIdForDelete = dnsRecordId;
        await _deleteDNSRecordModal.OpenDialog();
    }

    private string GetAddEditModalTitle()
    {
        // RecordId 0 gives the add title and a positive id gives the edit title. A null record or
        // a negative id gives an empty string.
        return _globalDnsRecord?.RecordId switch
        {
            0 => LocalizationHelper.Localize<GlobalDNSRecords>(this, "AddDNSRecordTitle"),
            > 0 => LocalizationHelper.Localize<GlobalDNSRecords>(this, "EditDNSRecordTitle"),
            _ => string.Empty
        };
    }
}

/*
 * Blazor component logic for the DNS records of a website being added: it loads global records
 * once at initialization and lets the user add, edit or delete records through two modal dialogs.
 * The Open* methods fill shared state (_dnsRecordWrapper, _dnsRecordDto, _isRecordAddMode,
 * _dnsRecordForDelete) before a dialog opens, and AddEditDNSRecord or DeleteDNSRecord read that
 * state when the dialog confirms. Changes go to the in-memory list _dnsRecords and are mirrored
 * into the parent's WebsiteDnsRecords list, then the table is reloaded; add, edit and delete make
 * no server call here.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Dto.Server;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Add;

public partial class DnsRecords : ComponentBase
{
    /// <summary>
    /// Defaults to -1 so it fails the positive-id check in GetGlobalDNSRecords unless the parent
    /// sets it.
    /// </summary>
    [Parameter] public int ServerId { get; set; } = -1;
    [Parameter] public int ServiceId { get; set; }
    [Parameter] public int PackageId { get; set; }
    [Parameter] public bool ShowInPanel { get; set; }
    [Parameter] public bool IsServiceDNSRecordsByPackageId { get; set; }
    [Parameter] public List<DnsRecordUi>? WebsiteDnsRecords { get; set; }
    [Inject] private IStringLocalizer<DnsRecordType> DnsRecordTypeLoc { get; set; } = null!;
    [Inject] private IJSRuntime JS { get; set; } = null!;
    [Inject] private IServerController ServerController { get; set; } = null!;

    private ISimpleTable? _table;
    private ModalDialog? _deleteDNSRecordModal;
    private ModalDialog? _addEditDNSRecordModal;
    private DnsRecordWrapper? _dnsRecordWrapper;
    private DnsRecordWrapper? _dnsRecordForDelete;
    private DnsRecordDto? _dnsRecordDto;
    private List<DnsRecordWrapper>? _dnsRecords;
    private bool _isRecordAddMode;

    /// <summary>
    /// Built again on every access; SaveAbleTxt, Nothing and Url are left out, and each label is
    /// the localized text keyed by the enum member's name.
    /// </summary>
    private IReadOnlyList<DropdownSelectorItem<DnsRecordType?>> DnsRecordTypeItems =>
        Enum.GetValues<DnsRecordType>()
            .Where(static recordType => recordType != DnsRecordType.SaveAbleTxt
                                        && recordType != DnsRecordType.Nothing
                                        && recordType != DnsRecordType.Url)
            .Select(recordType => new DropdownSelectorItem<DnsRecordType?>(
                recordType,
                DnsRecordTypeLoc[recordType.ToString()]))
            .ToArray();

    protected override async Task OnInitializedAsync()
    {
        GlobalDnsRecordUi[] dnsRecords = await GetGlobalDNSRecords();
        // Each loaded record becomes a wrapper flagged IsGlobal; a null RecordType becomes the
        // enum's default value, and FullRecordData is used as the record data.
        _dnsRecords = dnsRecords.Select(static record => new DnsRecordWrapper
        {
            DnsRecord = new DnsRecordUi
            {
                RecordName = record.RecordName,
                RecordType = record.RecordType.GetValueOrDefault(),
                RecordData = record.FullRecordData,
                MxPriority = record.MxPriority,
                SrvPriority = record.SrvPriority,
                SrvPort = record.SrvPort,
                SrvWeight = record.SrvWeight
            },
            IsGlobal = true
        }).ToList();
    }

    /// <summary>
    /// Picks one source by priority: package-based service records when the flag is set and
    /// PackageId is positive, else ServiceId, ServerId, then PackageId, taking the first positive
    /// id. For example ServiceId 5 with ServerId 3 loads by service id 5. With no positive id, or
    /// after a failed call has shown an error toast, it returns an empty array.
    /// </summary>
    private async Task<GlobalDnsRecordUi[]> GetGlobalDNSRecords()
    {
        try
        {
            if (IsServiceDNSRecordsByPackageId && PackageId > 0)
            {
                return await ServerController.GetServiceDnsRecordsByPackageId(PackageId, ResourceGroupsUi.Web);
            }

            if (ServiceId > 0)
            {
                return await ServerController.GetGlobalDnsRecordsByServiceId(ServiceId);
            }

            if (ServerId > 0)
            {
                return await ServerController.GetGlobalDnsRecordsByServerId(ServerId);
            }

            if (PackageId > 0)
            {
                return await ServerController.GetGlobalDnsRecordsByPackageId(PackageId);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, timeoutMs: 5000);
        }

        return [];
    }

    private async Task AddEditDNSRecord()
    {
        // Null means no add/edit dialog was prepared, so there is nothing to save.
        if (_dnsRecordWrapper == null)
        {
            return;
        }

        try
        {
            _addEditDNSRecordModal!.SetInProcess(true);

            // Copies the dialog's values onto the wrapper's record; in edit mode the wrapper is
            // the object passed to OpenAddEditDNSRecordModal, so the edit changes that object in
            // place and no copy is added.
            _dnsRecordWrapper.DnsRecord.RecordType = _dnsRecordDto!.RecordType.GetValueOrDefault();
            _dnsRecordWrapper.DnsRecord.RecordName = _dnsRecordDto.RecordName;
            _dnsRecordWrapper.DnsRecord.RecordData = _dnsRecordDto.RecordData;
            _dnsRecordWrapper.DnsRecord.MxPriority = _dnsRecordDto.MxPriority;
            _dnsRecordWrapper.DnsRecord.SrvPriority = _dnsRecordDto.SrvPriority;
            _dnsRecordWrapper.DnsRecord.SrvWeight = _dnsRecordDto.SrvWeight;
            _dnsRecordWrapper.DnsRecord.SrvPort = _dnsRecordDto.SrvPort;

            if (_isRecordAddMode)
            {
                // In add mode the same DnsRecordUi instance goes into both lists, and IsGlobal
                // false marks it as a record the user added.
                var localDnsRecord = new DnsRecordWrapper
                {
                    DnsRecord = _dnsRecordWrapper.DnsRecord,
                    IsGlobal = false
                };

                // The null-conditional calls skip a list that is null instead of throwing.
                _dnsRecords?.Add(localDnsRecord);
                WebsiteDnsRecords?.Add(localDnsRecord.DnsRecord);
                await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<DnsRecords>(this, "AddDNSRecordSuccess"), timeout: 5000);
            }
            else
            {
                await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<DnsRecords>(this, "UpdateDNSRecordSuccess"), timeout: 5000);
            }

            // Reloads from the first row so the table shows the changed list.
            await _table!.Reload(reloadFromZero: true);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, timeoutMs: 5000);
        }
        finally
        {
            // Runs on success and failure alike, so the dialog never stays busy or open after a
            // save attempt.
            _addEditDNSRecordModal!.SetInProcess(false);

            await _addEditDNSRecordModal.Close();
        }
    }

    private async Task DeleteDNSRecord()
    {
        try
        {
            _deleteDNSRecordModal!.SetInProcess(true);

            // Removes the record chosen in OpenDeleteDNSRecordModal from the local list and from
            // the parent's list.
            _dnsRecords?.Remove(_dnsRecordForDelete!);
            WebsiteDnsRecords?.Remove(_dnsRecordForDelete!.DnsRecord);

            await _table!.Reload(reloadFromZero: true);

            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<DnsRecords>(this, "DeleteDNSRecordSuccess"), timeout: 5000);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, timeoutMs: 5000);
        }
        finally
        {
            _deleteDNSRecordModal!.SetInProcess(false);

            await _deleteDNSRecordModal.Close();
        }
    }

    /// <summary>
    /// A null argument means add mode: a fresh wrapper, and a form preset to type A with empty name
    /// and data. Otherwise the form gets a separate DTO copy, so the record itself only changes
    /// when AddEditDNSRecord runs.
    /// </summary>
    private async Task OpenAddEditDNSRecordModal(DnsRecordWrapper? dnsRecord)
    {
        if (dnsRecord == null)
        {
            _isRecordAddMode = true;
            _dnsRecordWrapper = new DnsRecordWrapper();
            _dnsRecordDto = new DnsRecordDto
            {
                RecordType = DnsRecordType.A,
                RecordName = string.Empty,
                RecordData = string.Empty
            };
        }
        else
        {
            _dnsRecordWrapper = dnsRecord;
            _dnsRecordDto = new DnsRecordDto
            {
                RecordType = dnsRecord.DnsRecord.RecordType,
                RecordName = dnsRecord.DnsRecord.RecordName,
                RecordData = dnsRecord.DnsRecord.RecordData,
                MxPriority = dnsRecord.DnsRecord.MxPriority ?? 0,
                SrvPriority = dnsRecord.DnsRecord.SrvPriority ?? 0,
                SrvWeight = dnsRecord.DnsRecord.SrvWeight ?? 0,
                SrvPort = dnsRecord.DnsRecord.SrvPort ?? 0
            };
            _isRecordAddMode = false;
        }

        await _addEditDNSRecordModal!.OpenDialog();
    }

    private async Task OpenDeleteDNSRecordModal(DnsRecordWrapper dnsRecordWrapper)
    {
        // Kept for DeleteDNSRecord, which runs when the user confirms the dialog.
        _dnsRecordForDelete = dnsRecordWrapper;

        await _deleteDNSRecordModal!.OpenDialog();
    }

    private string GetAddEditModalTitle()
    {
        return _isRecordAddMode
            ? LocalizationHelper.Localize<DnsRecords>(this, "AddDNSRecordTitle")
            : LocalizationHelper.Localize<DnsRecords>(this, "EditDNSRecordTitle");
    }

    private string GetRecordDataLabel()
    {
        // The label follows the selected type, for example A shows the IPv4 label; a null form or
        // any other type falls back to the generic record data label.
        return _dnsRecordDto?.RecordType switch
        {
            DnsRecordType.A => LocalizationHelper.Localize<DnsRecords>(this, "IpV4"),
            DnsRecordType.AAAA => LocalizationHelper.Localize<DnsRecords>(this, "IpV6"),
            DnsRecordType.SRV => LocalizationHelper.Localize<DnsRecords>(this, "HostOffer"),
            _ => LocalizationHelper.Localize<DnsRecords>(this, "RecordData")
        };
    }
}

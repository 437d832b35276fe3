/*
 * Code-behind for a modal dialog that adds, edits or deletes one DNS record of a domain.
 * OnInitializedAsync loads the domain name and the package's DNS provider, then shapes the record
 * type list: NS is removed for Cloudflare or Azure, and extra types are added for Cloudflare
 * before the list is sorted. ShowAsync or ShowAddPrefilledAsync resets the dialog state from a
 * record and opens the modal. SaveAsync validates the record, normalises it and sends it to either
 * the registrar or the DNS controller. For Cloudflare, the proxied flag and structured record
 * options live as JSON in RecordText, which the helper methods near the end read and rebuild.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Validators.Attributes;
using System.ComponentModel.DataAnnotations;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains.DnsRecords.Components;

public partial class EditRecordDialog
{
    [Inject] protected IStringLocalizer<EditRecordDialog> Loc { get; set; } = null!;
    /// <summary>
    /// Ordinary zone records go through DomainDnsController and registrar records through
    /// DomainRegistrarController; SaveAsync picks one by _isRegistrarRecord.
    /// </summary>
    [Inject] protected IDomainDnsController DomainDnsController { get; set; } = null!;
    [Inject] protected IDomainRegistrarController DomainRegistrarController { get; set; } = null!;
    [Inject] protected IJSRuntime JS { get; set; } = null!;
    [Inject] private IDomainController DomainController { get; set; } = null!;
    [Inject] private Controllers.Packages.IPackageController PackageController { get; set; } = null!;

    /// <summary>
    /// OnInitializedAsync reads this value to load the domain name, but ShowAsync and
    /// ShowAddPrefilledAsync overwrite it, so the id passed to them is the one used by save, delete
    /// and CNAME validation.
    /// </summary>
    [Parameter, Required]
    public int DomainId { get; set; }

    /// <summary>
    /// When null, provider detection is skipped, so neither the Cloudflare nor the Azure behaviour
    /// applies, and SaveAsync returns without saving.
    /// </summary>
    [Parameter, EditorRequired]
    public int? PackageId { get; set; }

    /// <summary>
    /// Raised only after a successful save, with the saved record and Add or Edit; deleting does
    /// not raise it.
    /// </summary>
    [Parameter]
    public EventCallback<UpdateEventArgs> OnUpdate { get; set; }

    /// <summary>
    /// Stays null until the markup captures the modal reference; while null, the show and close
    /// methods return a completed task and do nothing.
    /// </summary>
    private ModalDialog? _dialogRef = null!;
    /// <summary>
    /// In edit mode this is the caller's own instance, so form edits change the caller's object
    /// directly until CloseDialogAsync swaps in a new one.
    /// </summary>
    private DnsRecordUi _dnsRecord = new();
    private ValidationError? _validationError;
    /// <summary>
    /// Kept apart from _dnsRecord.RecordType and copied into the record only in SaveAsync, so
    /// changing the dropdown does not change the type DeleteRecordAsync sends.
    /// </summary>
    private DnsRecordType _selectedRecordType;

    /// <summary>
    /// Filled once in OnInitializedAsync; later Cloudflare additions go through
    /// AddRecordTypeIfMissing, which skips keys already present.
    /// </summary>
    private readonly List<DropdownItem<DnsRecordType>> _recordTypes = new();

    private readonly List<DropdownItem<CaaTagType>> _caaTagTypes = new();

    /// <summary>
    /// Cleared and refilled on every BuildCloudflareTtlItems call, so it always reflects the
    /// record's current TTL.
    /// </summary>
    private readonly List<DropdownItem<uint?>> _cloudflareTtlItems = new();
    private CaaTagType _selectedCaaTagType = CaaTagType.Issue;

    private string? _domainName;

    private bool _isEdit;
    /// <summary>
    /// Besides choosing the registrar controller, this turns off the Cloudflare proxy and
    /// structured options.
    /// </summary>
    private bool _isRegistrarRecord;
    private bool _isCloudflareDns;
    private bool _isAzureDns;
    /// <summary>
    /// Set when the dialog opens: true only for a non-registrar NS record under Cloudflare or
    /// Azure.
    /// </summary>
    private bool _isNsRecordRestricted;
    private bool _cloudflareProxied;

    /// <summary>
    /// Captured only when opening in edit mode and used as the key of the record to update; add
    /// mode leaves the previous values in place, and they are read only when _isEdit is true.
    /// </summary>
    private string? _originalRecordName;
    private string? _originalRecordData;

    private bool _isLoading = false;
    private bool _isSaving = false;
    private bool _isDeleting = false;

    /// <summary>
    /// The busy-flag setters re-render only on a real change, so setting the same value again costs
    /// nothing.
    /// </summary>
    private bool IsLoading
    {
        get => _isLoading;
        set
        {
            if (_isLoading == value) return;
            _isLoading = value;
            StateHasChanged();
        }
    }

    private bool IsSaving
    {
        get => _isSaving;
        set
        {
            if (_isSaving == value) return;
            _isSaving = value;
            StateHasChanged();
        }
    }

    private bool IsDeleting
    {
        get => _isDeleting;
        set
        {
            if (_isDeleting == value) return;
            _isDeleting = value;
            StateHasChanged();
        }
    }
    
    /// <summary>
    /// InitDropdownValues must run first because the NS removal and the Cloudflare additions act on
    /// its list. The sort runs last so that the added types also end up in label order.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        InitDropdownValues();
        var domain = await DomainController.GetDomain(DomainId);
        _domainName = domain?.Name;

        if (PackageId.HasValue)
        {
            var providerInfo = await PackageController.GetPackageServiceProvider(
                PackageId.Value,
                ResourceGroupsUi.DnsServers);

            // The provider is recognised from EditorControl, ignoring case; a null provider info
            // leaves both flags false.
            _isCloudflareDns = string.Equals(providerInfo?.EditorControl, "CloudflareDNS", StringComparison.OrdinalIgnoreCase);
            _isAzureDns = string.Equals(providerInfo?.EditorControl, "AzureDNS", StringComparison.OrdinalIgnoreCase);
        }

        if (_isCloudflareDns || _isAzureDns)
        {
            // Azure/CloudFlare does not allow NS records to be managed from DNS section.
            _recordTypes.RemoveAll(x => x.Key == DnsRecordType.NS);
        }

        if (_isCloudflareDns)
        {
            EnsureCloudflareRecordTypes();
            // For a new record the TTL is still unset here, so BuildCloudflareTtlItems sets it to
            // 1 (Auto).
            BuildCloudflareTtlItems(_dnsRecord.TimeToLive);
        }

        SortRecordTypes();
    }

    /// <summary>
    /// Reads the current _selectedRecordType, so callers evaluate it only after the record type for
    /// the open dialog has been set.
    /// </summary>
    private bool IsCloudflareProxyEligible =>
        _isCloudflareDns
        && !_isRegistrarRecord
        && (_selectedRecordType == DnsRecordType.A
            || _selectedRecordType == DnsRecordType.AAAA
            || _selectedRecordType == DnsRecordType.CNAME);

    /// <summary>
    /// OPENPGPKEY is added to the Cloudflare type list but is not in this set, so it gets no
    /// structured options.
    /// </summary>
    private bool IsCloudflareStructuredOptionsSupported =>
        _isCloudflareDns
        && !_isRegistrarRecord
        && (_selectedRecordType == DnsRecordType.CERT
            || _selectedRecordType == DnsRecordType.DS
            || _selectedRecordType == DnsRecordType.NAPTR
            || _selectedRecordType == DnsRecordType.SMIMEA
            || _selectedRecordType == DnsRecordType.SVCB
            || _selectedRecordType == DnsRecordType.HTTPS
            || _selectedRecordType == DnsRecordType.TLSA
            || _selectedRecordType == DnsRecordType.SSHFP
            || _selectedRecordType == DnsRecordType.URI
            || _selectedRecordType == DnsRecordType.Spf
            || _selectedRecordType == DnsRecordType.PTR);

   

    /// <summary>
    /// A null record opens add mode with a fresh record of type A; otherwise the given record is
    /// edited in place. The record type is set before the proxy flag, eligibility and the NS
    /// restriction are worked out, because all three depend on it.
    /// </summary>
    public Task ShowAsync(int domainId, DnsRecordUi? dnsRecord = null, bool isRegistrarRecord = false)
    {
        if (_dialogRef == null)
        {
            return Task.CompletedTask;
        }

        DomainId = domainId;
        _isEdit = dnsRecord != null;
        _isRegistrarRecord = isRegistrarRecord;
        _validationError = null;

        if (_isEdit)
        {
            _dnsRecord = dnsRecord!;
            _selectedRecordType = dnsRecord!.RecordType;
            _selectedCaaTagType = CaaTagWireFormat.Parse(dnsRecord.CaaTag);
            _originalRecordName = _dnsRecord.RecordName;
            _originalRecordData = _dnsRecord.RecordData;
        }
        else
        {
            _dnsRecord = new DnsRecordUi();
            _selectedRecordType = DnsRecordType.A;
            _selectedCaaTagType = CaaTagWireFormat.Parse(null);
        }

        // Missing or malformed JSON in RecordText yields false, so such a record opens unproxied.
        _cloudflareProxied = TryReadCloudflareProxied(_dnsRecord.RecordText);

        if (_isCloudflareDns)
        {
            EnsureCloudflareRecordTypes();
            // A proxied, eligible record has its TTL forced to 1 before the TTL list is built, so
            // the dropdown shows Auto.
            if (_cloudflareProxied && IsCloudflareProxyEligible)
            {
                _dnsRecord.TimeToLive = 1;
            }
            BuildCloudflareTtlItems(_dnsRecord.TimeToLive);
        }

        // For example, an NS record under Azure outside the registrar gives true, while the same
        // record opened as a registrar record gives false.
        _isNsRecordRestricted = (_isCloudflareDns || _isAzureDns)
            && _selectedRecordType == DnsRecordType.NS
            && !_isRegistrarRecord;

        StateHasChanged();
        return _dialogRef.OpenDialog();
    }

    /// <summary>
    /// Follows the same steps as the add path of ShowAsync but starts from the caller's record.
    /// Because _isEdit is false, the original name and data are not captured and SaveAsync adds a
    /// new record.
    /// </summary>
    public Task ShowAddPrefilledAsync(int domainId, DnsRecordUi prefill, bool isRegistrarRecord = false)
    {
        if (_dialogRef == null)
        {
            return Task.CompletedTask;
        }

        DomainId = domainId;
        _isEdit = false;
        _isRegistrarRecord = isRegistrarRecord;
        _validationError = null;

        _dnsRecord = prefill;
        _selectedRecordType = prefill.RecordType;
        _selectedCaaTagType = CaaTagWireFormat.Parse(prefill.CaaTag);

        _cloudflareProxied = TryReadCloudflareProxied(_dnsRecord.RecordText);

        if (_isCloudflareDns)
        {
            EnsureCloudflareRecordTypes();
            if (_cloudflareProxied && IsCloudflareProxyEligible)
            {
                _dnsRecord.TimeToLive = 1;
            }
            BuildCloudflareTtlItems(_dnsRecord.TimeToLive);
        }

        _isNsRecordRestricted = (_isCloudflareDns || _isAzureDns)
            && _selectedRecordType == DnsRecordType.NS
            && !_isRegistrarRecord;

        StateHasChanged();
        return _dialogRef.OpenDialog();
    }
    
    
    /// <summary>
    /// Appends without checking for existing keys, so it runs once, from OnInitializedAsync.
    /// </summary>
    private void InitDropdownValues()
    {
        _recordTypes.Add(new DropdownItem<DnsRecordType>(DnsRecordType.A, "A"));
        _recordTypes.Add(new DropdownItem<DnsRecordType>(DnsRecordType.AAAA, "AAAA"));
        _recordTypes.Add(new DropdownItem<DnsRecordType>(DnsRecordType.MX, "MX"));
        _recordTypes.Add(new DropdownItem<DnsRecordType>(DnsRecordType.NS, "NS"));
        _recordTypes.Add(new DropdownItem<DnsRecordType>(DnsRecordType.TXT, "TXT"));
        _recordTypes.Add(new DropdownItem<DnsRecordType>(DnsRecordType.CNAME, "CNAME"));
        _recordTypes.Add(new DropdownItem<DnsRecordType>(DnsRecordType.SRV, "SRV"));
        _recordTypes.Add(new DropdownItem<DnsRecordType>(DnsRecordType.CAA, "CAA"));
        
        // CAA tag labels come from the localiser, while record type labels are literal type names.
        _caaTagTypes.Add(new DropdownItem<CaaTagType>(CaaTagType.Issue, Loc["CaaTag_Issue"]));
        _caaTagTypes.Add(new DropdownItem<CaaTagType>(CaaTagType.Issuewild, Loc["CaaTag_Issuewild"]));
        _caaTagTypes.Add(new DropdownItem<CaaTagType>(CaaTagType.Iodef, Loc["CaaTag_Iodef"]));
        _caaTagTypes.Add(new DropdownItem<CaaTagType>(CaaTagType.Issuemail, Loc["CaaTag_Issuemail"]));
    }

    /// <summary>
    /// Each call builds a new array that carries Key, Label and Disabled over from the stored
    /// items.
    /// </summary>
    private DropdownSelectorItem<DnsRecordType>[] GetRecordTypeSelectorItems()
    {
        return _recordTypes
            .Select(item => new DropdownSelectorItem<DnsRecordType>(item.Key, item.Label, item.Disabled))
            .ToArray();
    }

    private DropdownSelectorItem<CaaTagType>[] GetCaaTagSelectorItems()
    {
        return _caaTagTypes
            .Select(item => new DropdownSelectorItem<CaaTagType>(item.Key, item.Label, item.Disabled))
            .ToArray();
    }

    private DropdownSelectorItem<uint?>[] GetCloudflareTtlSelectorItems()
    {
        return _cloudflareTtlItems
            .Select(item => new DropdownSelectorItem<uint?>(item.Key, item.Label, item.Disabled))
            .ToArray();
    }

    private void EnsureCloudflareRecordTypes()
    {
        // Cloudflare supports additional record types.
        AddRecordTypeIfMissing(DnsRecordType.CERT);
        AddRecordTypeIfMissing(DnsRecordType.DS);
        AddRecordTypeIfMissing(DnsRecordType.NAPTR);
        AddRecordTypeIfMissing(DnsRecordType.SMIMEA);
        AddRecordTypeIfMissing(DnsRecordType.SVCB);
        AddRecordTypeIfMissing(DnsRecordType.HTTPS);
        AddRecordTypeIfMissing(DnsRecordType.TLSA);
        AddRecordTypeIfMissing(DnsRecordType.SSHFP);
        AddRecordTypeIfMissing(DnsRecordType.URI);
        AddRecordTypeIfMissing(DnsRecordType.OPENPGPKEY);
        AddRecordTypeIfMissing(DnsRecordType.Spf);
        AddRecordTypeIfMissing(DnsRecordType.PTR);
    }

    /// <summary>
    /// New entries use the enum name as their label, so after sorting with case ignored, "Spf"
    /// falls between "SMIMEA" and "SRV".
    /// </summary>
    private void AddRecordTypeIfMissing(DnsRecordType type)
    {
        if (_recordTypes.Exists(x => x.Key.Equals(type)))
        {
            return;
        }

        _recordTypes.Add(new DropdownItem<DnsRecordType>(type, type.ToString()));
    }

    private void SortRecordTypes()
    {
        _recordTypes.Sort((a, b) => string.Compare(a.Label, b.Label, StringComparison.OrdinalIgnoreCase));
    }
    
    /// <summary>
    /// A null or zero TTL becomes 1 (Auto), and that value is written back to the record before the
    /// fixed choices are listed.
    /// </summary>
    private void BuildCloudflareTtlItems(uint? currentTtl)
    {
        _cloudflareTtlItems.Clear();

        var effective = currentTtl.GetValueOrDefault() == 0 ? 1u : currentTtl!.Value;
        _dnsRecord.TimeToLive = effective;
        
        // https://developers.cloudflare.com/api/resources/dns/subresources/records/methods/create/
        AddCloudflareTtl(1, "Auto");
        AddCloudflareTtl(60, "1 Min");      //1 minute
        AddCloudflareTtl(120, "2 Mins");     //2 minutes
        AddCloudflareTtl(300, "5 Mins");     //5 minutes
        AddCloudflareTtl(600, "10 Mins");    //10 minutes
        AddCloudflareTtl(900, "15 Mins");    //15 minutes
        AddCloudflareTtl(1800, "30 Mins");   //30 minutes
        AddCloudflareTtl(3600, "1 Hour");   //1 hour
        AddCloudflareTtl(7200, "2 Hours");   //2 hours
        AddCloudflareTtl(18000, "5 Hours");   //5 hours
        AddCloudflareTtl(43200, "12 Hours");  //12 hours
        AddCloudflareTtl(86400, "1 Day");   //1 day

        // A TTL outside the fixed choices, such as 14400, is appended at the end as "14400s" so
        // the current value stays selectable.
        if (effective != 0 && !_cloudflareTtlItems.Exists(x => x.Key == effective))
        {
            _cloudflareTtlItems.Add(new DropdownItem<uint?>(effective, $"{effective}s"));
        }
    }

    private void AddCloudflareTtl(uint ttlSeconds, string label)
    {
        _cloudflareTtlItems.Add(new DropdownItem<uint?>(ttlSeconds, label));
    }
    

    /// <summary>
    /// Every type without its own label, including all the Cloudflare-only types, falls back to the
    /// generic data label.
    /// </summary>
    private string GetRecordDataLabel()
    {
        return _selectedRecordType switch
        {
            DnsRecordType.A => Loc["Ipv4DataLabel"],
            DnsRecordType.AAAA => Loc["Ipv6DataLabel"],
            DnsRecordType.SRV => Loc["SrvDataLabel"],
            DnsRecordType.CAA => Loc["CaaDataLabel"],
            DnsRecordType.OPENPGPKEY => Loc["OpenpgpkeyPublicKeyLabel"],
            _ => Loc["RecordDataLabel"]
        };
    }

    /// <summary>
    /// Validation runs before the busy flags are set, so a failed check does not flicker the
    /// buttons. On any exception the error is shown as a toast, the dialog stays open and the flags
    /// are reset in finally.
    /// </summary>
    private async Task SaveAsync()
    {
        if (!PackageId.HasValue)
        {
            return;
        }

        if (!await ValidateAsync()) return;

        try
        {
            IsLoading = true;
            IsSaving = true;
            _dnsRecord.RecordType = _selectedRecordType;
            // Trims the value and removes every double quote, so a pasted " \"v=spf1 -all\" " is
            // stored as v=spf1 -all.
            _dnsRecord.RecordData = _dnsRecord.RecordData?.Trim().Replace("\"", "");
            // The CAA tag and zero flags are written on every save, whatever the record type.
            _dnsRecord.CaaTag = CaaTagWireFormat.ToWireTag(_selectedCaaTagType);
            _dnsRecord.CaaFlags = 0;
            // Rebuilds the Cloudflare JSON from the proxy toggle; for other providers or
            // ineligible types the existing text is kept as it is.
            _dnsRecord.RecordText = BuildCloudflareRecordText(_dnsRecord.RecordText);
            var updateType = UpdateType.Add;

            if (_isEdit)
            {
                if (_isRegistrarRecord)
                {
                    updateType = UpdateType.Edit;
                    // Registrar calls need the registered domain id rather than DomainId, so it is
                    // looked up before each registrar update or add.
                    var registerId = await DomainRegistrarController.GetRegisteredDomainId(DomainId);
                    await DomainRegistrarController.UpdateDnsZoneRecord(
                        PackageId.Value, registerId.Value, _originalRecordName!, _originalRecordData!, _dnsRecord);
                }
                else if (!_isRegistrarRecord)
                {
                    updateType = UpdateType.Edit;
                    await DomainDnsController.UpdateDnsZoneRecord(DomainId,
                        _originalRecordName!, _originalRecordData!, _dnsRecord);
                }
            }
            else
            {
                if (_isRegistrarRecord)
                {
                    updateType = UpdateType.Add;
                    var registerId = await DomainRegistrarController.GetRegisteredDomainId(DomainId);
                    await DomainRegistrarController.AddDnsZoneRecord(
                        PackageId.Value, registerId.Value, _dnsRecord);
                }
                else if (!_isRegistrarRecord)
                {
                    updateType = UpdateType.Add;
                    await DomainDnsController.AddDnsZoneRecord(DomainId, _dnsRecord);
                }
            }

            // Listeners are told before the success toast and before the dialog closes and resets
            // _dnsRecord, so the args carry the record that was just saved.
            await OnUpdate.InvokeAsync(new UpdateEventArgs(_dnsRecord, updateType));
            await JsHelper.ToastSuccess(JS, Loc["SaveRecordSuccess"]);
            await CloseDialogAsync();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
        finally
        {
            IsLoading = false;
            IsSaving = false;
        }
    }

    /// <summary>
    /// Turning the proxy on for an eligible type forces the TTL to Auto; turning it off keeps the
    /// current TTL. Either way the TTL list is rebuilt around the resulting value.
    /// </summary>
    private async Task OnCloudflareProxiedChanged(bool value)
    {
        _cloudflareProxied = value;
        if (_cloudflareProxied && IsCloudflareProxyEligible)
        {
            _dnsRecord.TimeToLive = 1;
        }

        if (_isCloudflareDns)
        {
            BuildCloudflareTtlItems(_dnsRecord.TimeToLive);
        }

        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// The existing JSON is parsed so that other Cloudflare data, such as Data, survives;
    /// unreadable JSON is replaced by a new payload.
    /// </summary>
    private string? BuildCloudflareRecordText(string? existing)
    {
        if (!_isCloudflareDns)
        {
            return existing;
        }

        if (!IsCloudflareProxyEligible)
        {
            return existing;
        }

        CloudflareRecordText payload;
        try
        {
            payload = !string.IsNullOrWhiteSpace(existing)
                ? JsonSerializer.Deserialize<CloudflareRecordText>(existing) ?? new CloudflareRecordText()
                : new CloudflareRecordText();
        }
        catch
        {
            payload = new CloudflareRecordText();
        }

        payload.Version = 1;
        payload.Cloudflare ??= new CloudflareRecordTextCloudflare();
        // Proxied is stored only as true, or as null otherwise.
        payload.Cloudflare.Proxied = _cloudflareProxied ? true : null;

        // An unproxied record with no structured data gets a null RecordText, so a plain unproxied
        // A record carries no JSON at all.
        if (payload.Cloudflare.Proxied != true && payload.Cloudflare.Data == null)
        {
            return null;
        }

        return JsonSerializer.Serialize(payload);
    }

    /// <summary>
    /// Returns true only when Cloudflare.Proxied is exactly true; empty text, a parse error or a
    /// missing section all give false.
    /// </summary>
    private static bool TryReadCloudflareProxied(string? recordText)
    {
        if (string.IsNullOrWhiteSpace(recordText))
        {
            return false;
        }

        try
        {
            var payload = JsonSerializer.Deserialize<CloudflareRecordText>(recordText);
            return payload?.Cloudflare?.Proxied == true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Called by the structured options editor; the proxied flag and RecordData are both refreshed
    /// from the new JSON before re-rendering.
    /// </summary>
    private Task OnCloudflareRecordTextChanged(string? recordText)
    {
        _dnsRecord.RecordText = recordText;
        _cloudflareProxied = TryReadCloudflareProxied(_dnsRecord.RecordText);
        TryUpdateRecordDataFromCloudflareRecordText();
        return InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Reads the Data object under "Cloudflare" and joins the fields for the selected type with
    /// spaces. Property names are matched case-sensitively by JsonElement.TryGetProperty.
    /// </summary>
    private void TryUpdateRecordDataFromCloudflareRecordText()
    {
        if (!_isCloudflareDns || !IsCloudflareStructuredOptionsSupported || string.IsNullOrWhiteSpace(_dnsRecord.RecordText))
        {
            return;
        }

        try
        {
            using var doc = JsonDocument.Parse(_dnsRecord.RecordText);
            if (!doc.RootElement.TryGetProperty("Cloudflare", out var cloudflare))
            {
                return;
            }

            if (!cloudflare.TryGetProperty("Data", out var data) || data.ValueKind != JsonValueKind.Object)
            {
                return;
            }

            string? derived = null;
            switch (_selectedRecordType)
            {
                // For example, usage 3, selector 1, matching_type 1 and certificate "ab12" give "3
                // 1 1 ab12".
                case DnsRecordType.SMIMEA:
                case DnsRecordType.TLSA:
                    if (data.TryGetProperty("usage", out var usage) && usage.ValueKind == JsonValueKind.Number &&
                        data.TryGetProperty("selector", out var selector) && selector.ValueKind == JsonValueKind.Number &&
                        data.TryGetProperty("matching_type", out var matchingType) && matchingType.ValueKind == JsonValueKind.Number &&
                        data.TryGetProperty("certificate", out var certificate) && certificate.ValueKind == JsonValueKind.String)
                    {
                        derived = $"{usage.GetInt32()} {selector.GetInt32()} {matchingType.GetInt32()} {certificate.GetString()}";
                    }
                    break;
                case DnsRecordType.SSHFP:
                    if (data.TryGetProperty("algorithm", out var algorithm) && algorithm.ValueKind == JsonValueKind.Number &&
                        data.TryGetProperty("type", out var fpType) && fpType.ValueKind == JsonValueKind.Number &&
                        data.TryGetProperty("fingerprint", out var fingerprint) && fingerprint.ValueKind == JsonValueKind.String)
                    {
                        derived = $"{algorithm.GetInt32()} {fpType.GetInt32()} {fingerprint.GetString()}";
                    }
                    break;
                case DnsRecordType.URI:
                    if (data.TryGetProperty("priority", out var priority) && priority.ValueKind == JsonValueKind.Number &&
                        data.TryGetProperty("weight", out var weight) && weight.ValueKind == JsonValueKind.Number &&
                        data.TryGetProperty("target", out var target) && target.ValueKind == JsonValueKind.String)
                    {
                        derived = $"{priority.GetInt32()} {weight.GetInt32()} {target.GetString()}";
                    }
                    break;
                case DnsRecordType.HTTPS:
                case DnsRecordType.SVCB:
                    if (data.TryGetProperty("priority", out var svcbPriority) && svcbPriority.ValueKind == JsonValueKind.Number &&
                        data.TryGetProperty("target", out var svcbTarget) && svcbTarget.ValueKind == JsonValueKind.String &&
                        data.TryGetProperty("value", out var svcbValue) && svcbValue.ValueKind == JsonValueKind.String)
                    {
                        derived = $"{svcbPriority.GetInt32()} {svcbTarget.GetString()} {svcbValue.GetString()}";
                    }
                    break;
            }

            // CERT, DS, NAPTR, Spf and PTR have no case above, and incomplete data derives
            // nothing, so in those cases RecordData is left as typed.
            if (!string.IsNullOrWhiteSpace(derived))
            {
                _dnsRecord.RecordData = derived;
            }
        }
        catch
        {
            // Ignore parse failures; user may be mid-edit.
        }
    }

    /// <summary>
    /// Replacing _dnsRecord detaches the form from the caller's instance, so edits made after
    /// closing cannot reach it.
    /// </summary>
    private Task CloseDialogAsync()
    {
        if (_dialogRef == null)
        {
            return Task.CompletedTask;
        }

        _dnsRecord = new DnsRecordUi();
        return _dialogRef.Close();
    }

    /// <summary>
    /// Always goes through DomainDnsController, whatever _isRegistrarRecord is, and the type sent
    /// is the record's stored type rather than the dropdown selection.
    /// </summary>
    private async Task DeleteRecordAsync()
    {
        try
        {
            IsLoading = true;
            IsDeleting = true;
            
            // The record is identified by the name and data it had when the dialog opened, so edits
            // made in the dialog before deleting do not change which record is targeted.
            await DomainDnsController.DeleteDnsZoneRecord(DomainId, 
                _isEdit ? _originalRecordName : _dnsRecord.RecordName, _dnsRecord.RecordType,
                _isEdit ? _originalRecordData : _dnsRecord.RecordData);
            await JsHelper.ToastSuccess(JS, Loc["DeleteRecordSuccess"]);
            
            await CloseDialogAsync();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
        finally
        {
            IsLoading = false;
            IsDeleting = false;
        }
    }

    /// <summary>
    /// Checks run in order, and the first failure sets _validationError and returns false. Record
    /// types with no case below pass with only the name check.
    /// </summary>
    private async Task<bool> ValidateAsync()
    {
        if (_dnsRecord.RecordName != null && _dnsRecord.RecordName.Contains(_domainName!))
        {
            _validationError = ValidationError.DomainNameDuplicate;
            return false;
        }

        switch (_selectedRecordType)
        {
            case DnsRecordType.A:
                // Input that parses but belongs to the other family fails, for example "::1" for
                // an A record.
                if (!IPAddress.TryParse(_dnsRecord.RecordData, out var ipA) || ipA.AddressFamily != AddressFamily.InterNetwork)
                {
                    _validationError = ValidationError.InvalidIp;
                    return false;
                }
                break;
            case DnsRecordType.AAAA:
                if (!IPAddress.TryParse(_dnsRecord.RecordData, out var ipAaaa) || ipAaaa.AddressFamily != AddressFamily.InterNetworkV6)
                {
                    _validationError = ValidationError.InvalidIp;
                    return false;
                }
                break;
            case DnsRecordType.CNAME:
                // CNAME checks run only when adding a record outside the registrar. An existing
                // name blocks the add. Names are compared ignoring letter case, as DNS names are.
                if (!_isRegistrarRecord && !_isEdit)
                {
                    if (string.IsNullOrEmpty(_dnsRecord.RecordName))
                    {
                        _validationError = ValidationError.BlankCnameName;
                        return false;
                    }

                    
                    // Loads every record of the zone, so this check costs one server call per
                    // CNAME add.
                    var dnsRecords = await DomainDnsController.GetDnsZoneRecords(DomainId);
                    if (dnsRecords.Any(i => string.Equals(_dnsRecord.RecordName, i.RecordName, StringComparison.OrdinalIgnoreCase)))
                    {
                        _validationError = ValidationError.InvalidCname;
                        return false;
                    }
                }
                break;
        }
        

        // Clears any earlier error so that the form stops showing it after a successful check.
        _validationError = null;
        return true;
    }
}

/*
 * Renders a wide modal in which the user builds or imports a list of DNS records for one domain
 * and saves them together. OnInitializedAsync loads the domain name and the DNS provider's editor
 * control, and these decide the record type list and whether the proxy and advanced-option
 * controls appear. Rows live in _dnsRecords, which the table, every cell editor and validation
 * read and change in place. AddRecords validates each row, keeps only selected rows in import
 * mode, asks how to treat name and type clashes with existing records, then saves, raises OnUpdate
 * and closes, which clears the rows, errors and file.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Dns;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.ComponentModel.DataAnnotations;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains.DnsRecords.Components;

/// <summary>
/// Bulk DNS record add/import modal.
/// </summary>
public class AddMultipleRecordsDialog : ComponentBase
{
    /// <summary>
    /// Identifies the domain whose details, provider and existing zone records are fetched, and the
    /// target of imports and saves.
    /// </summary>
    [Parameter, Required]
    public int DomainId { get; set; }

    /// <summary>
    /// Switches the actions bar between file upload and a manual add button, and makes rows
    /// selectable; in this mode only the selected rows are saved.
    /// </summary>
    [Parameter, Required]
    public bool IsImportMode { get; set; }

    /// <summary>
    /// Raised with no arguments after the save call succeeds, before the success toast and the
    /// close.
    /// </summary>
    [Parameter]
    public EventCallback<UpdateEventArgs> OnUpdate { get; set; }

    [Inject]
    private IPackageController PackageController { get; set; } = default!;

    [Inject]
    private IDomainController DomainController { get; set; } = default!;

    [Inject]
    private IDomainDnsController DomainDnsController { get; set; } = default!;

    [Inject]
    private IJSRuntime Js { get; set; } = default!;

    [Inject]
    private IconsService Icons { get; set; } = default!;

    /// <summary>
    /// References captured during rendering; they stay null until the first render, which is why
    /// OpenDialog and CloseDialogAsync return early without them.
    /// </summary>
    private ModalDialog? _dialogRef;
    private DuplicateRecordsActionDialog? _duplicatesDialog;
    private SimpleTable<DnsRecordUi>? _tableRef;
    private EditForm? _editFormRef;
    /// <summary>
    /// Bytes of the chosen zone file, held until ImportRecords runs; cleared after every import
    /// attempt, on OpenWithRecordsAsync and on close.
    /// </summary>
    private byte[]? _file;
    /// <summary>
    /// True while an import or save runs; it disables the footer buttons and shows their loading
    /// state.
    /// </summary>
    private bool _isLoading;
    /// <summary>
    /// Domain name from GetDomain, used by validation to reject record names that contain it.
    /// </summary>
    private string? _domainName;

    /// <summary>
    /// Options for the record type dropdown: filled once in OnInitializedAsync, then trimmed or
    /// extended by provider and sorted by label.
    /// </summary>
    private readonly List<DropdownSelectorItem<DnsRecordType>> _recordTypes = [];
    private readonly List<DropdownSelectorItem<string>> _caaTagTypes = [];
    /// <summary>
    /// Working rows shared by the table, the cell editors and the save path; import,
    /// OpenWithRecordsAsync and close replace the list rather than clearing it.
    /// </summary>
    private List<DnsRecordUi> _dnsRecords = [];
    /// <summary>
    /// Keyed by row instance, with at most one entry per row; a null value marks a row that passed.
    /// Rebuilt on every save attempt.
    /// </summary>
    private readonly Dictionary<DnsRecordUi, ValidationErrorInfo> _validationErrors = [];
    /// <summary>
    /// Set from the package's DNS editor control; both stay false when the domain has no package.
    /// </summary>
    private bool _isCloudflareDns;
    private bool _isAzureDns;
    private CloudflareRecordOptionsDialog? _cloudflareOptionsDialog;
    /// <summary>
    /// Row currently shown in the advanced options dialog, plus copies of its values that are
    /// passed to that dialog as parameters.
    /// </summary>
    private DnsRecordUi? _advancedRecord;
    private DnsRecordType _advancedRecordType;
    private string? _advancedRecordText;
    private string? _advancedRecordData;

    /// <summary>
    /// The render tree uses fixed sequence numbers so the renderer can diff it. The duplicates and
    /// options dialogs sit beside the main modal and are opened from code through their captured
    /// references.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "dns-multi-dialog");

        builder.OpenComponent<ModalDialog>(2);
        builder.AddComponentParameter(3, "Title", LocalizationHelper.Localize<AddMultipleRecordsDialog>(this, "Title"));
        builder.AddComponentParameter(4, "Centered", true);
        builder.AddComponentParameter(5, "ShowCloseButton", true);
        builder.AddComponentParameter(6, "ShowCancelButton", false);
        builder.AddComponentParameter(7, "ShowOkButton", false);
        builder.AddComponentParameter(8, "Width", "1240px");
        // The body is supplied as a method group, so it is re-evaluated on each render and reads
        // the current fields.
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)RenderDialogContent);
        builder.AddComponentReferenceCapture(10, value => _dialogRef = (ModalDialog)value);
        builder.CloseComponent();

        builder.OpenComponent<DuplicateRecordsActionDialog>(11);
        builder.AddComponentReferenceCapture(12, value => _duplicatesDialog = (DuplicateRecordsActionDialog)value);
        builder.CloseComponent();

        builder.OpenComponent<CloudflareRecordOptionsDialog>(13);
        builder.AddComponentParameter(14, "Title", "Cloudflare record options");
        // These parameters come from the fields set by OpenAdvancedOptionsAsync; edits come back
        // through RecordTextChanged into OnAdvancedRecordTextChanged.
        builder.AddComponentParameter(15, "RecordType", _advancedRecordType);
        builder.AddComponentParameter(16, "RecordText", _advancedRecordText);
        builder.AddComponentParameter(17, "RecordData", _advancedRecordData);
        builder.AddComponentParameter(18, "RecordTextChanged", EventCallback.Factory.Create<string?>(this, OnAdvancedRecordTextChanged));
        builder.AddComponentReferenceCapture(19, value => _cloudflareOptionsDialog = (CloudflareRecordOptionsDialog)value);
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Wraps the table in the form and adds a footer with save and cancel buttons.
    /// </summary>
    private void RenderDialogContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddComponentParameter(1, "Model", _dnsRecords);
        // Form validation is off; rows are checked by ValidateRecordAsync when saving, and each
        // error is drawn under its own cell.
        builder.AddComponentParameter(2, "ValidationType", FormValidationType.None);
        // The EditContext argument is ignored; the table renders the same regardless of form
        // state.
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)(_ => RenderTable));
        builder.AddComponentReferenceCapture(4, value => _editFormRef = (EditForm)value);
        builder.CloseComponent();

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "dmd-footer");

        builder.OpenComponent<Button>(7);
        builder.AddComponentParameter(8, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(9, "Type", ButtonType.Submit);
        builder.AddComponentParameter(10, "Disabled", _isLoading);
        builder.AddComponentParameter(11, "IsLoading", _isLoading);
        builder.AddComponentParameter(12, "IconClass", "brilalin-check");
        builder.AddComponentParameter(13, "OnClick", EventCallback.Factory.Create(this, AddRecords));
        builder.AddComponentParameter(14, "ChildContent", (RenderFragment)(content => content.AddContent(0, LocalizationHelper.Localize<AddMultipleRecordsDialog>(this, "SaveButton"))));
        builder.CloseComponent();

        builder.OpenComponent<Button>(15);
        builder.AddComponentParameter(16, "Style", ButtonStyle.Secondary);
        builder.AddComponentParameter(17, "Type", ButtonType.Button);
        builder.AddComponentParameter(18, "Disabled", _isLoading);
        builder.AddComponentParameter(19, "OnClick", EventCallback.Factory.Create(this, CloseDialogAsync));
        builder.AddComponentParameter(20, "ChildContent", (RenderFragment)(content => content.AddContent(0, LocalizationHelper.Localize<AddMultipleRecordsDialog>(this, "CancelButton"))));
        builder.CloseComponent();

        builder.CloseElement();
    }

    private void RenderTable(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleTable<DnsRecordUi>>(0);
        builder.AddComponentParameter(1, "ShowInPanel", false);
        builder.AddComponentParameter(2, "Selectable", IsImportMode);
        // The table gets its rows through a delegate that reads _dnsRecords when invoked, so a
        // replaced list is picked up without new parameters; the code calls Reload after each
        // change.
        builder.AddComponentParameter(3, "Data", new Func<Task<DnsRecordUi[]>>(() => SimpleTableDataHelper.ForSimpleTable<DnsRecordUi>(_dnsRecords)));
        builder.AddComponentParameter(4, "ActionsBar", (RenderFragment)RenderActionsBar);
        builder.AddComponentParameter(5, "Columns", (RenderFragment)RenderColumns);
        builder.AddComponentReferenceCapture(6, value => _tableRef = (SimpleTable<DnsRecordUi>)value);
        builder.CloseComponent();
    }

    private void RenderActionsBar(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "dmd-actions");

        // Import mode shows the file picker with an upload button; the else branch uses sequence
        // numbers from 14 upward so the two layouts never share numbers.
        if (IsImportMode)
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "dmd-upload");

            builder.OpenComponent<InputFileExt>(4);
            builder.AddComponentParameter(5, "Accept", ".zone, .dns, .txt");
            builder.AddComponentParameter(6, "FileData", _file);
            // Picking a file only stores its bytes; nothing is sent until Upload runs
            // ImportRecords.
            builder.AddComponentParameter(7, "FileDataChanged", EventCallback.Factory.Create<byte[]?>(this, value => _file = value));
            builder.CloseComponent();

            builder.OpenComponent<Button>(8);
            builder.AddComponentParameter(9, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(10, "IconClass", "brilalin-cloud-arrow");
            builder.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create(this, ImportRecords));
            builder.AddComponentParameter(12, "IsLoading", _isLoading);
            builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(content => content.AddContent(0, LocalizationHelper.Localize<AddMultipleRecordsDialog>(this, "Upload"))));
            builder.CloseComponent();

            builder.CloseElement();
        }
        else
        {
            builder.OpenComponent<Button>(14);
            builder.AddComponentParameter(15, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(16, "IconClass", Icons.Class(IconUi.Plus, IconSize.Large));
            builder.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create(this, AddDnsRecord));
            builder.AddComponentParameter(18, "ChildContent", (RenderFragment)(content => content.AddContent(0, LocalizationHelper.Localize<AddMultipleRecordsDialog>(this, "Button.AddRecord"))));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Each column keeps a fixed sequence number from 0 to 5, so including or omitting the proxy
    /// column at 3 does not change how the others are matched across renders.
    /// </summary>
    private void RenderColumns(RenderTreeBuilder builder)
    {
        AddColumn(builder, 0, LocalizationHelper.Localize<AddMultipleRecordsDialog>(this, "RecordTypeColumn"), 15, SizeUnit.Percent, RecordTypeCell);
        AddColumn(builder, 1, LocalizationHelper.Localize<AddMultipleRecordsDialog>(this, "RecordNameColumn"), 28, SizeUnit.Percent, RecordNameCell);
        AddColumn(builder, 2, LocalizationHelper.Localize<AddMultipleRecordsDialog>(this, "RecordDataColumn"), 37, SizeUnit.Percent, RecordDataCell);

        if (_isCloudflareDns)
            AddColumn(builder, 3, LocalizationHelper.Localize<AddMultipleRecordsDialog>(this, "ProxyColumn"), 60, SizeUnit.Pixel, ProxyCell);

        AddColumn(builder, 4, LocalizationHelper.Localize<AddMultipleRecordsDialog>(this, "AdditionalDataColumn"), 20, SizeUnit.Percent, AdditionalDataCell);
        AddColumn(builder, 5, "", 20, SizeUnit.Pixel, RowActionsCell);
    }

    /// <summary>
    /// OpenRegion gives each column its own sequence space, so the inner numbers 0 to 4 can repeat
    /// across calls.
    /// </summary>
    private static void AddColumn(RenderTreeBuilder builder, int sequence, string title, int width, SizeUnit widthUnit, RenderFragment<DnsRecordUi> content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<SimpleColumn<DnsRecordUi>>(0);
        builder.AddComponentParameter(1, "Title", title);
        builder.AddComponentParameter(2, "Width", (int?)width);
        builder.AddComponentParameter(3, "WidthUnit", widthUnit);
        builder.AddComponentParameter(4, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Each cell factory returns a fragment bound to one row. Its editor writes straight into that
    /// row, and the trailing RenderValidationError shows the row's error only when the error's
    /// column index matches the cell.
    /// </summary>
    private RenderFragment RecordTypeCell(DnsRecordUi record) => builder =>
    {
        builder.OpenComponent<DropdownSelector<DnsRecordType>>(0);
        builder.AddComponentParameter(1, "Class", "styled-as-input dmd-selector");
        builder.AddComponentParameter(2, "Items", _recordTypes);
        builder.AddComponentParameter(3, "HideCheckmarks", false);
        builder.AddComponentParameter(4, "AllowClear", false);
        builder.AddComponentParameter(5, "SelectedValue", record.RecordType);
        // Changing the type changes what RecordDataCell, ProxyCell, AdditionalDataCell and
        // RowActionsCell render on the next render of that row.
        builder.AddComponentParameter(6, "SelectedValueChanged", EventCallback.Factory.Create<DnsRecordType>(this, value => record.RecordType = value));
        builder.CloseComponent();
        builder.AddContent(7, RenderValidationError(record, 0));
    };

    private RenderFragment RecordNameCell(DnsRecordUi record) => builder =>
    {
        builder.OpenComponent<TextInput<string>>(0);
        builder.AddComponentParameter(1, "Class", "form-control");
        builder.AddComponentParameter(2, "Value", record.RecordName);
        builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, value => record.RecordName = value));
        builder.CloseComponent();
        builder.AddContent(4, RenderValidationError(record, 1));
    };

    private RenderFragment RecordDataCell(DnsRecordUi record) => builder =>
    {
        // A, AAAA, CAA and URI get a single-line input and every other type gets a two-row text
        // area; the branches use separate sequence numbers.
        if (record.RecordType is DnsRecordType.A or DnsRecordType.AAAA or DnsRecordType.CAA or DnsRecordType.URI)
        {
            builder.OpenComponent<TextInput<string>>(0);
            builder.AddComponentParameter(1, "Class", "form-control");
            builder.AddComponentParameter(2, "Value", record.RecordData);
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, value => record.RecordData = value));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<TextAreaInput>(4);
            builder.AddComponentParameter(5, "Rows", (int?)2);
            builder.AddComponentParameter(6, "Value", record.RecordData);
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<string>(this, value => record.RecordData = value));
            builder.CloseComponent();
        }

        builder.AddContent(8, RenderValidationError(record, 2));
    };

    private RenderFragment ProxyCell(DnsRecordUi record) => builder =>
    {
        // Only A, AAAA and CNAME rows get the switch; other rows leave the cell empty.
        if (!IsCloudflareProxyEligible(record))
            return;

        builder.OpenComponent<CheckBox>(0);
        builder.AddComponentParameter(1, "IsSwitch", true);
        // The switch state is read from the JSON held in RecordText rather than from a separate
        // field.
        builder.AddComponentParameter(2, "Checked", IsProxied(record));
        builder.AddComponentParameter(3, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => OnProxyChanged(record, value)));
        builder.CloseComponent();
    };

    private RenderFragment AdditionalDataCell(DnsRecordUi record) => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "dmd-extra");

        // MX shows one priority editor, SRV three editors and CAA a tag dropdown; any other type
        // leaves the container empty.
        if (record.RecordType == DnsRecordType.MX)
        {
            AddNumberEditor(builder, 2, LocalizationHelper.Localize<AddMultipleRecordsDialog>(this, "MxPriorityLabel"), record.MxPriority, value => record.MxPriority = value);
        }

        if (record.RecordType == DnsRecordType.SRV)
        {
            AddNumberEditor(builder, 3, LocalizationHelper.Localize<AddMultipleRecordsDialog>(this, "SrvPriorityLabel"), record.SrvPriority, value => record.SrvPriority = value);
            AddNumberEditor(builder, 4, LocalizationHelper.Localize<AddMultipleRecordsDialog>(this, "SrvWeightLabel"), record.SrvWeight, value => record.SrvWeight = value);
            AddNumberEditor(builder, 5, LocalizationHelper.Localize<AddMultipleRecordsDialog>(this, "SrvPortLabel"), record.SrvPort, value => record.SrvPort = value);
        }

        if (record.RecordType == DnsRecordType.CAA)
        {
            builder.OpenComponent<EditorWithLabel>(6);
            builder.AddComponentParameter(7, "Label", LocalizationHelper.Localize<AddMultipleRecordsDialog>(this, "CaaTagLabel"));
            builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<DropdownSelector<string>>(0);
                content.AddComponentParameter(1, "Class", "styled-as-input dmd-selector");
                content.AddComponentParameter(2, "Items", _caaTagTypes);
                content.AddComponentParameter(3, "HideCheckmarks", false);
                content.AddComponentParameter(4, "AllowClear", false);
                content.AddComponentParameter(5, "SelectedValue", record.CaaTag);
                content.AddComponentParameter(6, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, value => record.CaaTag = value));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        builder.CloseElement();
    };

    /// <summary>
    /// Adds a labelled nullable number input with a minimum of 0. The region lets the three SRV
    /// editors reuse inner sequence numbers, and setValue writes the new value back into the row.
    /// </summary>
    private void AddNumberEditor(RenderTreeBuilder builder, int sequence, string label, int? value, Action<int?> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabel>(0);
        builder.AddComponentParameter(1, "Label", label);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<NumberInput<int?>>(0);
            content.AddComponentParameter(1, "Min", (int?)0);
            content.AddComponentParameter(2, "Value", value);
            content.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<int?>(this, setValue));
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private RenderFragment RowActionsCell(DnsRecordUi record) => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "dmd-row-actions");

        // The gear button appears only for Cloudflare domains and only for the types listed in
        // IsCloudflareStructuredOptionsSupported.
        if (_isCloudflareDns && IsCloudflareStructuredOptionsSupported(record))
        {
            builder.OpenComponent<LinkButton>(2);
            builder.AddComponentParameter(3, "Class", "dmd-icon-action");
            builder.AddComponentParameter(4, "Title", LocalizationHelper.Localize<AddMultipleRecordsDialog>(this, "AdvancedOptionsTooltip"));
            builder.AddComponentParameter(5, "IconClass", "brilalin-gear");
            builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create(this, () => OpenAdvancedOptionsAsync(record)));
            builder.CloseComponent();
        }

        builder.OpenComponent<LinkButton>(7);
        builder.AddComponentParameter(8, "Class", "dmd-icon-action dmd-icon-action--danger");
        builder.AddComponentParameter(9, "Title", LocalizationHelper.Localize<AddMultipleRecordsDialog>(this, "DeleteRecordTooltip"));
        builder.AddComponentParameter(10, "IconClass", Icons.Class(IconUi.Trash, IconSize.Large));
        builder.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create(this, () => DeleteDnsRecord(record)));
        builder.CloseComponent();

        builder.CloseElement();
    };

    /// <summary>
    /// Order matters: defaults are added first, then provider rules remove or add types, and
    /// sorting comes last so added types land in alphabetical place.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        InitDropdownValues();

        // If the domain is not found, _domainName stays null and no provider lookup runs, so both
        // provider flags stay false.
        var domainInfo = await DomainController.GetDomain(DomainId);
        _domainName = domainInfo?.Name;

        if (domainInfo?.PackageId is not null)
        {
            var spInfo = await PackageController.GetPackageServiceProvider(domainInfo.PackageId.Value, ResourceGroupsUi.Dns);
            // Matching is case-insensitive, and a null provider info yields false for both flags.
            _isCloudflareDns = string.Equals(spInfo?.EditorControl, "CloudflareDNS", StringComparison.OrdinalIgnoreCase);
            _isAzureDns = string.Equals(spInfo?.EditorControl, "AzureDNS", StringComparison.OrdinalIgnoreCase);
        }

        // NS records can't be added via the bulk editor for Cloudflare or Azure DNS
        if (_isCloudflareDns || _isAzureDns)
        {
            _recordTypes.RemoveAll(x => x.Key == DnsRecordType.NS);
        }

        if (_isCloudflareDns)
            EnsureCloudflareRecordTypes();

        SortRecordTypes();
    }

    /// <summary>
    /// Row types that may show the proxy switch.
    /// </summary>
    private static bool IsCloudflareProxyEligible(DnsRecordUi record)
        => record.RecordType is DnsRecordType.A or DnsRecordType.AAAA or DnsRecordType.CNAME;

    /// <summary>
    /// Row types that get the advanced options button on Cloudflare domains.
    /// </summary>
    private static bool IsCloudflareStructuredOptionsSupported(DnsRecordUi record)
        => record.RecordType is DnsRecordType.SVCB or DnsRecordType.HTTPS or DnsRecordType.LOC
            or DnsRecordType.CloudflareSpf or DnsRecordType.DNSKEY or DnsRecordType.DS
            or DnsRecordType.TLSA or DnsRecordType.SSHFP or DnsRecordType.Sspfp
            or DnsRecordType.NAPTR or DnsRecordType.Csync;

    /// <summary>
    /// Returns true only when RecordText is JSON whose Cloudflare property has a Proxied value that
    /// is the JSON literal true. For example, {"Cloudflare":{"Proxied":true}} gives true, while
    /// "Proxied":"true" or a missing Cloudflare property gives false. Invalid JSON, or a root or
    /// Cloudflare value that is not an object, throws inside the try, and the catch turns that into
    /// false.
    /// </summary>
    private static bool IsProxied(DnsRecordUi record)
    {
        if (string.IsNullOrWhiteSpace(record.RecordText))
            return false;

        try
        {
            using var doc = JsonDocument.Parse(record.RecordText!);
            if (!doc.RootElement.TryGetProperty("Cloudflare", out var cf))
                return false;

            return cf.TryGetProperty("Proxied", out var prop) && prop.ValueKind == JsonValueKind.True;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Switching on replaces the whole RecordText with a fixed JSON object holding Version 1 and
    /// Proxied true; switching off sets it to null. Either way, any other text the row held is
    /// discarded.
    /// </summary>
    private static void OnProxyChanged(DnsRecordUi record, bool value)
    {
        if (value)
            record.RecordText = JsonSerializer.Serialize(new { Version = 1, Cloudflare = new { Proxied = true } });
        else
            record.RecordText = null;
    }

    /// <summary>
    /// Copies the row's type, text and data into the fields that feed the options dialog's
    /// parameters, and remembers the row so changes can be written back. Nothing happens before the
    /// dialog reference is captured.
    /// </summary>
    private async Task OpenAdvancedOptionsAsync(DnsRecordUi record)
    {
        if (_cloudflareOptionsDialog == null)
            return;

        _advancedRecord = record;
        _advancedRecordType = record.RecordType;
        _advancedRecordText = record.RecordText;
        _advancedRecordData = record.RecordData;
        await _cloudflareOptionsDialog.OpenAsync();
    }

    /// <summary>
    /// Updates both the remembered row and the field, so the row keeps the edit and the next render
    /// passes the new text back to the dialog.
    /// </summary>
    private Task OnAdvancedRecordTextChanged(string? recordText)
    {
        if (_advancedRecord != null)
            _advancedRecord.RecordText = recordText;

        _advancedRecordText = recordText;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Adds the eight default record types with their names as labels. CAA tags keep the raw tag as
    /// the value and a localized label for display.
    /// </summary>
    private void InitDropdownValues()
    {
        _recordTypes.Add(new DropdownSelectorItem<DnsRecordType>(DnsRecordType.A, "A"));
        _recordTypes.Add(new DropdownSelectorItem<DnsRecordType>(DnsRecordType.AAAA, "AAAA"));
        _recordTypes.Add(new DropdownSelectorItem<DnsRecordType>(DnsRecordType.MX, "MX"));
        _recordTypes.Add(new DropdownSelectorItem<DnsRecordType>(DnsRecordType.NS, "NS"));
        _recordTypes.Add(new DropdownSelectorItem<DnsRecordType>(DnsRecordType.TXT, "TXT"));
        _recordTypes.Add(new DropdownSelectorItem<DnsRecordType>(DnsRecordType.CNAME, "CNAME"));
        _recordTypes.Add(new DropdownSelectorItem<DnsRecordType>(DnsRecordType.SRV, "SRV"));
        _recordTypes.Add(new DropdownSelectorItem<DnsRecordType>(DnsRecordType.CAA, "CAA"));

        _caaTagTypes.Add(new DropdownSelectorItem<string>("issue", LocalizationHelper.Localize<AddMultipleRecordsDialog>(this, "CaaTag_Issue")));
        _caaTagTypes.Add(new DropdownSelectorItem<string>("issuewild", LocalizationHelper.Localize<AddMultipleRecordsDialog>(this, "CaaTag_Issuewild")));
        _caaTagTypes.Add(new DropdownSelectorItem<string>("iodef", LocalizationHelper.Localize<AddMultipleRecordsDialog>(this, "CaaTag_Iodef")));
        _caaTagTypes.Add(new DropdownSelectorItem<string>("issuemail", LocalizationHelper.Localize<AddMultipleRecordsDialog>(this, "CaaTag_Issuemail")));
    }

    /// <summary>
    /// Adds the extra types offered for Cloudflare, skipping any already present.
    /// </summary>
    private void EnsureCloudflareRecordTypes()
    {
        AddRecordTypeIfMissing(DnsRecordType.LOC);
        AddRecordTypeIfMissing(DnsRecordType.SVCB);
        AddRecordTypeIfMissing(DnsRecordType.HTTPS);
        AddRecordTypeIfMissing(DnsRecordType.TLSA);
        AddRecordTypeIfMissing(DnsRecordType.Csync);
        AddRecordTypeIfMissing(DnsRecordType.DNSKEY);
        AddRecordTypeIfMissing(DnsRecordType.DS);
        AddRecordTypeIfMissing(DnsRecordType.CloudflareSpf);
        AddRecordTypeIfMissing(DnsRecordType.SSHFP);
        AddRecordTypeIfMissing(DnsRecordType.Sspfp);
        AddRecordTypeIfMissing(DnsRecordType.NAPTR);
        AddRecordTypeIfMissing(DnsRecordType.URI);
    }

    /// <summary>
    /// The label is the enum member name, so sorting places added types by that name.
    /// </summary>
    private void AddRecordTypeIfMissing(DnsRecordType type)
    {
        if (!_recordTypes.Exists(x => x.Key == type))
            _recordTypes.Add(new DropdownSelectorItem<DnsRecordType>(type, type.ToString()));
    }

    /// <summary>
    /// Ordinal case-insensitive sort by label: "CloudflareSpf" comes before "CNAME" because L
    /// precedes N, and "Csync" comes after it because S follows N.
    /// </summary>
    private void SortRecordTypes()
    {
        _recordTypes.Sort((a, b) => string.Compare(a.Label, b.Label, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Opens the modal, then reloads the table so rows set before opening appear.
    /// </summary>
    public async Task OpenDialog()
    {
        if (_dialogRef is null)
            return;

        await _dialogRef.OpenDialog();

        if (_tableRef is not null)
            await _tableRef.Reload(false);
    }

    /// <summary>
    /// Adopts the caller's list itself as the working rows, so later edits, additions and deletions
    /// change that list. Old errors and any pending file are dropped first.
    /// </summary>
    public async Task OpenWithRecordsAsync(List<DnsRecordUi> records)
    {
        _dnsRecords = records;
        _validationErrors.Clear();
        _file = null;
        await OpenDialog();
    }

    /// <summary>
    /// Without a chosen file, nothing is sent and no toast is shown. On success, the server's
    /// parsed records replace the working rows. The finally block resets the loading flag and the
    /// file, and reloads the table whether or not the import failed.
    /// </summary>
    private async Task ImportRecords()
    {
        _isLoading = true;
        // The spinner is disposed when the method exits, after the finally block.
        await using var spinner = await JsHelper.ShowSpinner(Js);

        try
        {
            if (_file != null)
            {
                _dnsRecords = await DomainDnsController.ImportDnsZoneRecords(_file, DomainId);
                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<AddMultipleRecordsDialog>(this, "DnsRecordsImportSuccess"));
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            _isLoading = false;
            _file = null;

            _tableRef?.Reload(true);
        }
    }

    private async Task AddDnsRecord()
    {
        _dnsRecords.Add(new DnsRecordUi());
        await _tableRef!.Reload(false);
    }

    private async Task DeleteDnsRecord(DnsRecordUi dnsRecord)
    {
        _dnsRecords.Remove(dnsRecord);
        await _tableRef!.Reload(false);
    }

    /// <summary>
    /// Steps run in this order: validate every row, reject an empty list, pick the rows to save,
    /// check for clashes with existing records, save, notify, close. Each early exit leaves the
    /// dialog open with its rows intact.
    /// </summary>
    private async Task AddRecords()
    {
        _isLoading = true;
        await using var spinner = await JsHelper.ShowSpinner(Js);

        try
        {
            _validationErrors.Clear();
            // Every row is validated, including rows left unselected in import mode.
            foreach (var record in _dnsRecords)
            {
                var error = await ValidateRecordAsync(record);
                _validationErrors[record] = error;
            }
            // Reloading the table redraws the cells, so each error appears under its column.
            if (_validationErrors.Values.Any(e => e is not null))
            {
                await JsHelper.ToastError(Js, LocalizationHelper.Localize<AddMultipleRecordsDialog>(this, "ValidationError"));
                _isLoading = false;
                await _tableRef!.Reload(false);
                return;
            }

            // With zero rows, the validation loop does nothing, so this check decides the outcome.
            if (_dnsRecords.Count == 0)
            {
                await JsHelper.ToastError(Js, LocalizationHelper.Localize<AddMultipleRecordsDialog>(this, "AddRecordsToApplyAction"));
                _isLoading = false;
                return;
            }

            var recordsToProcess = !IsImportMode
                ? _dnsRecords
                : _tableRef?.Selected.ToList() ?? [];

            if(recordsToProcess.Count == 0)
            {
                await JsHelper.ToastError(Js, LocalizationHelper.Localize<AddMultipleRecordsDialog>(this, "SelectRecordsToApplyAction"));
                _isLoading = false;
                return;
            }

            var existingDnsRecords = await DomainDnsController.GetDnsZoneRecords(DomainId);
            // A clash requires the same type and an exactly equal, case-sensitive name. For
            // example, a new A record "www" clashes with an existing A record "www", but not with
            // a CNAME "www" or an A record "WWW".
            var duplicates = recordsToProcess.Where(s => existingDnsRecords.Any(e => e.RecordType == s.RecordType && e.RecordName == s.RecordName)).ToList();
            var rewrite = true;
            if (duplicates.Any())
            {
                // A null result means the user backed out, and the save is abandoned. Otherwise,
                // the choice becomes the rewrite flag, which stays true when there are no clashes.
                var result = await _duplicatesDialog!.OpenDialog(duplicates);
                if (result == null)
                {
                    _isLoading = false;
                    return;
                }
                rewrite = result.Value;
            }

            await DomainDnsController.AddMultipleDnsZoneRecords(DomainId, recordsToProcess, rewrite);

            // The callback is copied to a local before invoking it.
            var updateEvent = OnUpdate;
            await updateEvent.InvokeAsync();

            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<AddMultipleRecordsDialog>(this, "SaveRecordsSuccess"));
            // Closing also clears the rows, errors and file.
            await CloseDialogAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// Returns the first problem found and checks in a fixed order: type, then name containing the
    /// domain, then type-specific rules. A row therefore carries at most one error, and null means
    /// it passed.
    /// </summary>
    private async Task<ValidationErrorInfo?> ValidateRecordAsync(DnsRecordUi record)
    {
        // Values outside the enum, and SystemReserved, both count as no type chosen.
        if (!Enum.IsDefined(typeof(DnsRecordType), record.RecordType) ||
            record.RecordType == DnsRecordType.SystemReserved)
        {
            return new ValidationErrorInfo { ColumnIndex = 0, Error = ValidationError.EmptyRecordType };
        }

        if (!string.IsNullOrEmpty(record.RecordName) && record.RecordName.Contains(_domainName!))
        {
            return new ValidationErrorInfo { ColumnIndex = 1, Error = ValidationError.DomainNameDuplicate };
        }

        switch (record.RecordType)
        {
            case DnsRecordType.A:
                if (!IPAddress.TryParse(record.RecordData, out var ipAddress) || ipAddress.AddressFamily != AddressFamily.InterNetwork)
                {
                    return new ValidationErrorInfo { ColumnIndex = 2, Error = ValidationError.InvalidIp };
                }
                break;
            case DnsRecordType.AAAA:
                // AAAA records need data that parses as an IPv6 address.
                if (!IPAddress.TryParse(record.RecordData, out var ipAddress6) || ipAddress6.AddressFamily != AddressFamily.InterNetworkV6)
                {
                    return new ValidationErrorInfo { ColumnIndex = 2, Error = ValidationError.InvalidIp };
                }
                break;
            case DnsRecordType.CNAME:
                // A CNAME needs a non-blank name before the zone is queried.
                if (string.IsNullOrWhiteSpace(record.RecordName))
                {
                    return new ValidationErrorInfo { ColumnIndex = 1, Error = ValidationError.BlankCnameName };
                }
                // The zone's records are fetched for each CNAME row, and a name used by any
                // existing record of any type is rejected.
                var existingRecords = await DomainDnsController.GetDnsZoneRecords(DomainId);
                if (existingRecords.Any(r => r.RecordName == record.RecordName))
                {
                    return new ValidationErrorInfo { ColumnIndex = 1, Error = ValidationError.InvalidCname };
                }
                break;
        }

        // Rows of types other than A, AAAA and CNAME are checked only for type and name.
        return null;
    }

    /// <summary>
    /// Draws the row's localized message only under the cell whose index matches the error's
    /// column. Rows with no entry or a null entry draw nothing, and an unmapped error shows an
    /// empty message.
    /// </summary>
    private RenderFragment RenderValidationError(DnsRecordUi record, int columnIndex) => builder =>
    {
        if (_validationErrors.TryGetValue(record, out var error) && error != null)
        {
            if (error.ColumnIndex != columnIndex)
            {
                return;
            }
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "text-danger");
            builder.AddContent(2, error.Error switch
            {
                ValidationError.InvalidIp => LocalizationHelper.Localize<AddMultipleRecordsDialog>(this, "IpValidationError"),
                ValidationError.DomainNameDuplicate => LocalizationHelper.Localize<AddMultipleRecordsDialog>(this, "DomainNameDuplicate"),
                ValidationError.InvalidCname => LocalizationHelper.Localize<AddMultipleRecordsDialog>(this, "CnameMustBeUniqueErrorDesc"),
                ValidationError.BlankCnameName => LocalizationHelper.Localize<AddMultipleRecordsDialog>(this, "CnameMustBeNotEmptyErrorDesc"),
                ValidationError.EmptyRecordType => LocalizationHelper.Localize<AddMultipleRecordsDialog>(this, "RecordTypeRequired"),
                _ => ""
            });
            builder.CloseElement();
        }
    };

    /// <summary>
    /// Rows, errors and file are reset only when the modal reference exists; without it, nothing
    /// changes.
    /// </summary>
    private Task CloseDialogAsync()
    {
        if (_dialogRef is null)
            return Task.CompletedTask;

        _dnsRecords = [];
        _validationErrors.Clear();
        _file = null;

        return _dialogRef.Close();
    }

    /// <summary>
    /// Each value maps to one resource key in RenderValidationError.
    /// </summary>
    private enum ValidationError
    {
        InvalidIp,
        InvalidCname,
        DomainNameDuplicate,
        BlankCnameName,
        EmptyRecordType,
    }

    /// <summary>
    /// ColumnIndex uses the numbers passed by the cell fragments: 0 for type, 1 for name and 2 for
    /// data.
    /// </summary>
    private class ValidationErrorInfo
    {
        public int ColumnIndex { get; set; }
        public ValidationError Error { get; set; }
    }
}

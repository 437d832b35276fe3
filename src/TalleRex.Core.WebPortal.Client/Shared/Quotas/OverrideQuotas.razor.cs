/*
 * Shows a package's quota groups as a panel in which a user can switch each group on or off, set
 * its disk-space and bandwidth flags, and edit the quota values of enabled groups. The groups come
 * from either the ExternalQuotaGroups delegate or the package quotas controller, and are written
 * back to the parent through the QuotaGroupsChanged binding. When a group is being switched off
 * under a hosting plan, the controller is asked for existing usages, and a modal dialog lists them
 * before the change is applied. For the MicrosoftOnlineServices group, two paged offer tables are
 * also shown. Offer values edited there are copied into that group's quota list as hidden entries,
 * so they are kept with the group but never drawn as normal rows.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Client.Shared.Quotas;

/// <summary>
/// Builds its markup by hand in BuildRenderTree rather than from Razor markup. Regions and local
/// sequence numbers keep the render diff stable when groups and quotas are added inside loops.
/// </summary>
public class OverrideQuotas : ComponentBase
{
    [Inject] private IPackageQuotasController PackageQuotasController { get; set; } = null!;
    [Inject] private IStringLocalizer<OverrideQuotas> loc { get; set; } = null!;

    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public int? HostingPlanId { get; set; }

    [Parameter]
    public int ServerId { get; set; }

    [Parameter]
    public List<DataSetQuotaGroupUi>? QuotaGroups { get; set; }

    [Parameter]
    public EventCallback<List<DataSetQuotaGroupUi>> QuotaGroupsChanged { get; set; }

    [Parameter]
    public Func<Task<List<DataSetQuotaGroupUi>>>? ExternalQuotaGroups { get; set; }

    [Parameter]
    public bool GetOffersFromHostingPlan { get; set; }

    [Parameter]
    public bool EnableHeaderCellToggle { get; set; }

    /// <summary>
    /// All loads go through this setter rather than through QuotaGroups, so that each load also
    /// reaches the parent's two-way binding.
    /// </summary>
    public List<DataSetQuotaGroupUi>? InternalQuotaGroups
    {
        get => QuotaGroups;
        set
        {
            QuotaGroups = value;
            // The callback is started and not awaited, so the setter stays synchronous. Any
            // exception from the parent's handler is not seen here.
            _ = QuotaGroupsChanged.InvokeAsync(value);
        }
    }

    /// <summary>
    /// Holds the flag from the latest OnAfterRenderAsync call. It is set after a render ends, so
    /// only the render that follows the first one sees true.
    /// </summary>
    private bool FirstRender { get; set; }
    /// <summary>
    /// Entries with IsHidden set do not count. A group that holds only the hidden offer entries
    /// added by OnOfferChanged therefore gets no quota panel and no expanded header style.
    /// </summary>
    private static bool HasVisibleQuotas(DataSetQuotaGroupUi group)
        => group.Quotas?.Any(q => !q.IsHidden) == true;

    /// <summary>
    /// Assigned by the component reference capture in BuildRenderTree. It has no value until the
    /// dialog has been rendered once.
    /// </summary>
    private ModalDialog _dialog;
    /// <summary>
    /// Once set by RefreshAsync, every later render re-applies the ParentEnabled rule in
    /// BuildRenderTree, as FirstRender does.
    /// </summary>
    private bool Reloaded { get; set; }

    /// <summary>
    /// The usages returned for the group most recently being switched off. The dialog body draws
    /// nothing while this is null.
    /// </summary>
    private HostingPlanQuotaUsageUi[]? _usageMessages;
    /// <summary>
    /// The group and the checkbox value whose change waits for the user to confirm the usages
    /// dialog.
    /// </summary>
    private DataSetQuotaGroupUi? _selectedGroup;
    private bool _selectedGroupEnabled;

    protected override async Task OnInitializedAsync()
    {
        // Loading happens before the first render completes, so the spinner is shown only while
        // QuotaGroups is still null.
        await GetQuotaGroupsAsync();
        await base.OnInitializedAsync();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        FirstRender = firstRender ? true : false;
        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Lets a parent reload the groups, for example after the package or plan changes. It also
    /// makes the following renders re-clamp Enabled against ParentEnabled.
    /// </summary>
    public async Task RefreshAsync()
    {
        Reloaded = true;
        await GetQuotaGroupsAsync();
    }

    /// <summary>
    /// ExternalQuotaGroups takes precedence whenever it is set. Otherwise the package's quotas are
    /// fetched without offers, because offers are loaded page by page by the two offer tables.
    /// </summary>
    private async Task GetQuotaGroupsAsync()
    {
        if (ExternalQuotaGroups != null)
        {
            InternalQuotaGroups = await ExternalQuotaGroups();
        }
        else
        {
            InternalQuotaGroups = await PackageQuotasController.GetPackageQuotasWithoutOffers(PackageId);
        }
    }

    /// <summary>
    /// The value argument is the checkbox's new checked state. The usage check is done only when
    /// the group has quotas, the component has a hosting plan, and the group is currently enabled,
    /// which means the user is unchecking it. In every other case, the new state is applied at
    /// once.
    /// </summary>
    private async Task ClickQuotaGroupCheckBox(bool value, DataSetQuotaGroupUi quotaGroup)
    {
        if (quotaGroup.Quotas != null)
        {
            if (HostingPlanId != null && quotaGroup.Enabled)
            {
                // Sends the IDs of every quota in the group, hidden offer entries included. An
                // empty result means nothing uses these quotas, so the change goes through without
                // the dialog.
                var usages = await PackageQuotasController.GetHostingPlanQuotasUsages(HostingPlanId.Value, quotaGroup.Quotas.Select(x => x.QuotaId).ToArray());
                _usageMessages = usages;
                if (_usageMessages.Length != 0)
                {
                    // The change is stored rather than applied. Enabled stays unchanged until
                    // UsagesDialogOkClick runs.
                    _selectedGroup = quotaGroup;
                    _selectedGroupEnabled = value;
                    await _dialog?.OpenDialog();
                    return;
                }
            }
        }
        quotaGroup.Enabled = value;
    }
    /// <summary>
    /// Clicking the header cell acts like clicking the checkbox with the opposite state. It is
    /// ignored when header toggling is off or the parent has the group disabled, which matches the
    /// disabled checkbox.
    /// </summary>
    private async Task ToggleQuotaGroupFromHeader(DataSetQuotaGroupUi quotaGroup)
    {
        if (!EnableHeaderCellToggle || !quotaGroup.ParentEnabled)
        {
            return;
        }

        await ClickQuotaGroupCheckBox(!quotaGroup.Enabled, quotaGroup);
    }

    /// <summary>
    /// The disk-space and bandwidth flags can be toggled from the header only while the group is
    /// enabled, the same condition under which their checkboxes are active.
    /// </summary>
    private void ToggleDiskSpaceFromHeader(DataSetQuotaGroupUi quotaGroup)
    {
        if (EnableHeaderCellToggle && quotaGroup.Enabled)
        {
            quotaGroup.CalculateDiskSpace = !quotaGroup.CalculateDiskSpace;
        }
    }

    private void ToggleBandwidthFromHeader(DataSetQuotaGroupUi quotaGroup)
    {
        if (EnableHeaderCellToggle && quotaGroup.Enabled)
        {
            quotaGroup.CalculateBandwidth = !quotaGroup.CalculateBandwidth;
        }
    }

    /// <summary>
    /// Applies the stored state to the selected group, if one is stored, before calling the dialog
    /// again.
    /// </summary>
    private async Task UsagesDialogOkClick()
    {
        if (_selectedGroup != null) _selectedGroup.Enabled = _selectedGroupEnabled;
        await _dialog?.OpenDialog();
    }

    /// <summary>
    /// The paged data source for the first offers table. It passes false as the add-on flag, while
    /// FetchO365Addons passes true. Before the query is sent, the filter text is normalised: a
    /// search such as "%E3, seats%" loses its surrounding percent signs and then the ", seats"
    /// suffix, leaving "E3".
    /// </summary>
    private async Task<SimpleTablePagedData<DataSetQuotaValueUi>> FetchO365OffersQuotas(SimpleTablePagedFilter filter)
    {
        filter.FilterValue = filter.FilterValue?.Trim('%');
        filter.FilterValue = filter.FilterValue?.Replace(", seats", "");

        TablePagedDataUi<DataSetQuotaValueUi> result;

        if (GetOffersFromHostingPlan)
        {
            // A package or server ID of 0 is sent as -1 to the hosting-plan offers query. A
            // missing HostingPlanId is sent as 0.
            var resultPackageId = PackageId == 0 ? -1 : PackageId;
            var resultServerId = ServerId == 0 ? -1 : ServerId;
            result = await PackageQuotasController.GetHostingPlanOffers(resultPackageId, HostingPlanId.GetValueOrDefault(), resultServerId, false, filter.PageSize, filter.PageIndex, filter.FilterValue ?? string.Empty, filter.FilterColumn ?? string.Empty);
        }
        else
        {
            result = await PackageQuotasController.GetPackageOffers(PackageId, false, filter.PageSize, filter.PageIndex, filter.FilterValue ?? string.Empty, filter.FilterColumn ?? string.Empty);
        }

        // Every page that is fetched is merged into the MicrosoftOnlineServices group, so offers
        // that already have a value are kept with the group even if the user never edits them.
        SetChangedOffers(result.Data);

        return new()
        {
            Data = result.Data,
            Total = result.Total
        };
    }

    /// <summary>
    /// Same flow as FetchO365OffersQuotas, but with the add-on flag set to true. Only the percent
    /// signs are trimmed from the filter text here.
    /// </summary>
    private async Task<SimpleTablePagedData<DataSetQuotaValueUi>> FetchO365Addons(SimpleTablePagedFilter filter)
    {
        filter.FilterValue = filter.FilterValue?.Trim('%');

        TablePagedDataUi<DataSetQuotaValueUi> result;

        if (GetOffersFromHostingPlan)
        {
            var resultPackageId = PackageId == 0 ? -1 : PackageId;
            var resultServerId = ServerId == 0 ? -1 : ServerId;
            result = await PackageQuotasController.GetHostingPlanOffers(resultPackageId, HostingPlanId.GetValueOrDefault(), resultServerId, true, filter.PageSize, filter.PageIndex, filter.FilterValue ?? string.Empty, filter.FilterColumn ?? string.Empty);
        }
        else
        {
            result = await PackageQuotasController.GetPackageOffers(PackageId, true, filter.PageSize, filter.PageIndex, filter.FilterValue ?? string.Empty, filter.FilterColumn ?? string.Empty);
        }

        SetChangedOffers(result.Data);

        return new()
        {
            Data = result.Data,
            Total = result.Total
        };
    }

    /// <summary>
    /// Only offers with a positive allocated value are forwarded. Offers at zero or below are not
    /// added, and an existing entry for such an offer is not reset by this method.
    /// </summary>
    private void SetChangedOffers(DataSetQuotaValueUi[] offers)
    {
        foreach (var offer in offers)
        {
            if (offer.QuotaAllocatedValue > 0)
            {
                OnOfferChanged((offer.QuotaId, offer.QuotaAllocatedValue, offer.ParentQuotaValue));
            }
        }
    }

    /// <summary>
    /// Receives either a fetched offer or an edit from an offer table's QuotaEditor. The value is
    /// looked up by QuotaId in the MicrosoftOnlineServices group: a new ID is appended as a hidden
    /// entry, and a known ID has only its allocated value updated, so the parent value is kept.
    /// Nothing happens when the groups are not loaded or that group is absent.
    /// </summary>
    private void OnOfferChanged((int QuotaId, int QuotaValue, int ParentQuotaValue) quotaData)
    {
        var microsoftOnlineServicesQuotas = QuotaGroups
            ?.FirstOrDefault(group => group.GroupName == "MicrosoftOnlineServices")
            ?.Quotas;

        if (microsoftOnlineServicesQuotas == null) return;

        var existingQuota = microsoftOnlineServicesQuotas.FirstOrDefault(q => q.QuotaId == quotaData.QuotaId);

        if (existingQuota == null)
        {
            microsoftOnlineServicesQuotas.Add(new()
            {
                QuotaId = quotaData.QuotaId,
                QuotaAllocatedValue = quotaData.QuotaValue,
                ParentQuotaValue = quotaData.ParentQuotaValue,
                IsHidden = true
            });
        }
        else
        {
            existingQuota.QuotaAllocatedValue = quotaData.QuotaValue;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "panel");

        // While the groups are unloaded, a spinner is shown. The loop below then runs over an
        // empty sequence, so only the panel and the dialog are produced.
        if (QuotaGroups == null)
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "panel-content");
            builder.OpenComponent<Spinner>(4);
            builder.AddComponentParameter(5, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
        }

        foreach (var group in InternalQuotaGroups ?? Enumerable.Empty<DataSetQuotaGroupUi>())
        {
            // The System group is never drawn, and the Enabled clamp and the value reset below are
            // never applied to it.
            if (group.GroupName == "System")
            {
                continue;
            }

            if (FirstRender || Reloaded)
            {
                // Example: a group with Enabled true and ParentEnabled false becomes disabled
                // here. The else branch below then zeroes its quotas in the same render.
                group.Enabled = group.ParentEnabled && group.Enabled;
            }

            builder.OpenRegion(6);
            RenderGroupHeader(builder, group);
            builder.CloseRegion();

            if (group.Enabled)
            {
                if (HasVisibleQuotas(group))
                {
                    builder.OpenElement(7, "div");
                    builder.AddAttribute(8, "class", "panel-container show");
                    builder.OpenElement(9, "div");
                    builder.AddAttribute(10, "class", "panel-content");

                    // Hidden entries are skipped, so offer quotas copied in by OnOfferChanged
                    // appear only in the offer tables.
                    foreach (var quota in group.Quotas ?? Enumerable.Empty<DataSetQuotaValueUi>())
                    {
                        if (quota.IsHidden)
                        {
                            continue;
                        }

                        builder.OpenRegion(11);
                        RenderQuota(builder, quota);
                        builder.CloseRegion();
                    }

                    builder.CloseElement();
                    builder.CloseElement();
                }

                // The two offer tables get their own region sequence numbers, so each keeps a
                // separate render frame.
                if (group.GroupName == "MicrosoftOnlineServices")
                {
                    RenderOffersTable(builder, 12, "O365OffersQuotas", FetchO365OffersQuotas);
                    RenderOffersTable(builder, 13, "O365Addons", FetchO365Addons);
                }
            }
            else
            {
                // Rendering a disabled group changes its data: every allocated value, hidden offer
                // entries included, is set to 0. Switching a group off and on again therefore
                // loses the values that were entered.
                foreach (var quota in group.Quotas ?? Enumerable.Empty<DataSetQuotaValueUi>())
                {
                    quota.QuotaAllocatedValue = 0;
                }
            }
        }

        builder.CloseElement();

        builder.OpenComponent<ModalDialog>(14);
        builder.AddComponentParameter(15, "Title", LocalizationHelper.Localize(this, "UsagesDialogTitle", null));
        builder.AddComponentParameter(16, "Centered", true);
        builder.AddComponentParameter(17, "ShowOkButton", true);
        builder.AddComponentParameter(18, "OnOkButtonClick", EventCallback.Factory.Create(this, UsagesDialogOkClick));
        // The body is rebuilt on each render from _usageMessages. Each list item is a localized
        // format filled with the user name, quota name, usage count and package name, in that
        // order.
        builder.AddAttribute(19, "ChildContent", (RenderFragment)(dialogBuilder =>
        {
            if (_usageMessages == null)
            {
                return;
            }

            dialogBuilder.OpenElement(0, "p");
            dialogBuilder.AddContent(1, LocalizationHelper.Localize(this, "UsagesDialogMessage", null));
            dialogBuilder.CloseElement();

            dialogBuilder.OpenElement(2, "ul");
            foreach (var usage in _usageMessages)
            {
                dialogBuilder.OpenElement(3, "li");
                dialogBuilder.AddContent(4, LocalizationHelper.LocalizeFormat(this, "UsagesDialogUsageQuotaMessage",
                    new object[] { usage.Username, usage.QuotaName, usage.Usages, usage.PackageName }));
                dialogBuilder.CloseElement();
            }
            dialogBuilder.CloseElement();
        }));
        // Captures the dialog instance so that ClickQuotaGroupCheckBox and UsagesDialogOkClick can
        // call it.
        builder.AddComponentReferenceCapture(20, component => _dialog = (ModalDialog)component);
        builder.CloseComponent();
    }

    private void RenderGroupHeader(RenderTreeBuilder builder, DataSetQuotaGroupUi group)
    {
        // This method is called only from inside the loop over the loaded groups, so QuotaGroups
        // is non-null and non-empty here and First() has an element. Only the first group's header
        // keeps its rounded corners.
        var firstGroupId = QuotaGroups?.First().GroupId;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class",
            "panel-hdr bg-primary-500 bg-gradient col-12 quota-header-layout "
            + (group.GroupId == firstGroupId ? string.Empty : "rounded-0")
            + " " + (EnableHeaderCellToggle ? "quota-header-toggle-layout" : string.Empty)
            + " " + (group.Enabled && HasVisibleQuotas(group) ? "quota-header-layout--expanded" : string.Empty));

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-4 row " + (EnableHeaderCellToggle && group.ParentEnabled ? "quota-header-toggle" : string.Empty));
        // The cell's click handler toggles the group. ToggleQuotaGroupFromHeader decides whether
        // the click has any effect.
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleQuotaGroupFromHeader(group)));

        RenderFragment groupCheckBox = checkBoxBuilder =>
        {
            checkBoxBuilder.OpenComponent<CheckBox>(0);
            checkBoxBuilder.AddComponentParameter(1, "Class", "align-self-center");
            checkBoxBuilder.AddComponentParameter(2, "Disabled", !group.ParentEnabled);
            checkBoxBuilder.AddComponentParameter(3, "Checked", group.Enabled);
            checkBoxBuilder.AddComponentParameter(4, "Label", group.GroupTitle);
            checkBoxBuilder.AddComponentParameter(5, "LabelClass", "quota-header-label");
            // Given true only when header toggling is on. It is the setting under which a click on
            // the checkbox itself must not also reach the cell's onclick handler above.
            checkBoxBuilder.AddComponentParameter(6, "__internal_stopPropagation_onclick", EnableHeaderCellToggle);
            checkBoxBuilder.AddComponentParameter(7, "CheckedChanged", EventCallback.Factory.Create<bool>(this, (bool value) => ClickQuotaGroupCheckBox(value, group)));
            checkBoxBuilder.CloseComponent();
        };

        // When the parent has disabled the group, the checkbox is wrapped in a tooltip. The
        // tooltip text gives the localized resource group name from ResourceGroupNames, or an
        // empty name when GroupName is null.
        if (!group.ParentEnabled)
        {
            builder.OpenComponent<Tooltip>(5);
            builder.AddComponentParameter(6, "Title", LocalizationHelper.LocalizeFormat(this, "ChangeRestricted",
                new object[] { LocalizationHelper.Localize(typeof(ResourceGroupNames), group.GroupName ?? "", null) }));
            builder.AddAttribute(7, "ChildContent", groupCheckBox);
            builder.CloseComponent();
        }
        else
        {
            builder.AddContent(8, groupCheckBox);
        }

        builder.CloseElement();

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "col-4 row " + (EnableHeaderCellToggle && group.Enabled ? "quota-header-toggle" : string.Empty));
        builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleDiskSpaceFromHeader(group)));
        builder.OpenComponent<CheckBox>(12);
        builder.AddComponentParameter(13, "Class", "align-self-center");
        builder.AddComponentParameter(14, "Disabled", !group.Enabled);
        builder.AddComponentParameter(15, "Label", (string)loc["CalculateDiskSpace"]);
        builder.AddComponentParameter(16, "LabelClass", "quota-header-label");
        builder.AddComponentParameter(17, "__internal_stopPropagation_onclick", EnableHeaderCellToggle);
        builder.AddComponentParameter(18, "Checked", group.CalculateDiskSpace);
        // The disk-space and bandwidth checkboxes write their flags directly on the group. Unlike
        // the group checkbox, they trigger no usage check.
        builder.AddComponentParameter(19, "CheckedChanged", EventCallback.Factory.Create<bool>(this, (bool value) => group.CalculateDiskSpace = value));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "col-4 row " + (EnableHeaderCellToggle && group.Enabled ? "quota-header-toggle" : string.Empty));
        builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleBandwidthFromHeader(group)));
        builder.OpenComponent<CheckBox>(23);
        builder.AddComponentParameter(24, "Class", "align-self-center");
        builder.AddComponentParameter(25, "Disabled", !group.Enabled);
        builder.AddComponentParameter(26, "Label", (string)loc["CalculateBandwidth"]);
        builder.AddComponentParameter(27, "LabelClass", "quota-header-label");
        builder.AddComponentParameter(28, "__internal_stopPropagation_onclick", EnableHeaderCellToggle);
        builder.AddComponentParameter(29, "Checked", group.CalculateBandwidth);
        builder.AddComponentParameter(30, "CheckedChanged", EventCallback.Factory.Create<bool>(this, (bool value) => group.CalculateBandwidth = value));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }

    private void RenderQuota(RenderTreeBuilder builder, DataSetQuotaValueUi quota)
    {
        builder.OpenComponent<FormGroup>(0);
        // Rows with a nonzero allocated value get a highlighted background, so values that are set
        // stand out from zero ones.
        builder.AddComponentParameter(1, "Class", "row mx-2 mb-md-2 py-2 " + (quota.QuotaAllocatedValue != 0 ? "bg-primary-100 rounded" : string.Empty));
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(rowBuilder =>
        {
            rowBuilder.OpenElement(0, "label");
            rowBuilder.AddAttribute(1, "class", "col-md-3 col-form-label text-md-right");
            rowBuilder.OpenComponent<QuotaTitle>(2);
            rowBuilder.AddComponentParameter(3, "Title", quota.QuotaTitle);
            rowBuilder.AddComponentParameter(4, "DisplayColon", true);
            rowBuilder.CloseComponent();
            rowBuilder.CloseElement();

            // For the OS.MinimumTaskInterval quota, the available value becomes the editor's
            // minimum, and its maximum is int.MaxValue. For example, with an available value of 5,
            // the editor accepts 5 or more rather than up to 5.
            var isTaskInterval = quota.QuotaName == "OS.MinimumTaskInterval";

            rowBuilder.OpenElement(5, "div");
            rowBuilder.AddAttribute(6, "class", "col-md-5 align-self-center");
            rowBuilder.OpenComponent<QuotaEditor>(7);
            rowBuilder.AddComponentParameter(8, "QuotaTypeId", quota.QuotaTypeId);
            rowBuilder.AddComponentParameter(9, "AvailableValue", isTaskInterval ? int.MaxValue : quota.AvailableQuotaValue);
            if (isTaskInterval)
            {
                rowBuilder.AddComponentParameter(10, "MinValue", quota.AvailableQuotaValue);
            }
            rowBuilder.AddComponentParameter(11, "OnStateHasChanged", EventCallback.Factory.Create(this, StateHasChanged));
            rowBuilder.AddComponentParameter(12, "QuotaValue", quota.QuotaAllocatedValue);
            rowBuilder.AddComponentParameter(13, "QuotaValueChanged", EventCallback.Factory.Create<int>(this, (int value) => quota.QuotaAllocatedValue = value));
            rowBuilder.CloseComponent();
            rowBuilder.CloseElement();

            rowBuilder.OpenElement(14, "div");
            rowBuilder.AddAttribute(15, "class", "mt-2");
            // The offer ID line shows the localized "OfferId" prefix and the ID only when the
            // quota has one. Otherwise it renders empty.
            rowBuilder.AddContent(16, string.IsNullOrEmpty(quota.OfferId) ? string.Empty : (string)loc["OfferId"] + quota.OfferId);
            rowBuilder.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Draws one titled SimpleTable whose rows come from fetchData. The table calls fetchData with
    /// its paging and search filter, which keeps the page loading and the MicrosoftOnlineServices
    /// merge in the Fetch methods.
    /// </summary>
    private void RenderOffersTable(RenderTreeBuilder builder, int sequence, string titleKey,
        Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<DataSetQuotaValueUi>>> fetchData)
    {
        // Gives each table a region at the caller's sequence number, so the local sequence numbers
        // inside can repeat between the two tables.
        builder.OpenRegion(sequence);

        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "quota-table-section");

        builder.OpenElement(2, "h3");
        builder.AddAttribute(3, "class", "quota-table-title");
        builder.AddContent(4, (string)loc[titleKey]);
        builder.CloseElement();

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "quota-table-frame");
        builder.OpenComponent<SimpleTable<DataSetQuotaValueUi>>(7);
        builder.AddComponentParameter(8, "ShowInPanel", false);
        builder.AddComponentParameter(9, "PagedData", fetchData);
        builder.AddComponentParameter(10, "AutoFocusSearch", false);
        builder.AddAttribute(11, "Columns", (RenderFragment)(columnsBuilder =>
        {
            columnsBuilder.OpenComponent<SimpleColumn<DataSetQuotaValueUi>>(0);
            columnsBuilder.AddComponentParameter(1, "For", (Expression<Func<DataSetQuotaValueUi, object>>)(x => x.QuotaTitle));
            columnsBuilder.AddComponentParameter(2, "Searchable", true);
            columnsBuilder.AddAttribute(3, "ChildContent", (RenderFragment<DataSetQuotaValueUi>)(quota => cellBuilder =>
            {
                cellBuilder.AddContent(0, quota.QuotaTitle);
            }));
            columnsBuilder.CloseComponent();

            columnsBuilder.OpenComponent<SimpleColumn<DataSetQuotaValueUi>>(4);
            columnsBuilder.AddComponentParameter(5, "For", (Expression<Func<DataSetQuotaValueUi, object>>)(x => x.QuotaAllocatedValue));
            columnsBuilder.AddComponentParameter(6, "Searchable", true);
            columnsBuilder.AddAttribute(7, "ChildContent", (RenderFragment<DataSetQuotaValueUi>)(quota => cellBuilder =>
            {
                cellBuilder.OpenComponent<QuotaEditor>(0);
                cellBuilder.AddComponentParameter(1, "QuotaTypeId", quota.QuotaTypeId);
                // Passing the QuotaId lets the editor report an (id, value, parent value) tuple
                // through QuotaChangedWithId. OnOfferChanged uses that tuple to copy the edit into
                // the hidden group entry, while QuotaValueChanged updates the table's own row
                // object.
                cellBuilder.AddComponentParameter(2, "QuotaId", (int?)quota.QuotaId);
                cellBuilder.AddComponentParameter(3, "AvailableValue", quota.AvailableQuotaValue);
                cellBuilder.AddComponentParameter(4, "OnStateHasChanged", EventCallback.Factory.Create(this, StateHasChanged));
                cellBuilder.AddComponentParameter(5, "QuotaChangedWithId", EventCallback.Factory.Create<(int, int, int)>(this, OnOfferChanged));
                cellBuilder.AddComponentParameter(6, "QuotaValue", quota.QuotaAllocatedValue);
                cellBuilder.AddComponentParameter(7, "QuotaValueChanged", EventCallback.Factory.Create<int>(this, (int value) => quota.QuotaAllocatedValue = value));
                cellBuilder.CloseComponent();
            }));
            columnsBuilder.CloseComponent();

            columnsBuilder.OpenComponent<SimpleColumn<DataSetQuotaValueUi>>(8);
            columnsBuilder.AddComponentParameter(9, "For", (Expression<Func<DataSetQuotaValueUi, object>>)(x => x.OfferId));
            columnsBuilder.AddComponentParameter(10, "Searchable", true);
            columnsBuilder.AddAttribute(11, "ChildContent", (RenderFragment<DataSetQuotaValueUi>)(quota => cellBuilder =>
            {
                cellBuilder.AddContent(0, quota.OfferId);
            }));
            columnsBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();

        builder.CloseRegion();
    }
}

/*
 * Renders the editor for the empty distribution lists report task and fills its organization
 * dropdown from the hosted organizations of the current package. On initialization
 * GetOrganizations builds _organizations. SetParametersAsync then loads ORGANIZATION_ITEM_ID,
 * EMAIL_ADDRESS_TO_NOTIFY and ASSIGN_MANAGER_AS_MEMBER into fields that the dropdown, check box
 * and text input bind to two-way. GetParameters returns the three current values as a
 * three-element array. The dropdown's first entry has value 0 and the localized AllCustomers
 * label, so 0 is a selectable organization id here.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class EmptyDistributionListsReport : ScheduleTaskBase
{
    /// <summary>
    /// Injected services: the JS runtime is used only to show error toasts, the dashboard
    /// controller supplies the organization list, and Menu provides the package defaults.
    /// </summary>
    [Inject] private IJSRuntime Js { get; set; }

    [Inject] private IAzureDashboardController AzureDashboardController { get; set; }

    [Inject] private MenuSingleton Menu { get; set; }

    public override string TaskId { get; } = "SCHEDULE_TASK_EMPTY_DISTRIBUTION_LISTS_REPORT";

    private const string OrganizationItemId = "ORGANIZATION_ITEM_ID";
    private const string EmailAddressToNotify = "EMAIL_ADDRESS_TO_NOTIFY";
    private const string AssignManagerAsMember = "ASSIGN_MANAGER_AS_MEMBER";

    private int _organizationItemId;
    private string _emailAddressToNotify;
    private bool _assignManagerAsMember;

    /// <summary>
    /// Dropdown source built by GetOrganizations; it is null until that call completes and remains
    /// unchanged if the call fails.
    /// </summary>
    private Select2Item[] _organizations;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<EditorWithLabel>(0);
        __builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<EmptyDistributionListsReport>(this, "OrganizationItemId"));
        __builder.AddComponentParameter(2, "LabelClass", "form-label d-block");
        __builder.AddAttribute(3, "ChildContent", (RenderFragment) ((RenderTreeBuilder __builder2) =>
        {
            __builder2.OpenComponent<DropdownSelector<int>>(4);
            __builder2.AddComponentParameter(5, "Class", "styled-as-input");
            // The items come from _organizations, whose values are the organization ids as text
            // plus "0" for all customers; the chosen int is written back into _organizationItemId.
            __builder2.AddComponentParameter(6, "Items", _organizations.ToDropdownSelectorItems<int>());
            __builder2.AddComponentParameter(7, "AllowClear", false);
            __builder2.AddComponentParameter(8, "Multiple", false);
            __builder2.AddComponentParameter(9, "ShowSearch", true);
            __builder2.AddComponentParameter(10, "SelectedValue", _organizationItemId);
            __builder2.AddComponentParameter(11, "SelectedValueChanged", EventCallback.Factory.Create(this, EventCallback.Factory.CreateInferred(this, __value => _organizationItemId = __value, _organizationItemId)));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(12, "\r\n\r\n");
        __builder.OpenComponent<FormGroup>(13);
        __builder.AddAttribute(14, "ChildContent", (RenderFragment) ((RenderTreeBuilder __builder2) =>
        {
            __builder2.OpenComponent<CheckBox>(15);
            __builder2.AddComponentParameter(16, "Label", LocalizationHelper.Localize<EmptyDistributionListsReport>(this, "AssignManagerAsMember"));
            __builder2.AddComponentParameter(17, "Checked", _assignManagerAsMember);
            __builder2.AddComponentParameter(18, "CheckedChanged", EventCallback.Factory.Create(this, EventCallback.Factory.CreateInferred(this, __value => _assignManagerAsMember = __value, _assignManagerAsMember)));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(19, "\r\n\r\n");
        __builder.OpenComponent<EditorWithLabel>(20);
        __builder.AddComponentParameter(21, "Label", LocalizationHelper.Localize<EmptyDistributionListsReport>(this, "EmailAddressToNotify"));
        __builder.AddAttribute(22, "ChildContent", (RenderFragment) ((RenderTreeBuilder __builder2) =>
        {
            __builder2.OpenComponent<TextInput<string>>(23);
            __builder2.AddComponentParameter(24, "Value", _emailAddressToNotify);
            __builder2.AddComponentParameter(25, "ValueChanged", EventCallback.Factory.Create(this, EventCallback.Factory.CreateInferred(this, __value => _emailAddressToNotify = __value, _emailAddressToNotify)));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        // Awaited before base.OnInitializedAsync, so _organizations is filled before the base
        // initialization runs.
        await GetOrganizations();

        await base.OnInitializedAsync();
    }

    public override async Task SetParametersAsync(ScheduleTaskParameterInfoUi[] parameters)
    {
        // The base call receives the parameters first, because the Set*Parameter helpers below
        // take only a key.
        await base.SetParametersAsync(parameters);

        _organizationItemId = SetIntegerParameter(OrganizationItemId);
        _emailAddressToNotify = SetStringParameter(EmailAddressToNotify);
        _assignManagerAsMember = SetBooleanParameter(AssignManagerAsMember);

        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var organizationItemId = GetParameter(_organizationItemId, OrganizationItemId);
        var emailAddressToNotify = GetParameter(_emailAddressToNotify, EmailAddressToNotify);
        var assignManagerAsMember = GetParameter(_assignManagerAsMember, AssignManagerAsMember);

        return new[] { organizationItemId, emailAddressToNotify, assignManagerAsMember };
    }

    private async Task GetOrganizations()
    {
        try
        {
            // A package id of null becomes 0 before the controller call.
            var packageId = (await Menu.Defaults.Value).PackageId ?? 0;
            var organizations = await AzureDashboardController.GetAllHostedOrganizations(packageId, false);

            // The list starts with an all-customers entry whose value is "0", followed by one
            // entry per hosted organization with its OrgItemId as text and its Name; for an
            // organization with OrgItemId 42 named Sales the entry is ("42", "Sales"). Union,
            // unlike Concat, drops entries that Select2Item's equality treats as duplicates.
            _organizations = new[] { new Select2Item("0", LocalizationHelper.Localize<EmptyDistributionListsReport>(this, "AllCustomers")) }
                .Union(organizations.Select(x => new Select2Item(x.OrgItemId.ToString(), x.Name)))
                .ToArray();
        }
        catch (System.Exception e)
        {
            // Any failure while loading the package defaults or organizations is shown as a toast
            // and not rethrown, so initialization continues and _organizations keeps its prior
            // value.
            await ErrorHelper.ToastError(Js, e);
        }
    }
}

/*
 * Blazor form used by two Azure budget check tasks, with a customer dropdown, a send-to-admin
 * checkbox and an admin email box. OnInitializedAsync loads the hosted organizations into the
 * dropdown before the base initialization runs. SetParameters copies the stored CUSTOMER_ITEM_ID,
 * NOTIFY_ON_ADMIN and ADMIN_EMAIL_ADDRESSES_TO_NOTIFY values into fields. The inputs write edits
 * back into those fields, and GetParameters returns them as three entries.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class AzureBudget : ScheduleTaskBase
{
    [Inject] private MenuSingleton Menu { get; set; } = default!;

    [Inject] private IJSRuntime JS { get; set; } = default!;

    [Inject] private IAzureDashboardController AzureDashboardController { get; set; } = default!;

    /// <summary>
    /// TaskId is left empty; the two ids in TaskIds name the tasks this form is declared for.
    /// </summary>
    public override string TaskId { get; } = string.Empty;

    public override string[] TaskIds { get; } =
    [
        "SCHEDULE_TASK_AZURE_CHECK_BUDGET_EXCEED",
        "SCHEDULE_TASK_AZURE_CHECK_REACHED_WARNING_PERCENTAGE"
    ];

    private const string CustomerItemId = "CUSTOMER_ITEM_ID";
    private const string NotifyOnAdmin = "NOTIFY_ON_ADMIN";
    private const string AdminEmailAddressesToNotify = "ADMIN_EMAIL_ADDRESSES_TO_NOTIFY";

    /// <summary>
    /// Null until GetOrganizations succeeds; after that it holds the All customers entry with value
    /// 0, followed by one entry per organization.
    /// </summary>
    private DropdownItem<int>[]? _organizations;
    private int _customerItemId;
    private string? _adminEmails;

    /// <summary>
    /// Starts as true, so the checkbox is checked until SetParameters replaces it with the stored
    /// NOTIFY_ON_ADMIN value.
    /// </summary>
    private bool _sendToAdmin = true;


    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder) {
        // Component <EditorWithLabel>
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(0);
        // The label key is the text "CustomerItemId" produced by nameof, not the parameter key
        // CUSTOMER_ITEM_ID.
        __builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<AzureBudget>(this, nameof(CustomerItemId)));
        __builder.AddComponentParameter(2, "LabelClass", "form-label d-block");
        __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            // Component <DropdownSelector>
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<int>>(4);
            __builder2.AddComponentParameter(5, "Class", "styled-as-input");
            // The array is null if the organization load failed or has not yet completed, and the
            // render then shows an empty list.
            __builder2.AddComponentParameter(6, "Items", _organizations.ToDropdownSelectorItems());
            __builder2.AddComponentParameter(7, "SelectedValue", _customerItemId);
            // A _customerItemId of 0, which is also the field's default before parameters load,
            // matches the All customers entry.
            __builder2.AddComponentParameter(8, "SelectedValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _customerItemId = __value, _customerItemId)));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(9, "\r\n\r\n");
        // Component <FormGroup>
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(10);
        __builder.AddAttribute(11, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            // Component <CheckBox>
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(12);
            __builder2.AddComponentParameter(13, "Label", LocalizationHelper.Localize<AzureBudget>(this, "SendToAdmin"));
            __builder2.AddComponentParameter(14, "Checked", _sendToAdmin);
            __builder2.AddComponentParameter(15, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _sendToAdmin = __value, _sendToAdmin)));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(16, "\r\n\r\n");
        // Component <EditorWithLabel>
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(17);
        __builder.AddComponentParameter(18, "Label", LocalizationHelper.Localize<AzureBudget>(this, "AdminEmails"));
        __builder.AddAttribute(19, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            // Component <TextInput>
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(20);
            __builder2.AddComponentParameter(21, "Value", _adminEmails);
            __builder2.AddComponentParameter(22, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _adminEmails = __value, _adminEmails)));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }

    /// <summary>
    /// Because GetOrganizations is awaited first, the base initialization starts only after the
    /// organization request has finished or failed.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await GetOrganizations();

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Runs the base handling first, then reads the three keys. The explicit StateHasChanged
    /// requests a render because this overload is not a Blazor lifecycle method.
    /// </summary>
    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);
        _customerItemId = SetIntegerParameter(CustomerItemId);
        _sendToAdmin = SetBooleanParameter(NotifyOnAdmin);
        _adminEmails = SetStringParameter(AdminEmailAddressesToNotify);
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var customerItemIdParameter = GetParameter(_customerItemId, CustomerItemId);
        var sendToAdminParameter = GetParameter(_sendToAdmin, NotifyOnAdmin);
        var adminEmailsParameter = GetParameter(_adminEmails, AdminEmailAddressesToNotify);

        return [
            customerItemIdParameter,
            sendToAdminParameter,
            adminEmailsParameter
        ];
    }

    /// <summary>
    /// Builds the list in a local variable and assigns _organizations only at the end, so a failure
    /// part way through leaves the previous array in place instead of a partial one. Organizations
    /// keep the order the controller returns them in. For example, organizations (12, "B") and (7,
    /// "A") give [(0, All customers), (12, "B"), (7, "A")].
    /// </summary>
    private async Task GetOrganizations()
    {
        try
        {
            var dropdownItems = new List<DropdownItem<int>>();
            // A null PackageId becomes 0 before the controller call.
            var packageId = (await Menu.Defaults.Value).PackageId ?? 0;

            // Get all hosted organizations
            var organizations = await AzureDashboardController.GetAllHostedOrganizations(packageId, false);

            // Add "All customers" option first
            dropdownItems.Add(new DropdownItem<int>(0, LocalizationHelper.Localize<AzureBudget>(this, "AllCustomers")));

            // Add customer options
            foreach (var org in organizations)
            {
                dropdownItems.Add(new DropdownItem<int>(org.OrgItemId, org.Name));
            }

            _organizations = dropdownItems.ToArray();
        }
        catch (Exception e)
        {
            // Any exception is shown as a toast, and the dropdown then has no items if no earlier
            // load has succeeded.
            await ErrorHelper.ToastError(JS, e);
        }
    }
}

/*
 * Blazor form for editing the Azure app expiration maintenance scheduled task. It shows an
 * organization dropdown, a test mode checkbox, a notification email box, a notification group
 * selector, a day count, a whitelist text area and a skip-after-hours checkbox. SetParametersAsync
 * runs the base handling, loads the organizations for the dropdown, then copies each stored value
 * into its private field. The inputs write user edits back into those fields through two-way
 * callbacks. GetParameters turns the fields back into six parameter entries under the constant
 * keys. The notification groups are bound to the inherited NotificationGroupIds and are not among
 * those six entries.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.NotificationGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class AzureAppsExpirationMaintenance : ScheduleTaskBase
{

    /// <summary>
    /// JS is used in this class only to show the toast when loading organizations fails.
    /// </summary>
    [Inject] private IJSRuntime JS { get; set; } = default!;

    [Inject] private MenuSingleton Menu { get; set; } = default!;
    [Inject] private IStringLocalizer<AzureAppsExpirationMaintenance> L { get; set; } = default!;

    [Inject] private IAzureDashboardController AzureDashboardController { get; set; } = default!;


    /// <summary>
    /// Each key below is used both to read a value in SetParametersAsync and to write it in
    /// GetParameters, so a value saved under a key is read back under that same key.
    /// </summary>
    public override string TaskId { get; } = "SCHEDULE_TASK_AZURE_APPS_EXPIRATION_MAINTENANCE";
    private const string DaysToExpireParameter = "DAYS_TO_EXPIRE";
    private const string EmailAddressesParameter = "EMAIL_ADDRESS_TO_NOTIFY";
    private const string TesModeParameter = "TEST_MODE";
    private const string WhiteListParameters = "WHITE_LIST";
    /// <summary>
    /// The constant's value, NOT_ESCALATE_AFTER_HOURS, is the parameter key, while
    /// nameof(SkipAfterHours) in the render tree gives the text "SkipAfterHours", which is used as
    /// the checkbox's localization key.
    /// </summary>
    private const string SkipAfterHours = "NOT_ESCALATE_AFTER_HOURS";
    private const string OrganizationItemIdParameter = "ORGANIZATION_ITEM_ID";

    /// <summary>
    /// Form state bound two-way to the inputs; each field holds its type default (null, 0 or false)
    /// until SetParametersAsync fills it.
    /// </summary>
    private string _emailAddressToNotify;
    private int _daysBeforeExpiration;
    private bool _testMode;
    private string _whiteList;
    private bool _skipAfterHours;
    /// <summary>
    /// Selected value of the organization dropdown; it stays 0 until a stored value is loaded.
    /// </summary>
    private int _organizationItemId;
    /// <summary>
    /// Stays null when loading the organizations fails. Rendering falls back to an empty list
    /// while it is null.
    /// </summary>
    private Select2Item[] _organizations;

    /// <summary>
    /// Builds the form as a fixed sequence of labelled controls. The integer passed to each Open
    /// and Add call is the sequence number Blazor uses to match elements between renders, so the
    /// numbers must stay unique and increase in source order when controls are added or moved.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder) {
        // Component <EditorWithLabel>
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(0);
        // Most labels here come from the injected localizer L, while the two checkboxes take their
        // labels from LocalizationHelper.Localize with this component's type.
        __builder.AddComponentParameter(1, "Label", L["OrganizationItemId"].Value);
        __builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            // Component <DropdownSelector>
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<int>>(3);
            __builder2.AddComponentParameter(4, "Class", "styled-as-input");
            // An empty list is used while the array is still null, for example before the load has
            // finished or after it has failed.
            __builder2.AddComponentParameter(5, "Items", _organizations.ToDropdownSelectorItems<int>());
            __builder2.AddComponentParameter(6, "DefaultLabel", L["PlaceHolder.AllOrganizations"].Value);
            __builder2.AddComponentParameter(7, "AllowClear", true);
            __builder2.AddComponentParameter(8, "ShowSearch", true);
            __builder2.AddComponentParameter(9, "SelectedValue", _organizationItemId);
            // Picking an organization writes the id straight into _organizationItemId; it is
            // stored only when GetParameters is next called.
            __builder2.AddComponentParameter(10, "SelectedValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _organizationItemId = __value, _organizationItemId)));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(11, "\r\n\r\n");
        // Component <FormGroup>
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(12);
        __builder.AddAttribute(13, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            // Component <CheckBox>
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(14);
            // The label key is the literal "TesMode", not the TEST_MODE parameter key.
            __builder2.AddComponentParameter(15, "Label", LocalizationHelper.Localize<AzureAppsExpirationMaintenance>(this, "TesMode"));
            __builder2.AddComponentParameter(16, "Checked", _testMode);
            __builder2.AddComponentParameter(17, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _testMode = __value, _testMode)));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(18, "\r\n\r\n");
        // Component <EditorWithLabel>
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(19);
        __builder.AddComponentParameter(20, "Label", L["EmailAddressToNotify"].Value);
        __builder.AddAttribute(21, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            // Component <TextInput>
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(22);
            __builder2.AddComponentParameter(23, "Value", _emailAddressToNotify);
            __builder2.AddComponentParameter(24, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _emailAddressToNotify = __value, _emailAddressToNotify)));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(25, "\r\n\r\n");
        // Component <NotificationGroupsAuthorize>
        __builder.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.NotificationGroups.NotificationGroupsAuthorize>(26);
        __builder.AddAttribute(27, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            // Component <EditorWithLabel>
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(28);
            __builder2.AddComponentParameter(29, "Label", L["Label.NotificationGroups"].Value);
            __builder2.AddAttribute(30, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                // Component <NotificationGroupsSelector>
                __builder3.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.NotificationGroups.NotificationGroupsSelector>(31);
                // With Multiple set to true, the selection is an int array that replaces
                // NotificationGroupIds as a whole on each change.
                __builder3.AddComponentParameter(32, "Multiple", true);
                __builder3.AddComponentParameter(33, "SelectedValues", NotificationGroupIds);
                __builder3.AddComponentParameter(34, "SelectedValuesChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int[]>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => NotificationGroupIds = __value, NotificationGroupIds)));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(35, "\r\n\r\n");
        // Component <EditorWithLabel>
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(36);
        // The localization key is the whole English sentence, and the number entered is kept in
        // _daysBeforeExpiration and saved under DAYS_TO_EXPIRE.
        __builder.AddComponentParameter(37, "Label", L["Only Show Expiring Applications within X days of Expire"].Value);
        __builder.AddAttribute(38, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            // Component <NumberInput>
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.NumberInput<int>>(39);
            __builder2.AddComponentParameter(40, "Placeholder", "X");
            __builder2.AddComponentParameter(41, "Value", _daysBeforeExpiration);
            __builder2.AddComponentParameter(42, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _daysBeforeExpiration = __value, _daysBeforeExpiration)));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(43, "\r\n\r\n");
        // Component <EditorWithLabel>
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(44);
        __builder.AddComponentParameter(45, "Label", L["White List"].Value);
        __builder.AddAttribute(46, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            // Component <TextAreaInput>
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TextAreaInput>(47);
            // The whitelist is free text in a five-row text area, kept and saved as one string
            // under WHITE_LIST with no parsing in this class.
            __builder2.AddComponentParameter(48, "Rows", 5);
            __builder2.AddComponentParameter(49, "Value", _whiteList);
            __builder2.AddComponentParameter(50, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _whiteList = __value, _whiteList)));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(51, "\r\n\r\n");
        // Component <FormGroup>
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(52);
        __builder.AddAttribute(53, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            // Component <CheckBox>
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(54);
            __builder2.AddComponentParameter(55, "Label", LocalizationHelper.Localize<AzureAppsExpirationMaintenance>(this, nameof(SkipAfterHours)));
            __builder2.AddComponentParameter(56, "Checked", _skipAfterHours);
            __builder2.AddComponentParameter(57, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _skipAfterHours = __value, _skipAfterHours)));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }

    public override bool AllowSetParrametersForNewSchedule => true;

    /// <summary>
    /// Awaits the base handling, then the organization load, then assigns the fields and requests a
    /// render. Because the load is awaited before the assignments, the form keeps its earlier
    /// values until the organization list has been fetched or the fetch has failed.
    /// </summary>
    public override async Task SetParametersAsync(ScheduleTaskParameterInfoUi[] parameters)
    {
        await base.SetParametersAsync(parameters);

        // BindDropdownsItems catches its own errors, so the field assignments below still run when
        // the organizations cannot be fetched.
        await BindDropdownsItems();

        _emailAddressToNotify = SetStringParameter(EmailAddressesParameter);
        _daysBeforeExpiration = SetIntegerParameter(DaysToExpireParameter);
        _testMode = SetBooleanParameter(TesModeParameter);
        _whiteList = SetStringParameter(WhiteListParameters);
        _skipAfterHours = SetBooleanParameter(SkipAfterHours);
        _organizationItemId = SetIntegerParameter(OrganizationItemIdParameter);

        // This overload takes task parameters and is not ComponentBase's lifecycle method of the
        // same name, so the render after the field updates has to be requested here.
        StateHasChanged();
    }

    /// <summary>
    /// Builds one entry per field through the base GetParameter overloads for string, int and bool,
    /// in the same order the fields are assigned in SetParametersAsync.
    /// </summary>
    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var emailAddressesParameter = GetParameter(_emailAddressToNotify, EmailAddressesParameter);
        var daysBeforeExpiration = GetParameter(_daysBeforeExpiration, DaysToExpireParameter);
        var testMode = GetParameter(_testMode, TesModeParameter);
        var whiteListParameter = GetParameter(_whiteList, WhiteListParameters);
        var skipAfterHoursParameter = GetParameter(_skipAfterHours, SkipAfterHours);
        var organizationItemIdParameter = GetParameter(_organizationItemId, OrganizationItemIdParameter);


        return [
            emailAddressesParameter,
            daysBeforeExpiration,
            testMode,
            whiteListParameter,
            skipAfterHoursParameter,
            organizationItemIdParameter
        ];
    }

    /// <summary>
    /// Loads the hosted organizations for the current package, sorts them by name and maps each one
    /// to a Select2Item whose Value is the organization item id as text.
    /// </summary>
    private async Task BindDropdownsItems()
    {
        try
        {
            // A null PackageId in the menu defaults becomes 0 before the controller call.
            var packageId = (await Menu.Defaults.Value).PackageId ?? 0;
            var organizations = await AzureDashboardController.GetAllHostedOrganizations(packageId, true);
            // OrderBy is a stable sort, so organizations with the same name keep the order the
            // controller returned.
            var orderedOrgs = organizations.OrderBy(o => o.Name);

            // The id is formatted with InvariantCulture so the text does not depend on the user's
            // culture and can be turned back into an int; for example OrgItemId 42 becomes "42".
            _organizations = orderedOrgs.Select(item => new Select2Item
            {
                Text = item.Name,
                Value = item.OrgItemId.ToString(System.Globalization.CultureInfo.InvariantCulture),
            }).ToArray();
        }
        catch (Exception e)
        {
            // On any exception the error is shown as a toast and _organizations keeps its previous
            // value, which is null if no load has succeeded yet.
            await ErrorHelper.ToastError(JS, e);
        }
    }
}

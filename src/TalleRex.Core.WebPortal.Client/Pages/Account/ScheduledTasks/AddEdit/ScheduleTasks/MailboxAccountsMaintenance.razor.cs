/*
 * Renders the settings form for a scheduled mailbox-accounts maintenance task and converts between
 * its form fields and the task's named parameters. SetParametersAsync reads the stored values with
 * the base-class Set...Parameter calls and fetches the organization list. It then resets an
 * unknown organization to 0 and loads the service levels for that organization. GetParameters
 * writes every field back under the same names. Choosing an organization in the dropdown reloads
 * the service-level list, which is shown only while the enforce-service-level box is checked. Load
 * failures are shown as toasts and are not rethrown, so the form stays usable with whatever lists
 * were loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class MailboxAccountsMaintenance : ScheduleTaskBase
{
    /// <summary>
    /// Parameter keys shared by SetParametersAsync and GetParameters; a key changed in one place
    /// only would stop that setting from surviving a save and reload.
    /// </summary>
    private const string TesMode = "TEST_MODE";
    private const string OrganizationId = "ORGANIZATION_ID";
    private const string EmailAddressToNotify = "EMAIL_ADDRESS_TO_NOTIFY";
    private const string DisableSharedMailboxes = "DISABLE_SHARED_MAILBOXES";
    private const string DisableRoomMailboxes = "DISABLE_ROOM_MAILBOXES";
    private const string DisableEquipmentMailboxes = "DISABLE_EQUIPMENT_MAILBOXES";
    private const string ChangeAccountType = "CHANGE_ACCOUNT_TYPE";
    private const string EnforceServiceLevelParameter = "ENFORCE_SERVICE_LEVEL";
    private const string ServiceLevelIdParameter = "SERVICE_LEVEL_ID";
    /// <summary>
    /// Only written by GetParameters and never read back in SetParametersAsync, because the name is
    /// looked up again from the loaded service-level list on each save.
    /// </summary>
    private const string ServiceLevelNameParameter = "SERVICE_LEVEL_NAME";
    private const string LicenseVerificationParameter = "LICENSE_VERIFICATION";

    [Inject]
    private IOrganizationSharedController OrganizationSharedController { get; set; } = null!;

    [Inject]
    private IServiceLevelsController ServiceLevelsController { get; set; } = null!;

    [Inject]
    private TalleRex.Core.WebPortal.Client.Services.MenuSingleton Menu { get; set; } = null!;

    [Inject]
    private IJSRuntime JS { get; set; } = null!;

    [Inject]
    private TalleRex.Core.WebPortal.Controllers.Organizations.Azure.IAzureDashboardController AzureDashboardController { get; set; } = null!;

    /// <summary>
    /// Dropdown source for the organization selector: key 0 is the localized "All" entry, followed
    /// by one entry per hosted organization. It stays null if the first load fails.
    /// </summary>
    private DropdownItem<int>[] _organizations = null!;
    private bool _tesMode;
    /// <summary>
    /// 0 stands for the "All" entry; SetServiceLevelsList treats 0 as a request for the unfiltered
    /// service-level list.
    /// </summary>
    private int _organizationId;
    private string _emailAddressToNotify = null!;
    private bool _disableSharedMailboxes;
    private bool _disableRoomMailboxes;
    private bool _disableEquipmentMailboxes;
    private bool _changeAccountType;
    private bool _licenseVerification;
    private bool _enforceServiceLevel;
    /// <summary>
    /// Set to -1 when the selected organization has no service levels, matching the placeholder
    /// item's key.
    /// </summary>
    private int _serviceLevelId;
    /// <summary>
    /// Set to null at the start of every reload in SetServiceLevelsList, and stays null if that
    /// reload throws.
    /// </summary>
    private DropdownItem<int>[] _serviceLevels = null!;

    /// <summary>
    /// Fixed key for this task kind, returned through the base-class override.
    /// </summary>
    public override string TaskId { get; } = "SCHEDULE_TASK_MAILBOX_ACCOUNTS_MAINTENANCE";
    public override bool AllowSetParrametersForNewSchedule { get; } = true;

    /// <summary>
    /// Each control binds two ways: it receives a field as its value and gets a callback that
    /// assigns the new value back to that field. The integer sequence numbers are literals, and
    /// each must stay unique and tied to its position so Blazor's diffing matches elements across
    /// renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<FormGroup>(0);
        __builder.AddAttribute(1, "ChildContent", new RenderFragment(__builder2 =>
        {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(2);
            __builder2.AddComponentParameter(3, "Label", LocalizationHelper.Localize<MailboxAccountsMaintenance>(this, "TesMode", null));
            __builder2.AddComponentParameter(4, "Checked", _tesMode);
            __builder2.AddComponentParameter(5, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _tesMode = __value, _tesMode)));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(6, "\r\n\r\n");
        __builder.OpenComponent<EditorWithLabel>(7);
        __builder.AddComponentParameter(8, "Label", LocalizationHelper.Localize<MailboxAccountsMaintenance>(this, "OrganizationId", null));
        __builder.AddComponentParameter(9, "LabelClass", "form-label d-block");
        __builder.AddAttribute(10, "ChildContent", new RenderFragment(__builder2 =>
        {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<int>>(11);
            __builder2.AddComponentParameter(12, "Class", "styled-as-input");
            __builder2.AddComponentParameter(13, "Items", _organizations.ToDropdownSelectorItems());
            // OnItemSelected passes the chosen id straight to OnOrganizationSelected, so the
            // service-level reload does not depend on _organizationId having been updated yet by
            // SelectedValueChanged.
            __builder2.AddComponentParameter(14, "OnItemSelected", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, OnOrganizationSelected));
            __builder2.AddComponentParameter(15, "SelectedValue", _organizationId);
            __builder2.AddComponentParameter(16, "SelectedValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _organizationId = __value, _organizationId)));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(17, "\r\n\r\n");
        __builder.OpenComponent<EditorWithLabel>(18);
        __builder.AddComponentParameter(19, "Label", LocalizationHelper.Localize<MailboxAccountsMaintenance>(this, "EmailAddressToNotify", null));
        __builder.AddAttribute(20, "ChildContent", new RenderFragment(__builder2 =>
        {
            __builder2.OpenComponent<TextInput<string>>(21);
            __builder2.AddComponentParameter(22, "Value", _emailAddressToNotify);
            __builder2.AddComponentParameter(23, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _emailAddressToNotify = __value, _emailAddressToNotify)));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(24, "\r\n\r\n");
        __builder.OpenComponent<FormGroup>(25);
        __builder.AddAttribute(26, "ChildContent", new RenderFragment(__builder2 =>
        {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(27);
            __builder2.AddComponentParameter(28, "Label", LocalizationHelper.Localize<MailboxAccountsMaintenance>(this, "DisableSharedMailboxes", null));
            __builder2.AddComponentParameter(29, "Checked", _disableSharedMailboxes);
            __builder2.AddComponentParameter(30, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _disableSharedMailboxes = __value, _disableSharedMailboxes)));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(31, "\r\n\r\n");
        __builder.OpenComponent<FormGroup>(32);
        __builder.AddAttribute(33, "ChildContent", new RenderFragment(__builder2 =>
        {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(34);
            __builder2.AddComponentParameter(35, "Label", LocalizationHelper.Localize<MailboxAccountsMaintenance>(this, "DisableRoomMailboxes", null));
            __builder2.AddComponentParameter(36, "Checked", _disableRoomMailboxes);
            __builder2.AddComponentParameter(37, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _disableRoomMailboxes = __value, _disableRoomMailboxes)));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(38, "\r\n\r\n");
        __builder.OpenComponent<FormGroup>(39);
        __builder.AddAttribute(40, "ChildContent", new RenderFragment(__builder2 =>
        {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(41);
            __builder2.AddComponentParameter(42, "Label", LocalizationHelper.Localize<MailboxAccountsMaintenance>(this, "DisableEquipmentMailboxes", null));
            __builder2.AddComponentParameter(43, "Checked", _disableEquipmentMailboxes);
            __builder2.AddComponentParameter(44, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _disableEquipmentMailboxes = __value, _disableEquipmentMailboxes)));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(45, "\r\n\r\n");
        __builder.OpenComponent<FormGroup>(46);
        __builder.AddAttribute(47, "ChildContent", new RenderFragment(__builder2 =>
        {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(48);
            __builder2.AddComponentParameter(49, "Label", LocalizationHelper.Localize<MailboxAccountsMaintenance>(this, "ChangeAccountType", null));
            __builder2.AddComponentParameter(50, "Checked", _changeAccountType);
            __builder2.AddComponentParameter(51, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _changeAccountType = __value, _changeAccountType)));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(52, "\r\n\r\n");
        __builder.OpenComponent<FormGroup>(53);
        __builder.AddAttribute(54, "ChildContent", new RenderFragment(__builder2 =>
        {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(55);
            __builder2.AddComponentParameter(56, "Label", LocalizationHelper.Localize<MailboxAccountsMaintenance>(this, "LicenseVerification", null));
            __builder2.AddComponentParameter(57, "Checked", _licenseVerification);
            __builder2.AddComponentParameter(58, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _licenseVerification = __value, _licenseVerification)));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(59, "\r\n\r\n");
        __builder.OpenComponent<FormGroup>(60);
        __builder.AddAttribute(61, "ChildContent", new RenderFragment(__builder2 =>
        {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(62);
            __builder2.AddComponentParameter(63, "Label", LocalizationHelper.Localize<MailboxAccountsMaintenance>(this, "Enforce Service Level", null));
            __builder2.AddComponentParameter(64, "Checked", _enforceServiceLevel);
            __builder2.AddComponentParameter(65, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _enforceServiceLevel = __value, _enforceServiceLevel)));
            __builder2.CloseComponent();
            // The service-level dropdown is rendered only while the box is checked. Unchecking it
            // hides the selector but keeps _serviceLevelId, and GetParameters still saves that id
            // and its name.
            if (_enforceServiceLevel)
            {
                __builder2.OpenComponent<EditorWithLabel>(66);
                __builder2.AddComponentParameter(67, "Label", LocalizationHelper.Localize<MailboxAccountsMaintenance>(this, "Service level", null));
                __builder2.AddComponentParameter(68, "Class", "ml-2 mt-2");
                __builder2.AddAttribute(69, "ChildContent", new RenderFragment(__builder3 =>
                {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<int>>(70);
                    __builder3.AddComponentParameter(71, "Class", "styled-as-input");
                    // Shows whatever list SetServiceLevelsList last produced, including the single
                    // placeholder entry with key -1 when the organization has none.
                    __builder3.AddComponentParameter(72, "Items", _serviceLevels.ToDropdownSelectorItems());
                    __builder3.AddComponentParameter(73, "SelectedValue", _serviceLevelId);
                    __builder3.AddComponentParameter(74, "SelectedValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _serviceLevelId = __value, _serviceLevelId)));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }
        }));
        __builder.CloseComponent();
    }

    /// <summary>
    /// The order matters: organizations must be loaded before the stored organization id is checked
    /// against them, and the service levels must be loaded after SERVICE_LEVEL_ID is read so that
    /// an empty list can override it with -1.
    /// </summary>
    public override async Task SetParametersAsync(ScheduleTaskParameterInfoUi[] parameters)
    {
        SetParameters(parameters);

        await GetOrganizations();

        _tesMode = SetBooleanParameter(TesMode);
        _organizationId = SetIntegerParameter(OrganizationId);
        _emailAddressToNotify = SetStringParameter(EmailAddressToNotify);
        _disableSharedMailboxes = SetBooleanParameter(DisableSharedMailboxes);
        _disableRoomMailboxes = SetBooleanParameter(DisableRoomMailboxes);
        _disableEquipmentMailboxes = SetBooleanParameter(DisableEquipmentMailboxes);
        _changeAccountType = SetBooleanParameter(ChangeAccountType);
        _licenseVerification = SetBooleanParameter(LicenseVerificationParameter);

        // Example: a stored ORGANIZATION_ID of 42 that is not among the loaded keys becomes 0
        // ("All"). If loading failed and _organizations is null, the comparison is not true, so
        // the id also falls back to 0.
        if (_organizations?.ToList().Exists(org => org.Key == _organizationId) != true)
        {
            _organizationId = 0;
        }

        _enforceServiceLevel = SetBooleanParameter(EnforceServiceLevelParameter);
        // The stored service-level id is not checked against the list; it is kept unless the list
        // for the organization turns out empty.
        _serviceLevelId = SetIntegerParameter(ServiceLevelIdParameter);

        // Loads the service levels for the already validated organization id, so a removed
        // organization falls back to the unfiltered list.
        await SetServiceLevelsList(_organizationId);

        // Forces a re-render, because the fields were assigned outside a normal component event.
        StateHasChanged();
    }

    /// <summary>
    /// The values are built in a fixed order that follows the field list. The service-level name is
    /// the label of the list item whose key equals _serviceLevelId. It is null when the list is
    /// null or has no such key; for id -1 it is the localized "No service levels" text.
    /// </summary>
    public override ScheduleTaskParameterInfoUi[] GetParameters() =>
    [
        GetParameter(_tesMode, TesMode),
        GetParameter(_organizationId, OrganizationId),
        GetParameter(_emailAddressToNotify, EmailAddressToNotify),
        GetParameter(_disableSharedMailboxes, DisableSharedMailboxes),
        GetParameter(_disableRoomMailboxes, DisableRoomMailboxes),
        GetParameter(_disableEquipmentMailboxes, DisableEquipmentMailboxes),
        GetParameter(_changeAccountType, ChangeAccountType),
        GetParameter(_enforceServiceLevel, EnforceServiceLevelParameter),
        GetParameter(_serviceLevelId, ServiceLevelIdParameter),
        GetParameter(_serviceLevels?.FirstOrDefault(i => i.Key == _serviceLevelId)?.Label, ServiceLevelNameParameter),
        GetParameter(_licenseVerification, LicenseVerificationParameter)
    ];

    private async Task GetOrganizations()
    {
        try
        {
            var dropdownItems = new List<DropdownItem<int>>();

            // Falls back to package id 0 when the menu defaults carry no package id.
            var packageId = (await Menu.Defaults.Value).PackageId ?? 0;

            var data = await AzureDashboardController.GetAllHostedOrganizations(packageId, true);

            // The "All" entry is added before the fetched organizations so it appears first, and
            // its key 0 matches the fallback used in SetParametersAsync.
            dropdownItems.Add(new DropdownItem<int>(0, LocalizationHelper.Localize<MailboxAccountsMaintenance>(this, "All")));

            foreach (var org in data)
            {
                dropdownItems.Add(new DropdownItem<int>(org.OrgItemId, org.Name));
            }

            // Assigned only after every organization has been added, so an exception part way
            // through leaves the previous array (null on the first load).
            _organizations = [.. dropdownItems];
        }
        catch (Exception e)
        {
            // The error is shown to the user and swallowed; callers carry on with _organizations
            // unchanged.
            await ErrorHelper.ToastError(JS, e);
        }
    }

    /// <summary>
    /// Reloads the list on every selection, including a repeat of the same organization, and
    /// re-renders so the service-level dropdown shows the new items.
    /// </summary>
    private async Task OnOrganizationSelected(int organizationId)
    {
        await SetServiceLevelsList(organizationId);
        StateHasChanged();
    }

    private async Task SetServiceLevelsList(int orgItemIs)
    {
        // Clearing the list and re-rendering before the await drops the old organization's service
        // levels from the form while the new ones load.
        _serviceLevels = null;
        StateHasChanged();

        try
        {
            // Id 0 ("All") asks ServiceLevelsController for every service level; any other id asks
            // for that organization's own levels. An empty array is substituted only when the
            // organization call returns null.
            var data = orgItemIs == 0
                ? await ServiceLevelsController.GetServiceLevels()
                : await OrganizationSharedController.GetOrganizationServiceLevels(orgItemIs) ?? [];

            _serviceLevels = [.. data.Select(s => new DropdownItem<int>(s.LevelId, s.LevelName))];
            // An empty result is replaced by a single placeholder with key -1, and the selection
            // is forced to -1. For example, choosing an organization with no levels saves
            // SERVICE_LEVEL_ID -1 with the placeholder label as its name.
            if (!_serviceLevels.Any())
            {
                _serviceLevels = [new DropdownItem<int>(-1, LocalizationHelper.Localize<MailboxAccountsMaintenance>(this, "No service levels"))];
                _serviceLevelId = -1;
            }
        }
        catch (Exception e)
        {
            // On failure _serviceLevels stays null, so GetParameters then saves a null
            // service-level name.
            await ErrorHelper.ToastError(JS, e);
        }
    }
}

/*
 * Renders a settings form for a scheduled report task and keeps every edited value in private
 * fields that the render code, the input callbacks and the load and save methods all share. The
 * form has a free-text address field and three checkboxes that are always shown, plus a service
 * level dropdown and two more checkboxes that appear only while the import box is checked.
 * OnInitializedAsync first fetches the service levels through the injected proxy, and only then
 * runs the base start-up. SetParameters fills the fields from stored parameters and requests a
 * render. GetParameters turns the same fields back into parameters under the same keys.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

/// <summary>
/// Settings panel for the missing cloud user report: notification addresses, test mode, ticket
/// creation, and optional import settings shown only when import is enabled.
/// </summary>
public class MosMissingO365UserNotification : ScheduleTaskBase
{
    /// <summary>
    /// These key strings are used both by SetParameters to read values and by GetParameters to
    /// write them, so renaming one means a value saved under the old key is no longer found when a
    /// schedule is loaded.
    /// </summary>
    private const string EmailAddressesToNotify = "EMAIL_ADDRESSES_TO_NOTIFY";
    private const string TestModeParameter = "TEST_MODE";
    private const string ImportUsersParameter = "IMPORT_USERS";
    private const string ServiceLevelIdParameter = "SERVICE_LEVEL_ID";
    private const string ExcludeElevatedRolesParameter = "EXCLUDE_ELEVATED_ROLES";
    private const string ExcludeInsufficientLicenseQuotaParameter = "EXCLUDE_INSUFFICIENT_LICENSE_QUOTA";
    private const string EnableCreatingConnectWiseTicketsParameter = "ENABLE_CREATING_CONNECTWISE_TICKETS";
    /// <summary>
    /// Nullable because nothing sets it before SetParameters runs or the user types, so the text
    /// input can be handed null on an early render.
    /// </summary>
    private string? _emailAddressesToNotify;
    private bool _testMode;
    /// <summary>
    /// Besides being saved, this flag decides on every render whether the import section is drawn.
    /// </summary>
    private bool _importUsers;
    /// <summary>
    /// Stays null until OnInitializedAsync has loaded the service levels; the dropdown that reads
    /// it is drawn only while import is checked.
    /// </summary>
    private KeyValuePair<int, string>[]? _serviceLevels;
    /// <summary>
    /// Holds a LevelId, not a position in _serviceLevels, because the dropdown items are built from
    /// id and name pairs and report the id back. It starts at 0 until SetParameters or the dropdown
    /// sets it.
    /// </summary>
    private int _selectedServiceLevelId;
    private bool _excludeElevatedRoles;
    private bool _excludeInsufficientLicenseQuota;
    private bool _enableCreatingConnectWiseTickets;

    /// <summary>
    /// The proxy is injected by Blazor before OnInitializedAsync runs; the null-forgiving default
    /// only satisfies the nullable check.
    /// </summary>
    [Inject]
    private IOrganizationSharedController OrganizationSharedProxy { get; set; } = null!;

    /// <summary>
    /// The fixed id of the task this panel edits. Unlike the audit log panel, this class does not
    /// override AllowSetParrametersForNewSchedule, so whatever the base class defines applies to
    /// new schedules.
    /// </summary>
    public override string TaskId => "SCHEDULE_TASK_MISSING_O365USER_NOTIFICATION";

    /// <summary>
    /// Each frame keeps a fixed sequence number from 0 to 46, and the import section uses only 27
    /// to 46. When import is toggled, the render diff can therefore add or remove just those frames
    /// and match the earlier controls by number.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
    __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(0);
    __builder.AddComponentParameter(1, "Label", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<MosMissingO365UserNotification>(this, "EmailAddressesToNotify")));
    __builder.AddAttribute(2, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
        // The addresses are kept as one free-text string and passed on unchanged; no splitting or
        // validation happens in this panel.
        __builder2.OpenComponent<TextInput<string>>(3);
        __builder2.AddComponentParameter(4, "Value", _emailAddressesToNotify);
        // The callback is created with this component as its receiver, so Blazor re-renders the
        // panel after each edit, in addition to storing the typed text in the field.
        __builder2.AddComponentParameter(5, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => 
                                                            _emailAddressesToNotify = __value
        , 
                                                                                                   _emailAddressesToNotify
        )));
        __builder2.CloseComponent();
    }
    ));
    __builder.CloseComponent();
    // Plain whitespace markup between groups; it gets its own sequence number like any other
    // frame.
    __builder.AddMarkupContent(6, "\r\n\r\n");
    __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(7);
    __builder.AddAttribute(8, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
        __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(9);
        __builder2.AddComponentParameter(10, "Label", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<MosMissingO365UserNotification>(this, "TestMode")));
        // Checked and CheckedChanged form a two-way binding, so the box shows _testMode on each
        // render and writes the user's choice back into it.
        __builder2.AddComponentParameter(11, "Checked", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_testMode));
        __builder2.AddComponentParameter(12, "CheckedChanged", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<System.Boolean>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(
                                 this
        , __value => 
                                                    _testMode = __value
        , 
                                                                              _testMode
        ))));
        __builder2.CloseComponent();
    }
    ));
    __builder.CloseComponent();
    // Same checkbox pattern as test mode, this time for the ticket creation flag.
    __builder.AddMarkupContent(13, "\r\n\r\n");
    __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(14);
    __builder.AddAttribute(15, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
        __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(16);
        __builder2.AddComponentParameter(17, "Label", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<MosMissingO365UserNotification>(this, "EnableCreatingConnectWiseTickets")));
        // Bound to the ticket creation field, which is saved under its own key regardless of the
        // import setting.
        __builder2.AddComponentParameter(18, "Checked", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_enableCreatingConnectWiseTickets));
        __builder2.AddComponentParameter(19, "CheckedChanged", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<System.Boolean>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(
                              this
        , __value => 
                                                     _enableCreatingConnectWiseTickets = __value
        , 
                                                                                          _enableCreatingConnectWiseTickets
        ))));
        __builder2.CloseComponent();
    }
    ));
    __builder.CloseComponent();
    __builder.AddMarkupContent(20, "\r\n\r\n");
    __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(21);
    __builder.AddAttribute(22, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
        __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(23);
        __builder2.AddComponentParameter(24, "Label", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<MosMissingO365UserNotification>(this, "ImportUsers")));
        // Because the change callback has this component as its receiver, checking or clearing
        // import re-renders the panel at once, so the conditional section below appears or
        // disappears without any other trigger.
        __builder2.AddComponentParameter(25, "Checked", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_importUsers));
        __builder2.AddComponentParameter(26, "CheckedChanged", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<System.Boolean>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(
                               this
        , __value => 
                                                   _importUsers = __value
        , 
                                                                         _importUsers
        ))));
        __builder2.CloseComponent();
    }
    ));
    __builder.CloseComponent();
        // The service level dropdown and the two exclusion checkboxes appear only while import is
        // on; their values are still kept and saved when it is off.
        if (_importUsers)
        {
    __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(27);
    __builder.AddComponentParameter(28, "Label", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<MosMissingO365UserNotification>(this, "ServiceLevel")));
    __builder.AddAttribute(29, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
        // The dropdown is typed on int, so its values are service level ids and match the type of
        // _selectedServiceLevelId.
        __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<int>>(30);
        __builder2.AddComponentParameter(31, "Class", (object)"styled-as-input");
        // The item list is rebuilt from _serviceLevels on every render through the two extension
        // calls, first into dropdown items and then into selector items. Nothing is cached between
        // renders.
        __builder2.AddComponentParameter(32, "Items", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IReadOnlyList<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorItem<System.Int32>>>(
                     _serviceLevels.ToDropDownItems().ToDropdownSelectorItems()
        ));
        // The selected id is passed in each render, so a value loaded by SetParameters shows as
        // the current choice once the list contains that id.
        __builder2.AddComponentParameter(33, "SelectedValue", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(
                               _selectedServiceLevelId
        ));
        __builder2.AddComponentParameter(34, "SelectedValueChanged", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<System.Int32>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int32>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(
                                           this
        , __value => 
                                                          _selectedServiceLevelId = __value
        , 
                                                                                      _selectedServiceLevelId
        ))));
        __builder2.CloseComponent();
    }
    ));
    __builder.CloseComponent();
    // The first exclusion option, drawn only inside the import section and bound like the other
    // checkboxes.
    __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(35);
    __builder.AddAttribute(36, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
        __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(37);
        __builder2.AddComponentParameter(38, "Label", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<MosMissingO365UserNotification>(this, "ExcludeElevatedRoles")));
        __builder2.AddComponentParameter(39, "Checked", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_excludeElevatedRoles));
        __builder2.AddComponentParameter(40, "CheckedChanged", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<System.Boolean>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(
                              this
        , __value => 
                                                     _excludeElevatedRoles = __value
        , 
                                                                          _excludeElevatedRoles
        ))));
        __builder2.CloseComponent();
    }
    ));
    __builder.CloseComponent();
    // The second exclusion option. Its field keeps its value while hidden, so re-enabling import
    // shows the earlier choice.
    __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(41);
    __builder.AddAttribute(42, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
        __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(43);
        __builder2.AddComponentParameter(44, "Label", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<MosMissingO365UserNotification>(this, "ExcludeInsufficientLicenseQuota")));
        __builder2.AddComponentParameter(45, "Checked", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_excludeInsufficientLicenseQuota));
        __builder2.AddComponentParameter(46, "CheckedChanged", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<System.Boolean>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(
                              this
        , __value => 
                                                              _excludeInsufficientLicenseQuota = __value
        , 
                                                                                   _excludeInsufficientLicenseQuota
        ))));
        __builder2.CloseComponent();
    }
    ));
    __builder.CloseComponent();
        }
    }

    /// <summary>
    /// Service levels are loaded before the base initialisation runs, so they are ready before the
    /// base component goes on with its own start-up.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // While this call is awaited, Blazor can render the panel once, and during that render
        // _serviceLevels is still null.
        var serviceLevels = await OrganizationSharedProxy.GetSupportServiceLevels();
        // Only the id and name of each level are kept, as pairs in the form the dropdown helpers
        // take.
        _serviceLevels = serviceLevels.Select(s => new KeyValuePair<int, string>(s.LevelId, s.LevelName)).ToArray();
        // Runs only after the levels are stored. If the proxy call throws, the exception leaves
        // this method before the base start-up is reached.
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Each value is read by its key from the parameters that base.SetParameters stores, so that
    /// call must stay first.
    /// </summary>
    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);
        // The stored address string is taken as it is; there is no fallback for a blank value,
        // unlike the suffix in the audit log panel.
        _emailAddressesToNotify = SetStringParameter(EmailAddressesToNotify);
        _testMode = SetBooleanParameter(TestModeParameter);
        // This value must be loaded before the render requested below, because it decides whether
        // the import controls are drawn at all.
        _importUsers = SetBooleanParameter(ImportUsersParameter);
        // A missing service level id reads as 0 and is kept as is; unlike the audit log panel,
        // there is no fallback here.
        _selectedServiceLevelId = SetIntegerParameter(ServiceLevelIdParameter);
        _excludeElevatedRoles = SetBooleanParameter(ExcludeElevatedRolesParameter);
        _excludeInsufficientLicenseQuota = SetBooleanParameter(ExcludeInsufficientLicenseQuotaParameter);
        // The ticket creation flag is loaded last, though the order among these reads does not
        // matter once the base call has stored the parameters.
        _enableCreatingConnectWiseTickets = SetBooleanParameter(EnableCreatingConnectWiseTicketsParameter);
        // Requests a re-render so checkboxes and the conditional import section reflect the loaded
        // values.
        StateHasChanged();
    }
    
    /// <summary>
    /// All seven settings are always returned, including import options that are hidden, so turning
    /// import off keeps the earlier choices for next time.
    /// </summary>
    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        // A null address string is passed to GetParameter as it is; how an empty value is stored
        // is left to the base class.
        var emailAddressesToNotify = GetParameter(_emailAddressesToNotify, EmailAddressesToNotify);
        // Each GetParameter call pairs a field with the same key constant SetParameters reads, so
        // saving and then loading a schedule gives back the same values.
        var testModeParm = GetParameter(_testMode, TestModeParameter);
        var importUsersParm = GetParameter(_importUsers, ImportUsersParameter);
        // The id is saved even when import is off or no level was picked, in which case it is
        // still the 0 it started with or the value loaded earlier.
        var selectedServiceLevelIdParm = GetParameter(_selectedServiceLevelId, ServiceLevelIdParameter);
        var excludeElevatedRolesParm = GetParameter(_excludeElevatedRoles, ExcludeElevatedRolesParameter);
        var excludeInsufficientLicenseQuotaParm =
            GetParameter(_excludeInsufficientLicenseQuota, ExcludeInsufficientLicenseQuotaParameter);
        // The ticket creation flag is saved under its own key like the others, independently of
        // test mode and import.
        var enableCreatingConnectWiseTicketsParm = GetParameter(_enableCreatingConnectWiseTickets, EnableCreatingConnectWiseTicketsParameter);
        // A new array is built on each call, so it reflects the field values at the moment of
        // saving and holds exactly seven parameters, one for each key constant.
        return new[]
        {
            emailAddressesToNotify, testModeParm, importUsersParm, selectedServiceLevelIdParm,
            excludeElevatedRolesParm, excludeInsufficientLicenseQuotaParm, enableCreatingConnectWiseTicketsParm
        };
    }
}

/*
 * Edits the options of one scheduled sync task type as a Blazor panel made of checkboxes, a
 * customer dropdown, a number input and a text input. The hosting page calls SetParametersAsync
 * with the stored parameter list. That call hands the list to the base class, reloads the customer
 * list through the users controller, copies each keyed value into a private field and requests a
 * re-render. BuildRenderTree binds those fields two-way to the controls and hides some controls
 * depending on the current value of other checkboxes. GetParameters later turns every field back
 * into a keyed parameter, including the fields whose controls are hidden. The customer entries in
 * _users are the state shared between the loading step and rendering; a load failure is handed to
 * ErrorHelper.ToastError and not rethrown.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

/// <summary>
/// Settings panel for the incidents sync schedule task. Each option is a private field that is
/// loaded from the stored task parameters in SetParametersAsync, bound to a form control in
/// BuildRenderTree and written back out in GetParameters, so a new option needs all four: a key
/// constant, a field, a control and an entry in both methods.
/// </summary>
public class ConnectWiseSync : ScheduleTaskBase
{
    /// <summary>
    /// JS is used only to pass a failed customer-list load to ErrorHelper.ToastError; nothing else
    /// in this panel calls into JavaScript.
    /// </summary>
    [Inject]
    IJSRuntime JS { get; set; }

    /// <summary>
    /// Menu supplies Defaults, whose Value is awaited in BindDropdownsItems to get the UserId that
    /// the customer list is requested for.
    /// </summary>
    [Inject]
    MenuSingleton Menu { get; set; }

    /// <summary>
    /// UsersController provides GetCustomersAll, the only source of picker entries apart from the
    /// fixed "all customers" entry built in BindDropdownsItems.
    /// </summary>
    [Inject]
    IUsersController UsersController { get; set; }

    #region DEFAULT PARAMETERS

    /// <summary>
    /// These strings are the keys used to store and look up the task parameters. Renaming one means
    /// previously saved values no longer match the key and fall back to whatever the Set*Parameter
    /// helpers return for a missing key.
    /// </summary>
    private const string DisableSyncIncidents = "DISABLE_SYNC_INCIDENTS";
    /// <summary>
    /// Each key pairs with exactly one field and appears once in SetParametersAsync and once in
    /// GetParameters. The stored key is the string value, not the constant name, so renaming a
    /// constant is harmless while editing its string is not.
    /// </summary>
    private const string DisableSyncSecurityRecommendations = "DISABLE_SYNC_SECURITY_RECOMMENDATIONS";
    private const string DisableSyncContacts = "DISABLE_SYNC_CONTACTS";
    /// <summary>
    /// This key has no DISABLE_ prefix. Its checkbox renders only while _disableSyncContacts is
    /// false, but its value is loaded and saved either way.
    /// </summary>
    private const string SyncContactsMarkNotMatchedAsInactive = "SYNC_CONTACTS_MARK_NOT_MATCHED_AS_INACTIVE";
    private const string DisableSyncRiskyUsers = "DISABLE_SYNC_RISKY_USERS";
    private const string DisableSyncRiskySignIns = "DISABLE_SYNC_RISKY_SIGNINS";
    private const string DisableSyncRiskDetections = "DISABLE_SYNC_RISK_DETECTIONS";
    private const string DisableSyncExpiringAppleCertificates = "DISABLE_SYNC_EXPIRING_APPLE_CERTIFICATES";
    private const string DisableSyncExpiringAppleVppTokens = "DISABLE_SYNC_EXPIRING_APPLE_VPP_TOKENS";
    private const string DisableSyncSecurityComplianceBaselinePolicy = "DISABLE_SYNC_SECURITY_COMPLIANCE_BASELINE_POLICY";
    /// <summary>
    /// This is the only string-valued key; it is read with SetStringParameter and edited through a
    /// free-text input.
    /// </summary>
    private const string EmailAddressToNotify = "EMAIL_ADDRESS_TO_NOTIFY";
    /// <summary>
    /// USER_ID holds the id chosen in the customer dropdown, with 0 standing for the "all
    /// customers" entry.
    /// </summary>
    private const string UserId = "USER_ID";
    /// <summary>
    /// TEST_MODE is loaded in the middle of SetParametersAsync, yet its checkbox is the first
    /// control the form renders; load order and display order are unrelated.
    /// </summary>
    private const string TestMode = "TEST_MODE";
    private const string DisableAllNotifications = "DISABLE_ALL_NOTIFICATIONS";
    private const string DisableSyncEmailSecurityAlerts = "DISABLE_SYNC_EMAIL_SECURITY_ALERTS";
    private const string DisableSyncDomainsDkimSignature = "DISABLE_SYNC_DOMAINS_DKIM_SIGNATURE";
    /// <summary>
    /// ADD_NEW_SITES_FROM_CW also decides whether the
    /// ADD_NEW_SITES_FROM_CW_WITH_ACTIVE_CONTACT_ONLY checkbox is shown. Both of them are shown
    /// only inside the contacts section.
    /// </summary>
    private const string AddNewSitesFromCw = "ADD_NEW_SITES_FROM_CW";
    private const string AddNewSitesFromCwWithActiveContactOnly = "ADD_NEW_SITES_FROM_CW_WITH_ACTIVE_CONTACT_ONLY";
    private const string DisableSyncDomainsDkimRecordsDoesNotExist = "DISABLE_SYNC_DOMAINS_DKIM_RECORDS_DOES_NOT_EXIST";
    private const string DisableSyncDomainsSpfRecordsDoesNotExist = "DISABLE_SYNC_DOMAINS_SPF_RECORDS_DOES_NOT_EXIST";
    private const string DisableSyncDomainsDmarcRecordsDoesNotExist = "DISABLE_SYNC_DOMAINS_DMARC_RECORDS_DOES_NOT_EXIST";
    private const string DisableEmptyNotifications = "DISABLE_EMPTY_NOTIFICATIONS";
    /// <summary>
    /// Along with USER_ID, this is one of the two integer keys. Its editor is hidden while
    /// incidents sync is disabled, and its value is still saved.
    /// </summary>
    private const string GetIncidentsWithinLastXDays = "GET_INCIDENTS_WITHIN_LAST_X_DAYS";
    private const string NotEscalateAfterHours = "NOT_ESCALATE_AFTER_HOURS";
    /// <summary>
    /// The stored key ends in NON_COMPLIANT_DMARC, without the RECORD suffix that the constant name
    /// and the label key carry. Saved values are found by this string, so making it match the name
    /// would strand previously stored values.
    /// </summary>
    private const string DisableSyncDomainsWithNonCompliantDmarcRecord = "DISABLE_SYNC_DOMAINS_WITH_NON_COMPLIANT_DMARC";
    private const string DisableSyncGlobalAdminsWithoutMfa = "DISABLE_SYNC_GLOBAL_ADMINS_WITHOUT_MFA";

    #endregion
    /// <summary>
    /// These fields hold the live form state between loading and saving. Each starts at its type
    /// default (false, 0 or null) until SetParametersAsync overwrites it, so a render before that
    /// call shows every checkbox unchecked and the picker at 0.
    /// </summary>
    private bool _disableSyncIncidents;
    private bool _disableSyncSecurityRecommendations;
    private bool _disableSyncContacts;
    private bool _syncContactsMarkNotMatchedAsInactive;
    private bool _disableSyncRiskyUsers;
    private bool _disableSyncRiskySignIns;
    private bool _disableSyncRiskDetections;
    private bool _disableSyncExpiringAppleCertificates;
    private bool _disableSyncExpiringAppleVppTokens;
    private bool _disableSyncSecurityComplianceBaselinePolicy;
    /// <summary>
    /// This field can remain null, and it is passed to the text input and to GetParameter as it is.
    /// </summary>
    private string _emailAddressToNotify;
    /// <summary>
    /// This field is written by SetIntegerParameter and by the dropdown's SelectedValueChanged
    /// callback. Nothing here checks that the id is among the loaded customers, so a stored id
    /// missing from _users is kept and saved back unchanged.
    /// </summary>
    private int _userId;
    private bool _testMode;
    private bool _disableAllNotifications;
    private bool _disableSyncEmailSecurityAlerts;
    private bool _disableSyncDomainsDkimSignature;
    private bool _addNewSitesFromCw;
    private bool _addNewSitesFromCwWithActiveContactOnly;
    private bool _disableSyncDomainsDkimRecordsDoesNotExist;
    private bool _disableSyncDomainsSpfRecordsDoesNotExist;
    private bool _disableSyncDomainsDmarcRecordsDoesNotExist;
    private bool _disableEmptyNotifications;
    private bool _notEscalateAfterHours;
    /// <summary>
    /// This field is read with SetIntegerParameter and edited through NumberInput&lt;int&gt;.
    /// Neither path enforces a range, so a zero or negative count is saved as entered.
    /// </summary>
    private int _getIncidentsWithinLastXDays;
    private bool _disableSyncDomainsWithNonCompliantDmarcRecord;
    private bool _disableSyncGlobalAdminsWithoutMfa;

    /// <summary>
    /// These picker entries are rebuilt as a new array by each successful BindDropdownsItems call.
    /// The field stays null until the first load succeeds, and a failed load leaves the previous
    /// array in place.
    /// </summary>
    private Select2Item[] _users;
    
    /// <summary>
    /// This identifier ties the panel to its scheduled task type, so it must match the id the task
    /// is registered under.
    /// </summary>
    public override string TaskId { get; } = "SCHEDULE_TASK_CONNECT_WISE_INCIDENTS_SYNC";
    
    /// <summary>
    /// The parameters can be edited while a new schedule is being created, not only when an
    /// existing one is opened.
    /// </summary>
    public override bool AllowSetParrametersForNewSchedule { get; } = true;
    
    #region AllCustomersDropdown Related Variables
    
    /// <summary>
    /// This is a localization key, not display text. It is resolved through LocalizationHelper when
    /// the entry is built.
    /// </summary>
    private const string AllCustomersDropdownText = "AllCustomersDropdownText";
    /// <summary>
    /// This is the value of the "all customers" entry in the customer picker. It is the same value
    /// _userId holds before any parameter is loaded, so an unset picker shows "all customers". It
    /// is passed as text because Select2Item values are strings, and it is read back as an int by
    /// the dropdown.
    /// </summary>
    private const string AllCustomersDropdownValue = "0";

    #endregion

    /// <summary>
    /// Builds the form. The integer passed as the first argument of each call is a render sequence
    /// number. Blazor uses these to match elements between renders, so each must stay unique within
    /// this method and must not change with the data.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // This group holds the test mode checkbox, the first control in the form. Every checkbox
        // group follows the same pattern: a FormGroup whose ChildContent fragment contains one
        // CheckBox bound to a field. The fragment reads the field through this, so the checkbox
        // shows the field's value at the moment the fragment runs.
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(0);
        // The ChildContent lambda receives its own builder, __builder2. Its sequence numbers
        // continue the outer count rather than restarting, and that is allowed because each number
        // still appears only once in the method.
        __builder.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(2);
            // The label is looked up by LocalizationHelper under "TestMode", which is a different
            // string from the TEST_MODE parameter key; changing one leaves the other untouched.
            __builder2.AddComponentParameter(3, "Label", (string)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.ConnectWiseSync>(this, "TestMode", (string)null))));
            // Checked is read from _testMode on every render. For that reason, assigning the field
            // in SetParametersAsync and then calling StateHasChanged is enough to update the box.
            __builder2.AddComponentParameter(4, "Checked", (bool)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_testMode)));
            // This two-way binding writes the checkbox state back into the field. The event
            // callback that does this also re-renders the component, which is what makes the
            // dependent sections below appear and disappear.
            __builder2.AddComponentParameter(5, "CheckedChanged", (Microsoft.AspNetCore.Components.EventCallback<System.Boolean>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _testMode = __value, _testMode))));
            __builder2.CloseComponent();
        }
        ));
        // Each OpenComponent needs a CloseComponent at the same builder level. The inner close
        // ends the CheckBox inside the fragment, and this one ends the FormGroup.
        __builder.CloseComponent();
        // The markup content between groups only adds whitespace. It carries its own sequence
        // number, so removing it does not require renumbering the other calls.
        __builder.AddMarkupContent(6, "\r\n\r\n");
        // This checkbox is saved under DISABLE_ALL_NOTIFICATIONS. Unlike the incidents and
        // contacts boxes, it hides nothing, so the empty-notifications option below stays visible
        // whatever its value.
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(7);
        __builder.AddAttribute(8, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(9);
            __builder2.AddComponentParameter(10, "Label", (string)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.ConnectWiseSync>(this, "DisableAllNotifications", (string)null))));
            __builder2.AddComponentParameter(11, "Checked", (bool)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_disableAllNotifications)));
            __builder2.AddComponentParameter(12, "CheckedChanged", (Microsoft.AspNetCore.Components.EventCallback<System.Boolean>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _disableAllNotifications = __value, _disableAllNotifications))));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(13, "\r\n\r\n");
        // This option is saved under DISABLE_EMPTY_NOTIFICATIONS. It is shown and stored
        // independently of the all-notifications box, so both can be true at the same time.
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(14);
        __builder.AddAttribute(15, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(16);
            __builder2.AddComponentParameter(17, "Label", (string)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.ConnectWiseSync>(this, "DisableEmptyNotifications", (string)null))));
            __builder2.AddComponentParameter(18, "Checked", (bool)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_disableEmptyNotifications)));
            __builder2.AddComponentParameter(19, "CheckedChanged", (Microsoft.AspNetCore.Components.EventCallback<System.Boolean>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _disableEmptyNotifications = __value, _disableEmptyNotifications))));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(20, "\r\n\r\n");
        // This box is saved under NOT_ESCALATE_AFTER_HOURS. Like the two boxes above it, it is
        // rendered and saved whether or not notifications are disabled.
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(21);
        __builder.AddAttribute(22, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(23);
            __builder2.AddComponentParameter(24, "Label", (string)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.ConnectWiseSync>(this, "NotEscalateAfterHours", (string)null))));
            __builder2.AddComponentParameter(25, "Checked", (bool)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_notEscalateAfterHours)));
            __builder2.AddComponentParameter(26, "CheckedChanged", (Microsoft.AspNetCore.Components.EventCallback<System.Boolean>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _notEscalateAfterHours = __value, _notEscalateAfterHours))));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(27, "\r\n\r\n");
        // This is the customer picker. EditorWithLabel takes Label as its own parameter, unlike
        // the FormGroup blocks, where the label belongs to the inner CheckBox.
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(28);
        __builder.AddComponentParameter(29, "Label", (string)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.ConnectWiseSync>(this, "UserId", (string)null))));
        __builder.AddAttribute(30, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<System.Int32>>(31);
            __builder2.AddComponentParameter(32, "Class", (string)("styled-as-input"));
            // The picker items are built from _users each time the form renders, so the picker
            // reflects the last successful load from BindDropdownsItems.
            __builder2.AddComponentParameter(33, "Items", (System.Collections.Generic.IReadOnlyList<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorItem<System.Int32>>)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IReadOnlyList<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorItem<System.Int32>>>(_users.ToDropdownSelectorItems<System.Int32>())));
            // DefaultLabel is localized under "PlaceHolder.Customers", a key separate from the one
            // used for the "all customers" entry text.
            __builder2.AddComponentParameter(34, "DefaultLabel", (string)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.ConnectWiseSync>(this, "PlaceHolder.Customers", (string)null))));
            // AllowClear is false, so the way back to 0 is choosing the "all customers" entry,
            // whose value is "0".
            __builder2.AddComponentParameter(35, "AllowClear", (bool)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false)));
            __builder2.AddComponentParameter(36, "ShowSearch", (bool)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true)));
            // Selecting the "all customers" entry sets _userId to 0, and 0 is what is then saved
            // under USER_ID.
            __builder2.AddComponentParameter(37, "SelectedValue", (int)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(_userId)));
            // The callback receives an int, so every string value in _users has to read back as an
            // int. The "0" entry and the invariant-culture ids from BindDropdownsItems both do.
            __builder2.AddComponentParameter(38, "SelectedValueChanged", (Microsoft.AspNetCore.Components.EventCallback<System.Int32>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int32>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _userId = __value, _userId))));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(39, "\r\n\r\n");
        // This checkbox controls incidents sync. Its field is read again straight after this
        // group, so ticking it hides the look-back editor in the same render that updates the box.
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(40);
        __builder.AddAttribute(41, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(42);
            __builder2.AddComponentParameter(43, "Label", (string)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.ConnectWiseSync>(this, "DisableSyncIncidents", (string)null))));
            __builder2.AddComponentParameter(44, "Checked", (bool)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_disableSyncIncidents)));
            __builder2.AddComponentParameter(45, "CheckedChanged", (Microsoft.AspNetCore.Components.EventCallback<System.Boolean>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _disableSyncIncidents = __value, _disableSyncIncidents))));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();

        // The look-back day count only matters when incidents are synced, so its editor is shown
        // only then. The field keeps its value while hidden.
        if (!_disableSyncIncidents)
        {
            // This block renders only when _disableSyncIncidents is false. Sequence numbers 46 to
            // 51 belong to it whether or not it renders, which lets Blazor keep the group at 52
            // matched when the block appears or disappears. For example, ticking incidents sync
            // off drops 46 to 51 on the next render, and the group at 52 is matched as before.
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(46);
            __builder.AddComponentParameter(47, "Label", (string)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.ConnectWiseSync>(this, "GetIncidentsWithinLastXDays", (string)null))));
            __builder.AddAttribute(48, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // The day count is bound as an int. This control sets no minimum or maximum, so
                // any value the input produces is stored as it is.
                __builder2.OpenComponent<NumberInput<int>>(49);
                __builder2.AddComponentParameter(50, "Value", _getIncidentsWithinLastXDays);
                __builder2.AddComponentParameter(51, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int32>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _getIncidentsWithinLastXDays = __value, _getIncidentsWithinLastXDays)));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
        // This group renders whatever the incidents setting is, because it sits after the
        // conditional block. No whitespace markup separates it from that block.
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(52);
        __builder.AddAttribute(53, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(54);
            __builder2.AddComponentParameter(55, "Label", (string)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.ConnectWiseSync>(this, "DisableSyncSecurityRecommendations", (string)null))));
            __builder2.AddComponentParameter(56, "Checked", (bool)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_disableSyncSecurityRecommendations)));
            __builder2.AddComponentParameter(57, "CheckedChanged", (Microsoft.AspNetCore.Components.EventCallback<System.Boolean>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _disableSyncSecurityRecommendations = __value, _disableSyncSecurityRecommendations))));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(58, "\r\n\r\n");
        // This checkbox controls contacts sync. Its value gates the two or three groups that
        // follow, and those are the only nested conditions in the form.
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(59);
        __builder.AddAttribute(60, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(61);
            __builder2.AddComponentParameter(62, "Label", (string)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.ConnectWiseSync>(this, "DisableSyncContacts", (string)null))));
            __builder2.AddComponentParameter(63, "Checked", (bool)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_disableSyncContacts)));
            __builder2.AddComponentParameter(64, "CheckedChanged", (Microsoft.AspNetCore.Components.EventCallback<System.Boolean>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _disableSyncContacts = __value, _disableSyncContacts))));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        // The contact sub-options apply only while contact sync is enabled. Their fields and saved
        // values are left unchanged while they are hidden.
        if (!_disableSyncContacts)
        {
            // This block is shown only while contact sync is enabled. For example, with
            // _disableSyncContacts false and _addNewSitesFromCw false, only the groups at 65 and
            // 71 render; ticking add-new-sites on then adds the group at 77.
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(65);
            __builder.AddAttribute(66, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(67);
                __builder2.AddComponentParameter(68, "Label", (string)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.ConnectWiseSync>(this, "SyncContactsMarkNotMatchedAsInactive", (string)null))));
                __builder2.AddComponentParameter(69, "Checked", (bool)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_syncContactsMarkNotMatchedAsInactive)));
                __builder2.AddComponentParameter(70, "CheckedChanged", (Microsoft.AspNetCore.Components.EventCallback<System.Boolean>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _syncContactsMarkNotMatchedAsInactive = __value, _syncContactsMarkNotMatchedAsInactive))));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            // This add-new-sites checkbox gates the nested block below. Its field is read right
            // after this group, so the dependent box appears in the same render as the tick.
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(71);
            __builder.AddAttribute(72, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(73);
                __builder2.AddComponentParameter(74, "Label", (string)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.ConnectWiseSync>(this, "AddNewSitesFromCw", (string)null))));
                __builder2.AddComponentParameter(75, "Checked", (bool)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_addNewSitesFromCw)));
                __builder2.AddComponentParameter(76, "CheckedChanged", (Microsoft.AspNetCore.Components.EventCallback<System.Boolean>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _addNewSitesFromCw = __value, _addNewSitesFromCw))));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            // The "active contact only" option refines adding new sites, so it is shown only when
            // that option is checked, and only inside the contacts section.
            if (_addNewSitesFromCw)
            {
                // Two conditions must both hold for this group: _disableSyncContacts must be false
                // and _addNewSitesFromCw must be true. If contact sync is later disabled, this box
                // and its parent both disappear, while their fields keep their values and are
                // still returned by GetParameters.
                __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(77);
                __builder.AddAttribute(78, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                    __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(79);
                    __builder2.AddComponentParameter(80, "Label", (string)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.ConnectWiseSync>(this, "AddNewSitesFromCwWithActiveContactOnly", (string)null))));
                    __builder2.AddComponentParameter(81, "Checked", (bool)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_addNewSitesFromCwWithActiveContactOnly)));
                    __builder2.AddComponentParameter(82, "CheckedChanged", (Microsoft.AspNetCore.Components.EventCallback<System.Boolean>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _addNewSitesFromCwWithActiveContactOnly = __value, _addNewSitesFromCwWithActiveContactOnly))));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
            }
        }
        // From here to the end, every group renders unconditionally. The groups are thirteen
        // checkboxes, each bound to one DISABLE_ field, followed by the notification address
        // input.
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(83);
        __builder.AddAttribute(84, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(85);
            __builder2.AddComponentParameter(86, "Label", (string)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.ConnectWiseSync>(this, "DisableSyncRiskyUsers", (string)null))));
            __builder2.AddComponentParameter(87, "Checked", (bool)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_disableSyncRiskyUsers)));
            __builder2.AddComponentParameter(88, "CheckedChanged", (Microsoft.AspNetCore.Components.EventCallback<System.Boolean>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _disableSyncRiskyUsers = __value, _disableSyncRiskyUsers))));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(89, "\r\n\r\n");
        // This box is saved under DISABLE_SYNC_RISKY_SIGNINS. The label key spells the name as
        // "DisableSyncRiskySignIns", and the two strings are independent of each other.
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(90);
        __builder.AddAttribute(91, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(92);
            __builder2.AddComponentParameter(93, "Label", (string)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.ConnectWiseSync>(this, "DisableSyncRiskySignIns", (string)null))));
            __builder2.AddComponentParameter(94, "Checked", (bool)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_disableSyncRiskySignIns)));
            __builder2.AddComponentParameter(95, "CheckedChanged", (Microsoft.AspNetCore.Components.EventCallback<System.Boolean>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _disableSyncRiskySignIns = __value, _disableSyncRiskySignIns))));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(96, "\r\n\r\n");
        // This box is saved under DISABLE_SYNC_RISK_DETECTIONS. Its field is read and written only
        // by this control and the two parameter methods.
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(97);
        __builder.AddAttribute(98, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(99);
            __builder2.AddComponentParameter(100, "Label", (string)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.ConnectWiseSync>(this, "DisableSyncRiskDetections", (string)null))));
            __builder2.AddComponentParameter(101, "Checked", (bool)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_disableSyncRiskDetections)));
            __builder2.AddComponentParameter(102, "CheckedChanged", (Microsoft.AspNetCore.Components.EventCallback<System.Boolean>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _disableSyncRiskDetections = __value, _disableSyncRiskDetections))));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(103, "\r\n\r\n");
        // This box is saved under DISABLE_SYNC_EXPIRING_APPLE_CERTIFICATES, and its parameter is
        // parameter8 in GetParameters.
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(104);
        __builder.AddAttribute(105, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(106);
            __builder2.AddComponentParameter(107, "Label", (string)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.ConnectWiseSync>(this, "DisableSyncExpiringAppleCertificates", (string)null))));
            __builder2.AddComponentParameter(108, "Checked", (bool)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_disableSyncExpiringAppleCertificates)));
            __builder2.AddComponentParameter(109, "CheckedChanged", (Microsoft.AspNetCore.Components.EventCallback<System.Boolean>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _disableSyncExpiringAppleCertificates = __value, _disableSyncExpiringAppleCertificates))));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(110, "\r\n\r\n");
        // This box is shown straight after the certificate box, matching field order. In
        // GetParameters, however, its parameter (parameter9) sits next to last in the returned
        // array, so display order and saved order are independent.
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(111);
        __builder.AddAttribute(112, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(113);
            __builder2.AddComponentParameter(114, "Label", (string)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.ConnectWiseSync>(this, "DisableSyncExpiringAppleVppTokens", (string)null))));
            __builder2.AddComponentParameter(115, "Checked", (bool)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_disableSyncExpiringAppleVppTokens)));
            __builder2.AddComponentParameter(116, "CheckedChanged", (Microsoft.AspNetCore.Components.EventCallback<System.Boolean>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _disableSyncExpiringAppleVppTokens = __value, _disableSyncExpiringAppleVppTokens))));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(117, "\r\n\r\n");
        // This box is saved under DISABLE_SYNC_SECURITY_COMPLIANCE_BASELINE_POLICY. In the array
        // returned by GetParameters, parameter10 comes directly after parameter8.
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(118);
        __builder.AddAttribute(119, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(120);
            __builder2.AddComponentParameter(121, "Label", (string)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.ConnectWiseSync>(this, "DisableSyncSecurityComplianceBaselinePolicy", (string)null))));
            __builder2.AddComponentParameter(122, "Checked", (bool)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_disableSyncSecurityComplianceBaselinePolicy)));
            __builder2.AddComponentParameter(123, "CheckedChanged", (Microsoft.AspNetCore.Components.EventCallback<System.Boolean>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _disableSyncSecurityComplianceBaselinePolicy = __value, _disableSyncSecurityComplianceBaselinePolicy))));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(124, "\r\n\r\n");
        // This box is saved under DISABLE_SYNC_EMAIL_SECURITY_ALERTS and does not depend on the
        // notification boxes at the top of the form.
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(125);
        __builder.AddAttribute(126, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(127);
            __builder2.AddComponentParameter(128, "Label", (string)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.ConnectWiseSync>(this, "DisableSyncEmailSecurityAlerts", (string)null))));
            __builder2.AddComponentParameter(129, "Checked", (bool)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_disableSyncEmailSecurityAlerts)));
            __builder2.AddComponentParameter(130, "CheckedChanged", (Microsoft.AspNetCore.Components.EventCallback<System.Boolean>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _disableSyncEmailSecurityAlerts = __value, _disableSyncEmailSecurityAlerts))));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(131, "\r\n\r\n");
        // This group starts the five domain checks: the Dkim signature, missing Dkim, Spf and
        // Dmarc records, and non-compliant Dmarc. None of them hides another, so any combination
        // is shown and stored as set.
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(132);
        __builder.AddAttribute(133, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(134);
            __builder2.AddComponentParameter(135, "Label", (string)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.ConnectWiseSync>(this, "DisableSyncDomainsDkimSignature", (string)null))));
            __builder2.AddComponentParameter(136, "Checked", (bool)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_disableSyncDomainsDkimSignature)));
            __builder2.AddComponentParameter(137, "CheckedChanged", (Microsoft.AspNetCore.Components.EventCallback<System.Boolean>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _disableSyncDomainsDkimSignature = __value, _disableSyncDomainsDkimSignature))));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(138, "\r\n\r\n");
        // This box is saved under DISABLE_SYNC_DOMAINS_DKIM_RECORDS_DOES_NOT_EXIST. It is separate
        // from the Dkim signature box above, and each has its own field.
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(139);
        __builder.AddAttribute(140, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(141);
            __builder2.AddComponentParameter(142, "Label", (string)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.ConnectWiseSync>(this, "DisableSyncDomainsDkimRecordsDoesNotExist", (string)null))));
            __builder2.AddComponentParameter(143, "Checked", (bool)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_disableSyncDomainsDkimRecordsDoesNotExist)));
            __builder2.AddComponentParameter(144, "CheckedChanged", (Microsoft.AspNetCore.Components.EventCallback<System.Boolean>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _disableSyncDomainsDkimRecordsDoesNotExist = __value, _disableSyncDomainsDkimRecordsDoesNotExist))));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(145, "\r\n\r\n");
        // This box is saved under DISABLE_SYNC_DOMAINS_SPF_RECORDS_DOES_NOT_EXIST, as parameter20.
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(146);
        __builder.AddAttribute(147, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(148);
            __builder2.AddComponentParameter(149, "Label", (string)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.ConnectWiseSync>(this, "DisableSyncDomainsSpfRecordsDoesNotExist", (string)null))));
            __builder2.AddComponentParameter(150, "Checked", (bool)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_disableSyncDomainsSpfRecordsDoesNotExist)));
            __builder2.AddComponentParameter(151, "CheckedChanged", (Microsoft.AspNetCore.Components.EventCallback<System.Boolean>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _disableSyncDomainsSpfRecordsDoesNotExist = __value, _disableSyncDomainsSpfRecordsDoesNotExist))));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(152, "\r\n\r\n");
        // This box is saved under DISABLE_SYNC_DOMAINS_DMARC_RECORDS_DOES_NOT_EXIST. It is a
        // separate setting from the non-compliant Dmarc box that follows.
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(153);
        __builder.AddAttribute(154, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(155);
            __builder2.AddComponentParameter(156, "Label", (string)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.ConnectWiseSync>(this, "DisableSyncDomainsDmarcRecordsDoesNotExist", (string)null))));
            __builder2.AddComponentParameter(157, "Checked", (bool)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_disableSyncDomainsDmarcRecordsDoesNotExist)));
            __builder2.AddComponentParameter(158, "CheckedChanged", (Microsoft.AspNetCore.Components.EventCallback<System.Boolean>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _disableSyncDomainsDmarcRecordsDoesNotExist = __value, _disableSyncDomainsDmarcRecordsDoesNotExist))));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(159, "\r\n\r\n");
        // The label key here ends in "Record", while the parameter key ends in
        // NON_COMPLIANT_DMARC; both are used exactly as written.
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(160);
        __builder.AddAttribute(161, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(162);
            __builder2.AddComponentParameter(163, "Label", (string)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.ConnectWiseSync>(this, "DisableSyncDomainsWithNonCompliantDmarcRecord", (string)null))));
            __builder2.AddComponentParameter(164, "Checked", (bool)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_disableSyncDomainsWithNonCompliantDmarcRecord)));
            __builder2.AddComponentParameter(165, "CheckedChanged", (Microsoft.AspNetCore.Components.EventCallback<System.Boolean>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _disableSyncDomainsWithNonCompliantDmarcRecord = __value, _disableSyncDomainsWithNonCompliantDmarcRecord))));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(166, "\r\n\r\n");
        // This is the last checkbox group. Its numbers reach 172, and the address editor below
        // uses 173 to 179, so a control added after it would continue from 180.
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(167);
        __builder.AddAttribute(168, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(169);
            __builder2.AddComponentParameter(170, "Label", (string)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.ConnectWiseSync>(this, "DisableSyncGlobalAdminsWithoutMfa", (string)null))));
            __builder2.AddComponentParameter(171, "Checked", (bool)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_disableSyncGlobalAdminsWithoutMfa)));
            __builder2.AddComponentParameter(172, "CheckedChanged", (Microsoft.AspNetCore.Components.EventCallback<System.Boolean>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _disableSyncGlobalAdminsWithoutMfa = __value, _disableSyncGlobalAdminsWithoutMfa))));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(173, "\r\n\r\n");
        // This editor for the notification address is placed last. TextInput<string> reports each
        // new value through ValueChanged, and that value replaces the field as it is.
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(174);
        __builder.AddComponentParameter(175, "Label", (string)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.ConnectWiseSync>(this, "EmailAddressToNotify", (string)null))));
        __builder.AddAttribute(176, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            // The notification address is kept as free text. This control does not validate its
            // format, and null is passed back unchanged if nothing was loaded.
            __builder2.OpenComponent<TextInput<string>>(177);
            __builder2.AddComponentParameter(178, "Value", _emailAddressToNotify);
            __builder2.AddComponentParameter(179, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _emailAddressToNotify = __value, _emailAddressToNotify)));
            __builder2.CloseComponent();
        }
        ));
        // This closes the EditorWithLabel and ends the tree. The outer level holds one component
        // per group, with whitespace markup between most of them.
        __builder.CloseComponent();
    }

    /// <summary>
    /// Order matters here. base.SetParameters must run first because the Set*Parameter helpers read
    /// from the parameters it stores. The dropdown items are awaited next so that _users is filled
    /// before the fields change and the panel re-renders.
    /// </summary>
    public override async Task SetParametersAsync(ScheduleTaskParameterInfoUi[] parameters)
    {
        // A key missing from parameters gives its field whatever the Set*Parameter helper returns
        // for a missing key. Nothing in this method substitutes a different default.
        base.SetParameters(parameters);
        // The customer list is reloaded on every call, even if it was loaded before. A failure
        // inside that load is caught there, so the field assignments below still run.
        await BindDropdownsItems();

        // Each assignment overwrites the field regardless of what was entered in the form, so
        // calling this method again discards edits not yet collected by GetParameters.
        _disableSyncIncidents = SetBooleanParameter(DisableSyncIncidents);
        _disableSyncSecurityRecommendations = SetBooleanParameter(DisableSyncSecurityRecommendations);
        _disableSyncContacts = SetBooleanParameter(DisableSyncContacts);
        _syncContactsMarkNotMatchedAsInactive = SetBooleanParameter(SyncContactsMarkNotMatchedAsInactive);
        _disableSyncRiskyUsers = SetBooleanParameter(DisableSyncRiskyUsers);
        _disableSyncRiskySignIns = SetBooleanParameter(DisableSyncRiskySignIns);
        _disableSyncRiskDetections = SetBooleanParameter(DisableSyncRiskDetections);
        _disableSyncExpiringAppleCertificates = SetBooleanParameter(DisableSyncExpiringAppleCertificates);
        _disableSyncExpiringAppleVppTokens = SetBooleanParameter(DisableSyncExpiringAppleVppTokens);
        _disableSyncSecurityComplianceBaselinePolicy = SetBooleanParameter(DisableSyncSecurityComplianceBaselinePolicy);
        _emailAddressToNotify = SetStringParameter(EmailAddressToNotify);
        // For example, a stored USER_ID of 0 selects the "all customers" entry once _users has
        // been filled.
        _userId = SetIntegerParameter(UserId);
        _testMode = SetBooleanParameter(TestMode);
        _disableAllNotifications = SetBooleanParameter(DisableAllNotifications);
        _disableSyncEmailSecurityAlerts = SetBooleanParameter(DisableSyncEmailSecurityAlerts);
        _disableSyncDomainsDkimSignature = SetBooleanParameter(DisableSyncDomainsDkimSignature);
        // This field and _disableSyncContacts are both assigned before the render requested below,
        // so the nested contact groups match the loaded values in that render.
        _addNewSitesFromCw = SetBooleanParameter(AddNewSitesFromCw);
        _addNewSitesFromCwWithActiveContactOnly = SetBooleanParameter(AddNewSitesFromCwWithActiveContactOnly);
        _disableSyncDomainsDkimRecordsDoesNotExist = SetBooleanParameter(DisableSyncDomainsDkimRecordsDoesNotExist);
        _disableSyncDomainsSpfRecordsDoesNotExist = SetBooleanParameter(DisableSyncDomainsSpfRecordsDoesNotExist);
        _disableSyncDomainsDmarcRecordsDoesNotExist = SetBooleanParameter(DisableSyncDomainsDmarcRecordsDoesNotExist);
        _disableEmptyNotifications = SetBooleanParameter(DisableEmptyNotifications);
        // No range check is applied: a stored zero or negative count reaches the number input
        // unchanged.
        _getIncidentsWithinLastXDays = SetIntegerParameter(GetIncidentsWithinLastXDays);
        _notEscalateAfterHours = SetBooleanParameter(NotEscalateAfterHours);
        _disableSyncDomainsWithNonCompliantDmarcRecord = SetBooleanParameter(DisableSyncDomainsWithNonCompliantDmarcRecord);
        _disableSyncGlobalAdminsWithoutMfa = SetBooleanParameter(DisableSyncGlobalAdminsWithoutMfa);

        // This method is invoked by the hosting page rather than through the normal component
        // parameter pass, so the re-render is requested explicitly. Without it the controls would
        // keep their previous values until some other event fired.
        StateHasChanged();
    }

    /// <summary>
    /// Returns every option, including those whose controls are currently hidden. For example,
    /// turning incidents sync off still saves the last look-back day count, and turning it back on
    /// later shows that value again.
    /// </summary>
    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        // Each call pairs a bool, string or int field with the key that SetParametersAsync read it
        // from. The fields are read as they are now, so anything changed in the form since the
        // last load is included.
        var parameter1 = GetParameter(_disableSyncIncidents, DisableSyncIncidents);
        var parameter2 = GetParameter(_disableSyncSecurityRecommendations, DisableSyncSecurityRecommendations);
        var parameter3 = GetParameter(_disableSyncContacts, DisableSyncContacts);
        var parameter4 = GetParameter(_syncContactsMarkNotMatchedAsInactive, SyncContactsMarkNotMatchedAsInactive);
        var parameter5 = GetParameter(_disableSyncRiskyUsers, DisableSyncRiskyUsers);
        var parameter6 = GetParameter(_disableSyncRiskySignIns, DisableSyncRiskySignIns);
        var parameter7 = GetParameter(_disableSyncRiskDetections, DisableSyncRiskDetections);
        var parameter8 = GetParameter(_disableSyncExpiringAppleCertificates, DisableSyncExpiringAppleCertificates);
        var parameter9 = GetParameter(_disableSyncExpiringAppleVppTokens, DisableSyncExpiringAppleVppTokens);
        var parameter10 = GetParameter(_disableSyncSecurityComplianceBaselinePolicy, DisableSyncSecurityComplianceBaselinePolicy);
        // _emailAddressToNotify may still be null here, and it is handed to GetParameter as it is.
        var parameter11 = GetParameter(_emailAddressToNotify, EmailAddressToNotify);
        // 0 is saved here when the "all customers" entry is selected, or when the field still
        // holds its initial 0.
        var parameter12 = GetParameter(_userId, UserId);
        var parameter13 = GetParameter(_testMode, TestMode);
        var parameter14 = GetParameter(_disableAllNotifications, DisableAllNotifications);
        var parameter15 = GetParameter(_disableSyncEmailSecurityAlerts, DisableSyncEmailSecurityAlerts);
        var parameter16 = GetParameter(_disableSyncDomainsDkimSignature, DisableSyncDomainsDkimSignature);
        var parameter17 = GetParameter(_addNewSitesFromCw, AddNewSitesFromCw);
        var parameter18 = GetParameter(_addNewSitesFromCwWithActiveContactOnly, AddNewSitesFromCwWithActiveContactOnly);
        var parameter19 = GetParameter(_disableSyncDomainsDkimRecordsDoesNotExist, DisableSyncDomainsDkimRecordsDoesNotExist);
        var parameter20 = GetParameter(_disableSyncDomainsSpfRecordsDoesNotExist, DisableSyncDomainsSpfRecordsDoesNotExist);
        var parameter21 = GetParameter(_disableSyncDomainsDmarcRecordsDoesNotExist, DisableSyncDomainsDmarcRecordsDoesNotExist);
        var parameter22 = GetParameter(_disableEmptyNotifications, DisableEmptyNotifications);
        var parameter23 = GetParameter(_getIncidentsWithinLastXDays, GetIncidentsWithinLastXDays);
        var parameter24 = GetParameter(_notEscalateAfterHours, NotEscalateAfterHours);
        var parameter25 = GetParameter(_disableSyncDomainsWithNonCompliantDmarcRecord, DisableSyncDomainsWithNonCompliantDmarcRecord);
        var parameter26 = GetParameter(_disableSyncGlobalAdminsWithoutMfa, DisableSyncGlobalAdminsWithoutMfa);

        // Every one of the 26 parameters appears exactly once, so the hidden options are still
        // saved. The array order is what callers receive and does not follow the variable
        // numbering, so keep it as it is when adding or moving entries.
        return
        [
            parameter1,
            parameter2,
            parameter3,
            parameter4,
            parameter5,
            parameter6,
            parameter7,
            parameter8,
            parameter10,
            parameter11,
            parameter12,
            parameter13,
            parameter14,
            parameter15,
            parameter16,
            parameter17,
            parameter18,
            parameter19,
            parameter20,
            parameter21,
            parameter22,
            parameter23,
            parameter24,
            parameter25,
            parameter9,
            parameter26
        ];
    }
    
    /// <summary>
    /// Builds _users as one fixed "all customers" entry followed by the customer accounts, all as
    /// Select2Item with string values. The only caller is SetParametersAsync, and errors are
    /// reported through ErrorHelper.ToastError rather than rethrown, so that caller carries on with
    /// the previous _users.
    /// </summary>
    private async Task BindDropdownsItems()
    {
        // The try covers both awaits and the LINQ query. The Where and OrderBy steps are deferred
        // and run only when AddRange enumerates them, so a failure in any of these steps reaches
        // the catch.
        try
        {
            // The customer list is requested for the UserId taken from the menu defaults, so this
            // call waits for those defaults to resolve.
            var defaults = await Menu.Defaults.Value;
                
            // Only accounts with the Customer role are offered, sorted by name. The filtering and
            // sorting apply only to this list, so the "all customers" entry added before AddRange
            // always stays first.
            var customers = (await UsersController.GetCustomersAll(defaults.UserId))
                .Where(customer => customer.RoleId == UserRoleUi.Customer)
                .OrderBy(customer => customer.UserName);

            // The list starts with one entry so that AddRange appends the customers after it. For
            // example, customers named beta with id 12 and alpha with id 7 give the entries all
            // customers/"0", alpha/"7", beta/"12". A customer with a null name sorts before the
            // named ones under the default string ordering.
            List<Select2Item> users =
            [
                new()
                {
                    // The entry text is localized once per load, so it follows the UI language in
                    // effect at that moment until the list is loaded again.
                    Text = LocalizationHelper.Localize<ConnectWiseSync>(this, AllCustomersDropdownText),
                    Value = AllCustomersDropdownValue
                }
            ];

            // Ids are formatted with the invariant culture so the dropdown's int conversion reads
            // them the same way under any UI culture. A customer with no name gets empty text
            // rather than null.
            users.AddRange(customers.Select(item => new Select2Item
            {
                Text = item.UserName ?? string.Empty, 
                Value = item.UserId.ToString(System.Globalization.CultureInfo.InvariantCulture)
            }));

            // _users is replaced only here, after the whole list is built. A failure part-way
            // through therefore leaves the earlier array in place rather than a partial one.
            _users = users.ToArray();
        }
        catch (Exception exception)
        {
            // Exceptions of any type are caught and only shown. _users keeps its earlier value,
            // and rendering continues with it.
            await ErrorHelper.ToastError(JS, exception);
        }
    }
}

/*
 * Renders the settings form for one scheduled task type, identified by TaskId, and converts its
 * fields to and from the task's stored parameters. OnInitializedAsync loads the organization list
 * into _organizations before the base initialization runs. BuildRenderTree binds each input
 * two-way to a private field, so edits change only those fields. SetParameters fills the fields
 * from incoming parameters and GetParameters packs them back under the same keys. Validate
 * recomputes three validity flags that drive the error messages and returns whether all three
 * hold.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.NotificationGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class SharePointOnlineStorageMonitor : ScheduleTaskBase
{
    public override string TaskId => "SCHEDULE_TASK_SHAREPOINT_ONLINE_STORAGE_MONITOR";

    public override bool AllowSetParrametersForNewSchedule => true;

    /// <summary>
    /// Each key is used both to read a field in SetParameters and to write it in GetParameters, so
    /// renaming one breaks the match with parameters already saved under the old name.
    /// </summary>
    private const string OrganizationItemId = "ITEM_ID";
    private const string NotificationPercentage = "NOTIFICATION_PERCENTAGE";
    private const string Email = "EMAIL";
    private const string EnableCreatingConnectwiseOpportunities = "ENABLE_CREATING_CONNECTWISE_OPPORTUNITIES";
    private const string EnableCreatingConnectwiseTickets = "ENABLE_CREATING_CONNECTWISE_TICKETS";
    private const string SkipAfterHours = "NOT_ESCALATE_AFTER_HOURS";
    private const string AutoCloseThreshold = "AUTO_CLOSE_THRESHOLD";

    /// <summary>
    /// Dropdown options built by GetOrganizations, with the "All customers" entry first under id
    /// "0".
    /// </summary>
    private Select2Item[] _organizations;

    /// <summary>
    /// A value of 0 corresponds to the "All customers" option.
    /// </summary>
    private int _organizationItemId;
    private int _notificationPercentage;
    private string _email;
    private bool _enableCreatingConnectwiseOpportunities;
    private bool _enableCreatingConnectwiseTickets;
    private bool _skipAfterHours;
    private int _autoCloseThreshold;


    [Inject] private IAzureDashboardController AzureDashboardController { get; set; }
    [Inject] private IJSRuntime Js { get; set; }
    [Inject] private MenuSingleton Menu { get; set; }

    /// <summary>
    /// The validity flags start true so no error message shows before the first call to Validate.
    /// </summary>
    private bool _autoCloseThresholdValid = true;

    private bool _percentageValid = true;
    private bool _recipientsValid = true;


    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals, as Blazor's diffing expects stable numbers per
        // source position; give new elements new numbers instead of computing them.
        builder.OpenComponent<EditorWithLabel>(0);
        builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize(this, "OrganizationItemId"));
        builder.AddComponentParameter(2, "LabelClass", "form-label d-block");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<DropdownSelector<int>>(4);
            content.AddComponentParameter(5, "Class", "styled-as-input");
            // The int type argument matches _organizationItemId, so selecting the "0" option sets
            // the field to 0.
            content.AddComponentParameter(6, "Items", _organizations.ToDropdownSelectorItems<int>());
            content.AddComponentParameter(7, "AllowClear", false);
            content.AddComponentParameter(8, "Multiple", false);
            content.AddComponentParameter(9, "ShowSearch", true);
            content.AddComponentParameter(10, "SelectedValue", _organizationItemId);
            // Creating the callback with this as receiver makes Blazor re-render this component
            // after the handler stores the value.
            content.AddComponentParameter(11, "SelectedValueChanged",
                EventCallback.Factory.Create<int>(this, value => { _organizationItemId = value; }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(12, "\r\n\r\n");

        builder.OpenComponent<EditorWithLabel>(13);
        builder.AddComponentParameter(14, "Label", LocalizationHelper.Localize(this, "NotificationPercentage"));
        builder.AddAttribute(15, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<NumberInput<int>>(16);
            // The 1 to 99 range matches the check in Validate.
            content.AddComponentParameter(17, "Min", 1);
            content.AddComponentParameter(18, "Max", 99);
            content.AddComponentParameter(19, "Value", _notificationPercentage);
            content.AddComponentParameter(20, "ValueChanged",
                EventCallback.Factory.Create<int>(this, value => { _notificationPercentage = value; }));
            content.CloseComponent();
            content.AddMarkupContent(21, "\r\n    ");
            content.OpenComponent<CustomValidationStringMessage>(22);
            // The flag changes only in Validate, so the message stays visible after the user
            // corrects the value until Validate runs again.
            content.AddComponentParameter(23, "IsVisible", !_percentageValid);
            content.AddComponentParameter(24, "Message", LocalizationHelper.Localize(this, "PercentageError"));
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(25, "\r\n\r\n");

        builder.OpenComponent<EditorWithLabel>(26);
        builder.AddComponentParameter(27, "Label", LocalizationHelper.Localize(this, "Email"));
        builder.AddAttribute(28, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<TextInput<string>>(29);
            content.AddComponentParameter(30, "Value", _email);
            content.AddComponentParameter(31, "ValueChanged",
                EventCallback.Factory.Create<string>(this, value => { _email = value; }));
            content.CloseComponent();
            content.AddMarkupContent(32, "\r\n    ");
            content.OpenComponent<CustomValidationStringMessage>(33);
            // Shown when Validate found both the email box blank and no notification group
            // selected.
            content.AddComponentParameter(34, "IsVisible", !_recipientsValid);
            content.AddComponentParameter(35, "Message", LocalizationHelper.Localize(this, "SelectMailError"));
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(36, "\r\n\r\n");

        builder.OpenComponent<FormGroup>(37);
        builder.AddAttribute(38, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<CheckBox>(39);
            content.AddComponentParameter(40, "Label", LocalizationHelper.Localize(this, "EnableCreatingConnectwiseOpportunities"));
            content.AddComponentParameter(41, "Checked", _enableCreatingConnectwiseOpportunities);
            content.AddComponentParameter(42, "CheckedChanged",
                EventCallback.Factory.Create<bool>(this, value => { _enableCreatingConnectwiseOpportunities = value; }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(43, "\r\n\r\n");

        builder.OpenComponent<FormGroup>(44);
        builder.AddAttribute(45, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<CheckBox>(46);
            content.AddComponentParameter(47, "Label", LocalizationHelper.Localize(this, "EnableCreatingConnectwiseTickets"));
            content.AddComponentParameter(48, "Checked", _enableCreatingConnectwiseTickets);
            content.AddComponentParameter(49, "CheckedChanged",
                EventCallback.Factory.Create<bool>(this, value => { _enableCreatingConnectwiseTickets = value; }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(50, "\r\n\r\n");

        builder.OpenComponent<FormGroup>(51);
        builder.AddAttribute(52, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<CheckBox>(53);
            content.AddComponentParameter(54, "Label", LocalizationHelper.Localize(this, "SkipAfterHours"));
            content.AddComponentParameter(55, "Checked", _skipAfterHours);
            content.AddComponentParameter(56, "CheckedChanged",
                EventCallback.Factory.Create<bool>(this, value => { _skipAfterHours = value; }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(57, "\r\n\r\n");

        builder.OpenComponent<EditorWithLabel>(58);
        builder.AddComponentParameter(59, "Label", LocalizationHelper.Localize(this, "AutoCloseThreshold"));
        builder.AddAttribute(60, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<NumberInput<int>>(61);
            // Zero is allowed here, unlike the percentage field; Validate accepts 0 to 99.
            content.AddComponentParameter(62, "Min", 0);
            content.AddComponentParameter(63, "Max", 99);
            content.AddComponentParameter(64, "Value", _autoCloseThreshold);
            content.AddComponentParameter(65, "ValueChanged",
                EventCallback.Factory.Create<int>(this, value => { _autoCloseThreshold = value; }));
            content.CloseComponent();
            content.AddMarkupContent(66, "\r\n    ");
            content.OpenComponent<CustomValidationStringMessage>(67);
            content.AddComponentParameter(68, "IsVisible", !_autoCloseThresholdValid);
            content.AddComponentParameter(69, "Message", LocalizationHelper.Localize(this, "AutoCloseThresholdError"));
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(70, "\r\n\r\n");

        // The notification group picker is wrapped in NotificationGroupsAuthorize and binds the
        // inherited NotificationGroupIds, which Validate also counts as a recipient.
        builder.OpenComponent<NotificationGroupsAuthorize>(71);
        builder.AddAttribute(72, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<EditorWithLabel>(73);
            content.AddComponentParameter(74, "Label", LocalizationHelper.Localize(this, "Label_NotificationGroups"));
            content.AddAttribute(75, "ChildContent", (RenderFragment)(inner =>
            {
                inner.OpenComponent<NotificationGroupsSelector>(76);
                inner.AddComponentParameter(77, "Multiple", true);
                inner.AddComponentParameter(78, "SelectedValues", NotificationGroupIds);
                inner.AddComponentParameter(79, "SelectedValuesChanged",
                    EventCallback.Factory.Create<int[]>(this, value => { NotificationGroupIds = value; }));
                inner.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Organizations are fetched first, so _organizations is filled, or the error is toasted,
    /// before the base initialization starts.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await GetOrganizations();
        await base.OnInitializedAsync();
    }

    private async Task GetOrganizations()
    {
        try
        {
            // Falls back to package id 0 when the menu defaults carry no package id.
            var packageId = (await Menu.Defaults.Value).PackageId ?? 0;

            var organizations = await AzureDashboardController.GetAllHostedOrganizations(packageId, true);

            // Prepends an "All customers" entry with id "0" to the organizations; Union keeps the
            // first sequence's order, so organizations with ids 5 and 7 give the options "0", "5",
            // "7".
            _organizations = new[]{new Select2Item("0", LocalizationHelper.Localize(this,"AllCustomers"))}
                .Union(organizations.Select(x => new Select2Item(x.OrgItemId.ToString(), x.Name))).ToArray();
        }
        catch (Exception ex)
        {
            // Any failure is shown as a toast instead of being thrown; _organizations then keeps
            // its previous value.
            await Js.ToastError(ex);
        }
    }

    /// <summary>
    /// The base call comes first because the lookups below take only a key and read from the
    /// parameters it has just received.
    /// </summary>
    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);
        _organizationItemId = SetIntegerParameter(OrganizationItemId);
        _notificationPercentage = SetIntegerParameter(NotificationPercentage);
        _email = SetStringParameter(Email);
        _enableCreatingConnectwiseOpportunities = SetBooleanParameter(EnableCreatingConnectwiseOpportunities);
        _enableCreatingConnectwiseTickets = SetBooleanParameter(EnableCreatingConnectwiseTickets);
        _skipAfterHours = SetBooleanParameter(SkipAfterHours);
        _autoCloseThreshold = SetIntegerParameter(AutoCloseThreshold);


        // SetParameters is called from outside this component's own events, so a re-render is
        // requested explicitly for the form to show the loaded values.
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        // The GetParameter overload is chosen by field type (int, string or bool), and each result
        // is tagged with the same key that SetParameters reads.
        var organizationItemId = GetParameter(_organizationItemId, OrganizationItemId);
        var thresholdPercentage = GetParameter(_notificationPercentage, NotificationPercentage);
        var email = GetParameter(_email, Email);
        var opportunities = GetParameter(_enableCreatingConnectwiseOpportunities, EnableCreatingConnectwiseOpportunities);
        var tickets = GetParameter(_enableCreatingConnectwiseTickets, EnableCreatingConnectwiseTickets);
        var skipAfterHours = GetParameter(_skipAfterHours, SkipAfterHours);
        var autoCloseThreshold = GetParameter(_autoCloseThreshold, AutoCloseThreshold);

        return [organizationItemId, thresholdPercentage, email, opportunities, tickets, skipAfterHours, autoCloseThreshold];
    }


    /// <summary>
    /// All three checks run before the result is combined, so every error message updates together.
    /// For example, percentage 0, a blank email with no groups, and threshold 100 set all three
    /// flags false and return false.
    /// </summary>
    public override bool Validate()
    {
        _percentageValid = _notificationPercentage is >= 1 and <= 99;

        // A whitespace-only email counts as empty; one notification group is enough without an
        // email.
        _recipientsValid = NotificationGroupIds.Any() || !string.IsNullOrWhiteSpace(_email);

        // Equivalent to 0 through 99, the same range the threshold input allows.
        _autoCloseThresholdValid = _autoCloseThreshold is >= 0 and < 100;

        StateHasChanged();

        return _percentageValid && _recipientsValid && _autoCloseThresholdValid;
    }
}

/*
 * Builds the settings form for a scheduled task that reports on expiring O365 subscriptions, and
 * moves its values between the form and the task's stored parameters. On initialization, the
 * organization choices are loaded for the menu's default package before the base initialization
 * runs. SetParameters copies stored values into private fields and re-renders, and each input's
 * change callback writes straight back into its field. GetParameters packs those fields into five
 * parameters under the same keys, and the term-and-billing choices travel as one semicolon-joined
 * string.
 */
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class O365SubscriptionsExpirationReport : ScheduleTaskBase
{
    [Inject] private IAzureDashboardController AzureDashboardController { get; set; }

    [Inject] private IJSRuntime Js { get; set; }
    [Inject] private MenuSingleton Menu { get; set; }

    public override string TaskId { get; } = "SCHEDULE_TASK_O365SUBSCRIPTIONS_EXPIRATION_REPORT";

    /// <summary>
    /// These keys are read in SetParameters and written in GetParameters, so both methods must use
    /// the same constant for each value.
    /// </summary>
    private const string NotifyEmail = "EMAIL_ADDRESS_TO_NOTIFY";
    private const string DaysBeforeExpirationNotify = "DAYS_BEFORE_EXPIRATION_NOTIFY";
    private const string OrganizationItemId = "ITEM_ID";

    private string _notifyEmail;
    private int _daysBeforeExpirationNotify;
    /// <summary>
    /// Holds the organization choices filled by GetOrganizations, where the first entry has value
    /// "0" and stands for all customers.
    /// </summary>
    private Select2Item[] _organizations;
    private int _organizationItemId;
    private bool _tesMode;
    private const string TesMode = "TEST_MODE";

    private const string TermsAndBillingsParameter = "TERMS_AND_BILLINGS";
    /// <summary>
    /// Starts empty so that rendering and the join in GetParameters have an array to work on before
    /// SetParameters runs.
    /// </summary>
    private string[] _termsAndBillingsSelected = [];

    /// <summary>
    /// Rebuilt on every access; each item's value is the stored code, and only its label is
    /// localized.
    /// </summary>
    private Select2Item[] TermsAndBillings => [
        new("P1M/Monthly", this.Localize("P1M/Monthly")),
        new("P1Y/Monthly", this.Localize("P1Y/Monthly")),
        new("P1Y/Annual", this.Localize("P1Y/Annual")),
        new("P3Y/Annual", this.Localize("P3Y/Annual")),
        new("P3Y/Triennial", this.Localize("P3Y/Triennial"))
    ];

    /// <summary>
    /// Writes five labelled controls by hand; the sequence numbers are fixed per call site, so a
    /// new control needs numbers that no other call here uses.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabel>(0);
        builder.AddComponentParameter(1, "Label", this.Localize("OrganizationItemId"));
        builder.AddComponentParameter(2, "LabelClass", "form-label d-block");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<DropdownSelector<int>>(4);
            content.AddComponentParameter(5, "Class", "styled-as-input");
            content.AddComponentParameter(6, "Items", _organizations.ToDropdownSelectorItems<int>());
            content.AddComponentParameter(7, "AllowClear", false);
            content.AddComponentParameter(8, "Multiple", false);
            content.AddComponentParameter(9, "ShowSearch", true);
            content.AddComponentParameter(10, "SelectedValue", _organizationItemId);
            // Writes the chosen organization id back into the field, where 0 is the all-customers
            // entry.
            content.AddComponentParameter(11, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value => _organizationItemId = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabel>(13);
        builder.AddComponentParameter(14, "Label", this.Localize("TermAndBilling"));
        builder.AddComponentParameter(15, "LabelClass", "form-label d-block");
        builder.AddComponentParameter(16, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<DropdownSelector<string>>(17);
            content.AddComponentParameter(18, "Class", "styled-as-input");
            content.AddComponentParameter(19, "Items", TermsAndBillings.ToDropdownSelectorItems<string>());
            content.AddComponentParameter(20, "SelectedValues", (IReadOnlyList<string>)_termsAndBillingsSelected);
            // Copies the read-only list into an array, which GetParameters later joins into one
            // string.
            content.AddComponentParameter(21, "SelectedValuesChanged", EventCallback.Factory.Create<IReadOnlyList<string>>(this, values => _termsAndBillingsSelected = values.ToArray()));
            content.AddComponentParameter(22, "DefaultLabel", this.Localize("SelectTermAndBilling"));
            content.AddComponentParameter(23, "AllowClear", true);
            content.AddComponentParameter(24, "Multiple", true);
            content.AddComponentParameter(25, "ShowSearch", true);
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<FormGroup>(27);
        builder.AddComponentParameter(28, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<CheckBox>(29);
            content.AddComponentParameter(30, "Label", this.Localize("TesMode"));
            content.AddComponentParameter(31, "Checked", _tesMode);
            content.AddComponentParameter(32, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _tesMode = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabel>(34);
        builder.AddComponentParameter(35, "Label", this.Localize("NotifyEmail"));
        builder.AddComponentParameter(36, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<TextInput<string>>(37);
            content.AddComponentParameter(38, "Value", _notifyEmail);
            content.AddComponentParameter(39, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _notifyEmail = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabel>(41);
        builder.AddComponentParameter(42, "Label", this.Localize("DaysBeforeExpirationNotify"));
        builder.AddComponentParameter(43, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<NumberInput<int>>(44);
            // The input limits the day count to the range 1 to 1000.
            content.AddComponentParameter(45, "Min", 1);
            content.AddComponentParameter(46, "Max", 1000);
            content.AddComponentParameter(47, "Value", _daysBeforeExpirationNotify);
            content.AddComponentParameter(48, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _daysBeforeExpirationNotify = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        // Organizations are fetched first, and the base initialization runs only after that await
        // completes.
        await GetOrganizations();
        await base.OnInitializedAsync();
    }

    private async Task GetOrganizations()
    {
        try
        {
            var defaultParameters = await Menu.Defaults.Value;
            // A missing package id on the menu defaults falls back to 0.
            var organizations = await AzureDashboardController.GetAllHostedOrganizations(defaultParameters.PackageId ?? 0, false);
            // Puts the all-customers item in front of one item per organization, so ids 12 and 15
            // give the values "0", "12" and "15" in that order.
            _organizations = new[] { new Select2Item("0", this.Localize("AllCustomers")) }.Union(organizations.Select(x => new Select2Item(x.OrgItemId.ToString(), x.Name))).ToArray();
        }
        catch (Exception e)
        {
            // A failed load is shown as a toast, and _organizations keeps whatever value it had
            // before.
            await ErrorHelper.ToastError(Js, e);
        }
    }

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);

        // After the base call, each field is filled by looking up its own key.
        _notifyEmail = SetStringParameter(NotifyEmail);
        _daysBeforeExpirationNotify = SetIntegerParameter(DaysBeforeExpirationNotify);
        _tesMode = SetBooleanParameter(TesMode);
        _organizationItemId = SetIntegerParameter(OrganizationItemId);
        // The stored string "P1M/Monthly;P1Y/Annual" becomes two selected entries, and an empty
        // string becomes an empty array because empty entries are dropped.
        _termsAndBillingsSelected = SetStringParameter(TermsAndBillingsParameter).Split(';', StringSplitOptions.RemoveEmptyEntries);

        // Re-renders so that the form shows the values just loaded rather than the previous ones.
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var notifyParam = GetParameter(_notifyEmail, NotifyEmail);
        var daysParam = GetParameter(_daysBeforeExpirationNotify, DaysBeforeExpirationNotify);
        var organizationIdParam = GetParameter(_organizationItemId, OrganizationItemId);
        var tesModeParam = GetParameter(_tesMode, TesMode);
        // Reverses the split in SetParameters, so an empty selection is saved as an empty string.
        var termsParam = GetParameter(string.Join(";", _termsAndBillingsSelected), TermsAndBillingsParameter);
        // Returns one parameter per key: email, days, organization, test mode, then terms.
        return [notifyParam, daysParam, organizationIdParam, tesModeParam, termsParam];
    }
}

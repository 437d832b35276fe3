using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Shared.AzureAlertTemplates;

/// <summary>
/// A form to create an Azure alert rule
/// </summary>
// ReSharper disable once ClassNeverInstantiated.Global
public partial class AlertRuleForm : ComponentBase
{
    private bool _isSaving;
    private ModalDialog _modal;
    private Select2Item[] _resourceGroups;
    private Select2Item[] _locations;
    private EditForm _form;
    private AlertRuleUi _alertRule;

    [Inject]
    protected IJSRuntime Js { get; set; }

    [Inject]
    protected IMicrosoftOnlineSharedController MicrosoftOnlineSharedController { get; set; }

    /// <summary>
    /// Org item ID
    /// </summary>
    // ReSharper disable once ClassNeverInstantiated.Global
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrganizationItemId { get; set; }

    /// <summary>
    /// Fires when alert rules are published
    /// </summary>
    // ReSharper disable once ClassNeverInstantiated.Global
    [Parameter]
    public EventCallback RulesPublished { get; set; }

    /// <summary>
    /// Opens the dialog with an alert rule payload for the given alert template
    /// </summary>
    public async Task Open(int templateId, String missingResourceGroup = null)
    {
       var spinner = await JsHelper.ShowSpinner(Js);
        
        try
        {
            // _modal is only used after the form is bound, so the dialog opens with its model and
            // item lists already in place.
            await BindForm(templateId);

            // ReSharper disable once ConditionIsAlwaysTrueOrFalseAccordingToNullableAPIContract
            if (_alertRule != null && !string.IsNullOrEmpty(missingResourceGroup))
            {
                // An empty selection switches the form to new-group mode, so the missing group is
                // prefilled as the name to create rather than looked up among the existing groups.
                _alertRule.ResourceGroup = string.Empty;
                _alertRule.ResourceGroupName = missingResourceGroup;
            }
                
            await _modal.OpenDialog();
            
            StateHasChanged();
        }
        finally
        {
            // The spinner is disposed even when loading fails, so a failed open never leaves the
            // page blocked.
            if (spinner != null)
                await spinner.DisposeAsync();
        }
    }
    
    /// <summary>
    /// Initializes the form model from the Azure resource groups available to the organization
    /// </summary>
    private async Task BindForm(int templateId)
    {
        var resourceGroups = (await MicrosoftOnlineSharedController.GetAzureResourceGroups(OrganizationItemId)).ToList();
        var isAnyResourceGroups = resourceGroups.Any();

        // Each existing group becomes an item whose value is its name, but the value is empty when
        // the group has no location. Choosing such a group leaves ResourceGroup empty, so the form
        // treats it as a new group and shows the name and location fields.
        _resourceGroups = resourceGroups.Select(x =>
            new Select2Item(
                string.IsNullOrEmpty(x.LocationName)
                    ? string.Empty
                    : x.Name ?? string.Empty,
                x.Name
            )).ToArray();

        _locations = await BuildLocationItems(resourceGroups);

        // Both defaults fall back to empty. With no groups, the empty ResourceGroup opens the
        // new-group fields straight away.
        _alertRule = new AlertRuleUi
        {
            ResourceGroup = isAnyResourceGroups && _resourceGroups.Length > 0
                ? _resourceGroups[0].Value
                : string.Empty,
            Location = _locations.Length > 0
                ? _locations[0].Value
                : string.Empty,
            TemplateId = templateId
        };
    }

    /// <summary>
    /// Builds the distinct list of locations used to create a new resource group
    /// </summary>
    private async Task<Select2Item[]> BuildLocationItems(IEnumerable<Dto.MicrosoftOnline.AzureResourceGroupUi> resourceGroups)
    {
        var items = new List<Select2Item>();
        // The comparison ignores case, so a resource group location that differs from a provider
        // location only by case is not listed twice. Provider locations are added first, so their
        // display names win.
        var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        // Use the locations allowed for alert rules (resource provider Microsoft.Insights)
        var locations = await MicrosoftOnlineSharedController.GetAzureLocations(
            OrganizationItemId,
            "Microsoft.Insights",
            "alertrules") ?? Array.Empty<Dto.MicrosoftOnline.AzureLocationUi>();

        foreach (var location in locations)
        {
            if (string.IsNullOrEmpty(location.Location) || !seen.Add(location.Location))
                continue;

            items.Add(new Select2Item(
                location.Location,
                location.Displayname ?? location.Location));
        }

        // Also add the locations the existing resource groups are deployed to
        foreach (var group in resourceGroups)
        {
            if (string.IsNullOrEmpty(group.LocationName) || !seen.Add(group.LocationName))
                continue;

            items.Add(new Select2Item(
                group.LocationName,
                group.LocationName));
        }

        return items.ToArray();
    }

    /// <summary>
    /// Creates (or updates) the azure alert rule from the template
    /// </summary>
    private async Task Save()
    {
        // A missing model or a failed validation returns before _isSaving is set, so the OK button
        // stays enabled.
        if (_alertRule == null || !await _form.Validate())
            return;

        try
        {
            // This disables the OK button while the request runs, which stops a second submit. The
            // outer finally always resets it, including on failure.
            _isSaving = true;

            var spinner = await JsHelper.ShowSpinner(Js, LocalizationHelper.Localize<AlertRuleForm>(this, "SyncingAlertRule"));

            try
            {
                // A selected existing group takes precedence over the new group name
                var resourceGroup = string.IsNullOrEmpty(_alertRule.ResourceGroup)
                    ? _alertRule.ResourceGroupName
                    : _alertRule.ResourceGroup;

                // A location is only sent when a new group is created. For an existing group it is
                // always empty, because that group already has one.
                var resourceGroupLocation = string.IsNullOrEmpty(_alertRule.ResourceGroup)
                    ? _alertRule.Location
                    : string.Empty;

                await MicrosoftOnlineSharedController.CreateOrUpdateAzureAlertRules(
                    OrganizationItemId,
                    resourceGroup ?? string.Empty,
                    resourceGroupLocation ?? string.Empty,
                    _alertRule.TemplateId);

                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<AlertRuleForm>(this, "RuleAddSuccess"), null, 5000);

                // The dialog only closes on success, since CloseOnOk is false. On an exception the
                // dialog stays open, so the user can retry after the error toast.
                await _modal.Close();
                // Listeners are notified only after the dialog has closed.
                await RulesPublished.InvokeAsync();
            }
            finally
            {
                if (spinner != null)
                    await spinner.DisposeAsync();
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, LocalizationHelper.Localize<AlertRuleForm>(this, "RuleAddFailure"), 5000);
        }
        finally
        {
            _isSaving = false;
        }
    }
}

/*
 * Edits a scheduled task that needs an organization and one of its locations, chosen from two
 * dropdowns filled by server controllers. SetParametersAsync stores the parameter array in the
 * base class, loads the hosted organizations for the current package, and resolves the saved
 * organization against them. It then loads that organization's locations and restores the saved
 * location. Each organization key packs two values as "OrganizationId;OrgItemId": the part before
 * the semicolon is saved, and the part after feeds the location lookup. Picking another
 * organization goes through GetLocations, and load failures are shown as error toasts rather than
 * thrown.
 */
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class ImportFromAd : ScheduleTaskBase
{
    public override string TaskId { get; } = "SCHEDULE_TASK_IMPORT_FROM_AD";
    public override bool AllowSetParrametersForNewSchedule { get; } = true;

    private const string OrganizationId = "ORGANIZATION_ID";
    private const string LocationId = "LOCATION_ID";

    [Inject] private MenuSingleton Menu { get; set; } = null!;
    [Inject] private IJSRuntime JS { get; set; } = null!;
    
    [Inject] private IOrganizationSharedController OrganizationSharedController { get; set; } = null!;
    [Inject] private IAzureDashboardController AzureDashboardController { get; set; } = null!;

    /// <summary>
    /// Both lists stay null until loaded; rendering shows a null list as empty.
    /// </summary>
    private DropdownItem<string>[]? _organizationsDropDown;
    private DropdownItem<int>[]? _locationsDropDown;
    
    private string? _organizationId;
    private int _locationId;
        
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenComponent<EditorWithLabel>(0);
        b.AddComponentParameter(1, nameof(EditorWithLabel.Label), LocalizationHelper.Localize<ImportFromAd>(this, "OrganizationId"));
        b.AddComponentParameter(2, "LabelClass", "form-label d-block");
        b.AddAttribute(3, "ChildContent", (RenderFragment)(b1 =>
        {
            b1.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<string>>(4);
            b1.AddComponentParameter(5, "Class", "styled-as-input");
            b1.AddComponentParameter(6, "Items", _organizationsDropDown.ToDropdownSelectorItems());
            b1.AddComponentParameter(7, "SelectedValue", _organizationId);
            // Choosing an organization runs GetLocations with the new key, which both stores the
            // selection and reloads the location list. The previously chosen _locationId is left
            // as it was.
            b1.AddComponentParameter(8, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, GetLocations));
            b1.CloseComponent();
        }));
        b.CloseComponent();
        
        b.AddMarkupContent(9, "\r\n\r\n");
        b.OpenComponent<EditorWithLabel>(10);
        b.AddComponentParameter(11, nameof(EditorWithLabel.Label), LocalizationHelper.Localize<ImportFromAd>(this, "LocationId"));
        b.AddComponentParameter(12, "LabelClass", "form-label d-block");
        b.AddAttribute(13, "ChildContent", (RenderFragment)(b2 =>
        {
            b2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<int>>(14);
            b2.AddComponentParameter(15, "Class", "styled-as-input");
            b2.AddComponentParameter(16, "Items", _locationsDropDown.ToDropdownSelectorItems());
            b2.AddComponentParameter(17, "SelectedValue", _locationId);
            b2.AddComponentParameter(18, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, __value => _locationId = __value));
            b2.CloseComponent();
        }));
        b.CloseComponent();
    }

    public override async Task SetParametersAsync(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);
        
        // Organizations must be loaded before the saved id can be matched against their keys.
        await GetOrganizations();
        
        _organizationId = SetStringParameter(OrganizationId);
        // With no saved id, the first organization is preselected. With one, the key starting with
        // that id plus ';' is chosen, so a saved "A1" selects "A1;42" but not "A10;7". If nothing
        // matches, _organizationId becomes null.
        if (string.IsNullOrEmpty(_organizationId))
        {
            _organizationId = _organizationsDropDown?.FirstOrDefault()?.Key;
        }
        else
        {
            _organizationId = _organizationsDropDown?.FirstOrDefault(org => org.Key.StartsWith(_organizationId + ";"))?.Key;
        }
        
        // A null id is passed as an empty string. Splitting it yields a single part, so reading
        // part [1] in GetLocations throws and is caught. The result is an error toast, an
        // unchanged location list and an empty _organizationId.
        await GetLocations(_organizationId ?? string.Empty);
        // The saved location is restored after its list loads, and it is not checked against that
        // list.
        _locationId = SetIntegerParameter(LocationId);
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        // Only the part before ';' is saved, so "A1;42" is stored as "A1". A null selection passes
        // null to GetParameter.
        var organizationParameter = GetParameter(_organizationId?.Split(';')[0], OrganizationId);
        var locationParameter = GetParameter(_locationId, LocationId);
        
        return [organizationParameter, locationParameter];
    }

    private async Task GetOrganizations()
    {
        try
        {
            // A missing PackageId in the menu defaults falls back to 0 before the organizations
            // are requested.
            var packageId = (await Menu.Defaults.Value).PackageId ?? 0;
            var organizations = await AzureDashboardController.GetAllHostedOrganizations(packageId, true);
            // Organizations with no OrganizationId are skipped. Each kept one gets the key
            // "OrganizationId;OrgItemId" and its Name as the label.
            _organizationsDropDown = organizations.Where(org => !string.IsNullOrEmpty(org.OrganizationId)).Select(org => new DropdownItem<string>($"{org.OrganizationId};{org.OrgItemId}", org.Name)).ToArray();
        }
        catch (Exception exception)
        {
            // On failure the dropdown keeps its previous array (null on first load), which renders
            // as an empty list.
            await JS.ToastError(exception);
        }
    }
    
    private async Task GetLocations(string organizationId)
    {
        try
        {
            // The selection is stored before parsing, so it changes even if the location lookup
            // then fails.
            _organizationId = organizationId;
            // Parses the OrgItemId after the semicolon. A key with no second part, or a
            // non-numeric one, throws and ends in the catch.
            var orgItemId = int.Parse(organizationId.Split(';')[1]);
            var locations = await OrganizationSharedController.GetOrganizationLocationsFromDb(orgItemId);
            // A null result from the controller leaves the list null, and locations without a name
            // get an empty label.
            _locationsDropDown = locations?.Select(l => new DropdownItem<int>(l.Id, l.LocationName ?? string.Empty)).ToArray();
        }
        catch (Exception exception)
        {
            await JS.ToastError(exception);
        }
    }
}

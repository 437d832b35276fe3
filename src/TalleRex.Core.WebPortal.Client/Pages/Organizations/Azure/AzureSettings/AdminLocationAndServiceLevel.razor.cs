/*
 * Renders two labelled dropdowns that edit a new-tenant model: one picks the admin location and
 * one picks the admin service level. Initialization first fills the location items from the
 * organization's locations. It then fills the service-level items, but only when the package
 * context includes the management-suite resource group. A location choice writes its id straight
 * into the model, while a service-level choice goes through a handler that stores both the id and
 * the matching label.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Packages;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSettings;

public class AdminLocationAndServiceLevel : ComponentBase
{
    [Parameter]
    public NewTenantModel Model { get; set; }

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public int UserId { get; set; }

    /// <summary>
    /// Both item arrays start empty, so the dropdowns show their empty-items text during the render
    /// Blazor performs while initialization is still awaiting the controllers.
    /// </summary>
    private DropdownSelectorItem<int>[] _locationItems = Array.Empty<DropdownSelectorItem<int>>();
    private DropdownSelectorItem<int>[] _serviceLevelItems = [];

    /// <summary>
    /// Sequence numbers are fixed literals because Blazor's diffing matches frames by them, so each
    /// call site needs its own unchanging number and any new frame needs a new one.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "azs-field");
        builder.OpenComponent<EditorWithLabelFor<int>>(2);
        builder.AddComponentParameter(3, "For", (Expression<Func<int>>)(() => Model.AdminLocationId));
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<DropdownSelector<int>>(5);
            content.AddComponentParameter(6, "Items", _locationItems);
            content.AddComponentParameter(7, "Class", "styled-as-input");
            content.AddComponentParameter(8, "DefaultLabel", (string)L["SelectLocation"]);
            content.AddComponentParameter(9, "ShowSearch", true);
            content.AddComponentParameter(10, "SearchPlaceholder", $"{L["Search"]}...");
            content.AddComponentParameter(11, "NoItemsText", (string)L["NoItemsFound"]);
            content.AddComponentParameter(12, "EmptyItemsText", (string)L["NoLocationsAvailable"]);
            content.AddComponentParameter(13, "SelectedValue", Model.AdminLocationId);
            // The location choice is written directly to the model, and no label is kept for it.
            content.AddComponentParameter(14, "SelectedValueChanged",
                EventCallback.Factory.Create<int>(this, value => Model.AdminLocationId = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(15, "\r\n");
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "azs-field");
        builder.OpenComponent<EditorWithLabelFor<ServiceLevelUi>>(18);
        builder.AddComponentParameter(19, "For", (Expression<Func<ServiceLevelUi>>)(() => Model.AdminServiceLevel));
        builder.AddComponentParameter(20, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<DropdownSelector<int>>(21);
            // The selected value comes from the model's service-level object, which carries both
            // the id and the name that the change handler sets.
            content.AddComponentParameter(22, "SelectedValue", Model.AdminServiceLevel.LevelId);
            content.AddComponentParameter(23, "SelectedValueChanged",
                EventCallback.Factory.Create<int>(this, OnServiceLevelChanged));
            content.AddComponentParameter(24, "Items", _serviceLevelItems);
            content.AddComponentParameter(25, "Class", "styled-as-input");
            content.AddComponentParameter(26, "DefaultLabel", (string)L["SelectServiceLevel"]);
            content.AddComponentParameter(27, "NoItemsText", (string)L["NoItemsFound"]);
            content.AddComponentParameter(28, "EmptyItemsText", (string)L["NoServiceLevelsAvailable"]);
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        // Locations are awaited before service levels, so the two lookups run one after the other
        // rather than concurrently.
        await LoadLocations();
        await LoadServiceLevels();

        await base.OnInitializedAsync();
    }

    private async Task LoadLocations()
    {
        // A null result from the controller becomes an empty array, and entries with an id of zero
        // or less are dropped, so every offered id is positive; for example, ids 0, 4 and 9 yield
        // items 4 and 9.
        var orgLocations = (await OrganizationSharedController.GetOrganizationLocationsFromDb(OrgItemId))?
            .Where(l => l.Id > 0)
            .ToArray() ?? Array.Empty<OrganizationLocationUi>();

        // A missing location name becomes an empty label.
        _locationItems = orgLocations
            .Select(l => new DropdownSelectorItem<int>(l.Id, l.LocationName ?? string.Empty, false, null))
            .ToArray();
    }

    private async Task LoadServiceLevels()
    {
        var packageContext = await PackageController.GetPackageContext(PackageId);

        // Packages without the management-suite group get no service-level choices, and the
        // organization's service levels are not requested at all.
        if (!packageContext.Groups.Contains(ResourceGroupsUi.ManagementSuite))
        {
            _serviceLevelItems = Array.Empty<DropdownSelectorItem<int>>();
            return;
        }

        var serviceLevels = await OrganizationSharedController.GetOrganizationServiceLevels(OrgItemId);

        if (serviceLevels is null)
        {
            _serviceLevelItems = Array.Empty<DropdownSelectorItem<int>>();
            return;
        }

        _serviceLevelItems = serviceLevels
            .Select(s => new DropdownSelectorItem<int>(s.LevelId, s.LevelName ?? string.Empty, false, null))
            .ToArray();
    }

    /// <summary>
    /// Keeps the model's service-level name in step with the chosen id by finding the loaded item
    /// with that key. With items 2 "Basic" and 5 "Premium", choosing 5 stores 5 and "Premium",
    /// while an id that matches no item stores that id with a null name.
    /// </summary>
    private void OnServiceLevelChanged(int levelId)
    {

        Model.AdminServiceLevel.LevelId = levelId;

        var selected = _serviceLevelItems.FirstOrDefault(x => x.Key == levelId);

        Model.AdminServiceLevel.LevelName = selected?.Label;
    }

    [Inject]
    private IStringLocalizer<AdminLocationAndServiceLevel> L { set; get; }
    [Inject]
    private IPackageController PackageController { set; get; } = null!;

    [Inject]
    private IOrganizationSharedController OrganizationSharedController { get; set; }

}

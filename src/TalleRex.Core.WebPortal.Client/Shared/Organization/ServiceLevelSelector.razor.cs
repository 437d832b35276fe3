/*
 * Code-behind for a dropdown of an organization's service levels, filled only when the package's
 * context includes the organization service-level resource group. Initialization loads the package
 * context, then the organization's levels, and maps each to a dropdown item of id and name. It
 * then asks whether a level is required for this package and organization. If a level is optional,
 * a placeholder with key 0 is put first. If it is required, the first level is preselected and
 * reported through ServiceLevelChanged, which OnChanged also uses to pass later selections to the
 * parent.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Shared.Organization;

public partial class ServiceLevelSelector
{
    #region [- Fields -]

    /// <summary>
    /// Stays null when the package lacks the service-level group or the controller returns null
    /// levels.
    /// </summary>
    private DropdownItem<int>[] _serviceLevels;

    #endregion

    #region [- Properties -]

    [Parameter]
    [EditorRequired]
    public int PackageId { get; set; }

    [Parameter]
    [EditorRequired]
    public int OrgItemId { get; set; }

    [Parameter] public ServiceLevelUi ServiceLevel { get; set; }

    [Parameter] public EventCallback<ServiceLevelUi> ServiceLevelChanged { get; set; }

    #endregion

    #region [- Dependency injection -]

    [Inject] private IPackageController PackageController { get; set; }

    [Inject] private IOrganizationSharedController OrganizationSharedController { get; set; }

    #endregion

    #region [- Blazor lifecycle -]

    protected override async Task OnInitializedAsync()
    {
        var packageContext = await PackageController.GetPackageContext(PackageId);

        if (packageContext.Groups.Contains(ResourceGroupsUi.OrganizationServiceLevels))
        {
            var serviceLevels = await OrganizationSharedController.GetOrganizationServiceLevels(OrgItemId);

            if (serviceLevels != null)
            {
                var serviceLevelsItems = serviceLevels.Select(s => new DropdownItem<int>(s.LevelId, s.LevelName)).ToList();
                var isServiceLevelRequired = await OrganizationSharedController.IsServiceLevelRequired(PackageId, OrgItemId);
                // The placeholder's key 0 matches the LevelId set when a required list is empty.
                if (!isServiceLevelRequired)
                    serviceLevelsItems.Insert(0, new DropdownItem<int>(0, this.Localize("SelectServiceLevel")));
                else
                {
                    // Writes into the ServiceLevel object the parent passed, so it must not be
                    // null here; levels [7 Gold, 9 Silver] give LevelId 7, an empty list gives 0.
                    ServiceLevel.LevelId = serviceLevelsItems.FirstOrDefault()?.Key ?? 0;
                    await ServiceLevelChanged.InvokeAsync(ServiceLevel);
                }
                _serviceLevels = serviceLevelsItems.ToArray();

            }
        }
        await base.OnInitializedAsync();
    }

    #endregion

    #region [- Base methods -]

    private async Task OnChanged()
    {
        // Reports the ServiceLevel instance the dropdown edits, keeping the parent's bound value
        // in step.
        await ServiceLevelChanged.InvokeAsync(ServiceLevel);
    }

    #endregion
}

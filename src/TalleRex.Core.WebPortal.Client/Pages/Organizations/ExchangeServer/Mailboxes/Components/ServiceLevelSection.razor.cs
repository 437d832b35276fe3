/*
 * Builds the service-level dropdown for a user-creation form and copies a chosen user's service
 * level and VIP flag into the shared OrgUserCreationModel. On initialization it loads the package
 * context. Only when the package's groups include SharePoint does it cache the organization's
 * service levels and turn them into dropdown items behind a placeholder. The owning page then
 * calls ApplyOrganizationUser or ApplyOrganizationAdUser, and both go through ApplyUser. The AD
 * variant first rebuilds the list from the cache, which drops any level that an earlier apply had
 * appended.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components;

public partial class ServiceLevelSection : ComponentBase
{
    /// <summary>
    /// Starts empty so that ApplyUser's TrueForAll and Append still work when no levels were
    /// loaded; TrueForAll on an empty array returns true.
    /// </summary>
    private DropdownItem<int>[] _serviceLevels = Array.Empty<DropdownItem<int>>();
        
    [Parameter, EditorRequired]
    public OrgUserCreationModel Model { get; set; }
        
    [Parameter, EditorRequired]
    public int OrgItemId { get; set; }

    [Parameter, EditorRequired]
    public int PackageId { get; set; }
        
    [Inject]
    private IPackageController PackageController { get; set; }

    [Inject]
    private IOrganizationSharedController SharedController { get; set; }

    [Inject]
    private IPackageQuotasController QuotasController { get; set; }

    private PackageContextUi _packageContext;
    
    /// <summary>
    /// Stays null unless the package has the SharePoint group, and in that case
    /// PopulateServiceLevels does nothing.
    /// </summary>
    private ServiceLevelUi[] _cachedServiceLevels;
    
    protected override async Task OnInitializedAsync()
    {
        _packageContext = await PackageController.GetPackageContext(PackageId);

        if (_packageContext != null &&
            _packageContext.Groups.Contains(ResourceGroupsUi.SharePoint))
        {
            _cachedServiceLevels = await SharedController.GetOrganizationServiceLevels(OrgItemId);

            PopulateServiceLevels();
        }

        await base.OnInitializedAsync();
    }

    private void PopulateServiceLevels()
    {
        if (_cachedServiceLevels != null)
        {
            var items = _cachedServiceLevels
                .Select(s => new DropdownItem<int>(s.LevelId, s.LevelName))
                .ToList();

            // The placeholder with key 0 goes first, and ApplyUser treats a LevelId of 0 or less
            // as having no level.
            items.Insert(
                0,
                new DropdownItem<int>(
                    0,
                    LocalizationHelper.Localize<ServiceLevelSection>(this, "Select.ServiceLevel")));

            _serviceLevels = items.ToArray();
        }
    }

    public async Task ApplyOrganizationUser(OrganizationUserUi user)
    {
        await ApplyUser(user);
    }

    public async Task ApplyOrganizationAdUser(OrganizationUserUi user)
    {
        PopulateServiceLevels();

        await ApplyUser(user);
    }

    private async Task ApplyUser(OrganizationUserUi user)
    {
        if (Model == null)
        {
            return;
        }

        
        if (Model.CreationOptions.ServiceLevelsVisible)
        {
            if (user.LevelId > 0)
            {
                var serviceLevel = await SharedController.GetSupportServiceLevel(user.LevelId);

                var quota = await QuotasController.GetQuotaByName(
                    PackageId,
                    $"ServiceLevel.{serviceLevel.LevelName}");

                // A level is appended only if it is missing from the list, a package quota named
                // ServiceLevel.<name> exists, and that quota's allocated value is not 0. For
                // example, level 5 that is absent with an allocated value of 0 is not added, yet
                // Model.ServiceLevel still becomes 5.
                var serviceLevelAdded =
                    Array.TrueForAll(_serviceLevels, x => x.Key != serviceLevel.LevelId);

                serviceLevelAdded = serviceLevelAdded && quota != null;

                serviceLevelAdded = serviceLevelAdded ? quota.QuotaAllocatedValue != 0 : serviceLevelAdded;

                if (serviceLevelAdded)
                {
                    _serviceLevels = _serviceLevels.Append(
                            new DropdownItem<int>(
                                serviceLevel.LevelId,
                                serviceLevel.LevelName)).
                        ToArray();
                }

                Model.ServiceLevel = serviceLevel.LevelId;    
            }

            // The VIP flag is copied whenever service levels are visible, even when the user has
            // no level.
            Model.Vip = user.IsVIP;
        }

        // Re-renders so that the changed dropdown items and model values appear.
        StateHasChanged();
    }
}

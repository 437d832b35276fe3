/*
 * Fills the company-related fields of a user-creation model from either a chosen location or an
 * existing organization user, re-rendering after each change. ApplyLocation fetches the location's
 * manager through the shared controller and either assigns it or, when a different manager is
 * already set, passes both to the location-manager dialog instead of overwriting.
 * ApplyOrganizationUser copies job details, fetches the user's dates through the users controller
 * and carries over their manager. Both route manager assignment through ManagerSelected.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components;

public partial class CompanyInfoSection : ComponentBase
{
    /// <summary>
    /// Must be non-null whenever ApplyLocation finds a differing manager, because it is called
    /// there without a check.
    /// </summary>
    private LocationManagerChangedDialog _locationManager;

    [Parameter, EditorRequired] public OrgUserCreationModel Model { get; set; }
    [Parameter, EditorRequired] public int OrgItemId { get; set; }

    [Inject] protected IOrganizationSharedController SharedController { get; set; }
    [Inject] protected IActiveUsersCreateController UsersController { get; set; }

    private void ManagerSelected(OrganizationUserUi manager)
    {
        if (Model == null || manager == null) return;

        Model.ManagerAccountId = manager.AccountId;
        StateHasChanged();
    }

    public async Task ApplyLocation(OrganizationLocationUi location)
    {
        if (Model == null || location == null) return;

        if (location != null && location.Id > 0 && location.ManagerAccountId > 0)
        {
            var newManager = await SharedController.GetUserGeneralSettings(OrgItemId, location.ManagerAccountId);
            if (newManager == null) return;

            var oldManagerAccountId = Model.ManagerAccountId;

            // Zero means no manager is chosen yet, so the location's manager is applied without
            // asking.
            if (oldManagerAccountId != 0)
            {
                var oldManager = await SharedController.GetUserGeneralSettings(OrgItemId, oldManagerAccountId);

                // An existing different manager is not replaced here; for example, old 12 and new
                // 34 both go to the dialog.
                if (oldManagerAccountId != newManager.AccountId)
                    await _locationManager.OpenDialog(oldManager, newManager);
                else
                {
                    ManagerSelected(newManager);
                }
            }
            else
            {
                ManagerSelected(newManager);
            }
        }

        // Also runs for locations without a manager, so the requirement follows the location's
        // flag; Office changes only when the location has an Id above zero.
        Model.CreationOptions.RequireManager = !location.ExcludeFromManagerRequirement;
        if (location.Id > 0)
            Model.Office = location.LocationName;
        
        StateHasChanged();
    }

    public async Task ApplyOrganizationUser(OrganizationUserUi user)
    {
        if (Model == null || user == null) return;

        Model.JobTitle = user.JobTitle;
        Model.Company = user.Company;
        Model.Department = user.Department;
        Model.Office = user.Office;

        var dates = await UsersController.GetOrganizationUserDates(user.AccountId);

        // Dates at or below DateTime.MinValue count as unset and are cleared to null.
        if (dates.BirthDate.HasValue) 
            if (dates.BirthDate.Value <= DateTime.MinValue)
                dates.BirthDate = null;

        if (dates.HireDate.HasValue) 
            if (dates.HireDate.Value <= DateTime.MinValue)
                dates.HireDate = null;

        Model.BirthDate = dates.BirthDate;
        Model.HireDate = dates.HireDate;

        if (user.Manager != null) ManagerSelected(user.Manager);

        StateHasChanged();
    }
}

/*
 * Keeps the company section of the user creation form in sync with choices made on the cascaded
 * create page. On initialization it subscribes to that page's location and user change events, and
 * on disposal it unsubscribes from both. A location change sets the manager requirement and may
 * set the office. A user change copies the user's job fields, fetches their dates and sets the
 * manager onto the shared model, then re-renders.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;

public partial class SectionCompanyInfo : IDisposable
{
    [Inject]
    protected IOrganizationSharedController SharedController { get; set; } = default!;

    [Inject]
    protected IActiveUsersCreateController CreateController { get; set; } = default!;

    [Parameter]
    public required OrgUserCreationModel Model { get; set; }

    [Parameter]
    public required int OrgItemId { get; set; }

    [Parameter]
    public EventCallback OnChanged { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    /// <summary>
    /// When no page is cascaded, neither event is subscribed, so this section shows only what is
    /// already in the model.
    /// </summary>
    [CascadingParameter(Name = nameof(Page))]
    protected Create? Page { get; set; }


    protected override async Task OnInitializedAsync()
    {
        if (Page != null)
        {
            // These same method groups must be removed in Dispose; otherwise the page keeps this
            // component referenced and keeps calling it after it is gone.
            Page.OnOrganizationLocationChanged += ApplyLocation;
            Page.OnOrganizationUserChanged += ApplyOrganizationUser;
        }
        await base.OnInitializedAsync();
    }

    private Task ApplyLocation(OrganizationLocationUi location, bool selectedLocationChanged)
    {
        Model.CreationOptions.RequireManager = !location.ExcludeFromManagerRequirement;

        // A location with Id 0 or below changes only the manager requirement and leaves Office as
        // it was.
        if (location.Id > 0)
        {
            Model.Office = location.LocationName;
        }

        StateHasChanged();


        return Task.CompletedTask;
    }

    private void SetManager(OrganizationUserUi manager)
    {
        // A null manager clears the selection by storing account id 0.
        Model.ManagerAccountId = manager?.AccountId ?? 0;
        StateHasChanged();
    }

    private async Task ApplyOrganizationUser(OrganizationUserUi user, bool fromRemoteAd)
    {
        Model.JobTitle = user.JobTitle;
        Model.Company = user.Company;
        Model.Department = user.Department;
        Model.Office = user.Office;

        // The job fields above are already written to the model before this await, so they stay
        // set even if the call throws.
        OrgUserDates userDates = await CreateController.GetOrganizationUserDates(user.AccountId);

        // A date at DateTime.MinValue is treated as absent and becomes null, so the form shows an
        // empty field rather than year 1.
        if (userDates.BirthDate != null && userDates.BirthDate <= DateTime.MinValue)
        {
            userDates.BirthDate = null;
        }
        if (userDates.HireDate != null && userDates.HireDate <= DateTime.MinValue)
        {
            userDates.HireDate = null;
        }
        Model.BirthDate = userDates.BirthDate;
        Model.HireDate = userDates.HireDate;

        SetManager(user.Manager);
        StateHasChanged();
    }

    public void Dispose()
    {
        if (Page != null)
        {
            Page.OnOrganizationLocationChanged -= ApplyLocation;
            Page.OnOrganizationUserChanged -= ApplyOrganizationUser;
        }
    }
}

/*
 * Coordinates the child sections of a user detail form. When an AD user is chosen, the user is
 * passed to each section that has been rendered, and the async sections are awaited one after
 * another before the parent is notified. When the location changes, the address and company info
 * sections are updated first and then the parent callback runs.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components;

public partial class UserDetailSection
{
    /// <summary>
    /// These are assigned through component references in the markup and stay null until that
    /// section is rendered, which is why every use checks for null.
    /// </summary>
    private DeviceProfileSection _deviceProfileSection = default!;
    private LocationSection _locationSection = default!;
    private AddressSection _addressSection = default!;
    private ServiceLevelSection _serviceLevelSection = default!;
    private CompanyInfoSection _companyInfoSection = default!;
    private ContactInfoSection _contactInfoSection = default!;
    
    [Parameter, EditorRequired]
    public OrgUserCreationModel Model { get; set; } = default!;
    [Parameter, EditorRequired]
    public int OrgItemId { get; set; }
    [Parameter, EditorRequired]
    public int PackageId { get; set; }

    [Parameter]
    public EventCallback<OrganizationUserUi> OnOrganizationAdUserChanged { get; set; }
    [Parameter]
    public EventCallback<OrganizationLocationUi> OnLocationChanged { get; set; }
    [Inject]
    public IJSRuntime Js { get; set; } = default!;

    private async Task OrganizationAdUserChanged(OrganizationUserUi orgUser)
    {
        // Sections are applied in a fixed order, and nothing here catches errors, so an exception
        // from an awaited section skips the later sections and the parent callback.
        _deviceProfileSection?.ApplyOrganizationUser(orgUser);
        if (_locationSection != null)
            await _locationSection.ApplyOrganizationUser(orgUser);
        _addressSection?.ApplyOrganizationUser(orgUser);
        if (_serviceLevelSection != null)
            await _serviceLevelSection.ApplyOrganizationAdUser(orgUser);
        if (_companyInfoSection != null)
            await _companyInfoSection.ApplyOrganizationUser(orgUser);
        _contactInfoSection?.ApplyOrganizationUser(orgUser);
        // The parent is notified last, so it sees sections that have already taken the user's
        // values.
        await OnOrganizationAdUserChanged.InvokeAsync(orgUser);
    }

    private async Task LocationChanged(OrganizationLocationUi location)
    {
        _addressSection?.ApplyLocation(location);
        if (_companyInfoSection != null)
        {
            // Only the company info update is guarded: its error is shown as a toast so the parent
            // still receives the location change.
            try
            {
                await _companyInfoSection.ApplyLocation(location);
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }

        }
        // This runs even after a company info failure has been caught.
        await OnLocationChanged.InvokeAsync(location);
    }
}

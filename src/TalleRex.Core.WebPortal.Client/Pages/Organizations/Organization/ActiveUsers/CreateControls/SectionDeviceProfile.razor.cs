/*
 * Keeps the device profile override of the shared creation model in step with the organization
 * user selected on the cascaded Create page. It subscribes to the page's change event on
 * initialization and unsubscribes on disposal.
 */
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;

using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;

public partial class SectionDeviceProfile : ComponentBase, IDisposable
{
    [Parameter]
    public OrgUserCreationModel Model { get; set; }

    [Parameter]
    public int OrgItemId { get; set; }

    [CascadingParameter(Name = "Page")]
    protected Create Page { get; set; }

    protected override async Task OnInitializedAsync()
    {
        if (Page != null)
        {
            Page.OnOrganizationUserChanged += ApplyOrganizationUser;
        }

        await base.OnInitializedAsync();
    }

    private Task ApplyOrganizationUser(OrganizationUserUi user, bool fromRemoteAd)
    {
        // A null override leaves the model's current value and skips the re-render, unlike the
        // custom fields section, which copies nulls too.
        if (user.DeviceProfileOverride != null)
        {
            Model.DeviceProfileOverride = user.DeviceProfileOverride;
            StateHasChanged();
        }

        return Task.CompletedTask;
    }

    public void Dispose()
    {
        if (Page != null)
        {
            Page.OnOrganizationUserChanged -= ApplyOrganizationUser;
        }
    }
}

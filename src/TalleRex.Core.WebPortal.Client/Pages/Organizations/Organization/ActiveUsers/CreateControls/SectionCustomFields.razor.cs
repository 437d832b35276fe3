/*
 * Loads the organization's custom field definitions for a user-creation form. It also keeps the
 * ten custom values of the shared creation model in step with the organization user picked on the
 * cascaded Create page. It subscribes to the page's change event on initialization, copies the
 * user's values into the model when the event fires, and unsubscribes on disposal.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.CustomFields;

using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;

public partial class SectionCustomFields : ComponentBase, IDisposable
{
    private CustomFieldUi[] _customFields;

    [Parameter]
    public OrgUserCreationModel Model { get; set; }

    [Parameter]
    public int OrgItemId { get; set; }

    [CascadingParameter(Name = "Page")]
    protected Create Page { get; set; }

    [Inject]
    private ICustomFieldsController CustomFieldsController { get; set; }

    [Inject]
    private IJSRuntime Js { get; set; }

    protected override async Task OnInitializedAsync()
    {
        if (Page != null)
        {
            Page.OnOrganizationUserChanged += ApplyOrganizationUser;
        }

        try
        {
            // If the request throws, the error is shown as a toast, _customFields stays null and
            // initialization still continues.
            _customFields = await CustomFieldsController.GetOrganizationCustomFields(OrgItemId);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }

        await base.OnInitializedAsync();
    }

    private Task ApplyOrganizationUser(OrganizationUserUi user, bool fromRemoteAd)
    {
        // Every value is copied, nulls included, so picking a user replaces anything already typed
        // into these ten fields.
        Model.Custom1 = user.Custom1;
        Model.Custom2 = user.Custom2;
        Model.Custom3 = user.Custom3;
        Model.Custom4 = user.Custom4;
        Model.Custom5 = user.Custom5;
        Model.Custom6 = user.Custom6;
        Model.Custom7 = user.Custom7;
        Model.Custom8 = user.Custom8;
        Model.Custom9 = user.Custom9;
        Model.Custom10 = user.Custom10;
        // This is needed because the call comes from the page's event rather than this component's
        // own UI event, so Blazor would not re-render by itself.
        StateHasChanged();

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

/*
 * Shows a password-reset request form for one user. On initialization it fetches a request model
 * from the injected controller using OrgItemId and AccountId, and it shows a spinner until that
 * model arrives. It then renders the reset-password component with the model, a submit callback
 * and a return URL to the user list. Submit sends that same model instance back through the
 * controller.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using ResetPasswordRequestComponent = TalleRex.Core.WebPortal.Client.Shared.ResetPasswordRequest.ResetPasswordRequest;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers;

[Authorize]
[Route("/organizations/organization/active-users/user_reset_password")]
[Layout(typeof(MainLayout))]
public class UserResetPassword : ComponentBase
{
    /// <summary>
    /// While this is null, the page renders a spinner instead of the form and Submit refuses to
    /// run.
    /// </summary>
    private ActiveUserResetPasswordRequestModel? _model;

    [Inject]
    public IActiveUsersResetPasswordController ActiveUsersResetPasswordController { get; set; } = default!;

    /// <summary>
    /// EditorRequired only raises a design-time warning for markup usage, so an absent query key
    /// still leaves the value at 0.
    /// </summary>
    [Parameter, EditorRequired, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter, EditorRequired, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter, EditorRequired, SupplyParameterFromQuery(Name = "accountId")]
    public int AccountId { get; set; }

    [Parameter, EditorRequired, SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // Only OrgItemId and AccountId select the model; UserId is used solely in the return URL.
        _model = await ActiveUsersResetPasswordController.GetUserResetPasswordRequestModel(OrgItemId, AccountId);

        await base.OnInitializedAsync();
    }

    async Task Submit()
    {
        // If Submit runs before the model has loaded, it throws an ApiException with a localized
        // message instead of sending null.
        if (_model == null)
            throw new ApiException(this.Localize("LostInitialization"), null);

        // This sends the same instance that was passed to the child as Model, so any changes the
        // child made to it are included.
        await ActiveUsersResetPasswordController.UserResetPasswordRequest(_model);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainer>(0);
        builder.AddComponentParameter(1, "IconClass", IconsHelper.Class(Control.UserPeers_ResetPassword.Icon));
        // Until the model loads, the title ends with " - " followed by nothing.
        builder.AddComponentParameter(2, "Title", this.Localize("Title") + " - " + _model?.DisplayName);
        builder.AddComponentParameter(3, "ContainerClass", "container-fluid");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
        {
            if (_model != null)
            {
                content.OpenComponent<ResetPasswordRequestComponent>(5);
                content.AddComponentParameter(6, "Model", _model);
                content.AddComponentParameter(7, "RedirectToOnSend",
                    UrlInfo.BuildUrl(Control.SpaceExchangeServer_Users, UserId, PackageId, OrgItemId, null));
                content.AddComponentParameter(8, "OnSubmit", (Func<Task>)Submit);
                content.CloseComponent();
            }
            else
            {
                content.OpenComponent<Spinner>(9);
                content.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }
}

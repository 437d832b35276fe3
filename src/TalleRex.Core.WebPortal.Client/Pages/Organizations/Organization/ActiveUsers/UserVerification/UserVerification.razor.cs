/*
 * Page routed by query string that loads a verification request for one organization item and
 * account, then hosts the UserVerificationRequest form for it. A spinner shows until the
 * controller returns the model. The same model instance goes to the child form, which writes its
 * edits into it, and the child calls back into Submit, which sends that instance to the
 * controller. Once sent, the child navigates to the edit-user URL built here from UserId,
 * PackageId, OrgItemId and AccountId.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls; 
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserVerification;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.UserVerification;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/organization/active-users/user_verification")]
public class UserVerification : ComponentBase
{
    /// <summary>
    /// Stays null until OnInitializedAsync gets the controller's result, and the renderer chooses
    /// between the spinner and the form on this value.
    /// </summary>
    private UserVerificationRequestModel _model;
        
    [Inject]
    public IUserVerificationController UserVerificationController { get; set; }
    
    /// <summary>
    /// Query values fill these ids, and a value missing from the URL leaves the int at 0.
    /// </summary>
    [Parameter]
    [EditorRequired]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }
    
    [Parameter]
    [EditorRequired]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }
    
    [Parameter]
    [EditorRequired]
    [SupplyParameterFromQuery(Name = "accountId")]
    public int AccountId { get; set; }
    
    [Parameter]
    [EditorRequired]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }
    protected override async Task OnInitializedAsync()
    {
        // Only OrgItemId and AccountId are sent to the controller; PackageId and UserId are used
        // only to build the redirect URL.
        _model = await UserVerificationController.GetUserVerificationRequestModel(OrgItemId, AccountId);

        await base.OnInitializedAsync();
    }

    private async Task Submit()
    {
        // Guards a submit that arrives before the model has loaded by raising an ApiException with
        // localized text rather than sending a null model.
        if (_model == null)
        {
            throw new ApiException(LocalizationHelper.Localize<UserVerification>(this, key: "LostInitialization"));
        }
        
        await UserVerificationController.UserVerificationRequest(_model);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainer>(0);
        builder.AddComponentParameter(1, "IconClass", IconsHelper.Class(Control.SpaceExchangeServer_UserVerification.Icon));
        // While loading, _model is null, so the title ends with " - " and no name.
        builder.AddComponentParameter(2, "Title", LocalizationHelper.Localize<UserVerification>(this, key: "Title") + " - " + _model?.DisplayName);
        builder.AddComponentParameter(3, "ContainerClass", "container-fluid");
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(content =>
        {
            if (_model != null)
            {
                // The account id travels as a query parameter, while UserId, PackageId and
                // OrgItemId are passed to BuildUrl as positional arguments.
                var queryParams = new QueryParams
                {
                    { QueryParam.SpaceExchangeServer_All_AccountId, $"{AccountId}" }
                };
                var redirectUrl = UrlInfo.BuildUrl(Control.SpaceExchangeServer_EditUser, UserId, PackageId, OrgItemId, queryParams);

                content.OpenComponent<UserVerificationRequest>(5);
                content.AddComponentParameter(6, "Model", _model);
                content.AddComponentParameter(7, "RedirectToOnSend", redirectUrl);
                // Submit is handed over as a plain Func<Task>, so the child awaits it directly and
                // this page is not re-rendered afterwards.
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

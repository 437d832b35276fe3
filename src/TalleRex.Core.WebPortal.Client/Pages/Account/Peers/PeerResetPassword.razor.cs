/*
 * Blazor page base for requesting a password reset for a peer account. OnInitializedAsync loads
 * the reset request model for PeerId. Until then the page shows a spinner and a title ending in "
 * - " with no name. Once loaded, the model, viewed as a UserRequestModel, goes to the shared
 * ResetPasswordRequest component together with the peers index URL for UserId and Submit as its
 * OnSubmit callback.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.ResetPasswordRequest;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Passwords;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Peers;

public abstract class PeerResetPasswordBase : ComponentBase
{
    /// <summary>
    /// Null until loading finishes. It decides the render branch, and Submit refuses to run without
    /// it.
    /// </summary>
    private PeerResetPasswordRequestModel? _model;

    /// <summary>
    /// Subclasses supply this control; only its Icon is used, for the page container icon.
    /// </summary>
    protected abstract Control UserPeersResetPasswordControl { get; }

    /// <summary>
    /// Subclasses supply the index control that, together with UserId, forms the RedirectToOnSend
    /// URL.
    /// </summary>
    protected abstract Control UserPeersIndexControl { get; }

    [Inject] public IPeersController PeersController { get; set; } = null!;

    [Parameter, EditorRequired, SupplyParameterFromQuery(Name = "peerId")]
    public int PeerId { get; set; }

    [Parameter, EditorRequired, SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    protected override async Task OnInitializedAsync()
    {
        _model = await PeersController.GetPeerResetPasswordRequestModel(PeerId);
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Throws a localized ApiException instead of sending a request when the model is missing;
    /// otherwise it sends the current model.
    /// </summary>
    private async Task Submit()
    {
        if (_model == null)
            throw new ApiException(LocalizationHelper.Localize(this, "LostInitialization"));

        await PeersController.PeerResetPasswordRequest(_model);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "peer-reset-password-page");
        builder.OpenComponent<PageContainer>(2);
        builder.AddComponentParameter(3, "IconClass", IconsHelper.Class(UserPeersResetPasswordControl.Icon));
        // The title is rebuilt on each render, so it gains the display name once the model has
        // loaded.
        builder.AddComponentParameter(4, "Title",
            LocalizationHelper.Localize(this, "Title") + " - " + ((UserRequestModel?)_model)?.DisplayName);
        builder.AddComponentParameter(5, "ContainerClass", "container-fluid");
        builder.AddAttribute(6, "ChildContent", (RenderFragment)RenderPageContent);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderPageContent(RenderTreeBuilder builder)
    {
        if (_model != null)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "prp-intro");
            builder.OpenElement(2, "h3");
            builder.AddContent(3, LocalizationHelper.Localize(this, "ResetPeerPassword"));
            builder.CloseElement();
            builder.OpenElement(4, "p");
            builder.AddContent(5, LocalizationHelper.Localize(this, "ResetPeerPasswordDescription"));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "prp-form-card");
            builder.OpenComponent<ResetPasswordRequest>(8);
            builder.AddComponentParameter(9, "Model", (UserRequestModel)_model);
            builder.AddComponentParameter(10, "RedirectToOnSend", UrlInfo.BuildUrl(UserPeersIndexControl, UserId));
            // Submit is passed as a plain Func<Task>, so any exception it throws reaches whatever
            // code in ResetPasswordRequest invokes it.
            builder.AddComponentParameter(11, "OnSubmit", (Func<Task>)Submit);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "prp-loading");
        builder.AddAttribute(14, "role", "status");
        builder.AddAttribute(15, "aria-live", "polite");
        builder.OpenComponent<Spinner>(16);
        builder.AddComponentParameter(17, "DisplayLabel", true);
        builder.CloseComponent();
        builder.CloseElement();
    }
}

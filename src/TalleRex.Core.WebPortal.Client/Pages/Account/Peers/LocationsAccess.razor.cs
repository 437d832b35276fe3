/*
 * Blazor page base that shows and saves which locations a peer account may access. On
 * initialization it fetches the peer and its location model by the PeerId query value. Until the
 * model arrives the page shows a spinner; after that it shows a heading, the peer edit tabs, a
 * form and a delete confirmation dialog. The form's submit handler collects the checked locations,
 * saves them and returns to the peers index for UserId. The render methods build the tree by hand
 * with their own sequence numbers and share the busy flags and the captured dialog reference.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Account.Peers.Components;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Dto.Users.PeerLocations;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Linq;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Peers;

public abstract class LocationsAccessBase : ComponentBase
{
    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private IPeersController PeersController { get; set; } = null!;
    [Inject] private IPeersLocationsController PeersLocationsController { get; set; } = null!;
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;

    [Parameter, SupplyParameterFromQuery(Name = "peerId")]
    public int PeerId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    /// <summary>
    /// Subclasses supply this control. Combined with UserId into a URL, it is the navigation target
    /// after a save or after Cancel and Exit.
    /// </summary>
    protected abstract Control UserPeersIndexControl { get; }

    /// <summary>
    /// Control passed to the page container, so the page is framed as the peer edit page.
    /// </summary>
    protected abstract Control UserPeersEditControl { get; }

    /// <summary>
    /// Null until OnInitializedAsync finishes. RenderPageContent uses null to choose the loading
    /// branch, and HandleSubmit does nothing while it is null.
    /// </summary>
    private LocationViewModel? Model { get; set; }
    private UserPeerEditModel? Peer { get; set; }
    /// <summary>
    /// Feeds IsSaveLoading on the submit panel and is reset in a finally block, so a failed save
    /// does not leave the button spinning.
    /// </summary>
    private bool _isSubmitting;
    /// <summary>
    /// Set and cleared only by the deletion dialog's start and end callbacks, and shown as
    /// IsDeleteProcessing on the delete button.
    /// </summary>
    private bool _isDeleting;
    /// <summary>
    /// Filled by the component reference capture of the dialog in RenderPageContent; the delete
    /// button opens it.
    /// </summary>
    private ConfirmPeerAccountDeletionModalDialog? _confirmDeleteModal;

    /// <summary>
    /// Joins the non-blank first and last names with a space, so FirstName "Ana" and a blank
    /// LastName give "Ana". When both are blank it falls back to Username, and only a null Username
    /// yields the localized LocationsAccess text.
    /// </summary>
    private string PeerDisplayName
    {
        get
        {
            var displayName = string.Join(" ", new[] { Peer?.FirstName, Peer?.LastName }
                .Where(value => !string.IsNullOrWhiteSpace(value)));

            if (!string.IsNullOrWhiteSpace(displayName))
            {
                return displayName;
            }

            return Peer?.Username ?? LocalizationHelper.Localize(this, "LocationsAccess");
        }
    }

    /// <summary>
    /// Takes the upper-cased first character of each non-blank name part, at most two, so "ana" and
    /// "lee" give "AL". With no name parts it uses the first Username character, and "?" when
    /// Username is blank or Peer is null.
    /// </summary>
    private string PeerInitials
    {
        get
        {
            var initials = new[] { Peer?.FirstName, Peer?.LastName }
                .Where(value => !string.IsNullOrWhiteSpace(value))
                .Select(value => char.ToUpperInvariant(value![0]))
                .Take(2)
                .ToArray();

            if (initials.Length == 0)
            {
                return !string.IsNullOrWhiteSpace(Peer?.Username)
                    ? char.ToUpperInvariant(Peer!.Username![0]).ToString()
                    : "?";
            }

            return new string(initials);
        }
    }

    protected override async Task OnInitializedAsync()
    {
        // The two loads run one after the other. While they are pending, the first render sees a
        // null Model and shows the spinner.
        Peer = await PeersController.GetPeerById(PeerId);
        Model = await PeersLocationsController.GetPeerLocationModel(PeerId);
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Runs as the EditForm's OnValidSubmit handler.
    /// </summary>
    private async Task HandleSubmit()
    {
        if (Model == null)
            return;

        try
        {
            _isSubmitting = true;

            // The DTO's UserId is filled with PeerId, the account whose access is saved.
            // LocationIds holds every checked location across all groups and is sent even when
            // AllLocations is true.
            var dto = new LocationSubmitModel
            {
                UserId = PeerId,
                AllLocations = Model.AllLocations,
                LocationIds = Model.Groups
                    .SelectMany(g => g.Locations.Where(l => l.Checked))
                    .Select(l => l.Id)
                    .ToArray()
            };

            await PeersLocationsController.SavePeerLocations(dto);
            // Navigation happens only after the save and the success toast. On any exception the
            // page stays and the error is toasted instead.
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "RequestCompletedSuccessfully"));

            NavigationManager.NavigateTo(UrlInfo.BuildUrl(UserPeersIndexControl, UserId));
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isSubmitting = false;
        }
    }

    /// <summary>
    /// Wraps everything in a PageContainerExt with its spinner turned off, since RenderPageContent
    /// shows the loading state itself.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "peer-locations-page");
        builder.OpenComponent<PageContainerExt>(2);
        builder.AddComponentParameter(3, "Control", UserPeersEditControl);
        builder.AddComponentParameter(4, "ShowSpinner", false);
        builder.AddComponentParameter(5, "ContainerClass", "");
        builder.AddComponentParameter(6, "BodyClass", "panel-content");
        builder.AddAttribute(7, "ChildContent", (RenderFragment)RenderPageContent);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderPageContent(RenderTreeBuilder builder)
    {
        if (Model != null)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pl-heading");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "pl-avatar");
            builder.AddAttribute(4, "aria-hidden", "true");
            builder.AddContent(5, PeerInitials);
            builder.CloseElement();

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "pl-heading-copy");
            builder.OpenElement(8, "h3");
            builder.AddContent(9, PeerDisplayName);
            builder.CloseElement();
            // The username line appears only when it is non-blank, so it can repeat the heading
            // when the display name fell back to Username.
            if (!string.IsNullOrWhiteSpace(Peer?.Username))
            {
                builder.OpenElement(10, "p");
                builder.AddContent(11, Peer!.Username);
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "pl-tabs");
            builder.OpenComponent<PeerEditTabs>(14);
            builder.AddComponentParameter(15, "ActiveTab", PeerEditTab.LocationsAccess);
            builder.AddComponentParameter(16, "UserId", UserId);
            builder.AddComponentParameter(17, "PeerId", PeerId);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenComponent<EditForm>(18);
            builder.AddComponentParameter(19, "Model", Model);
            // The factory overload lets HandleSubmit ignore the EditContext argument; the child
            // content lambda likewise ignores the context and renders RenderFormContent.
            builder.AddComponentParameter(20, "OnValidSubmit",
                EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>(this, HandleSubmit));
            builder.AddAttribute(21, "ChildContent",
                (RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)(context => RenderFormContent));
            builder.CloseComponent();

            builder.OpenComponent<ConfirmPeerAccountDeletionModalDialog>(22);
            builder.AddComponentParameter(23, "UserId", UserId);
            builder.AddComponentParameter(24, "PeerId", PeerId);
            builder.AddComponentParameter(25, "Peer", Peer);
            // These callbacks toggle _isDeleting. Because they are created with this as receiver,
            // each call re-renders the page so the delete button reflects the state.
            builder.AddComponentParameter(26, "OnOnDeleteStart", EventCallback.Factory.Create(this, () => { _isDeleting = true; }));
            builder.AddComponentParameter(27, "OnOnDeleteEnd", EventCallback.Factory.Create(this, () => { _isDeleting = false; }));
            builder.AddComponentReferenceCapture(28, value => _confirmDeleteModal = (ConfirmPeerAccountDeletionModalDialog)value);
            builder.CloseComponent();
            // Returning here keeps the loading markup out of the loaded page; the two branches use
            // separate sequence numbers.
            return;
        }

        builder.OpenElement(29, "div");
        builder.AddAttribute(30, "class", "pl-loading");
        builder.AddAttribute(31, "role", "status");
        builder.AddAttribute(32, "aria-live", "polite");
        builder.OpenComponent<Spinner>(33);
        builder.AddComponentParameter(34, "DisplayLabel", true);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderFormContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CollapsedPanel>(0);
        builder.AddComponentParameter(1, "ThinLayout", false);
        builder.AddComponentParameter(2, "BodyClass", "panel-body-content");
        builder.AddAttribute(3, "Header", (RenderFragment)(header =>
            header.AddContent(0, LocalizationHelper.Localize(this, "LocationScope"))));
        builder.AddAttribute(4, "Body", (RenderFragment)RenderLocationScope);
        builder.CloseComponent();

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "pl-submit-actions");
        builder.OpenComponent<SubmitButtonsPanel>(7);
        builder.AddComponentParameter(8, "ShowDeleteButton", true);
        builder.AddComponentParameter(9, "ShowSaveButton", true);
        builder.AddComponentParameter(10, "IsSaveLoading", _isSubmitting);
        builder.AddComponentParameter(11, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(12, "ClearContainerStyle", true);
        // OpenDialog is dereferenced when this fragment is built, so it relies on
        // _confirmDeleteModal having been captured from the dialog that RenderPageContent emits
        // after the form.
        builder.AddComponentParameter(13, "OnDeleteClick", EventCallback.Factory.Create(this, _confirmDeleteModal!.OpenDialog));
        builder.AddComponentParameter(14, "IsDeleteProcessing", _isDeleting);
        builder.AddComponentParameter(15, "DeleteButtonIconClass", "brilalin-trash");
        // Cancel and Exit goes back to the same index URL as a successful save, without saving.
        builder.AddComponentParameter(16, "OnCancelAndExitClick", EventCallback.Factory.Create(this,
            () => NavigationManager.NavigateTo(UrlInfo.BuildUrl(UserPeersIndexControl, UserId))));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderLocationScope(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "p");
        builder.AddAttribute(1, "class", "pl-section-description");
        builder.AddContent(2, LocalizationHelper.Localize(this, "LocationScopeDescription"));
        builder.CloseElement();

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "pl-all-locations");
        builder.OpenComponent<CheckBox>(5);
        builder.AddComponentParameter(6, "Label", LocalizationHelper.Localize(this, "AllLocations"));
        builder.AddComponentParameter(7, "Checked", Model!.AllLocations);
        // Writing AllLocations through an EventCallback re-renders the page, which shows or hides
        // the selector below.
        builder.AddComponentParameter(8, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => Model!.AllLocations = value));
        builder.CloseComponent();
        builder.OpenElement(9, "p");
        builder.AddContent(10, LocalizationHelper.Localize(this, "AllLocationsDescription"));
        builder.CloseElement();
        builder.CloseElement();

        // Per-location selection is offered only while AllLocations is off. Hiding the selector
        // leaves the groups' Checked values as they were.
        if (!Model.AllLocations)
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "pl-selector");
            builder.OpenComponent<PeerLocationsSelector>(13);
            builder.AddComponentParameter(14, "Groups", Model.Groups);
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}

/*
 * Blazor page where a reviewer approves or declines a request for access to a documentation item,
 * with the item, the selected user and the requesting user all read from the query string.
 * OnInitializedAsync loads the confirm model, locks the form when the request is expired or
 * already reviewed, shows a matching status message and then loads a default access period.
 * Approve and Decline make the same confirm call and differ only in its final boolean. On success
 * they publish a status-updated event on the component bus and leave through GoBack, which picks
 * the history page or the index page for the item's type. Any failure is shown as a toast.
 */
using System;
using System.Net.Http.Json;
using System.Threading.Tasks;
using BlazorComponentBus;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Events;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.HtmlSanitizers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation;

[Authorize]
[Layout(typeof(MainLayout))]
public partial class ConfirmRequest : ComponentBase
{
    #region Variables

    private readonly NoteSanitizer _noteSanitizer = new();
    /// <summary>
    /// Starts as true so the first render shows the loading state before the model arrives.
    /// </summary>
    private bool _isLoading = true;
    private PageContainer _containerRef;
    /// <summary>
    /// Stays null if loading the model throws.
    /// </summary>
    private DocConfirmModel _model;
    private bool _isApproving;
    private bool _isDeclining;
    /// <summary>
    /// Set once during initialization and never cleared afterwards.
    /// </summary>
    private bool _disabled;
    /// <summary>
    /// Replaced by the server default after the model loads, and stays at one hour if that load
    /// fails or is never reached.
    /// </summary>
    private DocAccessPeriod _selectedPeriod = DocAccessPeriod.Hours1;
    private string _comment;
    /// <summary>
    /// Built once per component instance with localized labels, and the array order is the order
    /// the choices are listed in.
    /// </summary>
    private DropdownItem<DocAccessPeriod>[] _periods =
    [
        new(DocAccessPeriod.Hours1, LocalizationHelper.Localize(DocAccessPeriod.Hours1)),
        new(DocAccessPeriod.Hours12, LocalizationHelper.Localize(DocAccessPeriod.Hours12)),
        new(DocAccessPeriod.Hours24, LocalizationHelper.Localize(DocAccessPeriod.Hours24)),
        new(DocAccessPeriod.Week, LocalizationHelper.Localize(DocAccessPeriod.Week)),
        new(DocAccessPeriod.Month, LocalizationHelper.Localize(DocAccessPeriod.Month)),
        new(DocAccessPeriod.Forever, LocalizationHelper.Localize(DocAccessPeriod.Forever))
    ];

    #endregion

    #region Properties

    /// <summary>
    /// The ID of the access user
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "accessUserId")]
    public int AccessUserId { get; set; }

    /// <summary>
    /// The ID of the selected user
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "selectedUserId")]
    public int SelectedUserId { get; set; }

    /// <summary>
    /// The document ID
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "docId")]
    public int DocId { get; set; }

    /// <summary>
    /// The doc type
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "docType")]
    public int DocType { get; set; }

    /// <summary>
    /// Is a review
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "isReview")]
    public bool FromHistory { get; set; }

    /// <summary>
    /// Return to user ID
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "returnUserId")]
    public int ReturnUserId { get; set; }

    [Inject] private ComponentBus Bus { get; set; }
    [Inject] private IJSRuntime Js { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private IDocController Doc { get; set; }
    [Inject] private IDocAccessController DocAccess { get; set; }

    /// <summary>
    /// Either confirm call in flight counts as saving.
    /// </summary>
    private bool SaveInProgress => _isApproving || _isDeclining;

    #endregion

    #region Methods

    /// <summary>
    /// On init
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            _isLoading = true;
            // The integer query value is cast to the enum without a range check. The same four ids
            // are passed again to the confirm call later.
            _model = await DocAccess.GetConfirmAccessModel((DocItemType) DocType, DocId, SelectedUserId, AccessUserId);
            // Worked out before ShowRequestStatus so the lock and the message come from the same
            // model.
            _disabled = _model.IsExpired || _model.ReviewedAt.HasValue;
            ShowRequestStatus();
            // Skipped when the model load throws, because control jumps straight to the catch.
            _selectedPeriod = await Doc.GetDefaultPeerAccessHours(SelectedUserId);
        }
        catch (Exception x)
        {
            // One handler covers both loads, so a failure in either shows a toast and leaves the
            // page with whatever state was set before it.
            await ErrorHelper.ToastError(Js, x);
        }
        finally
        {
            // Clearing the flag in finally ends the loading state on failure too.
            _isLoading = false;
        }

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Shows the current request status if already reviewed or expired
    /// </summary>
    private void ShowRequestStatus()
    {
        // Expiry is checked first, so a request that is both expired and reviewed shows only the
        // expired warning.
        if (_model.IsExpired)
        {
            _containerRef.MessageBox.ShowMessage(MessageBoxType.Warning, 
                LocalizationHelper.Localize(this, "RequestExpired"));
        }
        else if (_model.ReviewedAt.HasValue)
        {
            // Only an explicit true counts as approved, so a false or missing result shows the
            // declined warning.
            if (_model.ReviewedResult == true)
            {
                _containerRef.MessageBox.ShowMessage(MessageBoxType.Success, 
                    LocalizationHelper.Localize(this, "RequestAlreadyApproved"));
            }
            else
            {
                _containerRef.MessageBox.ShowMessage(MessageBoxType.Warning, 
                    LocalizationHelper.Localize(this, "RequestAlreadyDeclined"));
            }
        }
    }

    private void GoBack()
    {
        if (FromHistory)
        {
            // A zero or negative return user id becomes null, so for example 0 builds the history
            // URL with no user.
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.DocumentationPAMRequestHistory_Index, ReturnUserId > 0 ? ReturnUserId : null));
        }
        else
        {
            // An unlisted type throws here. From Approve or Decline the catch turns that into a
            // toast, but from Cancel it propagates.
            var control = (DocItemType) DocType switch
            {
                DocItemType.Password => Control.DocumentationPasswords_Index,
                DocItemType.Certificate => Control.DocumentationCertificates_Index,
                DocItemType.Note => Control.DocumentationNotes_Index,
                DocItemType.Gallery => Control.DocumentationPhotoGallery_Index,
                DocItemType.Asset => Control.DocumentationAssetManager_AssetIndex,
                _ => throw new IndexOutOfRangeException(nameof(DocType))
            };

            NavigationManager.NavigateTo(UrlInfo.BuildUrl(control, SelectedUserId));
        }
    }

    /// <summary>
    /// Cancel click
    /// </summary>
    private async Task OnCancelClick()
    {
        GoBack();
        // Only there to give the handler an awaited task, since GoBack is synchronous.
        await Task.CompletedTask;
    }

    /// <summary>
    /// Approve click
    /// </summary>
    private async Task OnApproveClick()
    {
        try
        {
            _isApproving = true;
            // True marks approval, and the comment and chosen period go with it.
            await DocAccess.ConfirmAccessRequest((DocItemType) DocType, DocId, SelectedUserId, AccessUserId, _comment, _selectedPeriod, true);
            // The event goes out only after the confirm call succeeds, and navigation follows it.
            // If the call throws, neither happens.
            await Bus.Publish(new PamRequestStatusUpdatedEvent());
            GoBack();
        }
        catch (Exception x)
        {
            await ErrorHelper.ToastError(Js, x);
        }
        finally
        {
            // Reset in finally so SaveInProgress clears whether or not the call succeeded.
            _isApproving = false;
        }
    }

    /// <summary>
    /// Decline click
    /// </summary>
    private async Task OnDeclineClick()
    {
        try
        {
            _isDeclining = true;
            // The decline also sends the selected period, with false as the result.
            await DocAccess.ConfirmAccessRequest((DocItemType) DocType, DocId, SelectedUserId, AccessUserId, _comment, _selectedPeriod, false);
            await Bus.Publish(new PamRequestStatusUpdatedEvent());
            GoBack();
        }
        catch (Exception x)
        {
            await ErrorHelper.ToastError(Js, x);
        }
        finally
        {
            _isDeclining = false;
        }
    }
    #endregion
}

/*
 * Provides a bulk-action menu for the images currently selected in a gallery album. At
 * initialization it builds the dropdown entries from the user's role and tag permissions. Picking
 * Delete asks for confirmation and deletes at once. Picking a tag action or ChangeAlbum opens a
 * modal dialog, and confirming it sends the request to the doc or gallery controller, shows a
 * success toast and invokes OnReload. _selectedAction carries the chosen action from selection to
 * confirmation, and _isSaving blocks new selections and repeat confirmations while a dialog
 * request runs.
 */
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Gallery;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;
using TalleRex.Core.WebPortal.Client.Shared.Account;
using TalleRex.Core.WebPortal.Client.Shared.Organization;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.PhotoGallery.Components;

public partial class ImagesActions
{
    /// <summary>
    /// Must be set before OnApplyClick or OnDialogOk runs, since both call methods on it through
    /// ModalDialog.
    /// </summary>
    private ModalDialog _modalDialog = default!;
    private DropdownSelectorItem<ImagesActionType>[] _items = default!;
    /// <summary>
    /// Target album for ChangeAlbum. It is preset to the current AlbumId when the dialog opens, so
    /// confirmation stays disabled until another album is chosen.
    /// </summary>
    private long _albumId;
    /// <summary>
    /// True only while OnDialogOk is sending its request. It makes OnActionSelected return early
    /// and CanConfirm false.
    /// </summary>
    private bool _isSaving;
    /// <summary>
    /// None means no action is pending. Delete and OnDialogClosed reset it to None.
    /// </summary>
    private ImagesActionType _selectedAction;

    private ModalDialog ModalDialog => _modalDialog;

    [Inject]
    private AuthStateProvider AuthStateProvider { get; set; } = default!;

    [Inject]
    private IDocGalleryController DocGallery { get; set; } = default!;

    [Inject]
    private IDocController Doc { get; set; } = default!;

    [Inject]
    private IJSRuntime Js { get; set; } = default!;

    [Parameter]
    [EditorRequired]
    public UserRoleUi? UserRole { get; set; }

    [Parameter]
    [EditorRequired]
    public int UserId { get; set; }

    [Parameter]
    [EditorRequired]
    public long AlbumId { get; set; }

    [Parameter]
    [EditorRequired]
    public int[] SelectedIds
    {
        get => _selectedIds;
        set
        {
            // Replaces the array only when the length differs or a new value is missing from the
            // old array. For example, old [1,2] and new [2,1] keep the old reference.
            if (_selectedIds.Length != value.Length || value.Any(val => !_selectedIds.Contains(val)))
            {
                _selectedIds = value;
            }
        }
    }

    [Parameter]
    [EditorRequired]
    public EventCallback OnReload { get; set; }

    public DocItemType DocItemType => DocItemType.Gallery;

    protected override async Task OnInitializedAsync()
    {
        List<ImagesActionType> actions = new();
        // A null role is compared as the enum's default value. Non-customers get only the peer-tag
        // pair, and customers get the asset, org-user, location and device pairs.
        if (UserRole.GetValueOrDefault() != UserRoleUi.Customer)
        {
            actions.Add(ImagesActionType.AddPeersTag);
            actions.Add(ImagesActionType.DeletePeersTag);
        }
        else
        {
            actions.Add(ImagesActionType.AddAssetsTag);
            actions.Add(ImagesActionType.DeleteAssetsTag);
            actions.Add(ImagesActionType.AddOrgUsersTag);
            actions.Add(ImagesActionType.DeleteOrgUsersTag);
            actions.Add(ImagesActionType.AddLocationsTag);
            actions.Add(ImagesActionType.DeleteLocationsTag);
            actions.Add(ImagesActionType.AddDevicesTag);
            actions.Add(ImagesActionType.DeleteDevicesTag);
        }

        // ChangeAlbum and Delete are appended for every role.
        actions.Add(ImagesActionType.ChangeAlbum);
        actions.Add(ImagesActionType.Delete);

        var user = await AuthStateProvider.GetCurrentUser();
        bool canTagOrgUsers = DocTagPermissions.CanTagOrgUsers(user);
        bool canTagLocations = DocTagPermissions.CanTagLocations(user);
        bool canTagDevices = DocTagPermissions.CanTagDevices(user);

        // The filter can only drop the org-user, location and device pairs. For example, a
        // customer without location permission gets 8 of the 10 entries.
        _items = actions
            .Where(action => action switch
            {
                ImagesActionType.AddOrgUsersTag or ImagesActionType.DeleteOrgUsersTag => canTagOrgUsers,
                ImagesActionType.AddLocationsTag or ImagesActionType.DeleteLocationsTag => canTagLocations,
                ImagesActionType.AddDevicesTag or ImagesActionType.DeleteDevicesTag => canTagDevices,
                _ => true
            })
            .Select(item => new DropdownSelectorItem<ImagesActionType>(item, LocalizationHelper.Localize(item)))
            .ToArray();

        await base.OnInitializedAsync();
    }

    private async Task OnActionSelected(ImagesActionType action)
    {
        // Ignores the None placeholder, and ignores any selection while a dialog request is still
        // saving.
        if (action == ImagesActionType.None || _isSaving)
        {
            return;
        }

        _selectedAction = action;
        await OnApplyClick();
    }

    private async Task OnApplyClick()
    {
        int[] ids = SelectedIds;

        // With nothing selected no dialog opens and nothing is deleted, and _selectedAction keeps
        // the chosen value.
        if (ids.Length == 0 || _selectedAction == ImagesActionType.None)
        {
            return;
        }

        try
        {
            bool result = false;
            switch (_selectedAction)
            {
                case ImagesActionType.ChangeAlbum:
                    // Albums are fetched again on every ChangeAlbum, and an album with a null name
                    // is listed as "-".
                    DocGalleryAlbum[] albums = await DocGallery.GetAlbums(UserId, null, null);
                    _albums = albums.Select(album => new DropdownSelectorItem<long>(album.Id, album.Name ?? "-")).ToArray();
                    _albumId = AlbumId;
                    await ModalDialog.OpenDialog();
                    break;
                case ImagesActionType.Delete:
                    result = await Delete(ids);
                    // Delete opens no dialog, so the action is cleared right away rather than in
                    // OnDialogClosed.
                    _selectedAction = ImagesActionType.None;
                    break;
                default:
                    // Clears every tag list before a tag dialog opens, so choices from an earlier
                    // dialog can't be submitted again.
                    _assets = [];
                    _peers = [];
                    _devices = [];
                    _locations = [];
                    _orgUsers = [];

                    await ModalDialog.OpenDialog();
                    break;
            }

            // Only the Delete branch can set result. Dialog actions report success from OnDialogOk
            // instead.
            if (result)
            {
                await Js.ToastSuccess();
                await OnReload.InvokeAsync();
            }
        }
        catch (Exception ex)
        {
            // Errors from loading albums, opening the dialog or deleting are shown as an error
            // toast.
            await Js.ToastError(ex);
        }
    }

    private void OnDialogClosed()
    {
        // Resetting the action makes CanConfirm false, so a late OK after closing does nothing.
        _selectedAction = ImagesActionType.None;
    }

    private async Task OnDialogOk()
    {
        if (!CanConfirm)
        {
            return;
        }

        // Values are copied before the first await, so parameter changes during the request don't
        // alter what is sent. ToArray also detaches the id list.
        ImagesActionType action = _selectedAction;
        int[] ids = SelectedIds.ToArray();
        int userId = UserId;
        long albumId = _albumId;
        // First can't throw here because CanConfirm has already checked that the album exists in
        // _albums.
        string? albumName = action == ImagesActionType.ChangeAlbum 
            ? _albums.First(album => album.Key == albumId).Label
            : null;
        // GetTagSelectedItems throws for non-tag actions. This is reached only for tag actions,
        // because ChangeAlbum is excluded here and CanConfirm is false for None and Delete.
        DocTag[] tags = action == ImagesActionType.ChangeAlbum
            ? Array.Empty<DocTag>()
            : GetTagSelectedItems().Select(ToDocTag).ToArray();

        _isSaving = true;
        try
        {
            await using (await Js.ShowSpinner())
            {
                switch (action)
                {
                    case ImagesActionType.AddPeersTag:
                    case ImagesActionType.AddOrgUsersTag:
                    case ImagesActionType.AddLocationsTag:
                    case ImagesActionType.AddDevicesTag:
                    case ImagesActionType.AddAssetsTag:
                        // Adding tags passes the user id, while deleting tags doesn't.
                        await Doc.AddTags(userId, DocItemType, ids, tags);
                        break;
                    case ImagesActionType.DeletePeersTag:
                    case ImagesActionType.DeleteOrgUsersTag:
                    case ImagesActionType.DeleteLocationsTag:
                    case ImagesActionType.DeleteDevicesTag:
                    case ImagesActionType.DeleteAssetsTag:
                        await Doc.DeleteTags(DocItemType, ids, tags);
                        break;
                    case ImagesActionType.ChangeAlbum:
                        // Image ids are widened from int to long for the gallery call.
                        await DocGallery.UpdateImagesAlbum(userId, albumId, albumName!, ids.Select(o => (long)o).ToArray());
                        break;
                }

                // Reached only if the controller call succeeded. On an error the dialog stays open
                // with its choices, and an error toast is shown.
                await ModalDialog.Close();
                await Js.ToastSuccess();
                await OnReload.InvokeAsync();
            }
        }
        catch (Exception ex)
        {
            await Js.ToastError(ex);
        }
        finally
        {
            // Runs on success and failure alike, so the component never stays locked.
            _isSaving = false;
        }
    }

    /// <summary>
    /// Tag actions need at least one tag of the matching kind. ChangeAlbum needs a different album
    /// that is present in the loaded list, and Delete and None always yield false.
    /// </summary>
    private bool CanConfirm =>
            _isSaving == false &&
            SelectedIds.Length > 0 &&
            _selectedAction switch
            {
                ImagesActionType.AddPeersTag or ImagesActionType.DeletePeersTag => _peers.Length > 0,
                ImagesActionType.AddAssetsTag or ImagesActionType.DeleteAssetsTag => _assets.Length > 0,
                ImagesActionType.AddDevicesTag or ImagesActionType.DeleteDevicesTag => _devices.Length > 0,
                ImagesActionType.AddLocationsTag or ImagesActionType.DeleteLocationsTag => _locations.Length > 0,
                ImagesActionType.AddOrgUsersTag or ImagesActionType.DeleteOrgUsersTag => _orgUsers.Length > 0,
                ImagesActionType.ChangeAlbum => _albumId != AlbumId && _albums.Any(album => album.Key == _albumId),
                _ => false
            };

    /// <summary>
    /// Returns the tag list that belongs to the pending action. Both the add and delete variant of
    /// a kind share one list.
    /// </summary>
    private Select2Item[] GetTagSelectedItems() =>
        _selectedAction switch
        {
            ImagesActionType.AddAssetsTag or ImagesActionType.DeleteAssetsTag => _assets,
            ImagesActionType.AddOrgUsersTag or ImagesActionType.DeleteOrgUsersTag => _orgUsers,
            ImagesActionType.AddPeersTag or ImagesActionType.DeletePeersTag => _peers,
            ImagesActionType.AddDevicesTag or ImagesActionType.DeleteDevicesTag => _devices,
            ImagesActionType.AddLocationsTag or ImagesActionType.DeleteLocationsTag => _locations,
            _ => throw new IndexOutOfRangeException()
        };

    /// <summary>
    /// Peer actions map to DocTagType.User, not to a peer-specific type.
    /// </summary>
    private DocTagType GetDocTagType() =>
        _selectedAction switch
        {
            ImagesActionType.AddAssetsTag or ImagesActionType.DeleteAssetsTag => DocTagType.Assets,
            ImagesActionType.AddOrgUsersTag or ImagesActionType.DeleteOrgUsersTag => DocTagType.OrgUser,
            ImagesActionType.AddPeersTag or ImagesActionType.DeletePeersTag => DocTagType.User,
            ImagesActionType.AddDevicesTag or ImagesActionType.DeleteDevicesTag => DocTagType.Device,
            ImagesActionType.AddLocationsTag or ImagesActionType.DeleteLocationsTag => DocTagType.Location,
            _ => throw new IndexOutOfRangeException()
        };

    private async Task<bool> Delete(int[] ids)
    {
        // The localized message is formatted with the number of selected images. Cancelling
        // returns false, so no toast or reload follows.
        if (await Js.Confirm(string.Format(LocalizationHelper.Localize(this, "DeleteConfirm"), ids.Length)))
        {
            await using (await Js.ShowSpinner())
            {
                await Doc.DeleteMultiple(DocItemType, UserId, ids);
                return true;
            }
        }

        return false;
    }

    #region Apply tag Action

    /// <summary>
    /// One list per tag kind holds the dialog's current choices. All start empty and are cleared
    /// before each tag dialog.
    /// </summary>
    private TalleRex.Core.WebPortal.Components.FormControls.Select2.Select2Item[] _peers = [];
    private TalleRex.Core.WebPortal.Components.FormControls.Select2.Select2Item[] _assets = [];
    private TalleRex.Core.WebPortal.Components.FormControls.Select2.Select2Item[] _devices = [];
    private TalleRex.Core.WebPortal.Components.FormControls.Select2.Select2Item[] _locations = [];
    private TalleRex.Core.WebPortal.Components.FormControls.Select2.Select2Item[] _orgUsers = [];
    private int[] _selectedIds = [];
    /// <summary>
    /// Filled only when ChangeAlbum opens. CanConfirm and OnDialogOk look up _albumId in it.
    /// </summary>
    private DropdownSelectorItem<long>[] _albums = [];

    /// <summary>
    /// int.Parse throws FormatException on a non-numeric Value. The tag type comes from
    /// _selectedAction, so this must run while a tag action is pending.
    /// </summary>
    private DocTag ToDocTag(Select2Item item) => new()
    {
        Id = int.Parse(item.Value),
        Name = item.Text,
        Type = GetDocTagType()
    };

    #endregion
}

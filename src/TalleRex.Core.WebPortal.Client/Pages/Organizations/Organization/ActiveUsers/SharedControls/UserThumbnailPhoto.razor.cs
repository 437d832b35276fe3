using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.ImageUpload;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

/// <summary>
/// Shows a user's thumbnail through ImageUpload, loading it once per (OrgItemId, AccountId) pair
/// and saving each change straight away.
/// </summary>
public class UserThumbnailPhoto : ComponentBase
{
    [Inject]
    private IJSRuntime Js { get; set; }

    [Inject]
    private IUserThumbnailPhotoController PhotoController { get; set; }

    private ImageUploadModel _image;

    [Parameter]
    [EditorRequired]
    public int OrgItemId { get; set; }

    [Parameter]
    [EditorRequired]
    public int AccountId { get; set; }

    /// <summary>
    /// Key of the last load; stays at (0, 0) until both ids are positive, so the first real pair
    /// always loads.
    /// </summary>
    private (int OrgItemId, int AccountId) _loadedFor;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<ImageUpload>(0);
        __builder.AddComponentParameter(1, "Image", _image);
        __builder.AddComponentParameter(2, "ImageChanged", EventCallback.Factory.Create<ImageUploadModel>(this, UploadImage));
        // ImageUpload keeps its preview when given a null image, so a new pair gets a new instance.
        __builder.SetKey(_loadedFor);
        __builder.CloseComponent();
    }
    
    public override async Task SetParametersAsync(ParameterView parameters)
    {
        // Parameters must be applied first, so the checks below see the new ids and not the
        // previous ones.
        await base.SetParametersAsync(parameters);

        // Guard: don’t re-query while the form is bound but unknown
        if (OrgItemId <= 0 || AccountId <= 0)
            return;

        // If we already have a thumbnail for this (Org, Account), do nothing
        if (_loadedFor == (OrgItemId, AccountId))
            return;

        // Lock to this key so parent re-renders don’t trigger duplicates
        _loadedFor = (OrgItemId, AccountId);
        // The previous pair's photo is dropped, so a pair with no image shows none.
        _image = null;

        // The key is set before the await, so a failure is not retried for the same pair; only a
        // different pair loads again.
        try
        {
            var photo = await PhotoController.GetThumbnailPhoto(OrgItemId, AccountId);

            // With no image, _image stays null.
            if (!string.IsNullOrEmpty(photo.Base64Image))
                _image = new ImageUploadModel { ImageBase64 = photo.Base64Image };

            // Needed because this override does not run the base lifecycle's render after the
            // await.
            StateHasChanged();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }

    private async Task UploadImage(ImageUploadModel imageUploadModel)
    {
        try
        {
            // The new image is shown before the save finishes; when the save fails it stays on
            // screen with only a toast.
            _image = imageUploadModel;
            await PhotoController.SetThumbnailPhoto(new()
            {
                AccountId = AccountId,
                OrgItemId = OrgItemId,
                Base64Image = _image?.ImageBase64
            });
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }
}

/*
 * Keeps a two-way bound Base64 image string in step with the image upload model. OnParametersSet
 * rebuilds the model from the parameter, with a null or empty string clearing it, and
 * OnImageChanged sends the new image's Base64 back through Base64ImageChanged.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.ImageUpload;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;

public partial class CreateUserThumbnailPhoto
{
    private ImageUploadModel _image;
    [Parameter] public string Base64Image { get; set; }
    [Parameter] public EventCallback<string> Base64ImageChanged { get; set; }

    protected override void OnParametersSet()
    {
        _image = !string.IsNullOrEmpty(Base64Image) ? new ImageUploadModel { ImageBase64 = Base64Image } : null;
    }

    private async Task OnImageChanged(ImageUploadModel image)
    {
        _image = image;

        Base64Image = image?.ImageBase64;

        await Base64ImageChanged.InvokeAsync(Base64Image);
    }
}
